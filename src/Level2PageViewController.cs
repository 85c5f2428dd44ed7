/*
 * Sets the background and shows only the character animator matching currentSex, at unit scale,
 * deactivating the other so the UI controller's Play calls reach the visible one.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Level2PageViewController : BaseView
{
    [Space]
    public SpriteRenderer bg;
    public Animator girl, boy;

    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1010/bg/girl2.jpg"];
        if (UnlockManager.currentSex)
        {
            boy.transform.localScale = Vector3.one;
            girl.gameObject.SetActive(false);
        }
        else
        {
            girl.transform.localScale = Vector3.one;
            boy.gameObject.SetActive(false);
        }
    }

    public void ShowLisa()
    {
    }

}

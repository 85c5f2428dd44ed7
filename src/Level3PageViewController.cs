/*
 * Holds the third level's background and exercise animator; Init sets the background from the
 * preloaded sprite table, plays the starting clip for the currentSex branch and scales the figure
 * to 0.8.
 */
using UnityEngine;

public class Level3PageViewController : BaseView
{
    [Space]
    public SpriteRenderer bg;
    public Animator sport;
    private void Awake()
    {
    }
    
    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1010/bg/girl2.jpg"];
        if(UnlockManager.currentSex)
        {
            sport.Play("M3-040"); 
        }
        else
        {
            sport.Play("M3-00"); 
        }
        
        sport.transform.localScale = Vector3.one*0.8f;
    }

    public void ShowLisa()
    {

    }
}

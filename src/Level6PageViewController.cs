/*
 * Holds the level's background and animated character: Init assigns a preloaded background sprite,
 * starts a clip chosen by UnlockManager.currentSex and scales the character to 0.8.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level6PageViewController : BaseView
{
    #region CompData
    [Space]
    public SpriteRenderer bg;
    public Animator sport;
    #endregion
    #region UnityFunc
    void Awake()
	{
        
    }
	#endregion
	public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1010/bg/girl1.jpg"];
        if (UnlockManager.currentSex)
        {
            sport.Play("M6-000");
        }
        else
        {
            sport.Play("M6-00");
        }
        sport.transform.localScale = Vector3.one * 0.8f;
    }
    public void ShowLisa()
    {
     
    }
}

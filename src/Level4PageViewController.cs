/*
 * Holds the fourth level's background, exercise animator and sandbag animator; Init sets the
 * background sprite, starts the currentSex branch's first clip and scales the figure to 0.8.
 */
using UnityEngine;

public class Level4PageViewController : BaseView
{
    [Space]
    public SpriteRenderer bg;
    public Animator sport;
    public Animator sandbag;
    private void Awake()
    {
    }
    
    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1010/bg/girl2.jpg"];
        if(UnlockManager.currentSex)
        {
            sport.Play("M4-021B"); 
        }
        else
        {
            sport.Play("M4-011B"); 
        }
        
        sport.transform.localScale = Vector3.one*0.8f;
    }

    public void ShowLisa()
    {

    }
}

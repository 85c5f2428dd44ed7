/*
 * Holds the level 8 scene objects, and Init fills the background and coiling machine sprites from
 * the preloaded sprite dictionary.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Level8PageViewController : BaseView
{

    [Space]
    public SpriteRenderer bg;
    [Space]
    public SpriteRenderer coilingmachine;
    public Animator sport;
    public Transform sitpos;

    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1010/bg/girl2.jpg"];
        coilingmachine.sprite = BasePageManager.loadedSprite["HUGS1010/Lv8/coilingmachine.png"];
    }

    public void ShowLisa()
    {
    }

}

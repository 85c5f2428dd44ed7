/*
 * Loads the background and treadmill sprites from BasePageManager.loadedSprite and drives the
 * machine and runner animators from one speed value, so both play at the same rate.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Level1PageViewController : BaseView
{
    [Space]
    public SpriteRenderer bg;
    public Animator machine, running;

    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1010/bg/girl2.jpg"];
        machine.GetComponent<SpriteRenderer>().sprite = BasePageManager.loadedSprite["HUGS1010/Lv1/machine.png"];
        // The machine needs at least four children, filled in order with sprites 1 to 4.
        machine.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = BasePageManager.loadedSprite["HUGS1010/Lv1/1.png"];
        machine.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = BasePageManager.loadedSprite["HUGS1010/Lv1/2.png"];
        machine.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = BasePageManager.loadedSprite["HUGS1010/Lv1/3.png"];
        machine.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = BasePageManager.loadedSprite["HUGS1010/Lv1/4.png"];
    }

    public void ShowLisa()
    {
    }

    /// <summary>
    /// Linear mapping: speed 1 gives 0.5, speed 5 gives 1.7 and speed 14 gives 4.4.
    /// </summary>
    public void SetSpeed(int speed)
    {
        running.speed = 0.5f + 0.3f * (speed - 1);
        machine.speed = 0.5f + 0.3f * (speed - 1);
    }
}

/*
 * Popup for choosing a menu item: OnStart sets the background, and OnShow plays a voice line
 * chosen by UnlockManager.currentSex after a short wait. Choosing an item or confirming runs
 * Complete. After 0.5 s Complete passes menuIndex to the Level 5 page's SelectFood, adds a close
 * listener that removes the block layer, and closes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MenuController : BasePopUp
{
    [Space]
    public Image bg;
    public Button btnClose;
    public Button btnComplete;
    public RectTransform handTip;

    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1010/bg/menubg.png"];
    }
    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init()) ;
    }
    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.01f);
        if (UnlockManager.currentSex)
        {
            AudioManager.Instance.PlaySoundEffect("boy/lv51");

        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("girl/lv51");

        }
    }

    /// <summary>
    /// Starts at 0, so OnComplete without an earlier selection passes index 0.
    /// </summary>
    int menuIndex;
    public void OnBtnSelect(int index)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        menuIndex = index;
        StartCoroutine(Complete());
        // The block layer shown here is removed by the close listener that Complete adds.
        BlockLayer.Show("HUGS1010/BlockLayer2");
    }
    public void OnBtnClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnClose.enabled = false;
        Close();
    }
    public void OnComplete()
    {
        StartCoroutine(Complete());
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Disabling the button stops a second click from queuing another Complete.
        btnComplete.enabled = false;
    }
    public IEnumerator Complete()
    {

        yield return new WaitForSeconds(0.5f);
        Level5PageManager.Instance.viewController.SelectFood(menuIndex);
        onCloseEvent.AddListener(delegate
        {
            BlockLayer.Remove();
        });
        Close();
    }
}

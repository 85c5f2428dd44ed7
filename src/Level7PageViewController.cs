/*
 * Drives this page's five-step tool sequence. Each handler reacts to a finished tool, and the
 * reward runs when the dragged tool's return tween ends through OnTweenOverAction. A reward sets
 * the matching STEP flag on Level7PageManager, shows the check mark in yes, plays the full-screen
 * particle, and unlocks the next toolbar tool by enabling its UGUIDrag and turning its icon white.
 * Steps 1 to 4 unlock Tool2 to Tool5 in order, and step 4 also swaps half for whole and points the
 * hand tip at it. Step 5, the cloth hover, shows a block layer until the tool is back and then
 * asks the manager to check level completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Level7PageViewController : BaseView
{

    [Space]
    public SpriteRenderer bg;
    public Transform half;
    public Transform whole;
    public TweezersTool tweezerTool;

    /// <summary>
    /// Check marks indexed by step minus one. The handlers read entries 0 to 4, so the array needs
    /// at least five entries.
    /// </summary>
    public Transform[] yes;

    public void Init()
    {
        // The sprite comes from the preloaded sprite dictionary, keyed by asset path.
        bg.sprite = BasePageManager.loadedSprite["HUGS1010/bg/restbg.png"];
    }

    public void ShowLisa()
    {
    }

    public void OnTool1Complete(ScribbleCleanTool tool)
    {
        tool.enabled = false;
        var drager = tool.drager;
        Level7PageManager.Instance.togetherParticle.transform.position = Vector3.zero;
        Level7PageManager.Instance.togetherParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // The lambda is not removed afterwards, so the STEP_1 check is what limits the reward to
        // the first return. Later returns only disable the drag.
        drager.OnTweenOverAction += (obj) =>
        {
            drager.enabled = false;
            if (!Level7PageManager.Instance.STEP_1)
            {
                Level7PageManager.Instance.quanpingParticle.Play();
                Level7PageManager.Instance.STEP_1 = true;
                yes[0].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");

                var tool2 = Level7PageManager.Instance.uiController.firstBar.Find("Tool2");
                tool2.GetComponent<UGUIDrag>().enabled = true;
                tool2.GetChild(0).GetComponent<Image>().color = Color.white;
            }
        };
        // Hides the first painter canvas at once, before the return tween ends.
        tool.painterCanvas[0].gameObject.SetActive(false);
    }

    public void OnTweezerEnd()
    {
        // Waits for at least two tweezer completions. Removing before adding keeps a single
        // OnTool2Back subscription if this runs more than once.
        if (tweezerTool.m_CompleteNum >= 2 && !Level7PageManager.Instance.STEP_2)
        {
            tweezerTool.drager.OnTweenOverAction -= OnTool2Back;
            tweezerTool.drager.OnTweenOverAction += OnTool2Back;
        }
    }

    private void OnTool2Back(UGUIDrag drager)
    {
        // Unsubscribes itself so a later return tween does not repeat the step.
        drager.OnTweenOverAction -= OnTool2Back;
        drager.enabled = false;


        if (!Level7PageManager.Instance.STEP_2)
        {
            Level7PageManager.Instance.quanpingParticle.Play();
            Level7PageManager.Instance.STEP_2 = true;
            yes[1].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");

            var tool3 = Level7PageManager.Instance.uiController.firstBar.Find("Tool3");
            tool3.GetComponent<UGUIDrag>().enabled = true;
            tool3.GetChild(0).GetComponent<Image>().color = Color.white;
        }
    }

    public void OnTool3Complete(ScribbleCleanTool tool)
    {
        tool.enabled = false;
        var drager = tool.drager;
        Level7PageManager.Instance.togetherParticle.transform.position = Vector3.zero;
        Level7PageManager.Instance.togetherParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        // Follows the same flow as OnTool1Complete, but for step 3, and it unlocks Tool4.
        drager.OnTweenOverAction += (obj) =>
        {
            drager.enabled = false;
            if (!Level7PageManager.Instance.STEP_3)
            {
                Level7PageManager.Instance.quanpingParticle.Play();
                Level7PageManager.Instance.STEP_3 = true;
                yes[2].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");

                var tool4 = Level7PageManager.Instance.uiController.firstBar.Find("Tool4");
                tool4.GetComponent<UGUIDrag>().enabled = true;
                tool4.GetChild(0).GetComponent<Image>().color = Color.white;
            }
        };
        tool.painterCanvas[0].gameObject.SetActive(false);
    }

    public void OnTool4Complete(ScribbleTool tool)
    {
        // Plays the small full-screen particle at a fixed world position instead of the origin.
        Level7PageManager.Instance.quanpingsmallParticle.transform.position = new Vector3(0.71f, 1.7f, 0);
        Level7PageManager.Instance.quanpingsmallParticle.Play();

        AudioManager.Instance.PlaySoundEffect("UI/shiny");

        // Removing before adding leaves one OnTool4Back handler when the tool completes more than
        // once.
        tool.drager.OnTweenOverAction -= OnTool4Back;
        tool.drager.OnTweenOverAction += OnTool4Back;
    }

    private void OnTool4Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool4Back;

        drager.enabled = false;


        if (!Level7PageManager.Instance.STEP_4)
        {
            Level7PageManager.Instance.quanpingParticle.Play();
            Level7PageManager.Instance.STEP_4 = true;
            yes[3].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            var tool5 = Level7PageManager.Instance.uiController.firstBar.Find("Tool5");
            tool5.GetComponent<UGUIDrag>().enabled = true;
            tool5.GetChild(0).GetComponent<Image>().color = Color.white;

            // Replaces half with whole, which the cloth step hides later. The hand tip then moves
            // to it three times before hiding.
            half.gameObject.SetActive(false);
            whole.gameObject.SetActive(true);
            Level7PageManager.Instance.uiController.handTip.gameObject.SetActive(true);
            Level7PageManager.Instance.uiController.handTip.DOMove(whole.position, 1f).SetLoops(3).OnComplete(() =>
           {
               Level7PageManager.Instance.uiController.handTip.gameObject.SetActive(false);
           });
        }
    }

    public void OnHoverCloth(CollisionTriggerTool tool)
    {
        Level7PageManager.Instance.uiController.handTip.gameObject.SetActive(false);
        // Disables the tool and its dragging first, so no further hover can fire while the delayed
        // coroutine runs.
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverClothBack(tool));
    }

    private void ToolClothBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolClothBack;
        drager.enabled = false;

        // Shows the drag target image again, which HoverClothBack hid before sending the tool
        // back.
        drager.dragTarget.GetComponent<Image>().enabled = true;

        // Ends the block shown in HoverClothBack now that the tool has arrived.
        BlockLayer.Remove();

        if (!Level7PageManager.Instance.STEP_5)
        {
            Level7PageManager.Instance.quanpingParticle.Play();
            Level7PageManager.Instance.STEP_5 = true;
            yes[4].gameObject.SetActive(true);
            // Only step 5 calls CheckLevelComplete; the earlier steps just unlock tools.
            Level7PageManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    private IEnumerator HoverClothBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1010/BlockLayer2");
        tool.currentCollider.gameObject.SetActive(false);
        whole.gameObject.SetActive(false);
        Level7PageManager.Instance.storyController.girl.transform.localScale = Vector3.one;
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        tool.drager.OnTweenOverAction -= ToolClothBack;
        tool.drager.OnTweenOverAction += ToolClothBack;
        // Subscribing before BackPosition makes sure ToolClothBack sees the end of this return
        // tween.
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }
}

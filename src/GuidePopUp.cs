/*
 * A guide popup that loads its background on start and, on closing, starts the next tutorial hint
 * on the Level 1 page.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuidePopUp : BasePopUp
{
    public Image bg;
    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1010/bg/popbg.png"];
    }

    public void OnClickClose()
    {
        Close();
    }

    public override void Close()
    {
        base.Close();
        // 提示下一阶段引导
        Level1PageManager.Instance.uiController.board1.DOScale(1f, 0.5f).SetDelay(2).OnComplete(()=> {
            Level1PageManager.Instance.uiController.handTip.gameObject.SetActive(true);
            Level1PageManager.Instance.uiController.handTip.DORotate(new Vector3(0, 0, 20), 1f).SetLoops(-1, LoopType.Yoyo);
        });
    }
}

/*
 * Shows a two-step rating prompt: when OnPopUpSecond runs, the first panel shrinks away and the
 * second scales in. Rating saves a rated flag, opens the rating page through the plugin and closes
 * the popup half a second later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class RateUsPopUp : BasePopUp
{
    public Image btnRateus1;
    public Image btnRateus2;
    public Image btnWhy;
    public Image btnNotNow;
    public Image text1;
    public Image text2;

    public RectTransform contain1;
    public RectTransform contain2;


    protected override void OnStart()
    {
        base.OnStart();
        btnRateus1.sprite = loadedSprite["MELRABEX/comm/rate/BtnRate.png"];
        btnRateus2.sprite = loadedSprite["MELRABEX/comm/rate/BtnRate.png"];
        btnNotNow.sprite = loadedSprite["MELRABEX/comm/rate/BtnNotNow.png"];
        btnWhy.sprite = loadedSprite["MELRABEX/comm/rate/BtnWhy.png"];
        text1.sprite = loadedSprite["MELRABEX/comm/rate/RateText1.png"];
        text2.sprite = loadedSprite["MELRABEX/comm/rate/RateText2.png"];
    }

    public void OnClickRateUs()
    {
        // Ignored while the component is disabled; the flag is saved before the rating call.
        if (enabled) {
            UnlockManager.instance.SaveRateused();
            PluginManager.Instance.internalSDk.rateUs();
            StartCoroutine(AutoClose());
        }
    }

    public void OnPopUpSecond()
    {
        // The second panel starts only after the first has shrunk, so with both delays the whole
        // change takes about 1.8 seconds.
        contain1.DOScale(Vector3.zero, 0.7f).SetEase(Ease.OutQuart).SetDelay(0.2f).OnComplete(()=>{
            contain2.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutQuart).SetDelay(0.2f);
        });
    }

    /// <summary>
    /// The half-second wait lets the rating call start before the popup closes.
    /// </summary>
    public IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(0.5f);
        this.Close();
    }

    public override void Close()
    {
        base.Close();
    }
}

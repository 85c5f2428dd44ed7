/*
 * Runs a ringing-phone popup. Half a second after it shows, a looping ring starts, the tappable
 * phone replaces the still one, and it wobbles while the signal pulses. Tapping it stops the sound
 * and the animations, disables the button and closes the popup after another half second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class PhoneController : BasePopUp {

    public RectTransform phone1;
    public RectTransform signal;
    public RectTransform handTip;
    public Button phone2;

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlayMusic("Tool/phone ring", 1, true, false, true);
        phone1.gameObject.SetActive(false);
        phone2.gameObject.SetActive(true);
        // SetLoops(-1) repeats forever, so OnBtnPhone kills the wobble tween and hides the signal.
        phone2.transform.DORotate(new Vector3(0, 0, 5), 0.5f).SetLoops(-1, LoopType.Yoyo);
        signal.gameObject.SetActive(true);
        signal.DOScale(Vector3.one * 1.1f, 1).SetLoops(-1);
    }

    public void HideHandTip()
    {
        handTip.DOKill();
        handTip.gameObject.SetActive(false);
    }

    public void OnBtnPhone()
    {
        AudioManager.Instance.StopMusicByPath("Tool/phone ring");
        phone2.transform.DOKill();
        signal.gameObject.SetActive(false);
        // Disabling the button blocks repeat taps during the half-second delay before closing.
        phone2.enabled = false;
        StartCoroutine(Complete());
    }

    IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);
        onCloseEvent.AddListener(()=>{

        });
        Close();
    }
}

/*
 * Runs the UI of one level page with DOTween tweens: a looping hand hint that shows a drag, the
 * slide-in and shrink-out of menu buttons, and the move to the next level. Both hand-hint methods
 * share one Sequence field and kill it before building a new loop, so only one hint animates at a
 * time. ShowUI and GoNext are coroutines, and OnClickNext starts GoNext, which saves the next
 * level and loads the loading scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Level5PageUIController : MonoBehaviour
{
    public RectTransform btnMap, btnNext, btnMoregame, btnPhoto, material;
    public UGUIDrag[] food;
    public RectTransform handTip;

    private Sequence m_HandTipQue;

    private void Awake()
    {
    }

    public void Init()
    {
  
    }

    public void UnlockContents()
    {
    }

    public void UnlockLevels()
    {

    }

    public void HideHandTip()
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos,Vector3 endPos,float duration)
    { 
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);
        // Alpha is reset to full because an earlier loop may have been killed partway through its
        // fade-out.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        // Moving the hand to the last sibling draws it above the other UI under the same parent.
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, .2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, duration).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, .2f));
        m_HandTipQue.AppendInterval(.2f);
        // A value of -1 loops forever. Each cycle is a 0.2s fade-in, a move lasting duration, a
        // 0.2s fade-out and a 0.2s pause, so a duration of 1 gives a 1.6s cycle.
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public void ShowHandTip2()
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);
        handTip.GetComponentInChildren<Image>().color = Color.white;
        // A fixed local path runs from (217,-308) to (10,-100) and then to (10,-400), one second
        // per leg, so each cycle takes 2.6s.
        handTip.localPosition = new Vector3(217f,-308f,0);
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, .2f));
        m_HandTipQue.Append(handTip.DOLocalMove(new Vector3(10f, -100f, 0), 1f).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.DOLocalMove(new Vector3(10f, -400f, 0), 1f).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, .2f));
        m_HandTipQue.AppendInterval(.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }
    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(1.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The buttons slide to their Y positions with OutBack overshoot and staggered delays of
        // 0.1s to 0.2s.
        btnMap.DOAnchorPosY(-60f, .2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160f, .2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160f, .2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing",1,0.5f);
        yield return new WaitForSeconds(1f);
        // The menu opens one second after the tweens start, once the longest of them (0.2s delay
        // plus 0.2s) has finished.
        BasePopUp.Show<MenuController>("menu");
    }

    public void HideBtns()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMoregame.DOScale(Vector3.zero, .2f);
        btnMap.DOScale(Vector3.zero, .2f);
        btnPhoto.DOScale(Vector3.zero, .2f);
    }
    public void OnClickNext()
    {
        Level5PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        // Hiding the button stops a second click from starting GoNext again.
        btnNext.gameObject.SetActive(false);
        StartCoroutine(GoNext());
    }
    public IEnumerator GoNext()
    {
        yield return new WaitForSeconds(1.5f);
        // currentSex picks both the popup here and the next level below: true gives DailyBoy and
        // level 13, false gives DailyGirl and level 6.
        if(UnlockManager.currentSex)
        {
            DailyBoyController boyUI= BasePopUp.Show<DailyBoyController>("DailyBoy");
            boyUI.SetDay(4);
        }
        else
        {
            DailyGirlController girlUI = BasePopUp.Show<DailyGirlController>("DailyGirl");
            girlUI.SetDay(4);
        }
        // From the click to the scene load takes 1.5 + 8 + 2 = 11.5 seconds.
        yield return new WaitForSeconds(8f);
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level5PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2f);
        int nextLv;
        if (UnlockManager.currentSex)
        {
            nextLv = 13;
        }
        else
        {
            nextLv = 6;
        }
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.loadingScenes = "MapPage";
        UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingPage");
    }
}

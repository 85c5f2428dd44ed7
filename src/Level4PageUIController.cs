/*
 * Runs the fourth level's tap exercise. Three buttons (left, right, kick) are numbered 1 to 3, and
 * only the one matching m_activeIndex counts. A correct tap plays the matching clip and sounds,
 * then NextStep advances the bar, grays the used button and picks one of the other two at random.
 * After the final tap the buttons slide away and the level is marked complete; OnClickNext later
 * shows the day popup and returns to the map. ShowHandTip and HideHandTip run a looping hand hint.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level4PageUIController : MonoBehaviour
{
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform btnLeft;
    public RectTransform btnRight;
    public RectTransform btnKick;

    public RectTransform handTip;
    
    public Scrollbar process;
    
    private Sequence m_HandTipQue;

    /// <summary>
    /// Correct taps so far; reaching 26 finishes the level.
    /// </summary>
    private int m_step;
    /// <summary>
    /// Target button: 1 left, 2 right, 3 kick. Starting at 1 makes left the first target.
    /// </summary>
    private int m_activeIndex = 1;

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
        // Killing the looping sequence stops the hint animation before the hand is hidden.
        this.m_HandTipQue.Kill();
        this.handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float duration)
    {
        // Any running hint is killed first so only one sequence moves the hand.
        this.m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);
        this.handTip.GetComponentInChildren<Image>().color = Color.white;
        this.handTip.position = startPos;
        // Moving it to the end of its parent's children draws it over the other UI.
        this.handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(this.handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(this.handTip.DOMove(endPos, duration).SetEase(Ease.Linear));
        m_HandTipQue.Append(this.handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // -1 loops forever; each cycle lasts duration + 0.6 s (two 0.2 s fades and a 0.2 s pause)
        // until HideHandTip or another ShowHandTip kills it.
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public System.Collections.IEnumerator ShowUI()
    {
        // After 1.5 s the top buttons drop in and the three exercise buttons rise to y = 200 at
        // 0.5, 0.7 and 0.9 s delays; the voice line follows 0.5 s later.
        yield return new WaitForSeconds(1.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0, true);
        btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnLeft.DOAnchorPosY(200, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
        btnKick.DOAnchorPosY(200, 0.2f).SetEase(Ease.OutBack).SetDelay(0.7f);
        btnRight.DOAnchorPosY(200, 0.2f).SetEase(Ease.OutBack).SetDelay(0.9f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.2f, true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.5f, true);
        yield return new WaitForSeconds(0.5f);
        if(UnlockManager.currentSex)
        {
            AudioManager.Instance.PlaySoundEffect("boy/lv41", 1.0f, 0, true);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("girl/lv41", 1.0f, 0, true);
        }
    }

    public void HideSportBtn()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0, true);
        // Reverses the rise in ShowUI, sending the exercise buttons down to y = -200.
        btnLeft.DOAnchorPosY(-200, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnKick.DOAnchorPosY(-200, 0.2f).SetEase(Ease.OutBack).SetDelay(0.3f);
        btnRight.DOAnchorPosY(-200, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
    }

    public void OnBtnLeft()
    {
        // On a correct tap the clip name depends on the currentSex branch, and NextStep's
        // bookkeeping runs at once because its only yield is at the end.
        if(m_activeIndex == 1)
        {
            if(UnlockManager.currentSex)
            {
                Level4PageManager.Instance.viewController.sport.Play("M4-021");     
            }
            else
            {
                Level4PageManager.Instance.viewController.sport.Play("M4-011");  
            }
            AudioManager.Instance.PlaySoundEffect("sport/lefthand", 1.0f, 0, true);
            AudioManager.Instance.PlaySoundEffect("sport/boxingright", 1.0f, 0, true);
            StartCoroutine(NextStep());
        }
        else
        {
            // A wrong tap only plays the error sound; step and target stay unchanged.
            AudioManager.Instance.PlaySoundEffect("sport/boxingerror", 1.0f, 0, true);
        }
    }
    public void OnBtnRight()
    {
        if(m_activeIndex == 2)
        {
            if(UnlockManager.currentSex)
            {
                Level4PageManager.Instance.viewController.sport.Play("M4-022");     
            }
            else
            {
                Level4PageManager.Instance.viewController.sport.Play("M4-012");  
            }
            AudioManager.Instance.PlaySoundEffect("sport/righthand", 1.0f, 0, true);
            AudioManager.Instance.PlaySoundEffect("sport/boxingright", 1.0f, 0, true);
            StartCoroutine(NextStep());
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("sport/boxingerror", 1.0f, 0, true);
        }
    }
    public void OnBtnKick()
    {
        if(m_activeIndex == 3)
        {
            if(UnlockManager.currentSex)
            {
                Level4PageManager.Instance.viewController.sport.Play("M4-023");     
            }
            else
            {
                Level4PageManager.Instance.viewController.sport.Play("M4-013");  
            }
            AudioManager.Instance.PlaySoundEffect("sport/kick", 1.0f, 0, true);
            AudioManager.Instance.PlaySoundEffect("sport/boxingright", 1.0f, 0, true);
            StartCoroutine(NextStep());
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("sport/boxingerror", 1.0f, 0, true);
        }
    }
    System.Collections.IEnumerator NextStep()
    {
        // Taps that arrive after completion, such as while the buttons slide away, return here
        // without changing anything.
        if(m_step > 25) yield break;
        process.gameObject.SetActive(true);
        // The bar uses the count from before this tap: the first correct tap leaves it at 0, and
        // the tenth sets 0.36.
        process.size = 0.04f * m_step;
        m_step ++;
        // Random.Range with int bounds excludes the upper bound, so coin is 1 or 2, a coin flip
        // between the two other buttons.
        int coin = Random.Range(1,3);
        if(m_activeIndex == 1)
        {
            if(coin == 1)
            {
                m_activeIndex = 2;
            }
            else
            {
                m_activeIndex = 3;
            }
            // The button just used turns gray and the new target turns white below; for example, a
            // coin of 1 while the target is 1 makes right the next target.
            btnLeft.GetComponent<Image>().color = Color.gray;
        }
        else if(m_activeIndex == 2)
        {
            if(coin == 1)
            {
                m_activeIndex = 1;
            }
            else
            {
                m_activeIndex = 3;
            }
            btnRight.GetComponent<Image>().color = Color.gray;
        }
        else
        {
            if(coin == 1)
            {
                m_activeIndex = 1;
            }
            else
            {
                m_activeIndex = 2;
            }
            btnKick.GetComponent<Image>().color =  Color.gray;
        }
        if(m_activeIndex == 1)
        {
            btnLeft.GetComponent<Image>().color =  Color.white;
        }
        else if(m_activeIndex == 2)
        {
            btnRight.GetComponent<Image>().color =  Color.white;
        }
        else 
        {
            btnKick.GetComponent<Image>().color =  Color.white;
        }
        // The level ends after 26 correct taps: step goes above 25. The bar reached 0.04 × 25 =
        // 1.0 on the final tap. Taps after that stop at the top of this method.
        if(m_step > 25)
        {
            HideSportBtn();
            Level4PageManager.Instance.CheckLevelComplete();
            process.gameObject.SetActive(false);
            Level4PageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/Magic", 1.0f, 0, true);
             if(!UnlockManager.currentSex)
            {
                AudioManager.Instance.PlaySoundEffect("girl/lv42", 1.0f, 0, true);
            }
        }
        yield return new WaitForSeconds(0.1f);
    }

    public void OnClickNext()
    {
        Level4PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0, true);
        btnNext.gameObject.SetActive(false);
        StartCoroutine(GoNext());
    }
    public System.Collections.IEnumerator GoNext()
    {
        // Same ending as the third level, but the popup shows day 3 and the next level is 12 or 5,
        // about 10.5 s after the tap.
        yield return new WaitForSeconds(1.5f);
        if(UnlockManager.currentSex)
        {
            DailyBoyController panel = BasePopUp.Show<DailyBoyController> ("DailyBoy");
            panel.SetDay(3);
        }
        else
        {
            DailyGirlController panel = BasePopUp.Show<DailyGirlController> ("DailyGirl");
            panel.SetDay(3);
        }
        yield return new WaitForSeconds(7);
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1.0f, 0, true);
        Level4PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2f);
        int nextLv;
        if(UnlockManager.currentSex)
        {
            nextLv = 12;
        }
        else
        {
            nextLv = 5;
        }
        // currentLv is saved before LoadingPage loads with loadingScenes set to MapPage.
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv ();
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene ("LoadingPage");
    }
}

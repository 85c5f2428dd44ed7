/*
 * Runs the pose level: one of four bar entries is highlighted, and pressing the matching one plays
 * its animation and advances a progress bar by a fortieth. ShowUI slides the bar and its entries
 * in, Update fills the bar frame by frame and then picks the next pose, and the fortieth match
 * hides the bar, reports the level complete and returns the character to rest. The next button
 * then runs a popup and loads the map scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Level2PageUIController : MonoBehaviour
{
    //Buttons
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform firstBar;
    public RectTransform handTip;

    public Scrollbar process;
    /// <summary>
    /// Set by a correct press; Update clears it once the bar reaches m_step * 0.025.
    /// </summary>
    private bool m_isProcess = false;
    private Sequence m_HandTipQue;

    /// <summary>
    /// Zero means no pose is active yet, so the first SetTargetBtn may pick any of 1 to 4.
    /// </summary>
    private int m_activeIndex = 0;
    /// <summary>
    /// Count of correct presses; forty fill the bar and end the level.
    /// </summary>
    private int m_step = 0;

    void Awake()
    {
        // The bar stays hidden until ShowUI slides it in.
        firstBar.gameObject.SetActive(false);
    }

    public void Init()
    {
        SetTargetBtn();
    }

    public void UnlockContents()
    {

    }

    public void UnlockLevels()
    {

    }

    public void HideHandTip()
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float duration)
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();

        m_HandTipQue = DG.Tweening.DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, duration).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(1.0f);
        BlockLayer.Show("HUGS1010/BlockLayer2");

        firstBar.gameObject.SetActive(true);
        // Entries 1 to 7, where present, start 200 units left of their layout spot; child 0 is not
        // moved.
        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            Vector2 pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }
        yield return new WaitForSeconds(0.4f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        // Waiting for completion keeps the entries still until the bar has reached x 85.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            // Each entry moves 220 right, ending 20 right of where it began, e.g. 50 goes to -150
            // and then 70; entries follow 0.1 seconds apart with a click sound.
            child.DOAnchorPosX(child.anchoredPosition.x + 220, 0.25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);
        }
        // Pairs with the BlockLayer.Show at the start of ShowUI.
        BlockLayer.Remove();

        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f, true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f, true);

        yield return new WaitForSeconds(0.5f);
        if (UnlockManager.currentSex)
        {
            AudioManager.Instance.PlaySoundEffect("boy/lv21", 1, 0, true);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("girl/lv21", 1, 0, true);
        }
        
    }

    public void ShowFirstBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.InBack);
    }

    public void HideFirstBar()
    {
        // Killing the bar's running tweens keeps a slide-in from fighting this slide-out.
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void HideAllBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        // The layer removed on completion is the one OnBtnPlay showed for the final match.
        firstBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
    }


    public void OnClickNext()
    {
        Level2PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0, true);
        btnNext.gameObject.SetActive(false);
        StartCoroutine(GoNext());
    }

    public void OnBtnPlay(int index)
    {
        // A match plays d-0 followed by the index, e.g. index 3 plays d-03; m_activeIndex stays
        // the same until Update picks the next target.
        if (m_activeIndex == index)
        {
            AudioManager.Instance.PlaySoundEffect("sport/right", 1, 0, true);
            process.gameObject.SetActive(true);
            // The block layer stays until Update finishes filling the bar.
            BlockLayer.Show("HUGS1010/BlockLayer2");
            m_isProcess = true;
            if (UnlockManager.currentSex)
            {
                Level2PageManager.Instance.viewController.boy.Play("d-0" + index);
            }
            else
            {
                Level2PageManager.Instance.viewController.girl.Play("d-0" + index);
            }
            m_step++;
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/error", 1, 0, true);
        }
    }

    /// <summary>
    /// Random.Range(1, 5) gives 1 to 4, and the loop redraws until the result differs from the
    /// active pose, so no pose comes twice in a row. Children 1 to 4 are grayed and the target
    /// shown white, so firstBar needs at least five children.
    /// </summary>
    private void SetTargetBtn()
    {
        int index = 0;
        do
        {
            index = Random.Range(1, 5);
        }
        while (index == m_activeIndex);
        
        m_activeIndex = index;
        for (int i = 1; i < 5; i++)
        {
            firstBar.GetChild(i).GetComponent<Image>().color = Color.gray;
        }
        firstBar.GetChild(m_activeIndex).GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// Two seconds after the last match the character returns to its rest state.
    /// </summary>
    private IEnumerator FinishPlay()
    {
        yield return new WaitForSeconds(2.0f);
        if (UnlockManager.currentSex)
        {
            Level2PageManager.Instance.viewController.boy.Play("None");
        }
        else
        {
            Level2PageManager.Instance.viewController.girl.Play("breath-d");
        }
    }

    /// <summary>
    /// Same flow as the first level, with day 1 and leading to level 10 or 3.
    /// </summary>
    public IEnumerator GoNext()
    {
        yield return new WaitForSeconds(1.5f);
        if (UnlockManager.currentSex)
        {
            DailyBoyController controller = BasePopUp.Show<DailyBoyController>("DailyBoy");
            controller.SetDay(1);
        }
        else
        {
            DailyGirlController controller = BasePopUp.Show<DailyGirlController>("DailyGirl");
            controller.SetDay(1);
        }

        yield return new WaitForSeconds(7);
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1, 0, true);
        Level2PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2);
        int nextLv;
        if (UnlockManager.currentSex)
        {
            nextLv = 10;
        }
        else
        { nextLv = 3; }
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");

    }

    void Update()
    {
        // The bar rises 0.004 per frame, about six frames per match, and its last step snaps to
        // m_step * 0.025 exactly.
        if (m_isProcess && process.size < m_step * 0.025f)
        {
            if (process.size <= m_step*0.025f - 0.004f)
            {
                process.size += 0.004f;
            }
            else
            {
                process.size = m_step * 0.025f;
                m_isProcess = false;

                // Forty matches fill the bar to 1 and end the level.
                if (m_step == 40)
                {
                    if (!UnlockManager.currentSex)
                    {
                        AudioManager.Instance.PlaySoundEffect("girl/lv22", 1, 0, true);
                    }
                    process.gameObject.SetActive(false);
                    HideAllBar();
                    Level2PageManager.Instance.CheckLevelComplete();
                    StartCoroutine(FinishPlay());
                }
                else
                {
                    BlockLayer.Remove();
                    // The next target is picked only after the block layer is lifted.
                    SetTargetBtn();
                }
            }
        }
    }
}

/*
 * Runs the level 8 workout by dragging. The player drags sportSlide, and the sport animator plays
 * only while its progress stays behind the slider value. Each full drag that lets the clip finish
 * counts as one step. After each step the slider resets and flips direction, and 36 steps, in
 * three blocks of twelve, end the level. Update shares m_step, m_isSport, m_isFlip, m_isStart and
 * m_lastSlideValue with StartSport, ResetSlide and SportPlay, and it also moves the handle, fills
 * the process bar and plays the drag sound.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level8PageUIController : MonoBehaviour
{

    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform handTip;
    public RectTransform handle;
    public Scrollbar process;

    public Slider sportSlide;
    public Animator arrow;
    private bool m_isProcess;
    private bool m_isSport;
    /// <summary>
    /// Toggled on each reset. After a reset, true means the slider is turned 180 degrees and the
    /// handle runs from x 200 to -200.
    /// </summary>
    private bool m_isFlip;
    private bool m_isStart;
    /// <summary>
    /// Highest slider value reached in this step. The handle and the drag sound react only to
    /// forward movement.
    /// </summary>
    private float m_lastSlideValue;
    /// <summary>
    /// Completed drags, from 0 to 36. It picks the clip and fills the progress bar.
    /// </summary>
    private int m_step;

    private Sequence m_HandTipQue;

    void Awake()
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

    /// <summary>
    /// Waits 1.5 seconds, slides the three buttons in with staggered delays and rope sounds, then
    /// plays a voice line.
    /// </summary>
    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(1.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMap.DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("boy/lv81");
    }

    public void StartSport()
    {
        if (!m_isStart)
        {
            StartCoroutine(SportPlay());
            m_isStart = true;
        }
        // Set on every call, even when the clip has already started, so a call after PauseSport
        // resumes tracking.
        m_isSport = true;
        m_isProcess = true;
        process.gameObject.SetActive(true);
    }

    private void PauseSport()
    {
        // Speed 0 freezes the clip. Clearing m_isSport makes Update stop tracking until StartSport
        // runs again.
        Level8PageManager.Instance.viewController.sport.speed = 0f;
        m_isSport = false;
    }

    private void ResumeSport()
    {
        Level8PageManager.Instance.viewController.sport.speed = 4f;
    }

    private void ResetSlide()
    {
        // Starts the next drag from zero and rotates the slider the other way, so the player drags
        // back in the opposite direction.
        sportSlide.value = 0f;
        if (m_isFlip)
        {
            sportSlide.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            sportSlide.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }
        m_isFlip = !m_isFlip;
        m_lastSlideValue = 0f;
        m_isStart = false;
        sportSlide.enabled = true;
        // Shows arrow child 3 and its animation again, which Update hid at the end of the drag.
        arrow.transform.GetChild(3).gameObject.SetActive(true);
        arrow.enabled = true;
    }

    public IEnumerator SportPlay()
    {
        yield return new WaitForSeconds(0.01f);
        // The clip index is m_step / 12 + 2. Steps 0 to 11 play M7-02, 12 to 23 play M7-03, and 24
        // to 35 play M7-04. For example, step 13 gives 13 / 12 + 2 = 3.
        Level8PageManager.Instance.viewController.sport.Play("M7-0" + (m_step / 12 + 2));
        if (m_step == 12)
        {
            Level8PageManager.Instance.viewController.sport.transform.position = Level8PageManager.Instance.viewController.sitpos.position;
        }
    }

    public void OnClickNext()
    {
        AudioManager.Instance.StopMusicByPath("sport/drag");
        btnNext.gameObject.SetActive(false);
        Level8PageManager.Instance.storyController.StartCoroutine(Level8PageManager.Instance.storyController.ShowAnim());
    }

    public IEnumerator GoNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level8PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2);

        // Saves level 1 as current, stores EndPage in UnlockManager.loadingScenes, and loads
        // LoadingPage.
        int nextLv = 1;
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.instance.SaveLvCompleteCount();
        UnlockManager.loadingScenes = "EndPage";
        SceneManager.LoadScene("LoadingPage");
    }

    void Update()
    {
        if (m_isProcess)
        {
            // Each step is worth 0.0277 of the bar, so 36 steps give 0.9972, nearly full. Step 10
            // with the slider at 0.5 gives (10 + 0.5) × 0.0277 ≈ 0.291.
            process.size = (m_step + sportSlide.value) * 0.0277f;
        }

        if (m_isSport)
        {
            // Only the fractional part of normalizedTime is kept, so a looping clip is compared by
            // its progress within the current cycle.
            float normalizedTime = Level8PageManager.Instance.viewController.sport.GetCurrentAnimatorStateInfo(0).normalizedTime;
            int trunc = (int)normalizedTime;
            normalizedTime -= trunc;
            // The clip pauses once it gets within 0.03 of the slider value, so it cannot run ahead
            // of the drag. For example, with the slider at 0.5, a time of 0.48 is above 0.47 and
            // pauses.
            if (normalizedTime > sportSlide.value - 0.03f)
            {
                PauseSport();
            }
            else
            {
                ResumeSport();
            }
            if (m_isFlip)
            {
                if (sportSlide.value > m_lastSlideValue)
                {
                    m_lastSlideValue = sportSlide.value;
                    // Mirror of the other branch: value 0 puts the handle at x 200 and value 1
                    // puts it at -200.
                    handle.SetLocalPosX(200f - sportSlide.value * 400f);
                    AudioManager.Instance.PlayMusic("sport/drag", 1, true, false, true);
                }
                else
                {
                    AudioManager.Instance.StopMusicByPath("sport/drag");
                }
            }
            else
            {
                if (sportSlide.value > m_lastSlideValue)
                {
                    m_lastSlideValue = sportSlide.value;
                    handle.SetLocalPosX(-200f + sportSlide.value * 400f);
                    AudioManager.Instance.PlayMusic("sport/drag", 1, true, false, true);
                }
                else
                {
                    AudioManager.Instance.StopMusicByPath("sport/drag");
                }
            }
            // At 0.98 the drag counts as done, but the step is counted only once the clip has
            // passed 0.95 of its cycle.
            if (sportSlide.value >= 0.98f)
            {
                sportSlide.enabled = false;
                arrow.enabled = false;
                arrow.transform.GetChild(3).gameObject.SetActive(false);
                if (normalizedTime > 0.95f)
                {
                    m_step++;
                    if (m_step % 12 == 0)
                    {
                        Level8PageManager.Instance.quanpingParticle.Play();
                        AudioManager.Instance.PlaySoundEffect("UI/magic");
                    }
                    if (m_step < 36)
                    {
                        if (m_step == 12)
                        {
                            AudioManager.Instance.PlaySoundEffect("boy/lv82");
                        }
                        else if (m_step == 24)
                        {
                            AudioManager.Instance.PlaySoundEffect("boy/lv83");
                        }
                        ResetSlide();
                    }
                    else
                    {
                        // After step 36 the slider UI is hidden and the manager shows the next
                        // button.
                        PauseSport();
                        m_isProcess = false;
                        process.gameObject.SetActive(false);
                        handle.parent.gameObject.SetActive(false);
                        Level8PageManager.Instance.CheckLevelComplete();
                    }
                }
            }
        }
        else
        {
            AudioManager.Instance.StopMusicByPath("sport/drag");
        }
    }
}

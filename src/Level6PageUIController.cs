/*
 * Runs the level's interface and its drag-to-animate exercise. ShowUI plays the intro, and
 * StartSport begins tracking. From then on, Update pauses or resumes the view controller's
 * animator so its clip never runs ahead of the slider, moves the handle, and counts a stroke when
 * both the slider and the clip reach their end. Strokes alternate direction through ResetSlide,
 * and every 12 strokes move to the next clip. After 36 strokes the manager's CheckLevelComplete
 * shows the next button, and OnClickNext then runs GoNext to show a daily popup, save the next
 * level and load the loading scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
 using DG.Tweening;
using UnityEngine.UI;

public class Level6PageUIController : MonoBehaviour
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
    /// <summary>
    /// While true, Update fills the progress bar from m_step and the slider.
    /// </summary>
    bool m_isProcess;
    /// <summary>
    /// While true, Update syncs the animator to the slider; PauseSport clears it, so syncing stops
    /// until StartSport runs again.
    /// </summary>
    bool m_isSport;
    /// <summary>
    /// Toggled by ResetSlide after each stroke; it selects which way the handle moves and which
    /// slider rotation comes next.
    /// </summary>
    bool m_isFlip;
    /// <summary>
    /// True once SportPlay has been started for the current stroke; ResetSlide clears it so the
    /// next stroke restarts the clip.
    /// </summary>
    bool m_isStart;
    /// <summary>
    /// Highest slider value reached in this stroke; the handle and drag sound react only to values
    /// above it, so dragging back does nothing.
    /// </summary>
    float m_lastSlideValue;
    /// <summary>
    /// Completed strokes, 0 to 36; m_step / 12 picks the clip, and reaching 36 ends the level.
    /// </summary>
    int m_step;

    #region UnityFunc
    void Awake()
	{
       
    }
    #endregion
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
    /// Waits 1 s and plays the intro voice line, then after 0.5 s slides the map, more-games and
    /// photo buttons into place with staggered OutBack tweens and rope sounds.
    /// </summary>
    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(1f);
        if (UnlockManager.currentSex)
        {
            AudioManager.Instance.PlaySoundEffect("boy/lv61");

        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("girl/lv61");
        }
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);
    }


    #region CustomFunc
    Sequence m_HandTipQue;
    public void StartSport()
    {
        // The guard keeps repeated calls within one stroke from restarting the clip.
        if (!m_isStart)
        {
            StartCoroutine(SportPlay());
            m_isStart = true;
        }
        m_isSport = true;
        m_isProcess = true;
        process.gameObject.SetActive(true);
    }
    void PauseSport()
    {
        // Speed 0 freezes the clip where it is; ResumeSport sets the speed back to 3.
        Level6PageManager.Instance.viewController.sport.speed = 0;
        m_isSport = false;
    }
    void ResumeSport()
    {
        Level6PageManager.Instance.viewController.sport.speed = 3;
    }
    void ResetSlide()
    {
        sportSlide.value = 0;
        // Alternates the slider between 0 and 180 degrees so each stroke is dragged the opposite
        // way: after the first stroke m_isFlip is false, so the slider turns to 180 and m_isFlip
        // becomes true; after the second stroke it returns to 0.
        if (m_isFlip)
        {
            sportSlide.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            sportSlide.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
           
        }
        m_isFlip = !m_isFlip;
        m_lastSlideValue = 0;
        m_isStart = false;
        sportSlide.enabled = true;
        // Re-shows the arrow and its fourth child, which Update's completion branch hid.
        arrow.transform.GetChild(3).gameObject.SetActive(true);
        arrow.enabled = true;
    }
    public IEnumerator SportPlay()
    {
        yield return new WaitForSeconds(0.01f);
        // The clip number is m_step / 12 plus 4 when currentSex is true, else plus 1; for example,
        // m_step 13 gives "M6-05" or "M6-02".
        if (UnlockManager.currentSex)
        {
            Level6PageManager.Instance.viewController.sport.Play("M6-0"+(m_step/12+4));
        }
        else
        {
            Level6PageManager.Instance.viewController.sport.Play("M6-0" + (m_step / 12 + 1));
        }
    }
    public void OnClickNext()
    {
        AudioManager.Instance.StopMusicByPath("sport/drag");
        Level6PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        // Hiding the button stops a second click from starting another GoNext.
        btnNext.gameObject.SetActive(false);
        
        StartCoroutine(GoNext());
    }
    /// <summary>
    /// After 1.5 s shows the daily popup set to day 5, waits 7 s, then plays the finish effect. Two
    /// seconds later it saves the next level (14 when currentSex is true, else 7), stores "MapPage"
    /// in UnlockManager.loadingScenes and loads the LoadingPage scene.
    /// </summary>
    public IEnumerator GoNext()
    {
        yield return new WaitForSeconds(1.5f);
        if (UnlockManager.currentSex)
        {
            var dailyPopUp = BasePopUp.Show<DailyBoyController>("DailyBoy", null);
            dailyPopUp.SetDay(5);
        }
        else
        {
            var dailyPopUp = BasePopUp.Show<DailyGirlController>("DailyGirl", null);
            dailyPopUp.SetDay(5);
        }
        yield return new WaitForSeconds(7f);
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level6PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2f);
        int nextLv;
        if (UnlockManager.currentSex)
        {
            nextLv = 14;
        }
        else
        {
            nextLv = 7;
        }
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.loadingScenes = "MapPage";

        SceneManager.LoadScene("LoadingPage");
    }
    void Update()
    {
        if (m_isProcess)
        {
            // Each stroke adds 0.0277, so 36 strokes give 0.9972; for example, m_step 5 with the
            // slider at 0.5 gives 5.5 × 0.0277 = 0.15235.
            process.size = (m_step + sportSlide.value) * 0.0277f;
        }
        if (m_isSport)
        {
            var time = Level6PageManager.Instance.viewController.sport.GetCurrentAnimatorStateInfo(0).normalizedTime;
            // Keeps only the fractional part of the looping clip's normalized time, so 2.37
            // becomes 0.37 and can be compared with the slider's 0..1 value.
            int integerPart = (int)time;
            time = time - integerPart;
            // The clip pauses once it is within 0.05 of the slider: with the slider at 0.4, a time
            // of 0.37 is above 0.35 and pauses, while 0.30 resumes at speed 3.
            if (time>sportSlide.value-0.05f)
            {
                PauseSport();
            }
            else
            {
                ResumeSport();
            }
            // When flipped, the handle runs from x 200 to -200, otherwise from -200 to 200; both
            // map slider 0..1 over 400 units, so a value of 0.25 gives 100 or -100.
            if (m_isFlip)
            {
                if (sportSlide.value > m_lastSlideValue)
                {
                    m_lastSlideValue = sportSlide.value;
                    handle.SetLocalPosX(200 - sportSlide.value * 400);
                    AudioManager.Instance.PlayMusic("sport/drag");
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
                    handle.SetLocalPosX(-200 + sportSlide.value * 400);
                    AudioManager.Instance.PlayMusic("sport/drag");
                }
                else
                {
                    AudioManager.Instance.StopMusicByPath("sport/drag");
                }
            }
            // At 0.99 the stroke is locked and the slider and arrow stop; the step is counted only
            // once the clip has also passed 0.94 of its cycle, so the animation finishes before
            // the next stroke.
            if (sportSlide.value>=0.99f)
            {
                sportSlide.enabled = false;
                arrow.enabled = false;
                arrow.transform.GetChild(3).gameObject.SetActive(false);
                if (time>0.94f)
                {
                    m_step++;
                    // Every 12th stroke, where the clip changes, plays the full-screen particle
                    // and a magic sound.
                    if (m_step%12==0)
                    {
                        Level6PageManager.Instance.quanpingParticle.Play();
                        AudioManager.Instance.PlaySoundEffect("UI/magic");
                    }
                    // Steps 12 and 24 add voice lines, and any step below 36 calls ResetSlide to
                    // prepare the next stroke.
                    if (m_step < 36)
                    {
                        if (UnlockManager.currentSex)
                        {
                            if (m_step == 12)
                            {
                                AudioManager.Instance.PlaySoundEffect("boy/lv62");

                            }
                            else if (m_step == 24)
                            {
                                AudioManager.Instance.PlaySoundEffect("boy/lv63");

                            }
                        }
                        else
                        {
                            if (m_step == 12)
                            {
                                AudioManager.Instance.PlaySoundEffect("girl/lv62");

                            }
                            else if (m_step == 24)
                            {
                                AudioManager.Instance.PlaySoundEffect("girl/lv63");

                            }
                        }
                        ResetSlide();
                    }
                    else
                    {
                        // At 36 the final voice line plays only when currentSex is false; then the
                        // clip freezes, the bar and handle are hidden and the level is marked
                        // complete.
                        if (!UnlockManager.currentSex)
                        {
                            AudioManager.Instance.PlaySoundEffect("girl/lv64");

                        }
                        PauseSport();
                        m_isProcess = false;
                        process.gameObject.SetActive(false);
                        handle.parent.gameObject.SetActive(false);
                        Level6PageManager.Instance.CheckLevelComplete(true);
                    }

                }
            }
           

        }
        else
        {
            // Stops the drag loop whenever syncing is off, including right after PauseSport.
            AudioManager.Instance.StopMusicByPath("sport/drag");
        }
    }
  
   
    #endregion
}

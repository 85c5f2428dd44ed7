/*
 * Runs the third level's drag exercise. The player drags sportSlide, and Update lets the view's
 * animator run only while its loop position trails the slider, so the clip follows the drag. Each
 * finished drag whose clip also completes counts one rep in m_step. The slider then flips
 * direction, and the next StartSport call starts a new clip through SportPlay. At 36 reps the bar
 * hides and Level3PageManager.CheckLevelComplete shows the next button, whose OnClickNext chain
 * shows a popup and returns to the map.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level3PageUIController : MonoBehaviour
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
    /// m_isProcess drives the progress bar and m_isSport the animation tracking in Update;
    /// m_isStart keeps StartSport from launching SportPlay twice within one rep.
    /// </summary>
    private bool m_isProcess;
    private bool m_isSport;
    private bool m_isFlip;
    private bool m_isStart;
    /// <summary>
    /// Highest slider value reached this rep; the drag sound plays only while the value climbs past
    /// it.
    /// </summary>
    private float m_lastSlideValue;
    /// <summary>
    /// Completed reps, from 0 up to 36.
    /// </summary>
    private int m_step;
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

    public System.Collections.IEnumerator ShowUI()
    {
        // Waits 1.5 s, then drops the top buttons into place with OutBack tweens staggered by
        // SetDelay, and 0.5 s later plays the opening voice line.
        yield return new WaitForSeconds(1.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0, true);
        btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.2f, true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 0.5f, true);
        yield return new WaitForSeconds(0.5f);
        if(UnlockManager.currentSex)
        {
            AudioManager.Instance.PlaySoundEffect("boy/lv31", 1.0f, 0, true);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("girl/lv31", 1.0f, 0, true);
        }
    }
    
    public void StartSport()
    {
        // Only the first call in a rep starts a clip; ResetSlide clears m_isStart so the next rep
        // gets a new one.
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
        // Speed 0 freezes the clip, and clearing m_isSport also stops the tracking branch of
        // Update until StartSport runs again.
        Level3PageManager.Instance.viewController.sport.speed = 0;
        m_isSport = false;
    }

    void ResumeSport()
    {
        // Speed 5 lets the clip advance until Update sees it catch up with the slider.
        Level3PageManager.Instance.viewController.sport.speed = 5;
    }
    
    void ResetSlide()
    {
        sportSlide.value = 0;
        // The slider turns 180° on alternate reps so each rep is dragged the opposite way;
        // m_isFlip ends up true after a reset that rotated it, matching the mirrored handle path
        // in Update.
        if(m_isFlip)
        {
            sportSlide.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            sportSlide.transform.localRotation = Quaternion.Euler(new Vector3(0,0,180));
        }
        m_isFlip = !m_isFlip;
        m_lastSlideValue = 0;
        m_isStart = false;
        sportSlide.enabled = true;
        // Re-enables the slider and the arrow hint that Update hid when the rep's drag reached the
        // end.
        arrow.transform.GetChild(3).gameObject.SetActive(true);
        arrow.enabled = true;
    }

    public System.Collections.IEnumerator SportPlay()
    {
        yield return new WaitForSeconds(0.01f);
        if(UnlockManager.currentSex)
        {
            // Clips alternate in blocks of nine reps: steps 0–8 and 18–26 use one clip, and 9–17
            // and 27–35 use the other.
            if(m_step < 9 || (m_step >= 18 && m_step < 27))
            {     
                Level3PageManager.Instance.viewController.sport.Play("M3-04");
            }
            else
            {
                Level3PageManager.Instance.viewController.sport.Play("M3-03");
            }      
        }
        else
        {
            if(m_step < 9 || (m_step >= 18 && m_step < 27))
            {     
                Level3PageManager.Instance.viewController.sport.Play("M3-02");
            }
            else
            {
                Level3PageManager.Instance.viewController.sport.Play("M3-01");
            }    
        }
    }

    public void OnClickNext()
    {
        // The looping drag sound may still be playing from the last rep.
        AudioManager.Instance.StopMusicByPath("sport/drag");
        Level3PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0, true);
        btnNext.gameObject.SetActive(false);
        StartCoroutine(GoNext());
    }
    public System.Collections.IEnumerator GoNext()
    {
        // The scene change comes 1.5 + 7 + 2 = 10.5 s after the tap, and the popup shows day 2.
        yield return new WaitForSeconds(1.5f);
        if(UnlockManager.currentSex)
        {
            DailyBoyController panel = BasePopUp.Show<DailyBoyController> ("DailyBoy");
            panel.SetDay(2);
        }
        else
        {
            DailyGirlController panel = BasePopUp.Show<DailyGirlController> ("DailyGirl");
            panel.SetDay(2);
        }
        yield return new WaitForSeconds(7);
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1.0f, 0, true);
        Level3PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2f);
        int nextLv;
        if(UnlockManager.currentSex)
        {
            nextLv = 11;
        }
        else
        {
            nextLv = 4;
        }
        // currentLv is set here even when CheckLevelComplete left the map level alone, then
        // LoadingPage loads with loadingScenes set to MapPage.
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv ();
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene ("LoadingPage");
    }
    
    void Update()
    {
        if(m_isProcess)
        {
            // The bar fills in 36 steps plus the current drag: 36 × 0.0277 ≈ 0.997. For example, 9
            // reps with the slider at 0.5 give 9.5 × 0.0277 ≈ 0.263.
            process.size = (m_step + sportSlide.value) * 0.0277f;
        }
        if(m_isSport)
        {
            float time = Level3PageManager.Instance.viewController.sport.GetCurrentAnimatorStateInfo(0).normalizedTime;
            int integerPart = (int)time;
            // Keeps only the position within the current loop: a normalizedTime of 2.4 becomes
            // 0.4.
            time = time - integerPart;
            // The clip runs only while it trails the slider by more than 0.02; with the slider at
            // 0.5 it may reach 0.48 before pausing.
            if(time > sportSlide.value - 0.02f)
            {
                PauseSport();
            }
            else
            {
                ResumeSport();
            }
            if(m_isFlip)
            {
                // Only forward drag counts: m_lastSlideValue only rises, so dragging back stops
                // the drag sound and leaves the handle in place.
                if(sportSlide.value > m_lastSlideValue)
                {
                    m_lastSlideValue = sportSlide.value;
                    // Handle X runs from 200 to -200 on flipped reps and from -200 to 200
                    // otherwise; a slider value of 0.25 gives 100 here and -100 below.
                    handle.SetLocalPosX(200 - sportSlide.value*400);
                    AudioManager.Instance.PlayMusic("sport/drag", 1, true);
                }
                else
                {
                    AudioManager.Instance.StopMusicByPath("sport/drag");
                }
            }
            else
            {
                if(sportSlide.value > m_lastSlideValue)
                {
                    m_lastSlideValue = sportSlide.value;
                    handle.SetLocalPosX(-200 + sportSlide.value*400);
                    AudioManager.Instance.PlayMusic("sport/drag", 1, true);
                }
                else
                {
                    AudioManager.Instance.StopMusicByPath("sport/drag");
                }
            }
            
            // Near the end the drag is locked, but the rep counts only once the clip passes 0.96
            // of its loop, which can take further frames while tracking is on.
            if(sportSlide.value >= 0.98f)
            {
                sportSlide.enabled = false;
                
                arrow.enabled = false;
                arrow.transform.GetChild(3).gameObject.SetActive(false);
                if(time > 0.96f)
                {
                    m_step ++;
                    // Every ninth rep (9, 18, 27, 36) plays the full-screen particle and sound.
                    if(m_step%9 == 0)
                    {
                        Level3PageManager.Instance.quanpingParticle.Play();
                        AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0, true);
                    }
                    // Voice lines mark reps 9 and 18; reaching 36 ends the level instead of
                    // resetting.
                    if(m_step < 36)
                    {
                        if(UnlockManager.currentSex)
                        {
                            if(m_step == 9)
                            {
                                AudioManager.Instance.PlaySoundEffect("boy/lv32", 1.0f, 0, true);
                            }
                            else if(m_step == 18)
                            {
                                AudioManager.Instance.PlaySoundEffect("boy/lv33", 1.0f, 0, true);
                            }
                        }
                        else
                        {
                            if(m_step == 9)
                            {
                                AudioManager.Instance.PlaySoundEffect("girl/lv32", 1.0f, 0, true);
                            }
                            else if(m_step == 18)
                            {
                                AudioManager.Instance.PlaySoundEffect("girl/lv33", 1.0f, 0, true);
                            }
                        }
                        ResetSlide();
                    }
                    else
                    {
                        // Only the false branch of currentSex has a closing voice line.
                        if(!UnlockManager.currentSex)
                        {
                            AudioManager.Instance.PlaySoundEffect("girl/lv34", 1.0f, 0, true);
                        }
                        // With tracking and m_isProcess both off, neither the clip nor the bar
                        // updates again and no further reps are counted.
                        PauseSport();
                        m_isProcess = false;
                        process.gameObject.SetActive(false);
                        handle.parent.gameObject.SetActive(false);
                        Level3PageManager.Instance.CheckLevelComplete();
                    }
                }
            }
        }
        else
        {
            // While tracking is off, the drag sound is stopped every frame.
            AudioManager.Instance.StopMusicByPath("sport/drag");
        }
    }
}

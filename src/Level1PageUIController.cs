/*
 * Runs the treadmill speed game: after the start press the speed climbs on its own from 1 to 5,
 * then the player uses the add and subtract buttons to match a randomly drawn target speed before
 * a countdown bar drains. Each match advances m_step, fills process1 by a fifth and draws a new
 * target, while a drained countdown pulses board2 and draws a new target without advancing. After
 * five matches the runner slows to a stop and the level is reported complete, and the next button
 * leads through a popup to the map scene. Update drives footstep sounds and both bars frame by
 * frame from flags that JudgeSuccess and SetTargetSpeed set.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level1PageUIController : MonoBehaviour
{
    //Buttons
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform board1;
    public RectTransform board2;
    public RectTransform handTip;

    public Button btnAdd;
    public Button btnSub;
    public Button btnStart;
    public Text text1;
    public Text text2;

    //Game
    public Scrollbar process1;
    public Scrollbar process2;
    /// <summary>
    /// Set on each match so Update grows process1 toward m_step * 0.2; Update clears it once the
    /// bar reaches that value.
    /// </summary>
    private bool m_isProcess1 = false;
    /// <summary>
    /// True while the countdown bar drains; set by SetTargetSpeed, cleared on a match or when the
    /// bar runs out.
    /// </summary>
    private bool m_isProcess2 = false;

    private Sequence m_HandTipQue;

    private int m_speed;
    /// <summary>
    /// Zero means no target is active; JudgeSuccess only ever sees a speed of 1 or more, so zero
    /// never matches.
    /// </summary>
    private int m_targetSpeed;
    /// <summary>
    /// Count of matched targets; the fifth ends the level.
    /// </summary>
    private int m_step = 0;
    /// <summary>
    /// Counts frames while running and is used only to space footstep sounds.
    /// </summary>
    private int m_frameCount = 0;

    void Awake()
    {
    }

    public void Init()
    {
        // currentSex picks which of two idle states plays; the same true/false split chooses clips
        // and voice lines throughout.
        if (UnlockManager.currentSex)
        {
            Level1PageManager.Instance.viewController.running.Play("M0-02");
        }
        else
        {
            Level1PageManager.Instance.viewController.running.Play("M0-01");
        }

        Level1PageManager.Instance.viewController.running.transform.localScale = Vector3.one * 0.8f;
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
        // Any earlier loop is killed first so two sequences never move the hand at once.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // Color is reset to opaque white because a killed loop may have stopped partway through
        // its fade-out.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        // As the last sibling the hint is drawn above its siblings.
        handTip.transform.SetAsLastSibling();

        m_HandTipQue = DG.Tweening.DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, duration).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // A loop count of -1 repeats until HideHandTip or another ShowHandTip kills it; one cycle
        // lasts duration plus 0.6 seconds.
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public IEnumerator ShowUI()
    {
        // After a 1.5 second pause the map, more-games and photo buttons slide down with OutBack
        // overshoot, staggered by their 0.1 and 0.2 second delays.
        yield return new WaitForSeconds(1.5f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);
        btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f, true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f, true);

        yield return new WaitForSeconds(0.5f);

        if (UnlockManager.currentSex)
        {
            AudioManager.Instance.PlaySoundEffect("boy/lv11", 1, 0, true);
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("girl/lv11", 1, 0, true);
        }
        HowToPlay();
    }

    public void HowToPlay()
    {
        BasePopUp.Show<GuidePopUp>("GuidePopUp");
    }

    public void OnBtnStart()
    {
        // Disabling btnStart stops further clicks from launching a second StartAddSpeed coroutine.
        handTip.gameObject.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("sport/changespeed", 1, 0, true);
        btnStart.enabled = false;
        // Speed 1 matches the 0.5 animator speed set below, the same value SetSpeed gives for 1.
        m_speed = 1;
        text1.text = m_speed + ".00";

        if (UnlockManager.currentSex)
        {
            Level1PageManager.Instance.viewController.running.Play("M1-02");
        }
        else
        {
            Level1PageManager.Instance.viewController.running.Play("M1-01");
        }
        Level1PageManager.Instance.viewController.running.speed = 0.5f;

        Level1PageManager.Instance.viewController.machine.enabled = true;
        Level1PageManager.Instance.viewController.machine.speed = 0.5f;
        StartCoroutine(StartAddSpeed());
    }

    /// <summary>
    /// Raises the speed from 1 to 5 through OnBtnAdd, one step per second; these steps are silent
    /// because OnBtnAdd only plays the change sound from speed 5 up, and JudgeSuccess cannot match
    /// while m_targetSpeed is still 0. Once board2 has grown in, the first target is drawn and the
    /// buttons and hint become live.
    /// </summary>
    private IEnumerator StartAddSpeed()
    {
        yield return new WaitForSeconds(1.0f);
        OnBtnAdd();
        yield return new WaitForSeconds(1.0f);
        OnBtnAdd();
        yield return new WaitForSeconds(1.0f);
        OnBtnAdd();
        yield return new WaitForSeconds(1.0f);
        OnBtnAdd();
        process1.gameObject.SetActive(true);
        board2.DOScale(1, 0.5f).OnComplete(() =>
        {
            SetTargetSpeed();
            btnAdd.enabled = true;
            btnSub.enabled = true;
            handTip.gameObject.SetActive(true);
            handTip.localPosition = new Vector3(2, -390);
        });
    }

    /// <summary>
    /// Speed is capped at 14: from 13 a press gives 14, and at 14 the error sound plays instead.
    /// </summary>
    public void OnBtnAdd()
    {
        if (m_speed < 14)
        {
            if (m_speed >= 5)
            {
                AudioManager.Instance.PlaySoundEffect("sport/changespeed", 1, 0, true);
            }
            m_speed++;
            text1.text = m_speed + ".00";
            Level1PageManager.Instance.viewController.SetSpeed(m_speed);
            JudgeSuccess();
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("sport/speederror", 1, 0, true);
        }
    }

    public void OnBtnSub()
    {
        // The player cannot go below 6, so with the cap of 14 manual play stays in 6 to 14, the
        // range SetTargetSpeed draws from.
        if (m_speed > 6)
        {
            AudioManager.Instance.PlaySoundEffect("sport/changespeed", 1, 0, true);
            m_speed--;
            text1.text = m_speed + ".00";
            Level1PageManager.Instance.viewController.SetSpeed(m_speed);
            JudgeSuccess();
        }
        else
        {
            AudioManager.Instance.PlaySoundEffect("sport/speederror", 1, 0, true);
        }
    }

    private void JudgeSuccess()
    {
        if (m_targetSpeed == m_speed)
        {
            AudioManager.Instance.StopMusicByPath("sport/countdown");
            AudioManager.Instance.PlaySoundEffect("sport/right", 1, 0, true);
            handTip.gameObject.SetActive(false);
            Level1PageManager.Instance.quanpingParticle.Play();
            m_step++;
            // The old target no longer counts while the next one is picked.
            m_targetSpeed = 0;

            // Starts the progress fill in Update and stops the countdown drain so it cannot time
            // out after the match.
            m_isProcess1 = true;
            m_isProcess2 = false;

            // The fifth match leaves m_targetSpeed at 0, so no later press can match.
            if (m_step == 5)
            {
                if (!UnlockManager.currentSex)
                {
                    AudioManager.Instance.PlaySoundEffect("girl/lv12", 1, 0, true);
                }
                Level1PageManager.Instance.CheckLevelComplete();
                board2.DOScale(0, 0.5f);
                board1.DOScale(0, 0.5f);
                StartCoroutine(StopRun()); 
            }
            else
            {
                // Other matches draw the next target only after board1 has scaled to 1 over one
                // second.
                board1.DOScale(1, 1).OnComplete(() =>
               {
                   SetTargetSpeed();
               });
            }
        }
    }

    /// <summary>
    /// Step 0 draws 1 to 9 and adds 5, giving 6 to 14. Later steps draw 6 to 9 and add 5 when the
    /// draw is no more than 2 below the current speed, e.g. at speed 9 a draw of 6 stays 6 while 7,
    /// 8 or 9 become 12, 13 or 14, so every later target is at least 3 away from the current speed.
    /// </summary>
    private void SetTargetSpeed()
    {
        if (m_step == 0)
        {
            m_targetSpeed = Random.Range(1, 10) + 5;
        }
        else
        {
            m_targetSpeed = Random.Range(6, 10);
            if (m_targetSpeed >= m_speed - 2)
            {
                m_targetSpeed += 5;
            }
        }
        
        text2.text = m_targetSpeed + ".00";
        m_isProcess2 = true;
        // A full bar plus m_isProcess2 restarts the drain in Update.
        process2.size = 1.0f;
        btnAdd.enabled = true;
        btnSub.enabled = true;
        AudioManager.Instance.PlayMusic("sport/countdown", 1, true, false, true);
    }

    /// <summary>
    /// Lowers the speed by one every 0.3 seconds down to 1, e.g. 13 steps and about 3.9 seconds
    /// from 14, then plays the idle state that Init uses; footsteps stop once the speed is 1.
    /// </summary>
    private IEnumerator StopRun()
    {
        while (m_speed > 1)
        {
            m_speed--;
            Level1PageManager.Instance.viewController.SetSpeed(m_speed);
            yield return new WaitForSeconds(0.3f);
        }

        if (UnlockManager.currentSex)
        {
            Level1PageManager.Instance.viewController.running.Play("M0-02");
        }
        else
        {
            Level1PageManager.Instance.viewController.running.Play("M0-01");
        }
    }

    public void OnClickNext()
    {
        Level1PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0, true);
        // Hiding the button at once keeps a second click from starting a second GoNext.
        btnNext.gameObject.SetActive(false);
        StartCoroutine(GoNext());
    }

    public IEnumerator GoNext()
    {
        yield return new WaitForSeconds(1.5f);
        if (UnlockManager.currentSex)
        {
            DailyBoyController controller = BasePopUp.Show<DailyBoyController>("DailyBoy");
            controller.SetDay(0);
        }
        else
        {
            DailyGirlController controller = BasePopUp.Show<DailyGirlController>("DailyGirl");
            controller.SetDay(0);
        }

        yield return new WaitForSeconds(7);
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1, 0, true);
        Level1PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2);
        int nextLv;
        // The two branches lead to levels 9 and 2, and currentLv is saved before the scene load.
        if (UnlockManager.currentSex)
        {
            nextLv = 9;
        }
        else
        { nextLv = 2; }
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
    }

    void Update()
    {
        if (m_speed > 1)
        {
            m_frameCount++;
            // The interval is (20 - speed) * 5 frames, e.g. 75 at speed 5 and 30 at 14, so steps
            // quicken with speed; the cap of 14 keeps the divisor positive.
            if (m_frameCount % ((20 - m_speed) * 5) == 0)
            {
                AudioManager.Instance.PlaySoundEffect("sport/footstep-run", 1, 0, true);
            }
        }

        // The fill grows 0.02 per frame, about ten frames per match, and its last step snaps to
        // m_step * 0.2 exactly.
        if (m_isProcess1 && process1.size < m_step * 0.2f)
        {
            if (process1.size <= m_step * 0.2f - 0.02f)
            {
                
                process1.size += 0.02f;
            }
            else
            {
                process1.size = m_step * 0.2f;
                m_isProcess1 = false;
                if (m_step == 5)
                {
                    process1.gameObject.SetActive(false);
                }
            }
        }

        if (m_isProcess2)
        {
            // Draining 0.002 per frame empties a full bar in about 500 frames, so the time allowed
            // is counted in frames.
            if (process2.size >= 0.002f)
            {
                process2.size -= 0.002f;
            }
            else
            {
                AudioManager.Instance.StopMusicByPath("sport/countdown");
                process2.size = 0;
                m_isProcess2 = false;
                // Buttons stay disabled until SetTargetSpeed re-enables them after the pulse, so
                // no match can land during it.
                btnAdd.enabled = false;
                btnSub.enabled = false;
                // Four yoyo loops of 0.5 seconds pulse board2 down to 0.8 and back twice, ending
                // at its starting scale after two seconds; then a new target is drawn without
                // advancing m_step.
                board2.DOScale(0.8f, 0.5f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
                {
                    SetTargetSpeed();
                });
            }
        }
    }

    private void OnDisable()
    {
        // Stops the looping countdown so it does not keep playing after this object is disabled.
        AudioManager.Instance.StopMusicByPath("sport/countdown");
    }
}

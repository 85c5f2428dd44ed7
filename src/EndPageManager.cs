/*
 * Plays the ending scene in one of two ways, chosen by UnlockManager.currentSex. When it is false,
 * the scene is a dialogue of numbered lines. When it is true, a short timed animation plays and
 * ends by opening a screenshot popup. Init sets the backgrounds, places the boy and picks the
 * music, and OnLoadingRemoved starts the matching coroutine. In the dialogue, StartStory runs once
 * per line: it reads m_step, shows one typed line with its animation and voice clip, and advances
 * m_step. OnClickSkip restarts it to reach the next line, until the last branch hands off to Skip
 * and the map.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class EndPageManager : GamePageManager
{
    /// <summary>
    /// Assigned in Init, not Awake, so Skip's use of Instance depends on Init having run.
    /// </summary>
    public static EndPageManager Instance;

    [Space]
    public SpriteRenderer bg;
    public Image bgup;
    public Animator girl;
    public Animator boy;
    public RectTransform talkUI;
    public RectTransform arrow1;
    public RectTransform arrow2;
    public RectTransform btnSkip;
    public Text text;
    public AudioClip bgm1;
    public AudioClip bgm2;

    /// <summary>
    /// Gate for OnClickSkip: set once a line has started and cleared when a skip is taken, so
    /// clicks before the next line begins do nothing.
    /// </summary>
    bool m_skip = false;
    float m_posX;

    private void Awake()
    {
    }

    /// <summary>
    /// Index of the line StartStory shows next, starting at 1; every branch but the last increments
    /// it, so a restart never repeats a line.
    /// </summary>
    int m_step = 1;

    protected override void Init()
    {
        Instance = this;

        bg.sprite = BasePageManager.loadedSprite["HUGS1010/bg/meeting_bg.png"];
        bgup.sprite = BasePageManager.loadedSprite["HUGS1010/bg/meeting_bg_up.png"];

        // With currentSex set, the boy starts at full size (scale 100); otherwise he starts
        // walking and is shrunk and moved in at step 4.
        if (UnlockManager.currentSex)
        {
            boy.transform.localScale = Vector3.one * 100f;
        }
        else
        {
            boy.Play("ending_breath_01_walk");
        }

        if (UnlockManager.currentSex)
        {
            AudioManager.Instance.PlayBgMusic(bgm2, true);
        }
        else
        {
            AudioManager.Instance.PlayBgMusic(bgm1, true);
        }
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_animation");

        bgup.enabled = true;
        if (UnlockManager.currentSex)
        {
            StartCoroutine(StartStory2());
        }
        else
        {
            StartCoroutine(StartStory());
        }
    }

    IEnumerator StartStory()
    {
        // Both arrows are hidden on every call; the branch then shows arrow1 for the boy's lines
        // and arrow2 for the girl's, and neither for the first three lines.
        arrow1.gameObject.SetActive(false);
        arrow2.gameObject.SetActive(false);
        if (m_step == 1)
        {
            // Only step 1 waits before speaking, a frame plus one second, while m_skip is still
            // false so clicks are ignored.
            yield return new WaitForEndOfFrame();
            m_step = 2;
            yield return new WaitForSeconds(1f);
            talkUI.gameObject.SetActive(true);
            girl.Play("ending_01");
            text.DOText("It's been years. Aiden was so cute back then. ", 3.6f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/girl2");
        }
        else if (m_step == 2)
        {
            m_step = 3;
            // Each branch stops the previous line's voice clip by path before playing its own, so
            // lines do not overlap when skipped.
            AudioManager.Instance.StopMusicByPath("End/girl2");
            girl.Play("ending_02");
            text.DOText("We made such a great couple and everyone else would agree!", 3.3f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/girl3");
        }
        else if (m_step == 3)
        {
            m_step = 4;
            AudioManager.Instance.StopMusicByPath("End/girl3");
            girl.Play("ending_03");
            text.DOText("Still twenty minutes to go. I may be too early. But I can't wait to see his cute face... oh my Aiden.", 8.1f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/girl4");
        }
        else if (m_step == 4)
        {
            m_step = 5;
            AudioManager.Instance.StopMusicByPath("End/girl4");
            arrow2.gameObject.SetActive(true);
            // The skip button is hidden because this line advances itself: 0.5 s plus 4.8 s in
            // (5.3 s, matching the typing time) it calls OnClickSkip, which ends this coroutine
            // and starts step 5.
            btnSkip.gameObject.SetActive(false);
            girl.Play("ending_04");
            text.DOText("Oh God is that Aiden? He's walking toward me with a bunch of flowers. ", 5.3f);
            AudioManager.Instance.PlayMusic("End/girl5");
            m_skip = true;
            yield return new WaitForSeconds(.5f);
            // The boy goes from scale 10 at local (80, 147) to scale 100 at (151, -428) over 8 s.
            // These are tweens, not coroutines, so StopAllCoroutines leaves them running into step
            // 5.
            boy.transform.localPosition = new Vector3(8f * 10f, 14.7f * 10f);
            boy.transform.localScale = Vector3.one * 10f;
            boy.transform.DOLocalMove(new Vector3(15.1f * 10f, -42.8f * 10f), 8f).SetEase(Ease.InQuad);
            boy.transform.DOScale(100f, 8f).SetEase(Ease.InQuad);
            yield return new WaitForSeconds(4.8f);
            OnClickSkip();
        }
        else if (m_step == 5)
        {
            m_step = 6;
            AudioManager.Instance.StopMusicByPath("End/girl5");
            arrow2.gameObject.SetActive(true);
            girl.Play("ending_05");
            text.DOText("Wait. Has he put on some real weight...?", 3.2f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/girl6");
            // The walk tween began 0.5 s into step 4 and lasts 8 s, so it ends 8.5 s in. Step 5
            // starts 5.3 s in on the automatic advance, so the tween ends 3.2 s into step 5. This
            // wait therefore switches the boy to breathing and restores the skip button as the
            // tween ends.
            yield return new WaitForSeconds(3.2f);
            boy.Play("ending_breath_01");
            btnSkip.gameObject.SetActive(true);
        }
        else if (m_step == 6)
        {
            m_step = 7;
            girl.Play("ending_breath");
            AudioManager.Instance.StopMusicByPath("End/girl6");
            arrow1.gameObject.SetActive(true);
            boy.Play("ending_01");
            text.DOText("Hi, Amanda! You haven't changed at all! Still that cute little girl in my heart.", 5.2f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/boy1");
        }
        else if (m_step == 7)
        {
            m_step = 8;
            boy.Play("ending_breath_01");
            AudioManager.Instance.StopMusicByPath("End/boy1");
            arrow2.gameObject.SetActive(true);
            girl.Play("ending_06");
            text.DOText("Hi, Aiden... yeah, but you seem to have changed a lot...", 6f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/girl7");
        }
        else if (m_step == 8)
        {
            m_step = 9;
            girl.Play("ending_breath");
            AudioManager.Instance.StopMusicByPath("End/girl7");
            arrow1.gameObject.SetActive(true);
            boy.Play("ending_02");
            text.DOText("Yes, you are right. My schedule was busy, and I didn't really have time to exercise much. ", 5.2f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/boy2");
        }
        else if (m_step == 9)
        {
            m_step = 10;
            AudioManager.Instance.StopMusicByPath("End/boy2");
            arrow1.gameObject.SetActive(true);
            boy.Play("ending_03");
            text.DOText("Do you mind?", 1.2f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/boy3");
        }
        else if (m_step == 10)
        {
            m_step = 11;
            boy.Play("ending_breath_01");
            AudioManager.Instance.StopMusicByPath("End/boy3");
            arrow2.gameObject.SetActive(true);
            girl.Play("ending_07");
            text.DOText("Actually... I've been working out lately. You should go to the gym with me! ", 5.2f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/girl8");
        }
        else if (m_step == 11)
        {
            m_step = 12;
            AudioManager.Instance.StopMusicByPath("End/girl8");
            arrow2.gameObject.SetActive(true);
            girl.Play("ending_08");
            text.DOText("We can be the cute couple just like we used to be!", 3.6f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/girl9");
        }
        else if (m_step == 12)
        {
            m_step = 13;
            girl.Play("ending_breath");
            AudioManager.Instance.StopMusicByPath("End/girl9");
            arrow1.gameObject.SetActive(true);
            boy.Play("ending_04");
            text.DOText("I'm thinking the same thing, especially when I see you still keep fit so well. ", 4.5f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/boy4");
        }
        else if (m_step == 13)
        {
            m_step = 14;
            AudioManager.Instance.StopMusicByPath("End/boy4");
            arrow1.gameObject.SetActive(true);
            boy.Play("ending_05");
            text.DOText("Give me some time, and I will be that healthy and strong Aiden again!", 4f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/boy5");
        }
        else
        {
            // Any m_step past 13 ends the dialogue: m_skip stays false so later clicks are
            // ignored, the talk box hides and Skip leaves the scene.
            boy.Play("ending_breath_01");
            AudioManager.Instance.StopMusicByPath("End/boy5");
            talkUI.gameObject.SetActive(false);
            StartCoroutine(Skip());
        }
    }

    IEnumerator StartStory2()
    {
        // This path is timed only and ignores m_step and m_skip: after a frame and 1 s the girl
        // animates, 1 s later the boy, and 4 s after that the screenshot popup opens.
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(1);

        // 女二
        girl.Play("ending_09");
        yield return new WaitForSeconds(1f);

        //男二
        boy.Play("d-07");
        yield return new WaitForSeconds(4f);
        OnClickCamera();

    }

    public void OnClickSkip()
    {
        // Kills the typing tween without completing it and blanks the text to one space before the
        // next DOText types over it. It then clears m_skip and restarts StartStory on the current
        // m_step. When step 4 calls this from inside StartStory, StopAllCoroutines ends that
        // caller too.
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            text.DOKill(false);
            text.DOText(" ", 0f);
            m_skip = false;
            StopAllCoroutines();
            StartCoroutine(StartStory());
        }
    }

    public IEnumerator Skip()
    {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        // After a 2 s pause for the particles, MapPage is recorded in UnlockManager.loadingScenes
        // and the LoadingPage scene opens.
        Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2f);
        UnlockManager.returnMap = false;
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
    }

    void OnClickCamera()
    {

        BlockLayer.Show("HUGS1010/BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("UI/button_camera");

        GameObject screenShotPopUp = Instantiate(Resources.Load<GameObject>("HUGS1010/ScreenShotPopUp"));

        // If no object carries the Canvas tag, canvas is null and the SetParent call below throws.
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        screenShotPopUp.transform.SetParent(canvas.transform);
        // SetParent keeps the world transform by default, so position and scale are reset
        // afterwards to centre the popup at unit scale in the canvas.
        screenShotPopUp.transform.localPosition = Vector3.zero;
        screenShotPopUp.transform.localScale = Vector3.one;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    private void OnDisable()
    {

    }
}

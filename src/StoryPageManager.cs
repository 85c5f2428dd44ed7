/*
 * Plays the intro story as a sequence of numbered steps. Each run of StartStory plays the step
 * held in m_step and advances it, and a tap on the skip control restarts StartStory to play the
 * next step, but only after the current step has set m_skip. After step 10 the final branch stops
 * all voice tracks and goes to the map through the loading page. Init fills the images from the
 * shared preloaded sprite cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;
using Anima2D;

public class StoryPageManager : GamePageManager
{
    [Space(10)]
    public SpriteRenderer bg;
    public Image bg2;
    public Image phone;
    public Image mirrorMask;
    public Transform message;
    public Transform btnSkip;
    public Transform btnNext;

    public Animator girl;

    public RectTransform talkUI;
    public RectTransform handTip;
    public RectTransform skip;
    public Text text;

    /// <summary>
    /// Gates OnClickSkip. Each step sets it at a fixed point, so taps before then are ignored; in
    /// step 1 that point is 1 + 4 + 14 = 19 s in.
    /// </summary>
    private bool m_skip;
    /// <summary>
    /// The step that the next StartStory run will play. Steps 1 to 10 play content, and any higher
    /// value ends the story.
    /// </summary>
    private int m_step = 1;

    protected override void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["MELRABEX/story/bg.png"];
        bg2.sprite = BasePageManager.loadedSprite["MELRABEX/story/bg2.png"];
        phone.sprite = BasePageManager.loadedSprite["MELRABEX/story/phone.png"];
        mirrorMask.sprite = BasePageManager.loadedSprite["MELRABEX/story/mask.png"];
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_story");
        StartCoroutine(StartStory());
    }

    IEnumerator ShowSkip()
    {
        yield return new WaitForSeconds(0.1f);
    }

    IEnumerator StartStory()
    {
        // The hand hint is hidden at the start of every step and shown again only by the steps
        // that set it.
        handTip.gameObject.SetActive(false);
        if (m_step==1)
        {
            yield return new WaitForEndOfFrame();
            m_step = 2;
            yield return new WaitForSeconds(1);
            AudioManager.Instance.PlayMusic("Story/man1");
            AudioManager.Instance.PlaySoundEffect("Tool/EMail");
            // Each message step slides the message to a fixed height: 165, 585, 730 and then 935.
            message.DOLocalMoveY(165, 1);
            yield return new WaitForSeconds(4);
            // The skip control shrinks to 0.9, then pulses between 0.9 and 1.1 indefinitely.
            skip.DOScale(0.9f, 1).OnComplete(()=>{
                skip.DOScale(1.1f, 1).SetLoops(-1, LoopType.Yoyo);
            });
            yield return new WaitForSeconds(14);
            m_skip = true;
            handTip.gameObject.SetActive(true);
        }else if (m_step==2)
        {
            m_step = 3;
            AudioManager.Instance.StopMusicByPath("Story/man1");
            AudioManager.Instance.PlaySoundEffect("Tool/EMail");
            message.DOLocalMoveY(585, 1);
            yield return new WaitForSeconds(1);
            m_skip = true;
            handTip.gameObject.SetActive(true);
        }else if (m_step==3)
        {
            m_step = 4;
            AudioManager.Instance.PlayMusic("Story/man2");
            AudioManager.Instance.PlaySoundEffect("Tool/EMail");
            message.DOLocalMoveY(730, 1);
            yield return new WaitForSeconds(4);
            m_skip = true;
            handTip.gameObject.SetActive(true);
        }else if (m_step==4)
        {
            m_step = 5;
            AudioManager.Instance.StopMusicByPath("Story/man2");
            talkUI.gameObject.SetActive(true);
            btnNext.gameObject.SetActive(false);
            AudioManager.Instance.PlayMusic("Story/girl1");
            // m_skip is set right away in this step, so a tap can cut the typing short and move
            // on.
            text.DOText("Oh, Aiden's coming back, my ex-boyfriend! He went abroad for further study after high school, so we broke up. ", 7.2f, true);
            m_skip = true;
            yield return new WaitForSeconds(7.2f);
            // A single space clears the text before the second line starts typing.
            text.DOText(" ", 0,true);
            yield return new WaitForSeconds(0.1f);
            text.DOText("But I always hoped he would someday come back and tell me he has been waiting for me, too.", 5.8f, true);
        }else if (m_step==5)
        {
            m_step = 6;
            talkUI.gameObject.SetActive(false);
            btnNext.gameObject.SetActive(true);
            AudioManager.Instance.StopMusicByPath("Story/girl1");
            AudioManager.Instance.PlayMusic("Story/girl2");
            AudioManager.Instance.PlaySoundEffect("Tool/EMail");
            message.DOLocalMoveY(935, 1);
            yield return new WaitForSeconds(7);
            m_skip = true;
            handTip.gameObject.SetActive(true);
        }else if (m_step==6)
        {
            m_step = 7;
            AudioManager.Instance.StopMusicByPath("Story/girl2");
            talkUI.gameObject.SetActive(true);
            btnNext.gameObject.SetActive(false);
            AudioManager.Instance.PlayMusic("Story/girl3");
            text.DOText("It's just that... ", 1.4f, true);
            m_skip = true;
        }else if (m_step==7)
        {
            m_step = 8;
            AudioManager.Instance.StopMusicByPath("Story/girl3");
            phone.gameObject.SetActive(false);
            bg2.gameObject.SetActive(false);
            bg.gameObject.SetActive(true);
            mirrorMask.gameObject.SetActive(true);
            text.DOText("I'm not that slim girl anymore. ", 2.3f, true);
            girl.Play("opening_01");
            m_skip = true;
            AudioManager.Instance.PlayMusic("Story/girl4");
        }
        else if (m_step == 8)
        {
            m_step = 9;
            girl.Play("opening_breath");
            AudioManager.Instance.StopMusicByPath("Story/girl4");
            text.DOText("I’ve barely done any exercise in the past few years. Will Aiden still recognize me? ", 5.3f, true);
            girl.Play("opening_02");
            m_skip = true;
            AudioManager.Instance.PlayMusic("Story/girl5");
        }else if (m_step==9)
        {
            m_step = 10;
            girl.Play("opening_breath");
            AudioManager.Instance.StopMusicByPath("Story/girl5");
            text.DOText("There are 7 days to go before he comes back. ", 2.7f, true);
            girl.Play("opening_03");
            m_skip = true;
            AudioManager.Instance.PlayMusic("Story/girl6");
        }else if (m_step==10)
        {
            m_step = 11;
            girl.Play("opening_breath");
            AudioManager.Instance.StopMusicByPath("Story/girl6");
            text.DOText("I still have time to become the fitness girl and have a healthy body!",4.8f, true);
            girl.Play("opening_04");
            m_skip = true;
            AudioManager.Instance.PlayMusic("Story/girl7");
        }else{
            AudioManager.Instance.StopMusicByPath("Story/girl7");
            talkUI.gameObject.SetActive(false);
            Skip();
        }
    }

    /// <summary>
    /// Killing the text tween and stopping all coroutines keeps the interrupted step from later
    /// typing or re-enabling m_skip. Clearing m_skip stops a second tap from skipping two steps at
    /// once.
    /// </summary>
    public void OnClickSkip()
    {
        if(m_skip){
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            text.DOKill();
            text.DOText(" ", 0, true);
            m_skip = false;
            StopAllCoroutines();
            StartCoroutine(StartStory());
        }
    }

    /// <summary>
    /// Stops every voice track, whichever is playing. returnMap false keeps Loading3 from showing
    /// an interstitial on this map load.
    /// </summary>
    public void Skip()
    {
        AudioManager.Instance.StopMusicByPath("Story/man1");
        AudioManager.Instance.StopMusicByPath("Story/man2");
        AudioManager.Instance.StopMusicByPath("Story/girl1");
        AudioManager.Instance.StopMusicByPath("Story/girl2");
        AudioManager.Instance.StopMusicByPath("Story/girl3");
        AudioManager.Instance.StopMusicByPath("Story/girl4");
        AudioManager.Instance.StopMusicByPath("Story/girl5");
        AudioManager.Instance.StopMusicByPath("Story/girl6");
        AudioManager.Instance.StopMusicByPath("Story/girl7");
        UnlockManager.returnMap = false;
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void OnDisable()
    {
        
    }

}

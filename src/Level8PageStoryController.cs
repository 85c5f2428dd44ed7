/*
 * Plays the closing story in two phases chosen by m_step. The first ShowAnim call runs the timed
 * intro and ends on the boy's typed line. A later call, through skip or OnClickNext, stops the
 * voice, hides the talk bubble and starts the UI's GoNext.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level8PageStoryController : BaseView
{

    public Transform btnSkip;

    public Transform slots;

    public RectTransform talkUI;
    public Text text;

    public Animator boy;

    private bool m_skip;
    /// <summary>
    /// Starts at 1 for the intro. It is set to 2 after the first frame, so any later ShowAnim call
    /// takes the closing branch.
    /// </summary>
    private int m_step = 1;

    void Awake()
    {
    }

    public void Init()
    {
    }

    #region Progress
    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }
    #endregion

    public IEnumerator ShowAnim()
    {
        if (m_step == 1)
        {
            yield return new WaitForEndOfFrame();
            m_step = 2;
            yield return new WaitForSeconds(1f);
            Level8PageManager.Instance.quanpingParticle.Play();
            yield return new WaitForSeconds(1f);
            Level8PageManager.Instance.quanpingParticle.Play();
            yield return new WaitForSeconds(1f);
            Level8PageManager.Instance.viewController.sport.gameObject.SetActive(false);
            boy.transform.SetPosX(0f);
            yield return new WaitForSeconds(1f);
            talkUI.gameObject.SetActive(true);
            boy.Play("d-07");
            text.DOText("Wish me luck!", 1.2f);
            // Skip only becomes available once the line has started typing.
            m_skip = true;
            AudioManager.Instance.PlayMusic("daily/boy7", 1, false, false, true);
        }
        else
        {
            AudioManager.Instance.StopMusicByPath("daily/boy7");
            talkUI.gameObject.SetActive(false);
            Level8PageManager.Instance.uiController.StartCoroutine(Level8PageManager.Instance.uiController.GoNext());
        }
    }

    public void OnClickSkip()
    {
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // Kills the typing tween and blanks the text before restarting ShowAnim, which now
            // runs the closing branch. Clearing m_skip makes a second click do nothing.
            text.DOKill();
            text.DOText(" ", 0f);
            m_skip = false;
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
        }
    }

    void OnDisable()
    {
    }
}

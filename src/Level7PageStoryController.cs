/*
 * Plays the ending dialogue in two phases through ShowAnim. The first call waits a frame and 1 s,
 * shows the talk panel, plays the "ending_01" clip, types the line over 3.7 s with music and
 * enables skipping. Any later call stops the music, hides the panel and starts the UI controller's
 * GoNext. ChangeSkin downloads a texture and applies it to the material and the Bones2D armature.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class Level7PageStoryController : BaseView
{
    #region CompData
    public Transform btnSkip;
    public Transform slots;
    public RectTransform talkUI;
    public Text text;
    public Animator girl;
    public Material mat;
    #endregion


    #region UnityFunc
    void Awake()
	{
      
    }
    #endregion
    public void Init()
    {
       
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();

    }


    bool m_skip;
    /// <summary>
    /// A value of 1 selects ShowAnim's first phase; it becomes 2 at once, so every later call takes
    /// the second phase.
    /// </summary>
    int m_step = 1;
    #region CustomFunc
    public IEnumerator ShowAnim()
    {
        if (m_step == 1)
        {
            yield return new WaitForEndOfFrame();
            m_step = 2;
            yield return new WaitForSeconds(1f);
            talkUI.gameObject.SetActive(true);
            girl.Play("ending_01");
            text.DOText("Now I’m ready to meet Aiden! Hope we can start all over again.", 3.7f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("End/girl1");
        }
        else
        {
            AudioManager.Instance.StopMusicByPath("End/girl1");
            talkUI.gameObject.SetActive(false);
            Level7PageManager.Instance.uiController.StartCoroutine(Level7PageManager.Instance.uiController.GoNext());
        }
        
    }
    public void OnClickSkip()
    {
        // m_skip is set only after the text starts, so a skip stops this component's coroutines
        // and reruns ShowAnim straight into its second phase; clearing m_skip ignores repeat
        // clicks.
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            text.DOKill();
            text.DOText(" ", 0, true);
            m_skip = false;
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
            
        }
    }
    public IEnumerator ChangeSkin(string url, string meshName,System.Action callBack = null)
    {
        WWW www = new WWW(url);
        yield return www;

        // On a download error the material and armature are left unchanged.
        if (string.IsNullOrEmpty(www.error))
            
        {
            Texture2D t2D = www.textureNonReadable;
            mat.SetTexture(meshName, t2D);


            Bones2D.Armature mArmature = girl.transform.GetComponent<Bones2D.Armature>();
            mArmature.ChangeSpriteFrame(meshName, t2D, mat);
        }
        // The callback runs whether or not the download succeeded.
        if (callBack != null)
        {
            callBack();
        }
        www.Dispose();
    }
   
    void OnDisable()
    {
       
    }
    #endregion
}

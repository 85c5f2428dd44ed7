/*
 * Shows the closing story screen and then loads the next scene. ShowLoading fades the group in and
 * types the story text. It then raises OnLoadStart and, when isAutoLoad is set, starts LoadScene,
 * which loads nextScene asynchronously and raises OnLoading and OnLoadEnd around it. The object
 * survives the scene change and removes itself afterwards. It does this at once through
 * RemoveLoading, or, when a main ad was shown on return to the map, from OnAdsRemoveHandler, and
 * both paths raise OnRemoved.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading2 : MonoBehaviour
{

    public static Loading2 Instance;

    public float tweenTime = 0.5f;
    public CanvasGroup group;
    public float delay;
    private float storyTime;
    public string nextScene;
    private string musicPath;
    private string story;
    private string titleText;
    public Text text0;
    public Text text1;
    public Text text2;
    public Text text3;
    public Text text4;
    public Text title;
    public bool isAutoLoad = false;
    public event Action OnLoadStart;
    public event Action OnLoading;
    public event Action OnLoadEnd;
    public event Action OnRemoved;

    private AsyncOperation m_ao;

    public AsyncOperation asyncOperation
    {
        get { return m_ao; }
    }

    void Awake()
    {
        Instance = this;
        // Keeps the loader alive across the scene it loads, so it can fade out and remove itself
        // there.
        DontDestroyOnLoad(gameObject);
    }

    public IEnumerator ShowLoading()
    {
        yield return new WaitForSeconds(delay);

        AudioManager.Instance.StopBgMusic();
        AudioManager.Instance.PlayMusic("End/Ending");


        // Overwrites any nextScene set beforehand, so this screen always leads to MapPage.
        nextScene = "MapPage";

        yield return group.DOFade(1, tweenTime).WaitForCompletion();

        AudioManager.Instance.PlayMusic("UI/Type", 1, true, false, true);
        text1.DOText("Who's that girl in the room, and what is she doing with Alex? Will Alex come back and dance with Chloe? Stay tuned for our next game!", 9.3f).OnComplete(() =>
           {
               AudioManager.Instance.StopMusicByPath("UI/Type");
               if (OnLoadStart != null)
               {
                   OnLoadStart();
               }
               if (isAutoLoad)
               {
                   StartCoroutine(LoadScene());
               }
           });
    }

    public IEnumerator LoadScene()
    {
        Messenger.Cleanup();
        if (OnLoading != null)
        {
            OnLoading();
        }
        m_ao = SceneManager.LoadSceneAsync(nextScene);
        while (!m_ao.isDone)
        {
            // Polls once per frame until the load completes. During the load, m_ao can be read
            // through asyncOperation.
            yield return 0;
        }
        m_ao = null;
        if (OnLoadEnd != null)
        {
            OnLoadEnd();
        }
        if (isAutoLoad)
        {
            GlobalBlackPopUp.Show(false);
            // When ShowAd reports true, removal waits for the ad's close event instead of fading
            // out.
            if (nextScene.Equals("MapPage") && UnlockManager.returnMap && !PluginManager.Instance.IsAdRemovedByIAP && PluginManager.Instance.adsPlugin.ShowAd(AdType.MAIN))
            {
                PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
            }
            else
            {
                GlobalBlackPopUp.Remove();
                StartCoroutine(RemoveLoading());
            }
        }
    }

    void OnAdsRemoveHandler(AdType type)
    {
        if (type == AdType.MAIN)
        {
            PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdsRemoveHandler;
            // The start and end values are both the saved audio setting, default 1, so the
            // listener volume ends at that setting.
            DOTween.To(() => { return PlayerPrefs.GetInt("audio", 1); }, (x) => { AudioListener.volume = x; }, PlayerPrefs.GetInt("audio", 1), tweenTime);
            // Destroy takes effect at the end of the frame in Unity, so OnRemoved below still
            // runs.
            if (gameObject)
            {
                Destroy(gameObject);
            }
            if (OnRemoved != null)
            {
                OnRemoved();
                // Cleared so OnRemoved fires at most once from this path.
                OnRemoved = null;
            }
            GlobalBlackPopUp.Remove();
        }
    }

    public IEnumerator RemoveLoading()
    {

        title.DOFade(0, tweenTime);
        text1.DOFade(0, tweenTime);
        text2.DOFade(0, tweenTime);
        text3.DOFade(0, tweenTime);
        text4.DOFade(0, tweenTime);
        // The group fade starts 0.2 seconds later than the text fades.
        yield return group.DOFade(0, tweenTime).SetDelay(0.2f).WaitForCompletion();

        DOTween.To(() => { return PlayerPrefs.GetInt("audio", 1); }, (x) => { AudioListener.volume = x; }, PlayerPrefs.GetInt("audio", 1), tweenTime);
        Destroy(gameObject);
        if (OnRemoved != null)
        {
            OnRemoved();
        }
    }

    void Update()
    {
        if (m_ao != null)
        {
            print("Loading scene ..." + m_ao.progress);
        }
        else
        {
            // Outside a load, this removes the loader as soon as nextScene is non-empty and isIap
            // is set. ShowLoading fills nextScene before its fade-in, so this check can end the
            // screen early.
            if (!string.IsNullOrEmpty(nextScene) && PluginManager.Instance.isIap)
            {
                Destroy(gameObject);
            }
        }
    }
}

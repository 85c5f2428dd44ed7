/*
 * A loading screen that stays alive across a scene change. It fades itself in while fading global
 * audio out, loads the next scene asynchronously, then removes itself and tweens audio back toward
 * the saved setting. With isAutoLoad set, the call chain is ShowLoading, then LoadScene, then
 * either RemoveLoading or, when an interstitial ad is shown, OnAdsRemoveHandler once that ad
 * reports removal. Listeners are told in the order OnLoadStart, OnLoading, OnLoadEnd, OnRemoved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Loading3 : MonoBehaviour {
    /// <summary>
    /// Static handle assigned in Awake, so it points at the most recently created loader.
    /// </summary>
    public static Loading3 Instance;
    public CanvasGroup group;
    public Image bg;
    public float delay=0;
    public float tweenTime=2.5f;
    public string nextScene;
    public bool isAutoLoad;
    public event System.Action OnLoadStart;
    public event System.Action OnLoading;
    public event System.Action OnLoadEnd;
    public event System.Action OnRemoved;
    /// <summary>
    /// Non-null only while LoadScene is waiting on the load, which is how Update tells loading
    /// apart from idle.
    /// </summary>
    private AsyncOperation m_ao;
    public AsyncOperation asyncOperation {
        get{
            return m_ao;
        }
    }

    void Awake() {
        Instance = this;
        // The object must survive the scene switch it starts, or the load coroutine and the later
        // fade-out would be destroyed with the old scene.
        DontDestroyOnLoad(gameObject);
        StartCoroutine(LoadTexture(ResManager.streamingAssetPath + "MELRABEX/bg/loading.png", bg));
    }

    /// <summary>
    /// On a download error the image keeps its current sprite, but callBack still runs and the
    /// request is still disposed.
    /// </summary>
    IEnumerator LoadTexture(string url, Image image, System.Action callBack = null) {
        
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            var texture = www.textureNonReadable;
            texture.wrapMode = TextureWrapMode.Repeat;
            // The sprite spans the whole texture, with its pivot at the centre and 100 pixels per
            // unit.
            image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);
		}
        if (callBack != null)
        {
            callBack();
        }
        www.Dispose();
    }

    public IEnumerator ShowLoading() {
        // Alpha is reset first so the fade always starts from fully transparent.
        group.alpha = 0;
        yield return new WaitForSeconds(delay);
        // The volume tween runs alongside the fade with the same duration, so with tweenTime 2.5
        // both reach silence and full opacity at 2.5 s.
        DOTween.To(() => AudioListener.volume, (x) => AudioListener.volume = x, 0, tweenTime);
        yield return group.DOFade(1, tweenTime).WaitForCompletion();
        if (OnLoadStart != null) {
            OnLoadStart();
        }
        if (isAutoLoad) {
            StartCoroutine(LoadScene());
        }
    }

    public IEnumerator LoadScene() {
        Messenger.Cleanup();
        if(OnLoading!=null){
            OnLoading();
        }
        m_ao = SceneManager.LoadSceneAsync(nextScene);
        // Polls once per frame until the new scene has finished loading.
        while (!m_ao.isDone) {
            yield return 0;
        }
        // Waits to the end of a frame in the new scene before clearing the operation and raising
        // OnLoadEnd.
        yield return new WaitForEndOfFrame();
        m_ao = null;
        if (OnLoadEnd != null) {
            OnLoadEnd();
        }

        if (isAutoLoad)
        {
            GlobalBlackPopUp.Show(false);

            // An interstitial is tried only when entering MapPage with returnMap set, or HomePage.
            // If it shows, the coroutine ends here without removing the popup or the loader, and
            // OnAdsRemoveHandler finishes that work later.
            if ((nextScene.Equals("MapPage")&&UnlockManager.returnMap)||nextScene.Equals("HomePage"))
            {
                if (!PluginManager.Instance.IsAdRemovedByIAP && PluginManager.Instance.adsPlugin.ShowAd(AdType.kAdTypeInterstitial))
                {
                    PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
                    yield break;
                }
            }

            GlobalBlackPopUp.Remove();
    		StartCoroutine(RemoveLoading());
        }
    }

    /// <summary>
    /// Other ad types are ignored. It unsubscribes at once so it acts a single time, and it clears
    /// OnRemoved after invoking it so those listeners cannot fire again.
    /// </summary>
    private void OnAdsRemoveHandler(AdType type)
    {
        if (type == AdType.kAdTypeInterstitial)
        {
            PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdsRemoveHandler;
            DOTween.To(() => PlayerPrefs.GetInt("audio", 1), (x) => AudioListener.volume = x, PlayerPrefs.GetInt("audio", 1), tweenTime);
            if(gameObject){
                Destroy(gameObject);
            }
            if (OnRemoved != null)
            {
                OnRemoved();
                OnRemoved = null;
            }
            GlobalBlackPopUp.Remove();
        }
    }

    public IEnumerator RemoveLoading()
	{
      	// A zero-duration fade hides the group immediately.
      	yield return group.DOFade(0, 0).WaitForCompletion();
        // Volume moves over tweenTime toward the stored "audio" value, which is 0 or 1.
        DOTween.To(() => PlayerPrefs.GetInt("audio", 1), (x) => AudioListener.volume = x, PlayerPrefs.GetInt("audio", 1), tweenTime);
		Destroy(gameObject);
        if (OnRemoved != null)
        {
            OnRemoved();
        }
    }

    /// <summary>
    /// While a load is running it logs progress each frame. Otherwise, once nextScene is set and
    /// the plugin's isIap flag is true, it destroys the loader.
    /// </summary>
    private void Update()
    {
        if (m_ao != null)
        {
            print("Loading scene ..." + m_ao.progress);
        }
        else if(!string.IsNullOrEmpty(nextScene) && PluginManager.Instance.isIap) {
            Destroy(gameObject);
        }
    }
}

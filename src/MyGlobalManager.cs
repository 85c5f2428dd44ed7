/*
 * Keeps one persistent global object that applies the frame-rate and multi-touch settings, counts
 * the open full-screen or rewarded ads, and shows an interstitial when the app returns to the
 * foreground. The plugin's ad show and remove events raise and lower the count. Update uses that
 * count to let a tap collapse an ad after a three-second grace period.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MyGlobalManager : MonoBehaviour {

    public int frameRate = 60;
    public bool multiTouchEnabled;
    public UnityEvent onAppResume;

    private static MyGlobalManager m_instance;

    /// <summary>
    /// Creates the object on demand; AddComponent runs Awake at once, and Awake registers the new
    /// component as the instance.
    /// </summary>
    public static MyGlobalManager Instance
    {
        get
        {
            if (m_instance == null){
                var obj = new GameObject("[GlobalManager]");
                return obj.AddComponent<MyGlobalManager>();
            }else{
                return m_instance;
            }
        }
    }

    void Awake()
    {
        // A second copy, such as one placed in another scene, destroys itself so only the first
        // one survives scene loads.
        if (m_instance){
            Destroy(this.gameObject);
        }else{
            this.name = "[GlobalManager]";
            m_instance = this;
            DontDestroyOnLoad(this.gameObject);

            Application.targetFrameRate = frameRate;
            Input.multiTouchEnabled = multiTouchEnabled;
        }
    }



    void Start()
    {
        PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
        PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
    }

    private void OnApplicationWillEnterForeground()
    {
        if(onAppResume != null){    
            onAppResume.Invoke();
        }

        // No interstitial is shown when ads were bought, or when the active scene comes before the
        // banner scene index (with showBannerSceneIdx 3, index 2 returns early), or during a
        // purchase, or when a screen ad already showed.
        if (PluginManager.Instance.IsAdRemovedByIAP) return;
        if (SceneManager.GetActiveScene().buildIndex <= PluginManager.Instance.showBannerSceneIdx - 1) return;
        if(PluginManager.Instance.isIap || PluginManager.Instance.CheckScreenAdIsShowed()) return;

        Debug.Log("OnApplicationWillEnterForeground: will show interstitial.");
        // The loading cover is removed at once if no ad could be shown; otherwise
        // OnAdsRemoveHandler removes it when the ad closes.
        GlobalBlackPopUp.ShowLoading(()=>{
            var adShown = PluginManager.Instance.adsPlugin.ShowAd(AdType.SCREEN);
            if(!adShown){
                GlobalBlackPopUp.Remove();
            }
        });
    }

    private void OnAdsShowHandler(AdType type)
    {
        if (type == AdType.SCREEN || type == AdType.REWARD) {
            _ads++;
            // Taps are ignored for three seconds of unscaled time after an ad opens.
            _canClickTime = 3;
            print("Ads>>" + _ads);
        }
    }

    private void OnAdsRemoveHandler(AdType type)
    {
        if (type == AdType.SCREEN || type == AdType.REWARD) {
            _ads--;
            print("Ads>>" + _ads);
            GlobalBlackPopUp.Remove();
        }
    }

    private int _ads;
    private float _canClickTime;
    private  void Update()
    {
        _canClickTime -= Time.unscaledDeltaTime;
        // After the grace period, any click while an ad counts as open sends a collapse message,
        // clears the reward action, resets the count and restores the time scale and audio.
        if (_canClickTime < 0 && _ads > 0 && Input.GetMouseButtonDown(0)) {
            print("Ads>> click");
            PluginManager.Instance.OnInterstitialRewardAction = null;
            PluginManager.Instance.SendMessage("OnAdsCollapsed", "{\"ad_type\":\"2722\"}");
            _ads = 0;
            Time.timeScale = 1;
            AudioListener.pause = false;
        }
    }

    private static Action hv;

    public void SendEnterGame()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass unity_player_ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unity_player_ajc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    currentActivity.Call("sendEnterGame");
                }
            }
        }
    }
}

// Stand-in for the publisher's ad/store/platform SDK. It answers "nothing bought, no ad to show":
// a purchase starts and ends without success, a restore finds nothing, no ad fills and a reward is
// never ready. The native-callback methods (reached with SendMessage, as the real SDK's native side
// does) are how a test answers as the store or the ad network would.
using System;
using System.Text.RegularExpressions;
using System.Collections;
using UnityEngine;

public enum AdType
{
    SCREEN = 2722,
    REWARD = 2723,
    LoadingPage = 2724,
    MAIN = 2725,
    kAdTypeInterstitial = 2726
}

public enum SkuType
{
    PRODUCT
}

public class PluginManager : MonoBehaviour
{
    static PluginManager s_Instance;

    public static PluginManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new GameObject("PluginManager").AddComponent<PluginManager>();
                DontDestroyOnLoad(s_Instance.gameObject);
            }
            return s_Instance;
        }
    }

    public bool IsAdRemovedByIAP { get; set; }
    public bool isIap { get; private set; }
    public int showBannerSceneIdx { get; set; }
    public AdsPlugin adsPlugin { get; } = new AdsPlugin();
    public InternalSDK internalSDk { get; } = new InternalSDK();

    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsWillRemoveHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;
    public Action OnInterstitialRewardAction;

    void Awake()
    {
        adsPlugin.m_Owner = this;
    }

    public bool CheckScreenAdIsShowed() => adsPlugin.m_Showing.Count > 0;

    /// <summary>The network check answers on the next frame.</summary>
    public void AddNetworkCheckCallBack(Action<string> callBack) => StartCoroutine(NextFrame(() => callBack("connected")));

    IEnumerator NextFrame(Action action)
    {
        yield return null;
        action();
    }

    public void PurchaseById(string id, SkuType type)
    {
        Debug.Log("SDK purchase " + id);
        isIap = true;
        OnStartIapEvent?.Invoke();
        isIap = false;
        OnEndIapEvent?.Invoke();
    }

    public void RestoreAllPurchases()
    {
        Debug.Log("SDK restore");
        OnStartIapEvent?.Invoke();
        OnRestoreQuerySuccessEvent?.Invoke(new string[0]);
        OnEndIapEvent?.Invoke();
    }

    /// <summary>The callback gets isSkip = true unless a reward ad was loaded.</summary>
    public void ShowRewardAdOrShowCrossIfRewardNotReady(Action<string, int, bool> callBack)
    {
        bool ready = adsPlugin.ShowAd(AdType.REWARD);
        callBack("reward", 1, !ready);
    }

    public void QuitGame() => Application.Quit();

    internal void RaiseShown(AdType type) => OnAdsShowHandler?.Invoke(type);

    // ---- native callbacks ----

    /// <summary>The ad network filled an ad of ad_type: the next ShowAd of that type shows it.</summary>
    void OnAdsLoaded(string json) => adsPlugin.m_Loaded.Add(ParseType(json));

    /// <summary>The ad of ad_type was closed.</summary>
    void OnAdsCollapsed(string json)
    {
        AdType type = ParseType(json);
        adsPlugin.m_Showing.Remove(type);
        OnAdsWillRemoveHandler?.Invoke(type);
        OnAdsRemoveHandler?.Invoke(type);
    }

    /// <summary>The rewarded video ended: watched, or skipped when the json says "skipped":true.</summary>
    void OnAdsRewarded(string json) => OnAdsRewardHandler?.Invoke("reward", 1, Regex.IsMatch(json, "\"skipped\"\\s*:\\s*true"));

    void OnPurchaseSuccess(string id) => OnPurchaseSuccessEvent?.Invoke(id);

    /// <summary>ids: the owned product ids, comma separated.</summary>
    void OnRestoreQuerySuccess(string ids) => OnRestoreQuerySuccessEvent?.Invoke(ids.Split(',', StringSplitOptions.RemoveEmptyEntries));

    static AdType ParseType(string json) => (AdType)int.Parse(Regex.Match(json, "\"ad_type\"\\s*:\\s*\"?(\\d+)").Groups[1].Value);

    public class AdsPlugin
    {
        internal PluginManager m_Owner;
        internal readonly System.Collections.Generic.HashSet<AdType> m_Loaded = new System.Collections.Generic.HashSet<AdType>();
        internal readonly System.Collections.Generic.HashSet<AdType> m_Showing = new System.Collections.Generic.HashSet<AdType>();

        /// <summary>False (no fill) unless the ad network loaded an ad of that type.</summary>
        public bool ShowAd(AdType type)
        {
            if (!m_Loaded.Remove(type))
                return false;
            m_Showing.Add(type);
            m_Owner.RaiseShown(type);
            return true;
        }
    }

    public class InternalSDK
    {
        public void rateUs() => Debug.Log("SDK rateUs");
        public void popAlertDialog(string message) => Debug.Log("SDK alert: " + message);
    }
}

public class ModuleManager
{
    public static ModuleManager Instance { get; } = new ModuleManager();
    public void EnterModule(string name, bool value = true) => Debug.Log("SDK enter module " + name);
}

public static class AndroidHelper
{
    public static AndroidJavaObject getIapManagerAndroidObject() => new AndroidJavaClass("IapManager");
}

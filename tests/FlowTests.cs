/*
 * Drives the game's launch, home, story, loading and map scenes frame by frame through the host
 * and checks each flow by its visible effects: the active scene name, playing audio paths,
 * recorded Android bridge calls, host log lines and popups found in the scene. Ads are faked by
 * sending the plugin the same ad messages a device would, with an ad_type in JSON, and the store
 * platform comes from the statics Launch sets. Each test starts from the fresh world GameTest
 * builds, so state only carries over within one test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class FlowTests : GameTest
{
    // Plays the inspector: fills the launch ids once the scene is built, before LaunchPageManager.Start.
    class Inspector : MonoBehaviour
    {
        void Start()
        {
            var l = FindObjectOfType<LaunchPageManager>();
            l.ios_full_version = " iosF ";
            l.ios_no_ads = "\tiosN\n";
            l.gp_full_version = " gpF ";
            // Spaces, a tab and a newline around the ids let the launch tests check that the ids
            // are trimmed, so " iosF " must arrive as "iosF".
            l.amazon_full_version = " amF ";
        }
    }

    /// <summary>
    /// Clears the recorded bridge calls and sets the platform code static (32 unless given) and a
    /// fresh Activity before loading LaunchPage. The code picks the store ids: 32 gives "gpF" and 7
    /// gives "amF".
    /// </summary>
    static void Launch(RuntimePlatform platform, int code = 32)
    {
        Application.platform = platform;
        AndroidJavaObject.Calls.Clear();
        AndroidJavaObject.Statics["IapManager.platformCode"] = code;
        AndroidJavaObject.Statics["com.unity3d.player.UnityPlayer.currentActivity"] = new AndroidJavaObject("Activity");
        // DontDestroyOnLoad keeps the Inspector alive across the LaunchPage load, so its Start
        // still runs in that scene.
        Object.DontDestroyOnLoad(new GameObject().AddComponent<Inspector>().gameObject);
        Load("LaunchPage");
    }

    /// <summary>
    /// For example, Ad("OnAdsLoaded", 2724) sends the message "OnAdsLoaded" with
    /// {"ad_type":"2724"}, so the type goes out as a string.
    /// </summary>
    static void Ad(string method, int type) => PluginManager.Instance.SendMessage(method, "{\"ad_type\":\"" + type + "\"}");

    static bool AdUp => PluginManager.Instance.CheckScreenAdIsShowed();

    static bool Cover => Find<GlobalBlackPopUp>() != null;

    static Button PlayButton() => Find<HomePageManager>().btnPlay.GetComponent<Button>();

    /// <summary>
    /// The Play button turns enabled only once the home intro has finished, so waiting on it puts
    /// the test past the intro.
    /// </summary>
    static HomePageManager StartHome()
    {
        Load("HomePage");
        RunUntil(() => PlayButton().enabled);
        return Find<HomePageManager>();
    }

    static void Back()
    {
        Host.PressKey(KeyCode.Escape);
        Host.Step();
    }

    /// <summary>
    /// The extra step starts the loading overlay before the scene check. The final second lets the
    /// new scene's own start-up run.
    /// </summary>
    static void Through(string scene)
    {
        Loading.Create(scene);
        Host.Step();
        RunUntil(() => Scene == scene);
        Run(1);
    }

    [Fact]
    public void LaunchTrimsIdsAndEntersHome()
    {
        Launch(RuntimePlatform.IPhonePlayer);
        Assert.Equal("iosF", UnlockManager.full_version);
        Assert.Equal("iosN", UnlockManager.no_ads);
        RunUntil(() => Scene == "HomePage");
        // Reaching HomePage takes more than five seconds of game time.
        Assert.True(Time.time > 5);
        RunUntil(() => GlobalLoading.Instance == null);
        // No Android bridge on iPhone.
        Assert.Empty(AndroidJavaObject.Calls);
    }

    [Fact]
    public void LaunchIdsByStoreAndEnterGameOnlyOnDevices()
    {
        Launch(RuntimePlatform.Android, 32);
        Assert.Equal("gpF", UnlockManager.full_version);
        // The same test relaunches without a reset. Store code 7 switches to the other store's id,
        // and a Linux player falls back to the iOS ids.
        Launch(RuntimePlatform.Android, 7);
        Assert.Equal("amF", UnlockManager.full_version);
        RunUntil(() => Scene == "HomePage" && GlobalLoading.Instance == null);
        // On Android, entering home makes exactly one sendEnterGame call on the Activity.
        Assert.Equal(new[] { "Activity.sendEnterGame" }, AndroidJavaObject.Calls);
        Launch(RuntimePlatform.LinuxPlayer);
        Assert.Equal("iosF", UnlockManager.full_version);
        RunUntil(() => Scene == "HomePage" && GlobalLoading.Instance == null);
        Assert.Empty(AndroidJavaObject.Calls);
    }

    [Fact]
    public void LoadingPageAdHoldsEnterGameAndIntroUntilItCloses()
    {
        Launch(RuntimePlatform.Android);
        Ad("OnAdsLoaded", 2724);
        RunUntil(() => Scene == "HomePage");
        Run(6);
        // A collapse for a different ad type must not release the game; only the collapse of the
        // loading-page ad's own type sends enter-game.
        Ad("OnAdsCollapsed", 2722);
        Assert.Empty(AndroidJavaObject.Calls);
        Assert.False(PlayButton().enabled);
        Ad("OnAdsCollapsed", 2724);
        Assert.Single(AndroidJavaObject.Calls);
        RunUntil(() => PlayButton().enabled);
    }

    [Fact]
    public void HomeIntroEnablesPlayAndPlayGoesToStory()
    {
        Load("HomePage");
        Run(2);
        Assert.False(PlayButton().enabled);
        RunUntil(() => PlayButton().enabled);
        Assert.True(Playing("Home/home"));
        Find<HomePageManager>().OnClickPlay();
        RunUntil(() => Scene == "LoadingPage");
        RunUntil(() => Scene == "StoryPage" && Loading.current == null);
    }

    [Fact]
    public void HomeRateUsPrivacyAndTitleMusic()
    {
        var home = StartHome();
        // By 1.5 s the title music has stopped, and a tap on the title starts it again.
        Run(1.5f);
        Assert.False(Playing("Home/home"));
        home.OnClickTitle();
        Assert.True(Playing("Home/home"));
        home.privacyUrl = "https://example.com/privacy";
        home.OnClickPrivacy();
        Assert.Contains("OpenURL https://example.com/privacy", Host.Log);
        home.OnClickRateus();
        Run(0.5f);
        var rate = Find<RateUsPopUp>();
        rate.OnClickRateUs();
        Assert.True(UnlockManager.instance.GetRateused());
        Run(0.6f);
        // The popup ignores a second tap while it is closing, so the rate-us SDK log line appears
        // only once.
        rate.OnClickRateUs(); // closing: ignored
        Run(0.5f);
        Assert.Single(Host.Log, l => l == "SDK rateUs");
        Assert.True(Find<RateUsPopUp>() == null);
    }

    [Fact]
    public void BackKeyOnHomeAsksBeforeQuitting()
    {
        StartHome();
        Back();
        // Two presses still leave exactly one confirm popup. Choosing No keeps the game running on
        // HomePage.
        Back();
        Assert.Single(Object.FindObjectsOfType<ConfirmPopUpController>());
        ConfirmPopUpController.instance.OnClickNo();
        Run(1);
        Assert.False(Host.QuitRequested);
        Assert.Equal("HomePage", Scene);
        Back();
        ConfirmPopUpController.instance.OnClickYes();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void LogoTapSquashesAndIsOffUntilDone()
    {
        Load("HomePage");
        var logo = Find<LogoController>();
        logo.OnPointerClick(new PointerEventData());
        Assert.False(logo.enabled);
        Assert.True(Playing("Home/breakup"));
        // At 0.15 s the logo is mid-squash, wider and shorter than 1. It stays disabled at 0.45 s
        // and is back on at normal scale by 0.55 s.
        Run(0.15f);
        Assert.True(logo.transform.localScale.x > 1.04f && logo.transform.localScale.y < 0.96f);
        Run(0.3f);
        Assert.False(logo.enabled);
        Run(0.1f);
        Assert.True(logo.enabled);
        Assert.Equal(Vector3.one, logo.transform.localScale);
    }

    [Fact]
    public void StorySkipsThroughToMap()
    {
        // With returnMap set, the story ends on MapPage. The test taps Skip every frame for up to
        // 90 seconds, and afterwards the flag must be cleared.
        UnlockManager.returnMap = true;
        Load("StoryPage");
        var story = Find<StoryPageManager>();
        RunUntil(() =>
        {
            if (story)
                story.OnClickSkip();
            return Scene == "MapPage";
        }, 90);
        Assert.False(UnlockManager.returnMap);
    }

    [Fact]
    public void StorySkipWaitsUntilEachStepAllowsIt()
    {
        Load("StoryPage");
        var story = Find<StoryPageManager>();
        float Y() => story.message.localPosition.y;
        // A skip at 18.5 s is ignored. Later skips must move the message to y 165, 585 and 730,
        // each within 1.
        Run(18.5f);
        story.OnClickSkip(); // the opening line is still playing
        Run(2);
        Assert.Equal(165, Y(), 1);
        story.OnClickSkip();
        Run(0.5f);
        story.OnClickSkip(); // step 2 allows it after 1 s
        Run(1);
        Assert.Equal(585, Y(), 1);
        story.OnClickSkip();
        Run(1.1f);
        Assert.Equal(730, Y(), 1);
    }

    [Fact]
    public void EndLoadingTypesStoryThenOpensMap()
    {
        // The "End" loading mode types the story text while staying on LoadingPage, then opens the
        // map.
        UnlockManager.loadingScenes = "End";
        Load("LoadingPage");
        Run(5);
        var l = Loading2.Instance;
        Assert.True(Playing("UI/Type"));
        Assert.StartsWith("Who's that girl", l.text1.text);
        Assert.Equal("LoadingPage", Scene);
        RunUntil(() => Scene == "MapPage");
        Assert.EndsWith("next game!", l.text1.text);
        RunUntil(() => Loading2.Instance == null);
    }

    [Fact]
    public void InterstitialOnlyOnMapReturnOrHomeAndWaitsForClose()
    {
        Ad("OnAdsLoaded", 2726);
        // Coming from the story shows no interstitial. Only with returnMap set, or when going to
        // HomePage, does the loaded ad show over a cover while the overlay stays.
        Through("MapPage"); // from the story
        Assert.False(AdUp);
        Assert.True(Loading.current == null);
        UnlockManager.returnMap = true;
        Through("MapPage");
        Assert.True(AdUp && Cover && Loading.current != null);
        Assert.Equal(1, UnlockManager.rateUsNum); // the map waits for the overlay to go
        Ad("OnAdsCollapsed", 2722);
        Assert.True(Loading.current != null);
        // Only the collapse of the shown ad's type removes the cover and the overlay. It also lets
        // the map count the second rate-us and puts the volume back to 1.
        Ad("OnAdsCollapsed", 2726);
        Run(0.1f);
        Assert.False(Cover || Loading.current != null);
        Assert.Equal(2, UnlockManager.rateUsNum);
        Assert.Equal(1, AudioListener.volume);
        Ad("OnAdsLoaded", 2726);
        Through("HomePage");
        Assert.True(AdUp);
        Back(); // no quit dialog over the ad
        Assert.True(ConfirmPopUpController.instance == null);
        Ad("OnAdsCollapsed", 2726);
        // Once ads are removed by purchase, no interstitial shows and no overlay stays.
        PluginManager.Instance.IsAdRemovedByIAP = true;
        Through("MapPage");
        Assert.False(AdUp || Loading.current != null);
    }

    [Fact]
    public void ResumeInterstitialClosesOnClickAfterDelay()
    {
        Load("HomePage");
        var gm = MyGlobalManager.Instance;
        Host.Step();
        Ad("OnAdsLoaded", 2722);
        // The foreground message puts the cover up at once and the ad about 1.1 s later. A click
        // at about 3.6 s is ignored, while a click at about 4.2 s closes both the ad and the
        // cover.
        gm.SendMessage("OnApplicationWillEnterForeground");
        Assert.True(Cover);
        Run(1.1f);
        Assert.True(AdUp);
        Run(2.5f);
        Host.PressMouse();
        Host.Step();
        Assert.True(AdUp);
        Run(0.6f);
        Host.PressMouse();
        Host.Step();
        Assert.False(AdUp || Cover);
    }

    [Fact]
    public void ResumeInterstitialRules()
    {
        Load("HomePage"); // build index 1
        var gm = MyGlobalManager.Instance;
        var pm = PluginManager.Instance;
        int resumed = 0;
        gm.onAppResume = new UnityEngine.Events.UnityEvent();
        gm.onAppResume.AddListener(() => resumed++);
        Host.Step();
        // Five resumes happen, counting the one raised by the purchase start, and every one
        // reaches onAppResume. Only one shows an ad: those under ad removal, under a banner scene
        // index other than the active one (1), during a purchase start, or while an ad is up show
        // none.
        void Resume() => gm.SendMessage("OnApplicationWillEnterForeground");
        // Counts the host log lines that begin with the foreground message name.
        int Shown() => Host.Log.Count(l => l.StartsWith("OnApplicationWillEnterForeground"));
        Ad("OnAdsLoaded", 2722);
        pm.IsAdRemovedByIAP = true;
        Resume();
        pm.IsAdRemovedByIAP = false;
        pm.showBannerSceneIdx = 2;
        Resume();
        pm.showBannerSceneIdx = 1;
        pm.OnStartIapEvent += Resume;
        pm.PurchaseById("x", SkuType.PRODUCT);
        pm.OnStartIapEvent -= Resume;
        Run(1.1f);
        Assert.Equal(0, Shown());
        Assert.False(Cover);
        Resume();
        Run(1.1f);
        Assert.True(AdUp);
        Resume(); // an ad is up
        Assert.Equal(1, Shown());
        Assert.Equal(5, resumed);
    }
}

using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapStoreTests : GameTest
{
    /// <summary>
    /// The colour of the current level's button.
    /// </summary>
    static readonly Color Yellow = new Color(1, 1, 0);

    static MapUIController Ui => MapPageManager.Instance.uiController;

    static IapPopUp Store => IapPopUp.Instance;

    /// <summary>
    /// A level is open when its button is white and can be pressed.
    /// </summary>
    static bool Open(Image lv) => lv.color == Color.white && lv.GetComponent<Button>().enabled;

    /// <summary>Loads the map with every level button locked, as the scene holds them.</summary>
    static void LoadMap()
    {
        Load("MapPage");
        foreach (Image lv in Ui.lv)
        {
            lv.color = Color.gray;
            lv.GetComponent<Button>().enabled = false;
        }
        // Hidden so the tests see the map show the arrow itself.
        Ui.btnUp.gameObject.SetActive(false);
        Ui.btnDown.gameObject.SetActive(false);
    }

    static void Send(string method, string arg) => PluginManager.Instance.SendMessage(method, arg);

    static void OpenLevel2Lock()
    {
        UnlockManager.currentLv = 2;
        Load("level2");
        RunUntil(() => Store != null);
        // Gives the store time to open before it is used.
        Run(0.5f);
    }

    /// <summary>
    /// The first bar shows once the level has started.
    /// </summary>
    static bool Level2Plays() => Level2PageManager.Instance.uiController.firstBar.gameObject.activeSelf;

    [Fact]
    public void MapOpensSavedLevelsAndLoadsTappedLevel()
    {
        // Map level 10 enables buttons 0 to 9, leaves 10 locked and marks the current level, level
        // 1, yellow.
        UnlockManager.instance.SetMapLevel(10);
        LoadMap();
        RunUntil(() => UnlockManager.returnMap);
        Assert.All(Ui.lv.Take(10), lv => Assert.True(lv.GetComponent<Button>().enabled));
        Assert.True(Open(Ui.lv[9]));
        Assert.Equal(Yellow, Ui.lv[0].color);
        Assert.False(Open(Ui.lv[10]));

        // Button 9 is level 10, which is the boy track's level3 scene.
        Ui.OnClickLevel(9);
        RunUntil(() => Scene == "LoadingPage");
        Assert.Equal(10, PlayerPrefs.GetInt("currentLv"));
        Assert.True(UnlockManager.currentSex);
        RunUntil(() => Scene == "level3");
    }

    [Fact]
    public void MapFirstVisitRevealsLevelOne()
    {
        LoadMap();
        RunUntil(() => UnlockManager.returnMap);
        Assert.Equal(Yellow, Ui.lv[0].color);
        Assert.True(Ui.lv[0].GetComponent<Button>().enabled);
        Assert.False(Open(Ui.lv[1]));
        Assert.True(MapPageManager.Instance.togetherParticle.isPlaying);
        Assert.True(Playing("UI/shiny"));
        Assert.False(BasePageManager.sharedData.ContainsKey("UnlockedMap"));
    }

    [Fact]
    public void MapScrollsBetweenHalves()
    {
        UnlockManager.instance.SetMapLevel(10);
        UnlockManager.currentLv = 9;
        LoadMap();
        RunUntil(() => UnlockManager.returnMap);
        // With currentLv 9 the map starts at y 568, and Up moves it to -568.
        Assert.Equal(568f, Ui.container.localPosition.y, 1);
        Assert.True(Ui.btnUp.gameObject.activeSelf);

        Ui.OnClickUp();
        // The pressed arrow hides at once; the other one shows when the move ends.
        Assert.False(Ui.btnUp.gameObject.activeSelf);
        RunUntil(() => Ui.btnDown.gameObject.activeSelf);
        Assert.Equal(-568f, Ui.container.localPosition.y, 1);

        Ui.OnClickDown();
        Assert.False(Ui.btnDown.gameObject.activeSelf);
        RunUntil(() => Ui.btnUp.gameObject.activeSelf);
        Assert.Equal(568f, Ui.container.localPosition.y, 1);
    }

    [Fact]
    public void MapAsksForRatingEveryThirdVisitUntilRated()
    {
        // Only the fourth load asks for a rating; once rated there, the seventh load does not.
        for (int visit = 0; visit < 7; visit++)
        {
            // Cleared so that each wait covers this load rather than the previous one.
            UnlockManager.returnMap = false;
            Load("MapPage");
            RunUntil(() => UnlockManager.returnMap);
            var popup = Find<RateUsPopUp>();
            Assert.Equal(visit == 3, popup != null);
            popup?.OnClickRateUs();
        }
        Assert.True(UnlockManager.instance.GetRateused());
        Assert.Contains("SDK rateUs", Host.Log);
    }

    [Fact]
    public void MapFullVersionOpensAllLevels()
    {
        UnlockManager.instance.SaveUnlockFullVersion();
        UnlockManager.currentLv = 3;
        LoadMap();
        RunUntil(() => UnlockManager.returnMap);
        // With the full version every level opens; the current one, level 3, is yellow instead.
        Assert.All(Ui.lv.Take(14).Where((lv, i) => i != 2), lv => Assert.True(Open(lv)));
        Assert.Equal(Yellow, Ui.lv[2].color);
    }

    [Fact]
    public void MapSoundToggleMutesAndSaves()
    {
        Load("MapPage");
        Ui.btnSound.isOn = true;
        Assert.Equal(0, AudioListener.volume);
        // The default of 1 proves that 0 was written.
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        // Reloaded muted, the toggle shows it: one tap turns sound on.
        Load("MapPage");
        Ui.btnSound.isOn = !Ui.btnSound.isOn;
        Assert.Equal(1, AudioListener.volume);
        // The default of 0 proves that 1 was written.
        Assert.Equal(1, PlayerPrefs.GetInt("audio", 0));
    }

    [Fact]
    public void LevelLockStoreClosedReturnsToMap()
    {
        OpenLevel2Lock();
        Assert.Equal(IapPopUp.IapShopType.Full_Level, Store.shopType);
        Store.Close();
        RunUntil(() => Scene == "LoadingPage");
        RunUntil(() => Scene == "MapPage");
        Assert.False(UnlockManager.instance.GetById("Level2"));
    }

    [Fact]
    public void LevelLockVideoStartsPlayOnlyAfterReward()
    {
        OpenLevel2Lock();
        // No ad loaded: the reward is skipped and a later reward message must not count.
        Store.OnClickVideo();
        Send("OnAdsRewarded", "{\"ad_type\":\"2723\"}");
        Run(1);
        Assert.True(Store != null);
        Assert.False(UnlockManager.instance.GetById("Level2"));

        // A video skipped before its end unlocks nothing either.
        Send("OnAdsLoaded", "{\"ad_type\":\"2723\"}");
        Store.OnClickVideo();
        Send("OnAdsRewarded", "{\"ad_type\":\"2723\",\"skipped\":true}");
        Run(1);
        Assert.True(Store != null);
        Assert.False(UnlockManager.instance.GetById("Level2"));

        Send("OnAdsLoaded", "{\"ad_type\":\"2723\"}");
        Store.OnClickVideo();
        Send("OnAdsRewarded", "{\"ad_type\":\"2723\"}");
        RunUntil(() => Store == null);
        RunUntil(Level2Plays, 5);
        Assert.Equal("level2", Scene);
        Assert.True(UnlockManager.instance.GetById("Level2"));
    }

    [Fact]
    public void SceneLockCallbackRunsOnce()
    {
        Load("MapPage");
        Run(1);
        int calls = 0;
        // The callback runs once, although the reward message arrives twice and the store is then
        // closed.
        MapPageManager.Instance.ShowSceneLock("Level5", () => calls++);
        RunUntil(() => Store != null);
        Run(0.5f);
        Send("OnAdsLoaded", "{\"ad_type\":\"2723\"}");
        Store.OnClickVideo();
        Send("OnAdsRewarded", "{\"ad_type\":\"2723\"}");
        Send("OnAdsRewarded", "{\"ad_type\":\"2723\"}");
        Store.Close();
        RunUntil(() => Store == null);
        Run(1);
        Assert.Equal(1, calls);

        // Kept: the same lock now opens at once, without a store.
        MapPageManager.Instance.ShowSceneLock("Level5", () => calls++);
        Assert.Equal(2, calls);
        Run(1);
        Assert.True(Store == null);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void LevelCompleteNeverLowersMapLevel()
    {
        // Finishing level 2 below map level 5 changes neither the map level nor currentLv, and
        // hands nothing on.
        UnlockManager.instance.SetMapLevel(5);
        OpenLevel2Lock();
        BuyAllLevelsInLockStore();
        RunUntil(Level2Plays, 5);
        Level2PageManager.Instance.CheckLevelComplete();
        Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(2, UnlockManager.currentLv);
        Assert.False(BasePageManager.sharedData.ContainsKey("UnlockedMap"));

        // From map level 2 the same finish raises it to 3.
        UnlockManager.instance.SetMapLevel(2);
        Level2PageManager.Instance.CheckLevelComplete();
        Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(3, PlayerPrefs.GetInt("currentLv"));
        Assert.Equal(3, BasePageManager.sharedData["UnlockedMap"]);
    }

    [Fact]
    public void StoreBuysThroughStoreAndUnlocksOnSuccess()
    {
        LoadMap();
        Run(1);
        var store = BasePopUp.Show<IapPopUp>("IapPopUp");
        Run(0.5f);
        // This only asks the store; the unlock waits for the success message.
        store.OnClickGetAllLevel();
        Assert.Contains("SDK purchase levels", Host.Log);
        Assert.False(UnlockManager.instance.GetUnlockAllLevel());

        Send("OnPurchaseSuccess", "levels");
        Assert.True(UnlockManager.instance.GetUnlockAllLevel());
        // The bought item's button is greyed and disabled; the full version can still be bought.
        Assert.Equal(Color.gray, store.btnAllLevel.GetComponent<Image>().color);
        Assert.False(store.btnAllLevel.enabled);
        Assert.True(store.btnFullVersion.enabled);
        // The map listens for the unlock event and opens every level.
        Assert.True(Open(Ui.lv[13]));
        // A second request only alerts and leaves the store open.
        store.OnClickGetAllLevel();
        Assert.Contains("SDK alert: You've already purchased this item.", Host.Log);
        Run(1);
        Assert.True(Store != null);
    }

    [Fact]
    public void StoreRestoreUnlocksOnceAndAlertsWhenOwned()
    {
        Load("MapPage");
        Run(1);
        int events = 0;
        Messenger.AddEventListener("event_unlock_content", () => events++);
        var store = BasePopUp.Show<IapPopUp>("IapPopUp");
        Run(0.5f);
        store.OnClickRestore();
        Assert.Contains("SDK restore", Host.Log);
        Assert.False(UnlockManager.instance.GetUnlockAllContent());

        // Two restored items raise two unlock events; the full version also removes ads.
        Send("OnRestoreQuerySuccess", "content,full");
        Assert.True(UnlockManager.instance.GetUnlockAllContent());
        Assert.True(UnlockManager.instance.GetUnlockFullVersion());
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Equal(2, events);
        foreach (var b in new[] { store.btnFullVersion, store.btnAllLevel, store.btnDecoration, store.btnNoAds })
        {
            Assert.False(b.enabled);
            Assert.Equal(Color.gray, b.GetComponent<Image>().color);
        }
        // Buying an owned item again raises no event.
        Send("OnPurchaseSuccess", "full");
        Assert.Equal(2, events);
        store.OnClickGetNoAds();
        Assert.Contains("SDK alert: You've already purchased all items.", Host.Log);
    }

    [Fact]
    public void StoreSwitchOpensFullStoreAndLockWaitsForIt()
    {
        OpenLevel2Lock();
        Store.OnClickStore();
        RunUntil(() => Store.shopType == IapPopUp.IapShopType.All);
        Run(0.5f);
        // The lock does not start the level while the full store stays open.
        Send("OnPurchaseSuccess", "levels");
        Run(1);
        Assert.True(Store != null);
        Assert.False(Level2Plays());
        Store.Close();
        RunUntil(Level2Plays, 5);
        Assert.Equal("level2", Scene);
    }

    [Fact]
    public void PresentBoxRevealsRewardSavesItAndGoesToMap()
    {
        Load("MapPage");
        Run(1);
        var popup = BasePopUp.Show<PresentPopupController>("PresentPopup");
        popup.datas = new[] { new PresentPopupController.Data { id = "crown", img = "crown" }, new PresentPopupController.Data { id = "cape", img = "cape" } };
        // Cleared so the reveal can be seen turning it white.
        popup.reward.color = Color.clear;
        Run(0.5f);
        popup.OnAnimComplete();
        popup.OnClickBox(popup.box2);
        // Once a box is opened, the other can no longer be pressed.
        Assert.False(popup.box1.GetComponent<Button>().interactable);
        Assert.Same(BasePageManager.loadedSprite["comm/box/box2_1.png"], popup.box2.sprite);
        // Exactly one of the two rewards is saved.
        Assert.True(UnlockManager.instance.GetById("crown") ^ UnlockManager.instance.GetById("cape"));
        RunUntil(() => popup.paticle.isPlaying, 5);
        Assert.Equal(Color.white, popup.reward.color);
        RunUntil(() => Scene == "LoadingPage", 5);
        RunUntil(() => Scene == "MapPage");
    }
}

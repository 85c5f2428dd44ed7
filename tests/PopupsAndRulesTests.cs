/*
 * Tests the popups and shared services: game tip, phone, guide, menu, progress bar, black cover
 * and block layer, plus UnlockManager saving, AudioManager music keyed by path, and Messenger.
 * Most tests load a scene, drive a popup through its click methods, advance time with Run and
 * check scale, alpha, active flags and callback counts at set times. Layer finds a prefab's
 * instance by the name Unity gives copies.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PopupsAndRulesTests : GameTest
{
    /// <summary>
    /// Unity names an instantiated copy after its prefab with "(Clone)" appended, so this returns
    /// the live copy of that prefab, or null if there is none.
    /// </summary>
    static GameObject Layer(string name) => GameObject.Find(name + "(Clone)");

    [Fact]
    public void GameTipShowsAndCallsBackOnceOnClose()
    {
        Load("HomePage");
        int popups = 0, calls = 0;
        // Counts event_popup dispatches; Show should send exactly one.
        Messenger.AddEventListener("event_popup", () => popups++);
        var tip = GameTipPopUpController.CreateAlert();
        // The mask starts clear. After 0.6 s the container is at full scale and the mask alpha is
        // 0.5, checked to two decimals.
        Assert.Equal(0f, tip.mask.color.a);
        tip.Show("Drink water", () => calls++);
        Assert.Equal(1, popups);
        Assert.Equal("Drink water", tip.word.text);
        Assert.True(Playing("UI/pop_up_open"));
        Run(0.6f);
        Assert.Equal(Vector3.one, tip.container.localScale);
        Assert.Equal(0.5f, tip.mask.color.a, 2);
        // Closing twice must still run the callback only once. Afterwards the static instance is
        // cleared and the object destroyed, so it converts to false.
        tip.OnClickClose();
        tip.OnClickClose();
        Run(0.5f);
        Assert.Equal(1, calls);
        Assert.Null(GameTipPopUpController.instance);
        Assert.False(tip);
    }

    [Fact]
    public void PhoneRingsUntilAnswered()
    {
        Load("HomePage");
        var phone = BasePopUp.Show<PhoneController>("PhonePopUp");
        bool closed = false;
        phone.onCloseEvent.AddListener(() => closed = true);
        Run(1);
        Assert.True(Playing("Tool/phone ring"));
        Assert.False(phone.phone1.gameObject.activeSelf);
        // A single Host.Step after answering is enough to stop the ring and hide the signal.
        phone.OnBtnPhone();
        Host.Step();
        Assert.False(Playing("Tool/phone ring"));
        Assert.False(phone.signal.gameObject.activeSelf);
        Run(1);
        // One second after answering, the popup raises onCloseEvent and is destroyed.
        Assert.True(closed);
        Assert.False(phone);
    }

    [Fact]
    public void GuideCloseStartsNextHint()
    {
        Load("level1");
        RunUntil(() => Find<GuidePopUp>() != null);
        var ui = Level1PageManager.Instance.uiController;
        // As laid out in the scene: the next board and the hand wait hidden.
        ui.board1.localScale = Vector3.zero;
        ui.handTip.gameObject.SetActive(false);
        Run(0.5f);
        Find<GuidePopUp>().OnClickClose();
        // After the guide closes, board1 stays at zero scale for 1.5 s and reaches full scale
        // within a further 1.2 s, with the hand tip shown.
        Run(1.5f);
        Assert.Null(Find<GuidePopUp>());
        Assert.Equal(Vector3.zero, ui.board1.localScale);
        Run(1.2f);
        Assert.Equal(Vector3.one, ui.board1.localScale);
        Assert.True(ui.handTip.gameObject.activeSelf);
    }

    [Fact]
    public void MenuChoiceStartsThatDishInLevel5()
    {
        UnlockManager.currentLv = 5;
        Load("level5");
        BuyAllLevelsInLockStore();
        RunUntil(() => Find<MenuController>() != null);
        var view = Level5PageManager.Instance.viewController;
        // All three dish layers are hidden first, so only the chosen one can turn active.
        view.saladLayer.gameObject.SetActive(false);
        view.juiceLayer.gameObject.SetActive(false);
        view.sandwichLayer.gameObject.SetActive(false);
        Run(0.5f);
        // Index 1 picks the juice layer. BlockLayer2 covers the screen during the switch and is
        // removed within a second.
        Find<MenuController>().OnBtnSelect(1);
        Assert.NotNull(Layer("BlockLayer2"));
        Run(1);
        Assert.True(view.juiceLayer.gameObject.activeSelf);
        Assert.False(view.saladLayer.gameObject.activeSelf);
        Assert.False(view.sandwichLayer.gameObject.activeSelf);
        Assert.Null(Find<MenuController>());
        Assert.Null(Layer("BlockLayer2"));
    }

    [Fact]
    public void ProgressBarClampsAndMoves()
    {
        Load("HomePage");
        var bar = UnityEngine.Object.Instantiate(Resources.Load<ProgressBar>("ProgressBar"));
        bar.progress = 0.5f;
        Run(0.3f);
        // The expected values follow bar x = 335 × progress, and fill width = 367 × progress
        // (183.5 at 0.5, 367 at 1), except at 0, where the width is 30.
        Assert.Equal(167.5f, bar.bar.anchoredPosition.x, 2);
        Assert.Equal(183.5f, bar.probar.sizeDelta.x, 2);
        bar.progress = 2;
        Run(0.3f);
        // A value above 1 reads back as 1.
        Assert.Equal(1f, bar.progress);
        Assert.Equal(335f, bar.bar.anchoredPosition.x, 2);
        Assert.Equal(367f, bar.probar.sizeDelta.x, 2);
        // At the right end the light jumps back and sweeps again after a second.
        bar.lights.anchoredPosition = new Vector2(270, 0);
        // A value below 0 clamps to 0, and setting it immediately sends a light that is at the
        // right end back to -270.
        bar.progress = -1;
        Assert.Equal(-270f, bar.lights.anchoredPosition.x);
        Run(0.3f);
        Assert.Equal(0f, bar.bar.anchoredPosition.x, 2);
        Assert.Equal(30f, bar.probar.sizeDelta.x, 2);
        Assert.Equal(-270f, bar.lights.anchoredPosition.x);
        Run(1.3f);
        Assert.Equal(270f, bar.lights.anchoredPosition.x, 2);
    }

    [Fact]
    public void BlackCoverFadesShowsLoadingAndRemoves()
    {
        Load("HomePage");
        int calls = 0;
        // Show(true) fades the cover in from alpha 0 to 1 within 0.4 s, but runs the callback only
        // by 0.9 s.
        GlobalBlackPopUp.Show(true, () => calls++);
        var cover = Find<GlobalBlackPopUp>();
        Assert.Equal(0f, cover.img.color.a);
        Run(0.4f);
        Assert.Equal(1f, cover.img.color.a, 2);
        Assert.Equal(0, calls);
        Run(0.5f);
        Assert.Equal(1, calls);
        // While a cover is up, Show(false) does not run its callback.
        GlobalBlackPopUp.Show(false, () => calls++);
        Assert.Equal(1, calls);
        GlobalBlackPopUp.Remove();
        Host.Step();
        Assert.Null(Find<GlobalBlackPopUp>());

        // Loading mode swaps in loadingSprite and runs the callback between 0.95 and 1.05 s.
        GlobalBlackPopUp.ShowLoading(() => calls++);
        cover = Find<GlobalBlackPopUp>();
        Assert.Same(cover.loadingSprite, cover.img.sprite);
        Run(0.95f);
        Assert.Equal(1, calls);
        Run(0.1f);
        Assert.Equal(2, calls);
        // A second call fades the same cover back in.
        cover.img.color = Color.clear;
        GlobalBlackPopUp.ShowLoading(() => calls++);
        Run(0.5f);
        Assert.Equal(3, calls);
        Assert.Same(cover, Find<GlobalBlackPopUp>());
        Assert.Equal(1f, cover.img.color.a, 2);
        GlobalBlackPopUp.Show(false, () => calls++);
        Assert.Equal(3, calls);
        GlobalBlackPopUp.Remove();
        Host.Step();
        // With no cover present, Show(false) runs its callback at once and creates a fully black
        // cover.
        GlobalBlackPopUp.Show(false, () => calls++);
        Assert.Equal(4, calls);
        Assert.Equal(Color.black, Find<GlobalBlackPopUp>().img.color);
    }

    [Fact]
    public void UnlockManagerDefaultsAndPersistsAcrossReload()
    {
        string streaming = Application.streamingAssetsPath;
        // Points the save path at a new temporary directory, so Init finds no saved data and falls
        // back to defaults, including resetting currentLv from 7 to 1.
        string saved = Directory.CreateTempSubdirectory().FullName;
        Host.SetPaths(streaming, saved);
        var unlock = UnlockManager.instance;
        UnlockManager.currentLv = 7;
        unlock.Init();
        Assert.Equal(1, UnlockManager.currentLv);
        Assert.Equal(1, unlock.GetUnlockMapLevel());
        Assert.False(unlock.GetUnlockFullVersion() || unlock.GetUnlockAllContent() || unlock.GetUnlockAllLevel() || unlock.GetRateused() || unlock.GetById("Level5"));

        UnlockManager.currentLv = 9;
        unlock.SaveCurrentlv();
        unlock.SetMapLevel(9);
        unlock.SaveUnlockFullVersion();
        unlock.SaveUnlockAllContent();
        unlock.SaveUnlockAllLevel();
        unlock.SaveRateused();
        unlock.SaveById("Level5");
        unlock.SaveLvCompleteCount();
        // Each call adds one, so two calls give a count of 2.
        unlock.SaveLvCompleteCount();

        // An empty save directory reads back as map level 1, which shows that values are read from
        // the current save path.
        Host.SetPaths(streaming, Directory.CreateTempSubdirectory().FullName);
        Assert.Equal(1, unlock.GetUnlockMapLevel());
        Host.SetPaths(streaming, saved);
        UnlockManager.currentLv = 1;
        // Init reloads the saved values, replacing currentLv 1 with the saved 9.
        unlock.Init();
        Assert.Equal(9, UnlockManager.currentLv);
        Assert.Equal(9, unlock.GetUnlockMapLevel());
        Assert.True(unlock.GetUnlockFullVersion() && unlock.GetUnlockAllContent() && unlock.GetUnlockAllLevel() && unlock.GetRateused() && unlock.GetById("Level5"));
        // Unlocks are kept per id, so saving Level5 leaves Level6 locked.
        Assert.False(unlock.GetById("Level6"));
        Assert.Equal(2, PlayerPrefs.GetInt("lvCompleteCount"));
    }

    [Fact]
    public void AudioTracksMusicByPath()
    {
        Load("HomePage");
        RunUntil(() => Playing("Home/home"));
        var home = Find<HomePageManager>();
        // The manager's own AudioSource plays at volume 0.5.
        Assert.Equal(0.5f, Find<AudioManager>().GetComponent<AudioSource>().volume);
        // Playing a path already playing does not restart it: the 1 s clip still ends on time.
        Run(0.5f);
        home.OnClickTitle();
        Run(0.6f);
        Assert.False(Playing("Home/home"));
        // Once the clip has ended, the same call starts it again.
        home.OnClickTitle();
        Assert.True(Playing("Home/home"));
        AudioManager.Instance.PlayMusic("Tool/phone ring", 1, true);
        // After the scene load, Home/home is still playing and the phone ring started on HomePage
        // is not.
        Load("MapPage");
        Assert.True(Playing("Home/home"));
        Assert.False(Playing("Tool/phone ring"));
        AudioManager.Instance.PlayMusic("Tool/phone ring", 1, true);
        Assert.True(Playing("Tool/phone ring"));
        // Stopping by path affects only that track.
        AudioManager.Instance.StopMusicByPath("Tool/phone ring");
        Assert.False(Playing("Tool/phone ring"));

        // The last argument, 0.5, delays the start: the sound is not playing at 0.4 s and is
        // playing at 0.6 s.
        AudioManager.Instance.PlaySoundEffect("UI/test", 1, 0.5f);
        Run(0.4f);
        Assert.False(Playing("UI/test"));
        Run(0.2f);
        Assert.True(Playing("UI/test"));
    }

    [Fact]
    public void MessengerDispatchRemoveAndCleanup()
    {
        int a = 0, b = 0;
        Action la = () => a++, lb = () => b++;
        Messenger.AddEventListener("e", la);
        Messenger.AddEventListener("e", lb);
        // The first dispatch reaches both listeners (1, 1). After la is removed, only b rises,
        // giving (1, 2).
        Messenger.DispatchEvent("e");
        Messenger.RemoveEventListener("e", la);
        Messenger.DispatchEvent("e");
        Assert.Equal((1, 2), (a, b));
        Messenger.RemoveEventListener("e", lb);
        Messenger.DispatchEvent("e");
        // Dispatching an event with no listeners does nothing.
        Messenger.DispatchEvent("none");
        Messenger.AddEventListener("e", la);
        // Cleanup drops every listener, including the re-added la, so the counts stay at (1, 2).
        Messenger.Cleanup();
        Messenger.DispatchEvent("e");
        Assert.Equal((1, 2), (a, b));
    }

    [Fact]
    public void BlockLayerShowsOneAtATimeAndRemovesAfterDelay()
    {
        Load("HomePage");
        var canvas = GameObject.FindGameObjectWithTag("Canvas").transform;
        // The path form and the plain name both give an instance named after the last part. While
        // one layer is up, a second Show is ignored.
        BlockLayer.Show("HUGS1010/BlockLayer2");
        BlockLayer.Show("BlockLayer");
        var layer = Layer("BlockLayer2");
        Assert.Same(canvas, layer.transform.parent);
        // The layer is added under the Canvas as its last child, so it draws on top of everything
        // else there.
        Assert.Same(layer.transform, canvas.GetChild(canvas.childCount - 1));
        Assert.Null(Layer("BlockLayer"));
        // Removal waits the given 0.5 s: the layer still exists at 0.4 s and is gone by 0.6 s.
        BlockLayer.Remove(0.5f);
        Run(0.4f);
        Assert.True(layer);
        Run(0.2f);
        Assert.False(layer);
        // Once the first layer is gone, Show works again.
        BlockLayer.Show("BlockLayer");
        Assert.NotNull(Layer("BlockLayer"));
        BlockLayer.Remove();
    }
}

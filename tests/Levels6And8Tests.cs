/*
 * Plays levels 6 and 8, the ending page and the daily cards through the running game, and checks
 * the order of animation states and voices, the saved map progress and the scene each one ends on.
 * The shared list heard collects animator state names and audio source names in the order they
 * first appear. Drag and Listen fill that list, and each test compares it, joined with spaces, to
 * one expected string. PlayLevel6 loads the level, clears its lock store with
 * BuyAllLevelsInLockStore, then drags the sport slider until the level hides the handle's parent.
 * The tests set UnlockManager.currentLv and currentSex before loading, and currentSex true picks
 * the boy track.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Levels6And8Tests : GameTest
{
    /// <summary>
    /// Ordered log shared by Listen and Drag. Listen skips names already in the list, but Drag
    /// appends a state on every change, so a state the animator returns to can appear twice.
    /// </summary>
    readonly List<string> heard = new List<string>();

    // Notes each sound or music whose path starts with prefix, in the order they start.
    void Listen(string prefix)
    {
        // A source counts only while it is playing, and only the first start of each name is kept,
        // so a clip that loops or restarts is logged once.
        foreach (var s in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            if (s.isPlaying && s.name.StartsWith(prefix) && !heard.Contains(s.name))
                heard.Add(s.name);
    }

    // Drags the slider a tenth a frame, calling StartSport as its onValueChanged does, until done;
    // notes the clips played and the voices heard, in order.
    void Drag(Slider slider, Action startSport, Animator sport, string voices, Func<bool> done)
    {
        // The slider is left alone until the lock store popup has closed.
        RunUntil(() => IapPopUp.Instance == null);
        // clip starts as null, so the first state is always logged. In level 8 that first state is
        // an empty string, which is why that expected string begins with a space.
        string clip = null;
        RunUntil(() =>
        {
            // The slider moves only while it is enabled and below 1. At 0.1 a frame it reaches 1
            // after about ten moves.
            if (slider.enabled && slider.value < 1)
            {
                slider.value += 0.1f;
                startSport();
            }
            // Logging each state change lets a single list show animation states and voices
            // interleaved in the order they happened.
            if (clip != sport.CurrentState)
                heard.Add(clip = sport.CurrentState);
            Listen(voices);
            // done is checked after logging, so the states and voices of the frame where it turns
            // true are still recorded.
            return done();
        }, 120);
    }

    void PlayLevel6(string voices)
    {
        Load("level6");
        BuyAllLevelsInLockStore();
        var ui = Level6PageManager.Instance.uiController;
        // Level 6 counts as finished once the slider handle's parent object is deactivated.
        Drag(ui.sportSlide, ui.StartSport, Level6PageManager.Instance.viewController.sport, voices, () => !ui.handle.parent.gameObject.activeSelf);
    }

    // Answers the level lock's store with a watched rewarded video.
    static void WatchVideo()
    {
        // Waits for the store to open and pauses half a second before answering it.
        RunUntil(() => IapPopUp.Instance != null);
        Run(0.5f);
        // The loaded message is sent before the video click and the rewarded message after it,
        // both with the same ad_type payload.
        PluginManager.Instance.SendMessage("OnAdsLoaded", "{\"ad_type\":\"2723\"}");
        IapPopUp.Instance.OnClickVideo();
        PluginManager.Instance.SendMessage("OnAdsRewarded", "{\"ad_type\":\"2723\"}");
        RunUntil(() => IapPopUp.Instance == null);
    }

    [Fact]
    public void Level6CrunchesSaveNextMapLevelAndGoToMap()
    {
        // On the girl track, level 6 is map level 6, so finishing it should unlock 7.
        UnlockManager.currentLv = 6;
        PlayLevel6("girl/");
        Assert.Equal("M6-00 M6-01 girl/lv61 girl/lv62 M6-02 girl/lv63 M6-03 girl/lv64", string.Join(" ", heard));
        Assert.Equal(7, UnlockManager.instance.GetUnlockMapLevel());
        Level6PageManager.Instance.uiController.OnClickNext();
        RunUntil(() => Playing("daily/girl6"));
        RunUntil(() => Scene == "MapPage");
        // OnClickNext plays the girl's daily voice and saves the new level as currentLv before the
        // map opens.
        Assert.Equal(7, PlayerPrefs.GetInt("currentLv"));
    }

    [Fact]
    public void Level6BoyTrackPlaysBoyClipsAndUnlocksLevel14()
    {
        // On the boy track, level 6 sits at map level 13. Finishing it raises the map level to 14
        // and also records 14 under UnlockedMap in sharedData.
        UnlockManager.instance.SetMapLevel(13);
        UnlockManager.currentLv = 13;
        UnlockManager.currentSex = true;
        PlayLevel6("boy/");
        Assert.Equal("M6-000 M6-04 boy/lv61 boy/lv62 M6-05 boy/lv63 M6-06", string.Join(" ", heard));
        Assert.Equal(14, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(14, BasePageManager.sharedData["UnlockedMap"]);
        Level6PageManager.Instance.uiController.OnClickNext();
        RunUntil(() => Playing("daily/boy6"));
        RunUntil(() => Scene == "MapPage");
        Assert.Equal(14, PlayerPrefs.GetInt("currentLv"));
    }

    [Fact]
    public void Level6ReplayKeepsFurtherMapProgress()
    {
        // Progress is already at 10, so the replay neither lowers the map level nor writes
        // UnlockedMap.
        UnlockManager.instance.SetMapLevel(10);
        PlayLevel6("girl/");
        Assert.Equal(10, UnlockManager.instance.GetUnlockMapLevel());
        Assert.False(BasePageManager.sharedData.ContainsKey("UnlockedMap"));
    }

    [Fact]
    public void VideoUnlocksOnlyThatLevelOfThatTrack()
    {
        // The same scene has a different lock id on each track: girl level6 is Level6, boy level6
        // is Level13, and boy level8 is Level14.
        Load("level6");
        WatchVideo();
        Assert.True(UnlockManager.instance.GetById("Level6"));
        // WatchVideo waits for each store: the earlier videos do not open these levels.
        UnlockManager.currentSex = true;
        Load("level6");
        WatchVideo();
        Assert.True(UnlockManager.instance.GetById("Level13"));
        Load("level8");
        WatchVideo();
        Assert.True(UnlockManager.instance.GetById("Level14"));
        // Once the video unlocks it, level 8 starts its first boy voice without leaving the scene.
        RunUntil(() => Playing("boy/lv81"));
        Assert.Equal("level8", Scene);
    }

    [Fact]
    public void Level8DumbbellsThenStoryGoToEndPage()
    {
        UnlockManager.currentLv = 14;
        UnlockManager.currentSex = true;
        Load("level8");
        BuyAllLevelsInLockStore();
        var m = Level8PageManager.Instance;
        // Moves sitpos to a known point so the figure's position when M7-03 starts can be compared
        // with it.
        m.viewController.sitpos.position = new Vector3(3, -2, 0);
        var sport = m.viewController.sport;
        Vector3? sat = null;
        // At half speed the last rep ends with the clip between 0.95 and 0.97.
        Time.timeScale = 0.5f;
        Drag(m.uiController.sportSlide, m.uiController.StartSport, sport, "boy/", () =>
        {
            // Captures the position only on the first frame in state M7-03.
            if (sat == null && sport.CurrentState == "M7-03")
                sat = sport.transform.position;
            // Level 8 ends when it saves its first completed level.
            return PlayerPrefs.GetInt("lvCompleteCount") == 1;
        });
        Assert.Equal(" M7-02 boy/lv81 boy/lv82 M7-03 boy/lv83 M7-04", string.Join(" ", heard));
        // Sits down as the second set starts.
        Assert.Equal(m.viewController.sitpos.position, sat);
        // One more second must not count the completion again.
        Run(1);
        Assert.Equal(1, PlayerPrefs.GetInt("lvCompleteCount"));
        // Time.timeScale is global to the engine, so it is set back to 1 before the story runs.
        Time.timeScale = 1;

        m.uiController.OnClickNext();
        Run(0.5f);
        m.storyController.OnClickSkip(); // ignored: the line has not started yet
        RunUntil(() => Playing("daily/boy7"));
        // Once the story voice plays, the exercising figure is hidden.
        Assert.False(sport.gameObject.activeSelf);
        // A skip during the line hides the talk UI and stops the voice at once. The scene then
        // goes to EndPage and currentLv is reset to 1.
        m.storyController.OnClickSkip();
        Assert.False(m.storyController.talkUI.gameObject.activeSelf);
        Assert.False(Playing("daily/boy7"));
        RunUntil(() => Scene == "EndPage");
        Assert.Equal(1, PlayerPrefs.GetInt("currentLv"));
    }

    [Fact]
    public void GirlEndingPlaysEveryLineThenGoesToMap()
    {
        Load("EndPage");
        var end = Find<EndPageManager>();
        // Taps skip whenever it is shown; step 4 hides it and goes on by itself.
        RunUntil(() =>
        {
            // Listening comes before the skip, so each line's voice is logged before it is cut
            // off.
            Listen("End/");
            if (end != null && end.btnSkip.gameObject.activeSelf)
                end.OnClickSkip();
            return Scene == "MapPage";
        });
        // The End/ prefix is stripped only to keep the expected string short.
        Assert.Equal("girl2 girl3 girl4 girl5 girl6 boy1 girl7 boy2 boy3 girl8 girl9 boy4 boy5", string.Join(" ", heard).Replace("End/", ""));
    }

    [Fact]
    public void BoyEndingOpensScreenshotPopup()
    {
        UnlockManager.currentSex = true;
        Load("EndPage");
        RunUntil(() => EndPageManager.Instance != null);
        // On the boy ending the boy figure is shown at a scale of 100.
        Assert.Equal(Vector3.one * 100, EndPageManager.Instance.boy.transform.localScale);
        EndPageManager.Instance.OnClickSkip(); // no dialogue on this ending
        RunUntil(() => GameObject.Find("ScreenShotPopUp(Clone)") != null);
        // The popup is parented to the object tagged Canvas.
        Assert.Same(GameObject.FindGameObjectWithTag("Canvas").transform, GameObject.Find("ScreenShotPopUp(Clone)").transform.parent);
        Assert.True(Playing("UI/button_camera"));
        // Three seconds later the game is still on EndPage, so the popup does not leave the scene.
        Run(3);
        Assert.Equal("EndPage", Scene);
    }

    [Fact]
    public void DailyBoyCardRevealsTheDay()
    {
        Load("level1");
        Run(1);
        var card = BasePopUp.Show<DailyBoyController>("DailyBoy");
        // Each of the four rows has seven children, one per day index from 0 to 6.
        var rows = new[] { card.day, card.weight, card.fat, card.label };
        // The prefab's rows start hidden.
        foreach (var row in rows)
            for (int i = 0; i < 7; i++)
                row.GetChild(i).gameObject.SetActive(false);
        // SetDay(2) leaves only child 2 of each row active and plays daily/boy3, one number past
        // the index.
        card.SetDay(2);
        RunUntil(() => Playing("daily/boy3"));
        foreach (var row in rows)
            for (int i = 0; i < 7; i++)
                Assert.Equal(i == 2, row.GetChild(i).gameObject.activeSelf);
        Assert.True(card.photo.gameObject.activeSelf);
    }

    [Fact]
    public void DailyGirlCardShowsPhotoAtItsStepAndCloses()
    {
        Load("level1");
        Run(1);
        var card = BasePopUp.Show<DailyGirlController>("DailyGirl");
        // Day index 0 plays daily/girl1. The photo stays hidden after it loads and appears only
        // once that voice is playing.
        card.SetDay(0);
        Run(1.5f); // the photo has loaded, weight and fat are shown
        Assert.False(card.photo.gameObject.activeSelf);
        RunUntil(() => Playing("daily/girl1"));
        Assert.True(card.photo.gameObject.activeSelf);
        card.OnComplete();
        Run(1);
        // Unity's overloaded == reports a destroyed object as null, so this shows that OnComplete
        // destroyed the card.
        Assert.True(card == null);
    }
}

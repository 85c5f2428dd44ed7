using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Levels1To4Tests : GameTest
{
    [Fact]
    public void Level1TreadmillBoyReachesMap()
    {
        var ui = StartLevel<Level1PageUIController>(1, true, "boy/lv11");
        Find<GuidePopUp>().OnClickClose();
        ui.OnBtnStart();
        for (int hit = 0; UnlockManager.instance.GetUnlockMapLevel() < 9; hit++)
        {
            Assert.True(hit < 5);
            HitTarget(ui);
        }
        NextToMap(ui.OnClickNext, "daily/boy1", 9);
    }

    [Fact]
    public void Level2YogaGirlReachesMap()
    {
        var ui = StartLevel<Level2PageUIController>(2, false, "girl/lv21");
        // Each right tap lights another pose once the bar has filled, up to the 40th.
        for (int tap = 0, pose = 0; tap < 40; tap++)
        {
            RunUntil(() => LitPose(ui) != pose, 2);
            pose = LitPose(ui);
            ui.OnBtnPlay(pose);
        }
        RunUntil(() => UnlockManager.instance.GetUnlockMapLevel() == 3, 1);
        NextToMap(ui.OnClickNext, "daily/girl2", 3);
    }

    [Fact]
    public void Level3BurpeesGirlReachesMap()
    {
        var ui = StartLevel<Level3PageUIController>(3, false, "girl/lv31");
        int slides = 0;
        for (; UnlockManager.instance.GetUnlockMapLevel() < 4; slides++)
        {
            Assert.True(slides < 36);
            Slide(ui);
        }
        Assert.Equal(36, slides);
        NextToMap(ui.OnClickNext, "daily/girl3", 4);
    }

    [Fact]
    public void Level4BoxingGirlReachesMap()
    {
        var ui = StartLevel<Level4PageUIController>(4, false, "girl/lv41");
        int punches = 0;
        for (; UnlockManager.instance.GetUnlockMapLevel() < 5; punches++)
        {
            Assert.True(punches < 26);
            Punch(ui, true);
        }
        Assert.Equal(26, punches);
        NextToMap(ui.OnClickNext, "daily/girl4", 5);
    }

    [Fact]
    public void Level1OnlyTheTargetSpeedCounts()
    {
        var ui = StartLevel<Level1PageUIController>(1, false, "girl/lv11");
        ui.OnBtnStart();
        RunUntil(() => ui.text2.text != "");
        ui.OnBtnSub();
        Assert.True(Playing("sport/speederror"));
        Assert.Equal("5.00", ui.text1.text);
        HitTarget(ui);
        // Back on the old target before the next one is set: no second step.
        ui.OnBtnAdd();
        ui.OnBtnSub();
        RunUntil(() => ui.text1.text != ui.text2.text);
        Run(1);
        // A new target is never one press away, so this press is a miss.
        if (Speed(ui.text2) > Speed(ui.text1))
            ui.OnBtnAdd();
        else
            ui.OnBtnSub();
        Run(0.5f);
        Assert.NotEqual(ui.text2.text, ui.text1.text);
        Assert.False(Playing("sport/right"));
        Assert.Equal(0.2f, ui.process1.size, 3);
    }

    [Fact]
    public void Level2WrongPoseCountsNoStep()
    {
        var ui = StartLevel<Level2PageUIController>(2, false, "girl/lv21");
        int pose = LitPose(ui);
        ui.OnBtnPlay(pose % 4 + 1);
        Assert.True(Playing("UI/error"));
        Run(0.5f);
        Assert.Equal(pose, LitPose(ui));
        ui.OnBtnPlay(pose);
        Run(0.5f);
        Assert.Equal(0.025f, ui.process.size, 3);
    }

    [Fact]
    public void Level3AnimationWaitsForTheSlider()
    {
        var ui = StartLevel<Level3PageUIController>(3, false, "girl/lv31");
        Slide(ui, 25);
        Assert.True(Playing("sport/drag"));
        Run(2);
        Assert.False(Playing("sport/drag"));
        Assert.InRange(Level3PageManager.Instance.viewController.sport.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.4f, 0.6f);
        Assert.Equal(0.5f, ui.sportSlide.value);
        Assert.Equal(0.5f * 0.0277f, ui.process.size, 4);
    }

    [Fact]
    public void Level4WrongButtonCountsNoStepAndReplayKeepsProgress()
    {
        UnlockManager.instance.SetMapLevel(12);
        var ui = StartLevel<Level4PageUIController>(4, false, "girl/lv41");
        Punch(ui, false);
        Assert.True(Playing("sport/boxingerror"));
        Punch(ui, true);
        Punch(ui, false);
        Punch(ui, true);
        // The bar shows the steps before the last tap.
        Assert.Equal(0.04f, ui.process.size, 3);
        for (int i = 2; i < 26; i++)
            Punch(ui, true);
        Assert.True(Playing("girl/lv42"));
        Assert.Equal(12, UnlockManager.instance.GetUnlockMapLevel());
        Assert.False(BasePageManager.sharedData.ContainsKey("UnlockedMap"));
    }

    // Opens the level as the map would, buys the lock when there is one, and waits for the intro's voice line.
    private static T StartLevel<T>(int level, bool boy, string voice) where T : Component
    {
        UnlockManager.currentSex = boy;
        UnlockManager.currentLv = boy ? level + 7 : level;
        Load("level" + level);
        if (boy || level > 1)
            BuyAllLevelsInLockStore();
        RunUntil(() => Playing(voice));
        return Find<T>();
    }

    // Next: the daily card's voice for the level's day, then the map through LoadingPage.
    private static void NextToMap(Action next, string dailyVoice, int mapLevel)
    {
        next();
        RunUntil(() => Playing(dailyVoice));
        RunUntil(() => Scene == "MapPage");
        Run(4);
        Assert.Equal(mapLevel, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(mapLevel, UnlockManager.currentLv);
        Assert.Equal(new Color(1, 1, 0), Find<MapUIController>().lv[mapLevel - 1].color);
    }

    private static int Speed(Text text) => int.Parse(text.text.Split('.')[0]);

    // Waits for a target other than the current speed, then steps the speed to it, a press a frame.
    private static void HitTarget(Level1PageUIController ui)
    {
        RunUntil(() => ui.text2.text != "" && ui.btnAdd.enabled && ui.text1.text != ui.text2.text);
        for (int i = 0; ui.text1.text != ui.text2.text; i++)
        {
            Assert.True(i < 9);
            if (Speed(ui.text2) > Speed(ui.text1))
                ui.OnBtnAdd();
            else
                ui.OnBtnSub();
            Host.Step();
        }
    }

    private static int LitPose(Level2PageUIController ui)
    {
        for (int i = 1; i < 5; i++)
            if (ui.firstBar.GetChild(i).GetComponent<Image>().color == Color.white)
                return i;
        return 0;
    }

    // One drag of the burpee slider, its value changes starting the move, until it locks or resets.
    private static void Slide(Level3PageUIController ui, int upTo = 50)
    {
        for (int i = 1; i <= upTo && ui.sportSlide.enabled && ui.sportSlide.value == (i - 1) / 50f; i++)
        {
            ui.sportSlide.value = i / 50f;
            ui.StartSport();
            Host.Step();
        }
        if (upTo == 50)
            RunUntil(() => (ui.sportSlide.enabled && ui.sportSlide.value == 0) || !ui.process.gameObject.activeSelf, 5);
    }

    // Taps the lit boxing button, or with right false a grey one.
    private static void Punch(Level4PageUIController ui, bool right)
    {
        var buttons = new[] { ui.btnLeft, ui.btnRight, ui.btnKick };
        if (ui.btnLeft.GetComponent<Image>().color == Color.white && ui.btnRight.GetComponent<Image>().color == Color.white)
        {
            // The scene shows only the first button asked for (left) lit.
            ui.btnRight.GetComponent<Image>().color = ui.btnKick.GetComponent<Image>().color = Color.gray;
        }
        int i = Array.FindIndex(buttons, b => (b.GetComponent<Image>().color == Color.white) == right);
        new Action[] { ui.OnBtnLeft, ui.OnBtnRight, ui.OnBtnKick }[i]();
        Run(0.2f);
    }
}

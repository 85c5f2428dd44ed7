using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Plays levels 5 and 7 through their drag tools, and checks the drag tools' shared rules on a bare
/// object built in code.
/// </summary>
public class Levels5And7Tests : GameTest
{
    [Fact]
    public void KitchenMakesSaladJuiceAndSandwich()
    {
        // Each meal reloads level 5, so nothing from the previous meal's drags carries into the
        // next one.
        for (int meal = 0; meal < 3; meal++)
        {
            // Reset on every pass because the previous pass ends with currentLv at 6 (asserted at
            // the bottom of the loop).
            UnlockManager.currentLv = 5;
            Load("level5");
            var v = Level5PageManager.Instance.viewController;
            var ui = Level5PageManager.Instance.uiController;
            // Hidden or locked in the scene until an earlier step shows or enables them.
            foreach (Component c in new Component[] { v.btnEat, ui.btnNext, v.btnCover, v.machineswitch, v.knife2, v.knife4, v.knife5,
                v.lettuceTool1, v.lettuceTool2, v.lettuceTool3, v.lettuceTool4, v.whitecheeseTool1, v.whitecheeseTool2, v.hamTool, v.cheeseTool })
                c.gameObject.SetActive(false);
            // The knives cut only along c1 then c2, and everything else drops on the board; the
            // three sit far apart, so no path passes another target.
            RectTransform c1 = At(v, "Collider1", 1000, 0), c2 = At(v, "Collider2", 2000, 0), board = At(v, "board", 0, 1000);
            var knives = new[]
            {
                Wire(v.knife1, v.OnHoverLettuce1, c1, c2), Wire(v.knife2, v.OnHoverWhiteCheese, c1, c2), Wire(v.knife3, v.OnHoverLettuce2, c1, c2),
                Wire(v.knife4, v.OnHoverHam, c1, c2), Wire(v.knife5, v.OnHoverCheese, c1, c2),
            };
            UGUIDrag lt1 = Wire(v.lettuceTool1, v.OnHoverLeaf, board), lt2 = Wire(v.lettuceTool2, v.OnHoverLeaf, board),
                wc1 = Wire(v.whitecheeseTool1, v.OnHoverBlock, board), wc2 = Wire(v.whitecheeseTool2, v.OnHoverBlock, board),
                lt3 = Wire(v.lettuceTool3, v.OnHoverLeaf2, board), lt4 = Wire(v.lettuceTool4, v.OnHoverLeaf2, board),
                ham = Wire(v.hamTool, v.OnHoverHamPiece, board), cheese = Wire(v.cheeseTool, v.OnHoverCheesePiece, board);
            UnityAction<CollisionTriggerTool>[] onFood = { v.OnHoverGrapeFruit, v.OnHoverTool2, v.OnHoverTool3, v.OnHoverCherryTomatoes,
                v.OnHoverTool5, v.OnHoverStrawBerry, v.OnHoverBlueBerry, v.OnHoverTool8 };
            var f = ui.food;
            // Disabled so that Drag waits until the level itself enables each food, which makes
            // the steps follow the level's own order.
            for (int i = 0; i < 8; i++)
                Wire(f[i], onFood[i], board).enabled = false;
            // These start locked for the same reason; the level enables them at their step.
            knives[0].enabled = knives[2].enabled = cheese.enabled = false;

            // Later passes do not buy again; they rely on the first purchase being kept.
            if (meal == 0)
                BuyAllLevelsInLockStore();
            RunUntil(() => Find<MenuController>() != null);
            // The meal index picks the menu entry, and the step lists below use the same index.
            Find<MenuController>().OnBtnSelect(meal);
            // A repeated knife is dragged again: each entry is one full pass through c1 and c2, so
            // knives[3] cuts three times.
            UGUIDrag[] steps = meal == 0 ? new[] { f[2], knives[0], knives[0], lt1, lt2, f[7], knives[1], knives[1], wc1, wc2, f[6] }
                : meal == 1 ? new[] { f[0], f[5], f[3] }
                : new[] { f[2], knives[2], knives[2], lt3, lt4, f[4], knives[3], knives[3], knives[3], ham, f[1], knives[4], knives[4], knives[4], cheese };
            // The cover is tapped open before the fruits go in and tapped again before the switch.
            if (meal == 1)
                Tap(v.btnCover, v.OnBtnCover);
            foreach (var d in steps)
                Drag(d, knives.Contains(d) ? new[] { c1.position, c2.position } : new[] { board.position });
            if (meal == 1)
            {
                Tap(v.btnCover, v.OnBtnCover);
                Tap(v.machineswitch, v.OnBtnSwitch);
            }
            // The eat button may show up at any frame before Next, so it is pressed whenever it is
            // visible.
            RunUntil(() =>
            {
                if (v.btnEat.gameObject.activeSelf)
                    v.OnBtnEat();
                return ui.btnNext.gameObject.activeSelf;
            });
            // Finishing level 5 opens map level 6.
            Assert.Equal(6, UnlockManager.instance.GetUnlockMapLevel());
            ui.OnClickNext();
            RunUntil(() => Find<DailyGirlController>() != null);
            RunUntil(() => Scene == "MapPage");
            Assert.Equal(6, UnlockManager.currentLv);
        }
    }

    [Fact]
    public void DressUpToolsOneToFiveThenStoryReachEndPage()
    {
        UnlockManager.currentLv = 7;
        Load("level7");
        var m = Level7PageManager.Instance;
        var ui = m.uiController;
        var v = m.viewController;
        // The bar's tools are the ui's tool fields; Tool2..5 are locked until the step before.
        var tweezers = Bar(ui, v.tweezerTool, "Tool2");
        // Found by name before Bar renames it, since the ui has no field for it.
        var tool5 = ui.firstBar.Find("Tool5").GetComponent<CollisionTriggerTool>();
        Bar(ui, ui.tool3, "Tool3");
        Bar(ui, ui.tool4, "Tool4");
        Bar(ui, tool5, "Tool5");
        // Only tools 1, 3 and 4 report start and end to the ui; the tweezers and Tool5 do not.
        Process(ui, ui.tool1.onDragStart, ui.tool1.onDragEnd, 1);
        Process(ui, ui.tool3.onDragStart, ui.tool3.onDragEnd, 3);
        Process(ui, ui.tool4.onDragStart, ui.tool4.onDragEnd, 4);
        ui.tool1.onComplete.AddListener(v.OnTool1Complete);
        ui.tool3.onComplete.AddListener(v.OnTool3Complete);
        ui.tool4.onComplete.AddListener(v.OnTool4Complete);
        tweezers.onDragEnd.AddListener(v.OnTweezerEnd);
        tool5.onHover.AddListener(v.OnHoverCloth);
        // The tools' targets sit apart: the dirt and paint at x 1000, 2000 and 3000, the hairs at
        // y 1000 and 2000, the cloth at y 3000.
        ui.tool1.painterCanvas = new[] { At(v, "dirt1", 1000, 0) };
        ui.tool3.painterCanvas = new[] { At(v, "dirt3", 2000, 0) };
        ui.tool4.painterCanvas = At(v, "paint", 3000, 0);
        tweezers.targets = new[] { At(v, "hair1", 0, 1000), At(v, "hair2", 0, 2000) };
        var whole = (RectTransform)v.whole;
        whole.position = new Vector3(0, 3000);
        // Hidden so the cloth step waits for the level to show it.
        whole.gameObject.SetActive(false);
        tool5.colliders = new[] { whole };
        // Hidden so Tap waits for the level to show Next after the five steps.
        ui.btnNext.gameObject.SetActive(false);

        BuyAllLevelsInLockStore();
        RunUntil(() => ui.firstBar.gameObject.activeSelf);
        Run(3);
        // Cells walks a 10 by 10 grid at a 40 spacing from -180 to 180: cell 0 is at (-180, -180),
        // cell 15 at (20, -140) and cell 99 at (180, 180).
        Drag(ui.tool1.drager, Cells(ui.tool1.painterCanvas[0], 100));
        // The dirt hides once all of it is cleaned.
        Assert.False(ui.tool1.painterCanvas[0].gameObject.activeSelf);
        // The tweezers pass over both hairs in one drag.
        Drag(tweezers.drager, tweezers.targets[0].position, tweezers.targets[1].position);
        Drag(ui.tool3.drager, Cells(ui.tool3.painterCanvas[0], 100));
        Drag(ui.tool4.drager, Cells(ui.tool4.painterCanvas, 100));
        Drag(tool5.drager, whole.position);
        Assert.True(m.STEP_1 && m.STEP_2 && m.STEP_3 && m.STEP_4 && m.STEP_5);
        Tap(ui.btnNext, ui.OnClickNext);
        RunUntil(() => Playing("End/girl1"));
        m.storyController.OnClickSkip();
        Assert.False(Playing("End/girl1")); // the skip stops the line it plays
        RunUntil(() => Scene == "EndPage");
        // Finishing level 7 opens map level 8 and counts one completed level.
        Assert.Equal(8, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, PlayerPrefs.GetInt("lvCompleteCount"));
    }

    [Fact]
    public void DragToolsTriggerOnEnteringCountOnceAndCompleteOnce()
    {
        // Named "tool" so that Drag skips its wait for the tool to be enabled; the disabled-drag
        // checks depend on that.
        var drag = new GameObject("tool").AddComponent<UGUIDrag>();
        // Starts at x -500, clear of every target, so that only the path can touch one.
        var start = drag.transform.position = new Vector3(-500, 0);
        var hover = drag.gameObject.AddComponent<CollisionTriggerTool>();
        var tweezers = drag.gameObject.AddComponent<TweezersTool>();
        var scribble = drag.gameObject.AddComponent<ScribbleTool>();
        var clean = drag.gameObject.AddComponent<ScribbleCleanTool>();
        // The area is far enough out that its ±180 grid touches neither a nor b.
        RectTransform a = Rect(1000, 0), b = Rect(0, 1000), area = Rect(3000, 3000);
        hover.colliders = new[] { a };
        tweezers.targets = new[] { b };
        scribble.painterCanvas = area;
        clean.painterCanvas = new[] { area };
        int hits = 0, done = 0, back = 0;
        hover.onHover.AddListener(t => hits++);
        scribble.onComplete.AddListener(t => done++);
        clean.onComplete.AddListener(t => done++);
        drag.OnTweenOverAction += d => back++;

        // A disabled drag neither moves nor triggers anything.
        drag.enabled = false;
        Drag(drag, a.position, b.position, area.position);
        Assert.Equal((0, 0, 0, -500f), (hits, tweezers.m_CompleteNum, back, drag.transform.position.x));
        Assert.True(b.gameObject.activeSelf);

        // Staying over a does not re-trigger; leaving and re-entering does. b is picked once.
        drag.enabled = true;
        // Entering a and re-entering it from b counts as two hits, although the path passes b
        // twice and first moves 30 further over a.
        Drag(drag, a.position, a.position + new Vector3(30, 0), b.position, b.position, a.position);
        // b is picked once, and the tool flies home once, on release.
        Assert.Equal((2, 1, 1), (hits, tweezers.m_CompleteNum, back));
        Assert.False(b.gameObject.activeSelf);
        Assert.Equal(start, drag.transform.position);

        // A grab while the tool flies home neither moves it nor changes its home; it is back once.
        drag.OnBeginDrag(new PointerEventData { position = start });
        drag.OnDrag(new PointerEventData { position = Vector3.zero });
        drag.OnEndDrag(new PointerEventData());
        // A tenth of a second leaves it partway home.
        Run(0.1f);
        var midway = drag.transform.position;
        drag.OnBeginDrag(new PointerEventData { position = midway });
        drag.OnDrag(new PointerEventData { position = b.position });
        // The grab during the flight leaves the tool where it was.
        Assert.Equal(midway, drag.transform.position);
        drag.OnEndDrag(new PointerEventData());
        // A second is long enough to reach home; the flight ends once, so back only goes up by
        // one.
        Run(1);
        Assert.Equal((start, 2), (drag.transform.position, back));

        // A disabled hover tool ignores entering; a drag disabled mid-way stops moving.
        hover.enabled = false;
        Drag(drag, Vector3.zero, a.position);
        Assert.Equal(2, hits);
        // The drag begins while enabled, then is disabled before it moves.
        drag.OnBeginDrag(new PointerEventData());
        drag.enabled = false;
        drag.OnDrag(new PointerEventData { position = a.position });
        Assert.Equal(start, drag.transform.position);
        drag.enabled = true;

        // 60% of the grid is not enough; the whole grid completes each tool once.
        Drag(drag, Cells(area, 50));
        Assert.Equal(0, done);
        // The second full pass adds nothing: done counts one completion from each of the two
        // tools.
        Drag(drag, Cells(area, 100));
        Drag(drag, Cells(area, 100));
        Assert.Equal(2, done);
    }

    static RectTransform Rect(float x, float y)
    {
        var t = (RectTransform)new GameObject("target").transform;
        t.position = new Vector3(x, y);
        return t;
    }

    /// <summary>A placeholder target placed apart from the tools (which start at the origin).</summary>
    static RectTransform At(Component parent, string name, float x, float y)
    {
        var t = (RectTransform)parent.transform.Find(name);
        t.position = new Vector3(x, y);
        return t;
    }

    /// <summary>
    /// Gives a level tool its targets and hover handler, and returns the drag that moves it.
    /// </summary>
    static UGUIDrag Wire(Component c, UnityAction<CollisionTriggerTool> onHover, params RectTransform[] colliders)
    {
        var tool = c.GetComponent<CollisionTriggerTool>();
        tool.colliders = colliders;
        tool.onHover.AddListener(onHover);
        return tool.drager;
    }

    /// <summary>
    /// Puts the tool on the first bar and disables its drag, so Drag waits for the level to unlock
    /// it.
    /// </summary>
    static T Bar<T>(Level7PageUIController ui, T tool, string name) where T : Component
    {
        tool.name = name;
        tool.transform.SetParent(ui.firstBar);
        tool.GetComponent<UGUIDrag>().enabled = false;
        return tool;
    }

    /// <summary>
    /// Reports the tool's start with its index and its end to the ui.
    /// </summary>
    static void Process(Level7PageUIController ui, UnityEvent start, UnityEvent end, int index)
    {
        start.AddListener(() => ui.ToolProcessStart(index));
        end.AddListener(ui.ToolProcessEnd);
    }

    /// <summary>The centres of the first n cells of the scribble grid over a blank-sized area.</summary>
    static Vector3[] Cells(Transform area, int n) =>
        Enumerable.Range(0, n).Select(i => area.position + new Vector3(i % 10 * 40 - 180, i / 10 * 40 - 180)).ToArray();

    /// <summary>
    /// Waits for the button to be shown, then calls its handler directly.
    /// </summary>
    static void Tap(Component button, Action onClick)
    {
        RunUntil(() => button.gameObject.activeSelf);
        onClick();
    }

    /// <summary>Waits for the tool to be usable, drags it along path and lets it go.</summary>
    static void Drag(UGUIDrag d, params Vector3[] path)
    {
        // Tools built by the test are driven even while disabled; level tools are waited for.
        if (d.gameObject.name != "tool")
            RunUntil(() => d.isActiveAndEnabled);
        // The drag begins and ends at the tool's own position, so only the path moves it.
        d.OnBeginDrag(new PointerEventData { position = d.dragTarget.position });
        foreach (var p in path)
            d.OnDrag(new PointerEventData { position = p });
        d.OnEndDrag(new PointerEventData { position = d.dragTarget.position });
        // A second lets the tool fly home before the next drag starts.
        Run(1);
    }
}

/*
 * Sets up the pose level and publishes itself through the static Instance so the UI controller can
 * reach it. After loading it shows a scene lock whose callback starts the UI intro, and
 * CheckLevelComplete reveals the next button and raises the unlocked map level.
 */
using UnityEngine;

public class Level2PageManager : GamePageManager
{
    public static Level2PageManager Instance;

    [Space]
    public Level2PageUIController uiController;

    public Level2PageViewController viewController;

    void Awake()
    {
        // Each new instance replaces the static reference, so callers reach the most recently
        // woken manager.
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_noncore_yoga", false);
        // The lock name follows currentSex, Level9 when true and Level2 when false; both callbacks
        // start ShowUI on the UI controller, which hosts the coroutine.
        if (UnlockManager.currentSex)
        {
            ShowSceneLock("Level9", delegate
            {
                uiController.StartCoroutine(uiController.ShowUI());
            });
        }
        else
        {
            ShowSceneLock("Level2", delegate
            {
                uiController.StartCoroutine(uiController.ShowUI());
            });
        }
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockContents();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    public void OnStart()
    {

    }

    /// <summary>
    /// Will change the current level and map level.
    /// </summary>
    /// <returns>Always <c>true</c>.</returns>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        uiController.btnNext.gameObject.SetActive(true);
        int toMap = 0;
        if (UnlockManager.currentSex)
        {
            toMap = 10;
        }
        else
        { toMap = 3; }
        // The map level is only raised: with a higher level already unlocked, progress and
        // currentLv stay unchanged.
        if (UnlockManager.instance.GetUnlockMapLevel() < toMap)
        {
            BasePageManager.sharedData["UnlockedMap"] = toMap;
            UnlockManager.instance.SetMapLevel(toMap);
            // Change current lv to map pointe to.
            UnlockManager.currentLv = toMap;
            UnlockManager.instance.SaveCurrentlv();
        }
        return true;
    }
}

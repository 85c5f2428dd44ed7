/*
 * Entry point for the level 8 page. Awake publishes the static Instance that the other level 8
 * controllers read, and Init forwards to the UI and view controllers. After loading, it enters a
 * module and waits on the Level14 scene lock before OnStart starts ShowUI and reveals the sport
 * slider.
 */
using DG.Tweening;
using UnityEngine;

public class Level8PageManager : GamePageManager
{

    public static Level8PageManager Instance;

    [Space]
    public Level8PageUIController uiController;
    public Level8PageViewController viewController;
    public Level8PageStoryController storyController;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_noncore_dumbbells");

        ShowSceneLock("Level14", () =>
        {
            OnStart();
        });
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
        uiController.StartCoroutine(uiController.ShowUI());
        uiController.sportSlide.transform.parent.gameObject.SetActive(true);
    }

    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        // Always returns true after showing the next button and saving level 1 as the current
        // level.
        uiController.btnNext.gameObject.SetActive(true);

        UnlockManager.currentLv = 1;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.instance.SaveLvCompleteCount();

        return true;
    }
}

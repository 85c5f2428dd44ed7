/*
 * Runs the Level 1 page. It publishes itself as Instance in Awake and passes setup and unlock
 * events to its UI and view controllers. When the level is finished it records map progress.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level1PageManager : GamePageManager
{

    public static Level1PageManager Instance;

    [Space]
    public Level1PageUIController uiController;
    public Level1PageViewController viewController;

    private void Awake()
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
        // 给各平台抛出进入游戏后的动作
        ModuleManager.Instance.EnterModule("comb1.0_noncore_run");

        // With currentSex set, the Level8 scene lock is shown first and the UI only appears from
        // its callback.
        if (UnlockManager.currentSex)
        {
            ShowSceneLock("Level8", () => {
                uiController.StartCoroutine(uiController.ShowUI());
            });
        }
        else
        {
            uiController.StartCoroutine(uiController.ShowUI());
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

    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        uiController.btnNext.gameObject.SetActive(true);
        
        int endLevel;
        if (UnlockManager.currentSex) {
            endLevel = 9;
        } else {
            endLevel = 2;
        }

        // Progress only rises: with endLevel 9 and an unlocked level of 5, the map goes to 9 and
        // is saved, while an unlocked level of 9 or more stays unchanged.
        if (UnlockManager.instance.GetUnlockMapLevel() < endLevel)
        {
            BasePageManager.sharedData["UnlockedMap"] = endLevel;
            UnlockManager.instance.SetMapLevel(endLevel);
            UnlockManager.currentLv = endLevel;
            UnlockManager.instance.SaveCurrentlv();
        }

        return true;
    }
}

/*
 * Manager for the fourth level, entered as the boxing module. It registers a static Instance and
 * forwards setup and unlock hooks to its controllers. After loading, it shows a scene lock whose
 * callback starts the UI intro. The UI controller calls CheckLevelComplete after the final correct
 * tap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level4PageManager : GamePageManager
{
    public static Level4PageManager Instance;

    [Space]
    public Level4PageUIController uiController;
    public Level4PageViewController viewController;
    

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
        ModuleManager.Instance.EnterModule("comb1.0_noncore_boxing");
        if(UnlockManager.currentSex)
        {
            ShowSceneLock("Level11", () =>
            {
                // OnStart is empty here, so the callback starts ShowUI directly on the UI
                // controller.
                uiController.StartCoroutine(uiController.ShowUI());
            });
        }
        else
        {
            ShowSceneLock("Level4", () =>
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
    
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        uiController.btnNext.gameObject.SetActive(true);
        int lv;
        if (UnlockManager.currentSex)
        {
            lv = 12;
        }
        else
        {
            lv = 5;
        }
        // The stored map level is raised to 12 or 5 only when it is lower, so finishing again
        // never lowers progress.
        if (UnlockManager.instance.GetUnlockMapLevel() < lv)
        {
            BasePageManager.sharedData["UnlockedMap"] = lv;
            UnlockManager.instance.SetMapLevel(lv);
            UnlockManager.currentLv = lv;
            UnlockManager.instance.SaveCurrentlv();
        }
        return true;
    }
}

/*
 * Manager for the third level. It publishes itself through a static Instance and passes setup and
 * unlock hooks to its UI and view controllers. After loading, it shows a scene lock whose callback
 * starts the UI. UnlockManager.currentSex selects the lock name and the map level used throughout.
 * The UI controller calls CheckLevelComplete once the last rep is counted.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level3PageManager : GamePageManager
{
    public static Level3PageManager Instance;

    [Space]
    public Level3PageUIController uiController;
    public Level3PageViewController viewController;
    

    private void Awake()
    {
        // The UI controller reaches the view's animator and this manager's particles through this
        // field.
        Instance = this;
    }
    
    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }
    
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_noncore_burpees");
        if(UnlockManager.currentSex)
        {
            ShowSceneLock("Level10", () =>
            {
                OnStart();
            });
        }
        else
        {
            ShowSceneLock("Level3", () =>
            {
                OnStart();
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
        // The coroutine runs on the UI controller's GameObject, and the slider's parent is shown
        // so dragging can begin.
        uiController.StartCoroutine(uiController.ShowUI());
        uiController.sportSlide.transform.parent.gameObject.SetActive(true);
    }
    
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        uiController.btnNext.gameObject.SetActive(true);
        int lv;
        if (UnlockManager.currentSex)
        {
            lv = 11;
        }
        else
        {
            lv = 4;
        }
        // Progress only moves forward: if the stored map level is already at least 4 (false
        // branch) or 11 (true branch), nothing is written, so a replay never lowers it.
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

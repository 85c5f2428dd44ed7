/*
 * Manager for the fifth level, entered as the diet module. It keeps a static Instance and forwards
 * setup and unlock hooks to its controllers. After a scene lock it runs OnStart, which starts the
 * UI intro and shows the material object. CheckLevelComplete shows the next button and records
 * progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 美食
/// </summary>
public class Level5PageManager : GamePageManager
{
    public static Level5PageManager Instance;
    
    [Space]
    public Level5PageUIController uiController;
    public Level5PageViewController viewController;
    
    
    private void Awake()
    {
        // Controllers reach this manager through Instance, and the latest Awake overwrites it.
        Instance = this;
    }
    
    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }
    
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_noncore_diet");
        if(UnlockManager.currentSex)
        {
            ShowSceneLock("Level12", () =>
            {
                OnStart();
            });
        }
        else
        {
            ShowSceneLock("Level5", () =>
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
        uiController.StartCoroutine(uiController.ShowUI());
        // The material object is shown at once, while ShowUI runs as a coroutine on the UI
        // controller.
        uiController.material.gameObject.SetActive(true);
    }
    
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        uiController.btnNext.gameObject.SetActive(true);
        int lv;
        if (UnlockManager.currentSex)
        {
            lv = 13;
        }
        else
        {
            lv = 6;
        }
        // The map level is raised to 13 or 6 only if lower, so replays leave stored progress
        // alone; the same value also goes into sharedData under UnlockedMap.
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

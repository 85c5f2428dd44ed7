/*
 * Runs the final level page. Awake publishes the singleton and Init initializes the UI, view and
 * story controllers. After loading, the page enters a tracking module and shows the "Level7" scene
 * lock, whose callback runs the UI intro and reveals the view's half object. CheckLevelComplete
 * shows the next button and saves map level 8.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level7PageManager : GamePageManager 
{
	public static Level7PageManager Instance;

	#region CompData
	[Space]
	public Level7PageUIController uiController;
	public Level7PageViewController viewController;
	public Level7PageStoryController storyController;

	// Done flags of the level's five tool steps, set in order by the view controller.
	public bool STEP_1;
	public bool STEP_2;
	public bool STEP_3;
	public bool STEP_4;
	public bool STEP_5;

	#endregion
	#region UnityFunc
	void Awake()
	{
		Instance = this;
	}
    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
        storyController.Init();
    }
    #endregion
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_dressup", false);
		ShowSceneLock("Level7",()=> 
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
    #region CustomFunc
    public void OnStart()
    {
        uiController.StartCoroutine(uiController.ShowUI());
        Instance.viewController.half.gameObject.SetActive(true);
    }
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        uiController.btnNext.gameObject.SetActive(true);
        // The map level is raised only when it is below 8, so a higher saved level stays intact;
        // the UI controller's GoNext sets currentLv to 8 again before leaving.
        if (UnlockManager.instance.GetUnlockMapLevel() < 8)
        {
            sharedData["UnlockedMap"] = 8;
            UnlockManager.instance.SetMapLevel(8);
            UnlockManager.currentLv = 8;
            UnlockManager.instance.SaveCurrentlv();
        }
        
        return true;
    }
    #endregion
}

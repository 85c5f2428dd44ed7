/*
 * Runs the level page for a slider-driven animation exercise. Awake publishes the singleton and
 * Init initializes the UI and view controllers. Once loading is removed, the page enters a
 * tracking module and shows a scene lock keyed by UnlockManager.currentSex, whose callback OnStart
 * plays the UI intro and reveals the slider. The UI controller calls CheckLevelComplete when the
 * exercise ends; it shows the next button and raises the saved map level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level6PageManager : GamePageManager 
{
	/// <summary>
	/// Assigned in Awake; the UI controller reaches the view controller and the particle effects
	/// through it.
	/// </summary>
	public static Level6PageManager Instance;

	#region CompData
	[Space]
	public Level6PageUIController uiController;
	public Level6PageViewController viewController;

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
	}
    #endregion
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_noncore_crunches", false);
        if (UnlockManager.currentSex)
        {
            ShowSceneLock("Level13",()=> 
            {
                OnStart();
            });
        }
        else
        {
            ShowSceneLock("Level6", () =>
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
    #region CustomFunc
    public void OnStart()
    {
        uiController.StartCoroutine(uiController.ShowUI());
        uiController.sportSlide.transform.parent.gameObject.SetActive(true);
    }


    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        uiController.btnNext.gameObject.SetActive(true);
        int nextLv;
        // The next level is 14 when currentSex is true, else 7; the saved map level is only raised
        // here, so a player already at 14 keeps that progress.
        if (UnlockManager.currentSex)
        {
            nextLv = 14;
        }
        else
        {
            nextLv = 7;
        }
        if (UnlockManager.instance.GetUnlockMapLevel() < nextLv)
        {
            sharedData["UnlockedMap"] = nextLv;
            UnlockManager.instance.SetMapLevel(nextLv);
            UnlockManager.currentLv = nextLv;
            UnlockManager.instance.SaveCurrentlv();
        }
        return true;
    }
    #endregion
}

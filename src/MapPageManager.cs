/*
 * Manages the map scene. It forwards the GamePageManager hooks to MapUIController, and once the
 * loading screen is removed it enters the map module, halves the music volume, animates the UI in
 * and may ask the player for a rating.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class MapPageManager : GamePageManager
{
    public static MapPageManager Instance;

    [Space(10)]
    public MapUIController uiController;

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_map");
        AudioManager.Instance.bgMusicVolume = 0.5f;

        uiController.StartCoroutine(uiController.ShowUI());

        // Checked before the increment, so with rateUsNum at 3, 6 or 9 the rating popup shows
        // unless the player has already rated.
        if(UnlockManager.rateUsNum!=0&&UnlockManager.rateUsNum%3 == 0&&!UnlockManager.instance.GetRateused()){
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        }
        UnlockManager.rateUsNum++;
    }

}

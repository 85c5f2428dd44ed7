using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Page manager of the game scenes: the shared particle effects and the level lock.
/// </summary>
public class GamePageManager : BasePageManager
{
    [Space]
    public ParticleSystem quanpingParticle;
    public ParticleSystem quanpingsmallParticle;
    public ParticleSystem levelfinishParticle;
    public ParticleSystem togetherParticle;

    /// <summary>
    /// Runs callBack once the scene is unlocked: by the full version, by all levels, or by a
    /// rewarded video watched for this lock before. Otherwise the store opens; callBack runs after
    /// it closes with the scene unlocked, and without an unlock the player goes back to the map.
    /// </summary>
    public void ShowSceneLock(string lockName, Action callBack)
    {
        if (IsSceneUnlocked(lockName))
        {
            callBack();
            return;
        }

        IapPopUp store = BasePopUp.Show<IapPopUp>("IapPopUp");
        store.shopType = IapPopUp.IapShopType.Full_Level;
        store.SetVideoUnlockCallback(lockName, () =>
        {
            UnlockManager.instance.SaveById(lockName);
        });
        StartCoroutine(WaitSceneLock(lockName, callBack));
    }

    /// <summary>
    /// Waits until no store is open, so the video callback, which runs inside the store's close
    /// event, has saved the unlock before it is checked. The store's own button can swap in the
    /// full store, which is waited for too.
    /// </summary>
    IEnumerator WaitSceneLock(string lockName, Action callBack)
    {
        while (IapPopUp.Instance != null)
        {
            yield return null;
        }

        if (IsSceneUnlocked(lockName))
        {
            callBack();
        }
        else
        {
            Loading.Create("MapPage");
        }
    }

    private bool IsSceneUnlocked(string lockName)
    {
        return UnlockManager.instance.GetUnlockFullVersion()
            || UnlockManager.instance.GetUnlockAllLevel()
            || UnlockManager.instance.GetById(lockName);
    }
}

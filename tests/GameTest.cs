using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh world (no objects, empty PlayerPrefs in a temp folder, the game's
/// statics reset) on the player's build list; a test fails on any error the engine logged.
/// </summary>
public abstract class GameTest : IDisposable
{
    static GameTest()
    {
        BuildList.Register();
    }

    protected GameTest()
    {
        Host.Reset();
        Host.SetPaths(Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), Directory.CreateTempSubdirectory().FullName);
        UnlockManager.full_version = "full";
        UnlockManager.all_content = "content";
        UnlockManager.all_level = "levels";
        UnlockManager.no_ads = "noads";
        UnlockManager.loadingScenes = null;
        UnlockManager.returnMap = false;
        UnlockManager.currentSex = false;
        UnlockManager.rateUsNum = 0;
        UnlockManager.currentLv = 1;
        BasePageManager.sharedData.Clear();
        Messenger.Cleanup();
    }

    public virtual void Dispose()
    {
        Assert.Empty(Host.Errors);
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>Loads a scene as the game would and runs its first frame.</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Step();
    }

    protected static void Run(float seconds) => Host.RunSeconds(seconds);

    /// <summary>Runs frames until the condition holds; fails after maxSeconds.</summary>
    protected static void RunUntil(Func<bool> condition, float maxSeconds = 60)
    {
        for (float t = 0; !condition(); t += Host.FrameTime)
        {
            Assert.True(t < maxSeconds, "timed out");
            Host.Step();
        }
    }

    /// <summary>Waits for the level lock's store and buys all levels in it, answering as the
    /// store would (the test's own call; the stand-in store never sells by itself).</summary>
    protected static void BuyAllLevelsInLockStore()
    {
        RunUntil(() => IapPopUp.Instance != null);
        Run(0.5f);
        PluginManager.Instance.SendMessage("OnPurchaseSuccess", UnlockManager.all_level);
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>True while the AudioManager plays a sound or music of that path.</summary>
    protected static bool Playing(string path)
    {
        foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            if (source.name == path && source.isPlaying)
                return true;
        return false;
    }
}

using UnityEngine;

/// <summary>
/// Purchases, map progress and session state. Everything saved goes to PlayerPrefs.
/// </summary>
public class UnlockManager
{
    public static UnlockManager instance = new UnlockManager();

    // Store product ids, set by LaunchPageManager for the platform.
    public static string full_version = string.Empty;
    public static string all_content = string.Empty;
    public static string all_level = string.Empty;
    public static string no_ads = string.Empty;

    /// <summary>
    /// The scene LoadingPage goes on to.
    /// </summary>
    public static string loadingScenes;
    /// <summary>
    /// True once the map has been shown after a level, so the next map load may show an ad.
    /// </summary>
    public static bool returnMap;
    /// <summary>
    /// False for the girl track (map levels 1-7), true for the boy track (8-14).
    /// </summary>
    public static bool currentSex;
    /// <summary>
    /// Map visits this session; the rate prompt uses it.
    /// </summary>
    public static int rateUsNum;
    /// <summary>
    /// The map level being played (1-14), highlighted on the map.
    /// </summary>
    public static int currentLv = 1;

    private const string KEY_CURRENT_LV = "currentLv";
    private const string KEY_MAP_LEVEL = "unlockMapLevel";
    private const string KEY_FULL_VERSION = "unlockFullVersion";
    private const string KEY_ALL_CONTENT = "unlockAllContent";
    private const string KEY_ALL_LEVEL = "unlockAllLevel";
    private const string KEY_RATE_USED = "rateUsed";
    private const string KEY_LV_COMPLETE_COUNT = "lvCompleteCount";
    private const string KEY_ID_PREFIX = "unlock_";

    public void Init()
    {
        currentLv = PlayerPrefs.GetInt(KEY_CURRENT_LV, 1);
    }

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt(KEY_MAP_LEVEL, 1);
    }

    public void SetMapLevel(int level)
    {
        SaveInt(KEY_MAP_LEVEL, level);
    }

    public void SaveCurrentlv()
    {
        SaveInt(KEY_CURRENT_LV, currentLv);
    }

    public bool GetUnlockFullVersion()
    {
        return PlayerPrefs.GetInt(KEY_FULL_VERSION, 0) == 1;
    }

    public void SaveUnlockFullVersion()
    {
        SaveInt(KEY_FULL_VERSION, 1);
    }

    public bool GetUnlockAllContent()
    {
        return PlayerPrefs.GetInt(KEY_ALL_CONTENT, 0) == 1;
    }

    public void SaveUnlockAllContent()
    {
        SaveInt(KEY_ALL_CONTENT, 1);
    }

    public bool GetUnlockAllLevel()
    {
        return PlayerPrefs.GetInt(KEY_ALL_LEVEL, 0) == 1;
    }

    public void SaveUnlockAllLevel()
    {
        SaveInt(KEY_ALL_LEVEL, 1);
    }

    public bool GetRateused()
    {
        return PlayerPrefs.GetInt(KEY_RATE_USED, 0) == 1;
    }

    public void SaveRateused()
    {
        SaveInt(KEY_RATE_USED, 1);
    }

    /// <summary>
    /// Counts the runs through the whole game.
    /// </summary>
    public void SaveLvCompleteCount()
    {
        SaveInt(KEY_LV_COMPLETE_COUNT, PlayerPrefs.GetInt(KEY_LV_COMPLETE_COUNT, 0) + 1);
    }

    /// <summary>
    /// Marks a single item as owned: a reward from the present popup or a level lock opened by a
    /// video.
    /// </summary>
    public void SaveById(string id)
    {
        SaveInt(KEY_ID_PREFIX + id, 1);
    }

    public bool GetById(string id)
    {
        return PlayerPrefs.GetInt(KEY_ID_PREFIX + id, 0) == 1;
    }

    private void SaveInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}

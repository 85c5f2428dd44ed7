using UnityEngine.SceneManagement;

/// <summary>
/// The loading overlay is Loading3; this names it for the pages.
/// </summary>
public static class Loading
{
    /// <summary>
    /// The overlay up now; a destroyed one compares equal to null.
    /// </summary>
    public static Loading3 current
    {
        get { return Loading3.Instance; }
    }

    /// <summary>
    /// Goes to scene through LoadingPage, whose manager reads loadingScenes.
    /// </summary>
    public static void Create(string scene)
    {
        UnlockManager.loadingScenes = scene;
        SceneManager.LoadScene("LoadingPage");
    }
}

using UnityEngine;

public static class ResManager
{
    /// <summary>
    /// StreamingAssets as a WWW url, ending with "/". On Android the path is already a jar url.
    /// </summary>
    public static string streamingAssetPath
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return Application.streamingAssetsPath + "/";
            }
            return "file://" + Application.streamingAssetsPath + "/";
        }
    }
}

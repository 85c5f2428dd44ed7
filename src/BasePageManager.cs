using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the scene managers. Start loads the shared sprites, sets the page up, and calls
/// OnLoadingRemoved once no loading overlay covers the scene.
/// </summary>
public class BasePageManager : MonoBehaviour
{
    /// <summary>
    /// Sprites by their path under StreamingAssets, kept for the whole session.
    /// </summary>
    public static Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
    /// <summary>
    /// Values handed from one scene to the next, e.g. "UnlockedMap" from a level to the map.
    /// </summary>
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

    /// <summary>
    /// StreamingAssets file naming every sprite the pages and popups read, one path a line.
    /// </summary>
    private const string PRELOAD_LIST = "preload.txt";

    IEnumerator Start()
    {
        yield return PreLoad();

        foreach (BaseView view in FindObjectsOfType<BaseView>())
        {
            view.SendMessage("PreLoadComplete");
        }

        Init();

        Messenger.AddEventListener("event_unlock_content", OnUnlockContents);
        Messenger.AddEventListener("event_unlock_level", OnUnlockLevels);

        while (Loading.current != null || Loading2.Instance != null)
        {
            yield return null;
        }

        OnLoadingRemoved();
    }

    /// <summary>
    /// Loads the listed sprites not loaded yet, so each is loaded once per session.
    /// </summary>
    IEnumerator PreLoad()
    {
        WWW list = new WWW(ResManager.streamingAssetPath + PRELOAD_LIST);
        yield return list;
        string[] lines = list.text.Split('\n');
        list.Dispose();

        // All requests start before the first wait, so they load together.
        List<string> paths = new List<string>();
        List<WWW> requests = new List<WWW>();
        foreach (string line in lines)
        {
            string path = line.Trim();
            if (path.Length > 0 && !loadedSprite.ContainsKey(path))
            {
                paths.Add(path);
                requests.Add(new WWW(ResManager.streamingAssetPath + path));
            }
        }

        for (int i = 0; i < requests.Count; i++)
        {
            yield return requests[i];
            Texture2D texture = requests[i].textureNonReadable;
            loadedSprite[paths[i]] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);
            requests[i].Dispose();
        }
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnLoadingRemoved()
    {
    }

    protected virtual void OnUnlockContents()
    {
    }

    protected virtual void OnUnlockLevels()
    {
    }

    protected virtual void OnDestroy()
    {
        Messenger.RemoveEventListener("event_unlock_content", OnUnlockContents);
        Messenger.RemoveEventListener("event_unlock_level", OnUnlockLevels);
    }
}

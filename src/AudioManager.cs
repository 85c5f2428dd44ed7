using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background music, music tracked by path, and one-shot sound effects, each on its own
/// AudioSource. Made on first use and kept across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_instance;

    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                var obj = new GameObject("[AudioManager]");
                return obj.AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Prefix of the Resources paths, for calls that use it.
    /// </summary>
    public string searchPath = "";

    private AudioSource m_bgMusic;
    private Dictionary<string, AudioSource> m_music = new Dictionary<string, AudioSource>();

    void Awake()
    {
        m_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bgMusic = gameObject.AddComponent<AudioSource>();
    }

    public float bgMusicVolume
    {
        get { return m_bgMusic.volume; }
        set { m_bgMusic.volume = value; }
    }

    public void PlayBgMusic(AudioClip clip, bool loop)
    {
        m_bgMusic.clip = clip;
        m_bgMusic.loop = loop;
        m_bgMusic.Play();
    }

    public void StopBgMusic()
    {
        m_bgMusic.Stop();
    }

    /// <summary>
    /// A path that is still playing is left alone, so callers may call this every frame. Music not
    /// kept on scene load stops with the scene it was started in.
    /// </summary>
    public void PlayMusic(string path, float volume = 1, bool loop = false, bool keepOnSceneLoad = false, bool useSearchPath = true)
    {
        AudioSource source;
        if (m_music.TryGetValue(path, out source) && source != null)
        {
            if (source.isPlaying)
            {
                return;
            }
            Destroy(source.gameObject);
        }

        // A root object is destroyed by the next scene load; a child of this manager is kept.
        var obj = new GameObject(path);
        if (keepOnSceneLoad)
        {
            obj.transform.SetParent(transform);
        }
        source = obj.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>((useSearchPath ? searchPath : "") + path);
        source.volume = volume;
        source.loop = loop;
        source.Play();
        m_music[path] = source;
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (m_music.TryGetValue(path, out source))
        {
            // Gone already when the scene it played in has been unloaded.
            if (source != null)
            {
                source.Stop();
                Destroy(source.gameObject);
            }
            m_music.Remove(path);
        }
    }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0, bool useSearchPath = true)
    {
        var obj = new GameObject(path);
        obj.transform.SetParent(transform);
        AudioSource source = obj.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>((useSearchPath ? searchPath : "") + path);
        source.volume = volume;
        StartCoroutine(PlayOnce(source, delay));
    }

    IEnumerator PlayOnce(AudioSource source, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        source.Play();
        while (source.isPlaying)
        {
            yield return null;
        }
        Destroy(source.gameObject);
    }
}

// Stand-in for Unity's assets: Texture2D, Sprite, AudioClip, Material, TextAsset (all blank: the
// art is not in the repo), Resources.Load's placeholder prefabs, and WWW reading local files.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public bool packed => false;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect };
    }

    /// <summary>A blank clip: one second long.</summary>
    public sealed class AudioClip : Object
    {
        public float length => 1f;
    }

    /// <summary>Textures set on it are not drawn.</summary>
    public sealed class Material : Object
    {
        public void SetTexture(string name, Texture2D texture) { }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>Any path gives a placeholder prefab (with T when T is a component) or a blank asset.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string name = Path.GetFileName(path);
            if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)))
            {
                var prefab = Placeholders.NewObject(name);
                prefab.m_Prefab = true;
                return typeof(T) == typeof(GameObject) ? prefab as T : prefab.AddComponent(typeof(T)) as T;
            }
            return (T)Placeholders.BlankAsset(typeof(T), name);
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }

    /// <summary>Reads a local file (plain path or file://), done on the next frame; error is set when the file is missing.</summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly int m_DoneFrame;
        readonly byte[] m_Bytes;

        public WWW(string url)
        {
            m_DoneFrame = Host.s_Frame + 1;
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            if (File.Exists(path))
                m_Bytes = File.ReadAllBytes(path);
        }

        public bool isDone => Host.s_Frame >= m_DoneFrame;
        public override bool keepWaiting => !isDone;
        public string text => m_Bytes == null ? "" : System.Text.Encoding.UTF8.GetString(m_Bytes);
        public string error => m_Bytes == null ? "file not found" : null;

        /// <summary>The art is not in the repo, so every texture is a small blank one.</summary>
        public Texture2D textureNonReadable => new Texture2D(8, 8);

        public void Dispose() { }
    }
}

// Stand-in for Unity's runtime services: Time, Input, Application, PlayerPrefs (kept in a file under
// persistentDataPath), Debug, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            deltaTime = frame * s_TimeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0;
            deltaTime = 0;
            unscaledDeltaTime = 0;
            s_TimeScale = 1;
        }
    }

    public enum KeyCode
    {
        Escape,
        Mouse0
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; }
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        /// <summary>
        /// Only button 0 can report down here, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down.Contains(KeyCode.Mouse0);
        internal static void Press(KeyCode key) => s_Down.Add(key);
        internal static void Clear() => s_Down.Clear();
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        /// <summary>Not Android or iPhone unless a test sets it.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always false here, while Unity's isEditor is true when running inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; }
        public static string streamingAssetsPath { get; internal set; } = "StreamingAssets";
        public static string persistentDataPath { get; internal set; } = ".";
        /// <summary>
        /// Only writes a log line, while Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url) => Host.WriteLog("OpenURL " + url);

        /// <summary>
        /// Only logs and sets a flag for the host, while Unity's Quit ends the player.
        /// </summary>
        public static void Quit()
        {
            Host.WriteLog("Quit");
            Host.QuitRequested = true;
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();
        /// <summary>
        /// Stored as tab-separated lines in a file under persistentDataPath, not where Unity keeps
        /// PlayerPrefs.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Load()
        {
            s_Values.Clear();
            if (!File.Exists(FilePath))
                return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                    s_Values[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            s_Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;

        public static void SetInt(string key, int value) => s_Values[key] = value.ToString();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = new List<string>();
            foreach (var pair in s_Values)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.WriteLog(message?.ToString() ?? "Null");
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

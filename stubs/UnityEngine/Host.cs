// The host's side of the stand-in engine: the scene build list, the frame loop (Start, Update,
// coroutines, tweens, end of frame, destroys, scene loads), message calls by reflection, and a
// reset for tests. The start (player/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Step advances time by exactly this much every frame, unlike a Unity player, where frame
        /// length follows real time.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> s_DestroyQueue = new List<(Object, float)>();
        static readonly List<(string name, Type[] roots)> s_Scenes = new List<(string, Type[])>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<string> s_Errors = new List<string>();
        static (int index, AsyncOperation op)? s_PendingScene;
        internal static int s_Frame;
        internal static int s_ActiveScene = -1;

        /// <summary>Advances the stand-in's timed parts (animators, audio) once a frame.</summary>
        internal static event Action<float> Tick;

        /// <summary>Every line the engine logged (Debug.Log, scene loads, OpenURL, Quit, errors).</summary>
        public static readonly List<string> Log = new List<string>();
        public static IReadOnlyList<string> Errors => s_Errors;
        public static bool QuitRequested { get; internal set; }

        /// <summary>Registers the next scene of the build list with the component types of its root objects.</summary>
        public static void RegisterScene(string name, params Type[] roots) => s_Scenes.Add((name, roots));

        /// <summary>Sets where StreamingAssets and the saved data (PlayerPrefs) live.</summary>
        public static void SetPaths(string streamingAssets, string persistentData)
        {
            Application.streamingAssetsPath = streamingAssets;
            Application.persistentDataPath = persistentData;
            PlayerPrefs.Load();
        }

        /// <summary>Destroys every object and clears the engine's state, for a fresh test.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.ToArray())
                MarkDestroyed(go);
            s_Objects.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_PendingScene = null;
            s_ActiveScene = -1;
            s_Errors.Clear();
            Log.Clear();
            QuitRequested = false;
            Time.Reset();
            Input.Clear();
            AudioListener.volume = 1;
            AudioListener.pause = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Random.s_Random = new System.Random(0);
            Tick = null;
            DG.Tweening.DOTween.Clear();
        }

        public static void LoadFirstScene() => SceneManagement.SceneManager.LoadScene(0);

        /// <summary>Runs one frame of fixed length.</summary>
        public static void Step()
        {
            s_Frame++;
            Time.Advance(FrameTime);
            if (s_PendingScene != null)
                DoLoadScene();
            foreach (var b in LiveBehaviours())
                if (!b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
                {
                    b.m_Started = true;
                    if (Invoke(b, "Start", null, out object result) && result is IEnumerator routine)
                        StartCoroutine(b, routine);
                }
            // Only Start and Update are sent each frame, unlike Unity's player loop, which also
            // sends FixedUpdate and LateUpdate.
            foreach (var b in LiveBehaviours())
                if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed)
                    Invoke(b, "Update", null);
            RunCoroutines(false);
            Tick?.Invoke(Time.deltaTime);
            DG.Tweening.DOTween.Update(Time.deltaTime);
            RunCoroutines(true);
            DoDestroys();
            Input.Clear();
        }

        public static void RunSeconds(float seconds)
        {
            for (int i = 0; i < (int)Math.Round(seconds / FrameTime); i++)
                Step();
        }

        public static void PressKey(KeyCode key) => Input.Press(key);
        public static void PressMouse() => Input.Press(KeyCode.Mouse0);

        internal static IEnumerable<Component> LiveComponents() =>
            s_Objects.Where(go => go.IsLive).SelectMany(go => go.m_Components).Where(c => c.m_Awoken).ToArray();

        static IEnumerable<MonoBehaviour> LiveBehaviours() => LiveComponents().OfType<MonoBehaviour>().ToArray();

        // ---- messages ----

        internal static bool Invoke(Component target, string method, object arg) => Invoke(target, method, arg, out _);

        /// <summary>Calls a message by name on any visibility, searching up the class hierarchy. An
        /// exception is logged as Unity logs it and the caller goes on.</summary>
        internal static bool Invoke(Component target, string method, object arg, out object result)
        {
            result = null;
            MethodInfo m = FindMethod(target.GetType(), method, arg != null);
            if (m == null)
                return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg == null || ps[0].ParameterType.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, ps[0].ParameterType) };
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (s_Methods.TryGetValue((type, name + withArg), out var cached))
                return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
            return s_Methods[(type, name + withArg)] = found;
        }

        internal static void LogException(Exception e)
        {
            string line = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
            s_Errors.Add(line);
            WriteLog(line);
        }

        internal static void LogError(string message)
        {
            s_Errors.Add(message);
            WriteLog("Error: " + message);
        }

        internal static void WriteLog(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        // ---- life cycle ----

        internal static void Awaken(Component c)
        {
            c.m_Awoken = true;
            if (!(c is MonoBehaviour b))
                return;
            Invoke(b, "Awake", null);
            if (b.enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
                Invoke(b, "OnEnable", null);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (active && !c.m_Awoken)
                    Awaken(c);
                else if (c is MonoBehaviour b && b.enabled && c.m_Awoken)
                {
                    if (!active)
                        StopCoroutines(b);
                    Invoke(b, active ? "OnEnable" : "OnDisable", null);
                }
            }
            foreach (var child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf)
                    ActiveChanged(child.gameObject, active);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj)
                s_DestroyQueue.Add((obj, Time.time + delay));
        }

        static void DoDestroys()
        {
            var due = s_DestroyQueue.Where(d => d.at <= Time.time).ToList();
            s_DestroyQueue.RemoveAll(d => d.at <= Time.time);
            foreach (var (obj, _) in due)
                DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.m_Components.Remove(c);
            }
            else
                obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.m_Children.ToArray())
                DestroyTree(child.gameObject);
            foreach (var c in go.m_Components.ToArray())
                DestroyComponent(c);
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b && b.m_Awoken && !b.m_Destroyed)
            {
                if (b.enabled && b.gameObject.activeInHierarchy)
                    Invoke(b, "OnDisable", null);
                StopCoroutines(b);
                Invoke(b, "OnDestroy", null);
            }
            c.m_Destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var c in go.m_Components)
                c.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        // ---- scenes ----

        internal static AsyncOperation RequestScene(int index)
        {
            var op = new AsyncOperation();
            s_PendingScene = (index, op);
            return op;
        }

        internal static int SceneIndex(string name) => s_Scenes.FindIndex(s => s.name == name);
        internal static string SceneName(int index) => index < 0 ? "" : s_Scenes[index].name;

        /// <summary>Unloads every root object not kept by DontDestroyOnLoad, then builds the scene:
        /// a blank Canvas and one placeholder root object per listed component type.</summary>
        static void DoLoadScene()
        {
            var (index, op) = s_PendingScene.Value;
            s_PendingScene = null;
            foreach (var go in s_Objects.ToArray())
                if (go.IsLive && go.transform.m_Parent == null && !go.m_Persistent)
                    DestroyTree(go);
            s_ActiveScene = index;
            WriteLog("Loaded scene " + s_Scenes[index].name);
            // No scene file is read. The scene holds only this blank Canvas and one placeholder
            // root object for each registered type, unlike Unity, which builds the objects saved
            // in the scene.
            var canvas = Placeholders.NewObject("Canvas");
            canvas.tag = "Canvas";
            foreach (var type in s_Scenes[index].roots)
                Placeholders.NewObject(type.Name).AddComponent(type);
            op.progress = 1;
            op.isDone = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.m_Done = true;
                return co;
            }
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in s_Coroutines)
                if (co.m_Owner == (object)owner)
                    co.m_Done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                    continue;
                if (co.m_Owner.m_Destroyed)
                {
                    co.m_Done = true;
                    continue;
                }
                if (endOfFrame == co.m_Wait is WaitForEndOfFrame && Ready(co))
                    Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return Time.time >= co.m_WaitUntil - 1e-4f;
                case WaitForEndOfFrame _: return true;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.m_Done;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                default: return s_Frame >= co.m_ReadyFrame;
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done)
                    return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                        co.m_Done = true;
                    continue;
                }
                object wait = top.Current;
                if (wait is IEnumerator nested && !(wait is CustomYieldInstruction))
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = wait;
                co.m_ReadyFrame = s_Frame + 1;
                if (wait is WaitForSeconds w)
                    co.m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
        }

        // ---- Instantiate ----

        /// <summary>Clones a hierarchy; references inside it point to the copies, as Unity's do.</summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            copy.name = original.name + "(Clone)";
            copy.m_Prefab = false;
            copy.m_Persistent = false;
            foreach (var c in map.Values.OfType<Component>())
                Remap(c, map);
            copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy)
                ActiveChanged(copy, true);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, m_ActiveSelf = src.m_ActiveSelf, m_Placeholder = src.m_Placeholder, m_Prefab = true };
            map[src] = go;
            Transform t = go.transform, st = src.transform;
            t.localPosition = st.localPosition;
            t.localScale = st.localScale;
            t.localRotation = st.localRotation;
            t.m_SizeDelta = st.m_SizeDelta;
            map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                // MemberwiseClone shares any list or class instance held in a field between the
                // original and the copy, unlike Unity's Instantiate, which gives the clone its own
                // copy of serialized data.
                var cc = (Component)c.ShallowCopy();
                cc.m_GameObject = go;
                cc.m_Awoken = false;
                if (cc is MonoBehaviour mb)
                    mb.m_Started = false;
                (cc as ICloneState)?.ResetClone();
                go.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in st.m_Children)
            {
                var cgo = CloneTree(child.gameObject, map);
                cgo.m_Prefab = false;
                cgo.transform.m_Parent = t;
                t.m_Children.Add(cgo.transform);
            }
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Only fields that hold an Object or an array of Objects are pointed at the copies.
            // References inside a List or a nested serializable class still point into the
            // original hierarchy, unlike Unity.
            for (Type type = c.GetType(); type != null && type != typeof(Object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var mapped))
                        f.SetValue(c, mapped);
                    else if (v is Array arr && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var me))
                                copy.SetValue(me, i);
                        f.SetValue(c, copy);
                    }
                }
        }
    }

    /// <summary>A stand-in component whose own state must not be shared with its clone.</summary>
    internal interface ICloneState
    {
        void ResetClone();
    }
}

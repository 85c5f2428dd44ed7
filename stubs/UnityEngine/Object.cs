// Stand-in for UnityEngine.Object: a destroyed object compares equal to null, Destroy is done at
// the end of the frame, Instantiate clones a hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed;
            bool bNull = b is null || b.m_Destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.m_Destroyed;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && m_Destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Host.QueueDestroy(obj, t);

        /// <summary>Done at once: the object is gone before the next line runs.</summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Host.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the given object's hierarchy, unlike Unity, which applies
            // DontDestroyOnLoad only to root objects and warns otherwise.
            go.transform.root.gameObject.m_Persistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject go)
                return Host.Clone(go, parent) as T;
            var c = original as Component;
            int index = c.gameObject.m_Components.IndexOf(c);
            return Host.Clone(c.gameObject, parent).m_Components[index] as T;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var c in Host.LiveComponents())
                if (c is T t && c.gameObject.activeInHierarchy)
                    return t;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var c in Host.LiveComponents())
                if (c is T t && c.gameObject.activeInHierarchy)
                    found.Add(t);
            return found.ToArray();
        }

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }
}

// Stand-in for UnityEngine.GameObject: components, active state, tags, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Placeholder;
        internal bool m_Prefab;
        internal bool m_Persistent;
        readonly Transform m_Transform;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, where Unity gives a plain Transform
            // unless the object is a UI object.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Host.s_Objects.Add(this);
        }

        public Transform transform => m_Transform;
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                return true;
            }
        }

        /// <summary>Live: in the world rather than a prefab returned by Resources.Load.</summary>
        internal bool IsLive => !m_Destroyed && !m_Transform.root.gameObject.m_Prefab;

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf)
                return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy && IsLive)
                Host.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform))
                return m_Transform;
            var c = (Component)Activator.CreateInstance(type);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_Placeholder)
                Placeholders.FillFields(c);
            if (IsLive && activeInHierarchy)
                Host.Awaken(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    return c;
            // On a placeholder object, a missing concrete component is added and returned here and
            // in GetComponentInChildren, where Unity returns null.
            if (m_Placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return AddComponent(type);
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            Component found = FindInChildren(typeof(T));
            if (found == null && m_Placeholder && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
                found = AddComponent(typeof(T));
            return (T)(object)found;
        }

        Component FindInChildren(Type type)
        {
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    return c;
            foreach (var child in m_Transform.m_Children)
                if (child.gameObject.activeSelf)
                {
                    var c = child.gameObject.FindInChildren(type);
                    if (c != null)
                        return c;
                }
            return null;
        }

        /// <summary>
        /// Matches the whole name only, unlike Unity, whose Find also accepts a path such as a
        /// parent's name, a slash and then a child's name.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Host.s_Objects)
                if (go.name == name && go.IsLive && go.activeInHierarchy)
                    return go;
            return null;
        }

        /// <summary>
        /// Any tag string is accepted here and an unknown one gives null, unlike Unity, which
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Host.s_Objects)
                if (go.tag == tag && go.IsLive && go.activeInHierarchy)
                    return go;
            return null;
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed)
                    received |= Host.Invoke(c, methodName, value);
            if (!received)
                Host.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}

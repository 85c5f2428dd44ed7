// Stand-in for Transform and RectTransform. Every transform is a RectTransform; position is the
// parent's position plus localPosition (no rotation or scale is applied to children), and
// anchoredPosition is localPosition's x and y.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation;
        internal Vector2 m_SizeDelta;

        internal Transform() { }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent => m_Parent;

        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => m_Children.Count;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (worldPositionStays)
                position = world;
            if (wasActive != gameObject.activeInHierarchy && gameObject.IsLive)
                Host.ActiveChanged(gameObject, !wasActive);
        }

        /// <summary>On a placeholder, blank children are made up to index.</summary>
        public Transform GetChild(int index)
        {
            while (gameObject.m_Placeholder && m_Children.Count <= index)
                Placeholders.NewChild(this, "Child" + m_Children.Count);
            return m_Children[index];
        }

        /// <summary>On a placeholder, a missing child is made blank under that name.</summary>
        public Transform Find(string n)
        {
            foreach (var child in m_Children)
                if (child.name == n && !child.m_Destroyed)
                    return child;
            return gameObject.m_Placeholder ? Placeholders.NewChild(this, n) : null;
        }

        public void SetAsLastSibling()
        {
            if (m_Parent == null)
                return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Add(this);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }
    }
}

// The stand-in's rules for missing content (scenes, prefabs and art are not in the repo): blank
// placeholder objects whose serialized fields are filled with blank objects and assets.
using System;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int ArrayLength = 16;
        [ThreadStatic] static int s_Depth;

        internal static GameObject NewObject(string name) => new GameObject(name) { m_Placeholder = true };

        internal static Transform NewChild(Transform parent, string name)
        {
            var go = NewObject(name);
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        /// <summary>Fills each null serialized field (public or [SerializeField], not static) of a
        /// component added to a placeholder, before its Awake.</summary>
        internal static void FillFields(Component c)
        {
            if (s_Depth > 12)
                return;
            s_Depth++;
            try
            {
                for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
                            continue;
                        if (f.GetValue(c) != null)
                            continue;
                        object blank = Blank(f.FieldType, c, f.Name);
                        if (blank != null)
                            f.SetValue(c, blank);
                    }
            }
            finally
            {
                s_Depth--;
            }
        }

        static bool IsAsset(Type type) =>
            type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(AudioClip) || type == typeof(Material) || type == typeof(TextAsset);

        static bool IsObject(Type type) =>
            type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);

        static object Blank(Type type, Component owner, string name)
        {
            if (type == typeof(string))
                return "";
            if (type.IsArray && (IsObject(type.GetElementType()) || IsAsset(type.GetElementType())))
            {
                // Unity deserializes an unassigned array field as an empty array; here it gets 16
                // blank elements.
                var arr = Array.CreateInstance(type.GetElementType(), ArrayLength);
                for (int i = 0; i < ArrayLength; i++)
                    arr.SetValue(Blank(type.GetElementType(), owner, name + i), i);
                return arr;
            }
            if (IsObject(type))
            {
                var holder = NewChild(owner.transform, name + " holder");
                var go = NewChild(holder, name).gameObject;
                // The field gets an object on a new grandchild of the owner, where Unity would
                // leave an unassigned reference null.
                return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
            }
            if (IsAsset(type))
                return BlankAsset(type, name);
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract)
                return Activator.CreateInstance(type);
            return null;
        }

        internal static Object BlankAsset(Type type, string name)
        {
            Object asset;
            if (type == typeof(Sprite))
                asset = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.one * 0.5f, 100);
            else if (type == typeof(TextAsset))
                asset = new TextAsset("");
            else
                asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name ?? "";
            return asset;
        }
    }
}

// Stand-in for AndroidJavaClass / AndroidJavaObject: only reached when Application.platform is
// Android; the statics a call reads are set by a test.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Static fields of Java classes, by "class.field"; a test sets them.</summary>
        public static readonly Dictionary<string, object> Statics = new Dictionary<string, object>();

        /// <summary>Every call made, as "class.method".</summary>
        public static readonly List<string> Calls = new List<string>();

        readonly string m_ClassName;

        public AndroidJavaObject(string className) { m_ClassName = className; }

        public T GetStatic<T>(string fieldName) => (T)Statics[m_ClassName + "." + fieldName];
        public void Call(string methodName, params object[] args) => Calls.Add(m_ClassName + "." + methodName);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

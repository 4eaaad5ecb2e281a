// Stand-in for Unity's Android Java bridge (engine stand-in, stubs/UnityEngine). There is no Java VM: the
// stand-in phone answers the static fields it knows (its API level) and the default value otherwise.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal static readonly Dictionary<string, object> StaticFields = new Dictionary<string, object>
        {
            { "android.os.Build$VERSION.SDK_INT", 33 },
        };

        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string fieldName)
            => StaticFields.TryGetValue(className + "." + fieldName, out var v) ? (T)v : default;

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

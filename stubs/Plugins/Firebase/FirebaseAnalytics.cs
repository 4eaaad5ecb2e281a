// Stand-in for the Firebase Analytics SDK (stubs/Plugins/Firebase): it logs what it is given.
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string name, long value) { Name = name; Value = value; }

        public Parameter(string name, double value) { Name = name; Value = value; }

        public Parameter(string name, string value) { Name = name; Value = value; }

        public string Name { get; private set; }

        public object Value { get; private set; }

        public override string ToString() { return Name + "=" + Value; }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>
        /// Only writes to the Unity log, where Firebase Analytics queues the event for upload.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("Firebase event " + name + " " + string.Join(", ", (object[])parameters));
        }

        public static void SetUserId(string userId)
        {
            Debug.Log("Firebase user " + userId);
        }

        public static void SetUserProperty(string name, string value)
        {
            Debug.Log("Firebase user property " + name + "=" + value);
        }
    }
}

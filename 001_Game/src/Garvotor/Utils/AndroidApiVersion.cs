/*
 * Reads the Android API level from the Java static field Build.VERSION.SDK_INT through Unity's JNI
 * bridge, and disposes of the class handle afterwards.
 */
using UnityEngine;

namespace Garvotor.Utils
{
    public class AndroidApiVersion
    {
        public static int GetSDKLevel()
        {
            using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                return version.GetStatic<int>("SDK_INT");
            }
        }
    }
}

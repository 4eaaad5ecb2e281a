/*
 * Facts about where the game runs: its profile (local property "profile") and its platform.
 */
using System.Linq;
using Game.Settings;
using UnityEngine;

namespace Game.Utils
{
    public static class EnvironmentUtils
    {
        public static bool CheckProfiles(string[] profiles)
        {
            var profile = LocalProperties.GetEnum<Profile>("profile", true).ToString();
            return profiles.Contains(profile);
        }

        public static string MainPlatform()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
        }
    }
}

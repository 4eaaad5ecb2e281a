/*
 * The build's local settings: "key=value" lines ("#" starts a comment) in the Resources text asset
 * "LocalProperties" (server URL, profile, allowCheats, cheat.*, proxy.*), overridden by the same kind
 * of file "LocalProperties.txt" in the device's storage (Application.persistentDataPath), if any.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Game.Settings
{
    public enum Profile
    {
        Local,
        Dev,
        Prod
    }

    public static class LocalProperties
    {
        private const string ResourceName = "LocalProperties";
        private static Dictionary<string, string> properties;
        /// <summary>
        /// The persistent data path the dictionary was built for. If a later read finds a different
        /// path, all properties are read again.
        /// </summary>
        private static string loadedFor;

        /// <summary>
        /// Whether the properties have been read (they are on first use).
        /// </summary>
        public static bool Initialized
        {
            get { return properties != null; }
        }

        private static Dictionary<string, string> Properties
        {
            get
            {
                // Reads the bundled asset first and the device file second. A key in both files
                // takes the device file's value, and keys found only in the asset are kept.
                if (properties == null || loadedFor != Application.persistentDataPath)
                {
                    loadedFor = Application.persistentDataPath;
                    properties = new Dictionary<string, string>();
                    var asset = Resources.Load<TextAsset>(ResourceName);
                    // A missing asset counts as empty text, so only the device file, if any,
                    // supplies values.
                    Read(asset == null ? string.Empty : asset.text);
                    var local = Path.Combine(Application.persistentDataPath, ResourceName + ".txt");
                    if (File.Exists(local))
                    {
                        Read(File.ReadAllText(local));
                    }
                }

                return properties;
            }
        }

        private static void Read(string text)
        {
            // Splitting on '\n' and trimming each line also drops a trailing '\r'. This means
            // files with Windows line endings still read cleanly.
            foreach (var raw in text.Split('\n'))
            {
                var line = raw.Trim();
                var equals = line.IndexOf('=');
                // Skips comment lines, lines without '=', and lines starting with '=' (which have
                // an empty key). For "server.url = a=b", the key is "server.url" and the value is
                // "a=b", since only the first '=' splits. If a key appears twice, the last line
                // wins.
                if (line.StartsWith("#") || equals <= 0)
                {
                    continue;
                }

                properties[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
        }

        public static string GetString(string key)
        {
            string value;
            return Properties.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Gives null when the key is missing or not "true"/"false". Reading an absent key is not
        /// false.
        /// </summary>
        public static bool? GetBool(string key)
        {
            bool value;
            return bool.TryParse(GetString(key), out value) ? value : (bool?)null;
        }

        public static int? GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : (int?)null;
        }

        /// <summary>
        /// A missing or unparsable value gives default(T), which for Profile is Local. This is
        /// indistinguishable from an explicit "Local".
        /// </summary>
        public static T GetEnum<T>(string key, bool ignoreCase) where T : struct
        {
            T value;
            return Enum.TryParse(GetString(key), ignoreCase, out value) ? value : default(T);
        }
    }
}

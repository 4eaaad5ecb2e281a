/*
 * Keeps player preferences as string key/value pairs in a Properties store and adds typed access
 * on top. Each typed Set overload writes the value's ToString() text, and each typed Get parses
 * that text back, giving null when parsing fails. Data comes in empty, from the flat keys of a
 * JSON node, or rebuilt from another instance, and Clear empties it.
 */
using Game.Utils.Collections;
using System.Linq;

namespace Game.Data.Player
{
    public class PlayerPreferences
    {
        private Properties properties;

        public PlayerPreferences()
        {
            properties = new Properties();
        }

        public PlayerPreferences(SimpleJSON.JSONNode data)
        {
            // Each top-level key maps to its node's Value text, so a number stored as 5 comes back
            // through GetInt as 5.
            properties = new Properties(data.Keys.ToDictionary(key => key, key => data[key].Value));
        }

        public string GetString(string key)
        {
            return properties.GetProperty(key);
        }

        public void Set(string key, string value)
        {
            properties.SetProperty(key, value);
        }

        public int? GetInt(string key)
        {
            int intValue;
            // TryParse also returns false for null, so an absent or non-numeric entry gives null
            // rather than 0 or an exception: "12" gives 12, "12.5" gives null.
            return int.TryParse(GetString(key), out intValue) ? (int?)intValue : null;
        }

        public void Set(string key, int value)
        {
            properties.SetProperty(key, value.ToString());
        }

        public long? GetLong(string key)
        {
            long intValue;
            return long.TryParse(GetString(key), out intValue) ? (long?)intValue : null;
        }

        public void Set(string key, long value)
        {
            properties.SetProperty(key, value.ToString());
        }

        public float? GetFloat(string key)
        {
            float floatValue;
            // ToString and TryParse both use the current culture, so stored floats and doubles
            // read back only while that culture stays the same.
            return float.TryParse(GetString(key), out floatValue) ? (float?)floatValue : null;
        }

        public void Set(string key, float value)
        {
            properties.SetProperty(key, value.ToString());
        }

        public double? GetDouble(string key)
        {
            double doubleValue;
            return double.TryParse(GetString(key), out doubleValue) ? (double?)doubleValue : null;
        }

        public void Set(string key, double value)
        {
            properties.SetProperty(key, value.ToString());
        }

        public bool? GetBool(string key)
        {
            bool boolValue;
            // bool.ToString writes "True" or "False" and bool.TryParse ignores case, so booleans
            // written by Set read back.
            return bool.TryParse(GetString(key), out boolValue) ? (bool?)boolValue : null;
        }

        public void Set(string key, bool value)
        {
            properties.SetProperty(key, value.ToString());
        }

        public void Clear()
        {
            properties.Clear();
        }

        public void CopyDataFrom(PlayerPreferences other)
        {
            // Replaces the backing store rather than merging, so keys present only here are
            // dropped.
            properties = new Properties(other.properties.ToDictionary());
        }
    }
}

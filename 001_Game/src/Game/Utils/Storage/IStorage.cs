/*
 * The device's key-value storage the game keeps its small local data in (PlayerPrefs).
 */
using UnityEngine;

namespace Game.Utils.Storage
{
    /// <summary>
    /// Key-value store for the game's small local values; each getter returns the passed default
    /// when the key holds nothing.
    /// </summary>
    public interface IStorage
    {
        string GetString(string key, string defaultValue);

        void SetString(string key, string value);

        /// <summary>
        /// A key that holds nothing reads as 0 unless another default is passed.
        /// </summary>
        int GetInt(string key, int defaultValue = 0);

        void SetInt(string key, int value);

        void DeleteKey(string key);

        void Save();
    }

    /// <summary>
    /// Passes every call straight to PlayerPrefs, so all instances share one store and a key
    /// written through one is read by any other.
    /// </summary>
    public class PrefsStorage : IStorage
    {
        public string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        /// <summary>
        /// PlayerPrefs otherwise writes to disk when the application quits, so calling Save after a
        /// change keeps it if the game is killed first.
        /// </summary>
        public void Save()
        {
            PlayerPrefs.Save();
        }
    }
}

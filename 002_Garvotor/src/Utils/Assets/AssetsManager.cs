/*
 * Static entry point for asset loading that forwards every call to one shared AssetsManagerBase.
 * That instance is created as a MobileAssetsManager on first use and kept for the rest of the run.
 * Callers never choose an implementation, and every load ends in Unity's Resources folders.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Garvotor.Utils.Assets
{
    public class AssetsManager
    {
        private static AssetsManagerBase instance = null;

        private static AssetsManagerBase Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MobileAssetsManager();
                }

                return instance;
            }
        }

        public static Object Load(string path)
        {
            return Instance.Load(path);
        }

        public static GameObject LoadPrefab(string path)
        {
            return Instance.LoadPrefab(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Instance.Load<T>(path);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Instance.LoadAll<T>(path);
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return Instance.LoadAsync<T>(path);
        }
    }
}

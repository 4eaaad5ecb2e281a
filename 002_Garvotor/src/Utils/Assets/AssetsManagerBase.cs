/*
 * Loading core behind the static AssetsManager. Public methods fix the type or path and pass on to
 * abstract hooks. MobileAssetsManager implements those hooks with Resources after dropping any
 * file extension, since Resources paths are written without one. A missing single asset is logged
 * and returned as null.
 */
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Garvotor.Utils.Assets
{
    public abstract class AssetsManagerBase
    {
        protected AssetsManagerBase()
        {
        }

        public Object Load(string path)
        {
            return Load<Object>(path);
        }

        /// <summary>
        /// The extension added here is stripped again by MobileAssetsManager, so "UI/Popup" becomes
        /// "UI/Popup.prefab" and is loaded as Resources path "UI/Popup".
        /// </summary>
        public GameObject LoadPrefab(string path)
        {
            return Load<GameObject>(path + ".prefab");
        }

        public T Load<T>(string path) where T : Object
        {
            T asset = LoadAsset<T>(path);
            return asset;
        }

        public T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAllAssets<T>(path);
        }

        public abstract ResourceRequest LoadAsync<T>(string path) where T : Object;

        protected abstract T LoadAsset<T>(string path) where T : Object;

        protected abstract T[] LoadAllAssets<T>(string path) where T : Object;

        #region Resources methods
        protected T LoadFromResources<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }

        protected T[] LoadAllFromResources<T>(string path) where T : Object
        {
            return Resources.LoadAll<T>(path);
        }

        /// <summary>
        /// Path.GetExtension returns only the last extension, so "Sprites/icon.png" loads
        /// "Sprites/icon", and a path without an extension passes unchanged. The load finishes
        /// later, and the asset is read from the returned ResourceRequest.
        /// </summary>
        protected ResourceRequest LoadFromResourcesAsync<T>(string path) where T : Object
        {
            // Remove extension
            string extension = Path.GetExtension(path);
            string assetPath = path.Substring(0, path.Length - extension.Length);

            return Resources.LoadAsync<T>(assetPath);
        }
        #endregion
    }

    public class MobileAssetsManager : AssetsManagerBase
    {
        public override ResourceRequest LoadAsync<T>(string path)
        {
            return LoadFromResourcesAsync<T>(path);
        }

        /// <summary>
        /// Resources.Load returns null for a missing asset. That case is logged with the path as
        /// given, and the null goes back to the caller.
        /// </summary>
        protected override T LoadAsset<T>(string path)
        {
            T asset;

            // Remove extension
            string extension = Path.GetExtension(path);
            string assetPath = path.Substring(0, path.Length - extension.Length);

            asset = LoadFromResources<T>(assetPath);

            if(asset == null)
            {
                Debug.LogErrorFormat("TestWarning - Asset not found: {0}", path);
            }
            return asset;
        }

        /// <summary>
        /// Uses the same extension removal as LoadAsset. The path names a Resources folder or
        /// asset, and all assets of type T found there are returned.
        /// </summary>
        protected override T[] LoadAllAssets<T>(string path)
        {
            T[] assets;

            // Remove extension
            string extension = Path.GetExtension(path);
            string assetPath = path.Substring(0, path.Length - extension.Length);

            assets = LoadAllFromResources<T>(assetPath);

            if(assets == null)
            {
                Debug.LogErrorFormat("TestWarning - Asset not found: {0}", path);
            }

            return assets;
        }
    }
}

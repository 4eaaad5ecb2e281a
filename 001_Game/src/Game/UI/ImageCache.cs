/*
 * Caches textures by string id in two tiers: a static dictionary shared by all instances, and PNG
 * files in Application.persistentDataPath. AddToCache fills both tiers. GetFromCache checks either
 * tier, loads a file into memory on first access, and returns null when neither holds the id. File
 * names come from an xxHash of the id's UTF-8 bytes in hex, placed between a fixed prefix and
 * .png.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using xxHashSharp;

namespace Game.UI
{
    public class ImageCache
    {
        private const string CachePrefix = "ImageCache-";
        private const string CacheSuffix = ".png";
        
        /// <summary>
        /// Static and never pruned here, so loaded textures stay referenced across all instances.
        /// </summary>
        private static readonly Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();

        public bool IsInCache(string id)
        {
            return cache.ContainsKey(id) || File.Exists(Path.Combine(Application.persistentDataPath, GetCacheFileName(id)));
        }

        private string GetCacheFileName(string id)
        {
            var hash = xxHash.CalculateHash(System.Text.Encoding.UTF8.GetBytes(id)).ToString("x");
            return CachePrefix + hash + CacheSuffix;
        }

        public Texture2D GetFromCache(string id)
        {
            if (IsInCache(id))
            {
                LoadToCache(id);
                return cache[id];
            }
            return null;
        }
        
        private void LoadToCache(string id)
        {
            if (cache.ContainsKey(id))
            {
                return;
            }
            
            try 
            {
                var data = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, GetCacheFileName(id)));
                // The 2×2 size is only a starting size; LoadImage replaces it with the size of the
                // decoded image.
                var tex = new Texture2D(2, 2);
                tex.LoadImage(data); 
                cache.Add(id, tex);
            }
            catch (System.Exception ex)
            {
                // Failures are logged and nothing is added to the dictionary.
                Debug.LogErrorFormat("Error trying to load image {0} to cache: {1}", id, ex.Message);
                Debug.LogException(ex);
            }
        }
        
        public void AddToCache(string id, Texture2D texture)
        {
            // Replaces any texture already stored for the id, and the file write replaces an
            // existing file of the same name.
            cache[id] = texture;
            SaveToCache(id, texture);
        }
        
        private void SaveToCache(string id, Texture2D texture)
        {
            // Encoding runs outside the try, so only errors from the file write are caught and
            // logged.
            var data = texture.EncodeToPNG();
            
            try 
            {
                File.WriteAllBytes(Path.Combine(Application.persistentDataPath, GetCacheFileName(id)), data);
            }
            catch (System.Exception ex)
            {
                Debug.LogErrorFormat("Error trying to save image {0} to cache: {1}", id, ex.Message);
                Debug.LogException(ex);
            }
        }
    }
}

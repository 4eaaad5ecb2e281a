/*
 * Looks up sprites by atlas path and sprite name, keeping each sprite it sees in a static
 * two-level dictionary so later lookups skip loading the atlas. ClearCache empties it for all
 * atlases.
 */
using System.Collections.Generic;
using Garvotor.Utils.Assets;
using UnityEngine;

namespace Game.UI.Utils
{
    public class AtlasUtils
    {
        private static readonly Dictionary<string, Dictionary<string, Sprite>> spritesCache = new Dictionary<string, Dictionary<string, Sprite>>();

        public static Sprite GetSprite(string atlasPath, string spriteName, bool ignoreCase = false)
        {
            var sprite = GetFromCache(atlasPath, spriteName);
            if (sprite == null)
            {
                // On a miss, all sprites at the path are loaded and cached in order up to the
                // match, so sprites after it are cached only by a later miss.
                var sprites = AssetsManager.LoadAll<Sprite>(atlasPath);
                foreach (var candidate in sprites)
                {
                    AddToCache(atlasPath, candidate.name, candidate);
                    if (candidate.name == spriteName)
                    {
                        sprite = candidate;
                        break;
                    }

                    // An exact match is tried first for each candidate. With ignoreCase, a ToLower
                    // match is also accepted, but the sprite is cached only under its own name, so
                    // a query in a different case misses the cache and reloads the atlas.
                    if (ignoreCase && candidate.name.ToLower() == spriteName.ToLower())
                    {
                        sprite = candidate;
                        break;
                    }
                }
            }
            // Null when no sprite in the atlas matches.
            return sprite;
        }

        public static void ClearCache()
        {
            spritesCache.Clear();
        }

        private static void AddToCache(string atlasPath, string spriteName, Sprite sprite)
        {
            if (!spritesCache.ContainsKey(atlasPath))
            {
                spritesCache.Add(atlasPath, new Dictionary<string, Sprite>());
            }

            // The first sprite stored under a name is kept; later duplicates are ignored.
            if (!spritesCache[atlasPath].ContainsKey(spriteName))
            {
                spritesCache[atlasPath].Add(spriteName, sprite);
            }
        }

        private static Sprite GetFromCache(string atlasPath, string spriteName)
        {
            if (!spritesCache.ContainsKey(atlasPath))
            {
                return null;
            }

            if (!spritesCache[atlasPath].ContainsKey(spriteName))
            {
                return null;
            }

            return spritesCache[atlasPath][spriteName];
        }
    }
}

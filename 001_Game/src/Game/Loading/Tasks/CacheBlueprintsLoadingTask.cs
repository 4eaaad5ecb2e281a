/*
 * Loading step (after the game has started): drops the rendered model images of a cache older than
 * the current cache format, then prepares the images of the models in the player's inventory
 * (hypercube and own models) so the inventory shows them at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Blueprints;
using Game.Data.Player.Inventory;
using Game.Facades;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Loading.Tasks
{
    /// <summary>
    /// Loading step that first empties the cached model images when the blueprints manager reports
    /// the cache is out of date, then prepares images for the inventory's models in two phases.
    /// Non-personal models come first, then personal ones, and each phase fills half of the task's
    /// progress. Identifiers reduces the inventory to one blueprint id per entry, paired with the
    /// highest version held.
    /// </summary>
    public class CacheBlueprintsLoadingTask : LoadingTask
    {
        public CacheBlueprintsLoadingTask(float weight) : base(weight)
        {
        }

        protected override IEnumerator Execute()
        {
            var blueprintsManager = MonoBehaviourSingleton<BlueprintsManager>.Instance;
            if (blueprintsManager.NeedTextureCacheUpdate())
            {
                // The clear runs before any preparation, so the images prepared below are not
                // removed by it.
                blueprintsManager.ClearTexturesCacheOnly();
                blueprintsManager.UpdateCacheVersionFile();
            }

            var items = InventoryFacade.Instance.GetItems();
            var hypercube = Identifiers(items.Where(item => item.Type != ModelType.PERSONAL));
            var personal = Identifiers(items.Where(item => item.Type == ModelType.PERSONAL));

            if (hypercube.Count > 0)
            {
                var prepared = blueprintsManager.PrepareBlueprintsTextures(hypercube);
                while (!prepared.IsDone)
                {
                    // The first phase maps to 0 to 0.5; for example, prepared.Progress 0.4 gives
                    // 0.2.
                    Progress = 0.5f * prepared.Progress;
                    yield return null;
                }
            }

            // This is set even when there are no non-personal models, so progress then jumps
            // straight to half.
            Progress = 0.5f;
            if (personal.Count > 0)
            {
                var prepared = blueprintsManager.PreparePersonalBlueprintsTextures(personal);
                while (!prepared.IsDone)
                {
                    // The second phase maps to 0.5 to 1; for example, 0.6 gives 0.8.
                    Progress = 0.5f + 0.5f * prepared.Progress;
                    yield return null;
                }
            }

            Debug.LogFormat("Model images ready for {0} inventory models", hypercube.Count + personal.Count);
        }

        private static List<Tuple<string, int>> Identifiers(IEnumerable<Game.PlayerData.InventoryItem> items)
        {
            // For example, items A v1, A v3 and B v2 give (A, 3) and (B, 2).
            return items.GroupBy(item => item.BlueprintId)
                .Select(group => Tuple.Create(group.Key, group.Max(item => item.BlueprintVersion)))
                .ToList();
        }
    }
}

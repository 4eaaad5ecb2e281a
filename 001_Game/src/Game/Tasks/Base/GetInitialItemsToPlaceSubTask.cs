/*
 * Works out which starter blueprints go in which base spots and writes them to the blueprints and
 * spots parameters. PlaceInitialItemsSubTask later reads those parameters. Feature flags can drop
 * some blueprints, and each dropped blueprint also drops the last remaining spot.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Facades;
using Game.Utils;
using Newtonsoft.Json;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks.Base
{
    public class GetInitialItemsToPlaceSubTask : AbstractSubTask
    {
        /// <summary>
        /// Rebuilt by every Update call, so earlier removals do not carry over between runs.
        /// </summary>
        private string[] blueprintIds;
        private string[] spotIds;

        public GetInitialItemsToPlaceSubTask(Dictionary<string, ITaskParameter> parameters)
            : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        private void InitializeBlueprintAndSpotIds()
        {
            blueprintIds = new[] { "screeny", "ducky", "corgi", "model_faulty", "unicorn_1" };
            spotIds = new[] { "lot1-mainPatch-spot1", "lot1-mainPatch-spot2", "lot1-mainPatch-spot3", "lot1-mainPatch-spot4" };

            // The order matters only for the count. With colorlessModels on, unicorn_1 and
            // model_faulty both go, leaving 3 blueprints and 2 spots. A later disableGlitchVoxels
            // check then finds nothing to remove.
            RemoveFullColorBlueprints();
            RemoveFaultyBlueprints();
        }

        private void RemoveFaultyBlueprints()
        {
            if (AbstractFacade<FeatureService>.Instance.IsFeatureEnable("disableGlitchVoxels"))
            {
                RemoveBlueprint("model_faulty");
            }
        }

        private void RemoveFullColorBlueprints()
        {
            if (AbstractFacade<FeatureService>.Instance.IsFeatureEnable("colorlessModels"))
            {
                RemoveBlueprint("unicorn_1");
                RemoveBlueprint("model_faulty");
            }
        }

        /// <summary>
        /// Only a blueprint that is present costs a spot, so asking twice for the same id shortens
        /// the arrays once. For example, 5 blueprints and 4 spots become 4 and 3.
        /// </summary>
        private void RemoveBlueprint(string blueprintId)
        {
            var bpIdsList = blueprintIds.ToList();

            if (bpIdsList.Contains(blueprintId))
            {
                bpIdsList.Remove(blueprintId);
                blueprintIds = bpIdsList.ToArray();

                var spotsList = spotIds.ToList();
                // Always takes the spot at the end, no matter where the removed blueprint stood.
                spotsList.RemoveAt(spotIds.Length - 1);
                spotIds = spotsList.ToArray();
            }
        }

        public override IEnumerator Update()
        {
            InitializeBlueprintAndSpotIds();
            TrySetParameterValue("blueprints", blueprintIds);
            TrySetParameterValue("spots", spotIds);

            yield return null;
        }
    }
}

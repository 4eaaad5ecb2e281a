/*
 * Places starter items on the base. It reads the blueprint and spot id arrays, usually the ones
 * written by GetInitialItemsToPlaceSubTask, and puts each owned blueprint's item into the matching
 * spot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Facades;
using Game.Utils;
using Game.Utils.Collections;
using Game.Utils.Extensions;
using Newtonsoft.Json;
using Garvotor.Tasks;
using System.Linq;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks.Base
{
	public class PlaceInitialItemsSubTask : AbstractSubTask
	{
		public PlaceInitialItemsSubTask(Dictionary<string, ITaskParameter> parameters)
		: base(parameters)
		{
		}

		public override bool AtOnce()
		{
					return false;
		}

		public override IEnumerator Update()
		{
			var blueprintIds = GetParameterValue<string[]>("blueprints");
			var spotIds = GetParameterValue<string[]>("spots");
			var inventoryFacade = AbstractFacade<InventoryFacade>.Instance;

			// The filter runs before the pairing, so spots are matched against owned blueprints
			// only. Zip stops at the shorter list. For example, owning 3 of 3 blueprints with 2
			// spots places the first two, and the third is left in the inventory.
			blueprintIds
				.Where(bpId => inventoryFacade.GetItemByBlueprintId(bpId) != null)
					.Zip(spotIds, (bpId, spotId) => new Tuple<string, string>(bpId, spotId))
						.ForEach
						(
							t => PlaceItem(t.Item1, t.Item2)
						);

			yield return null;
		}
		
		/// <summary>
		/// Looks the item up again by blueprint id, because the filter above did not keep it.
		/// </summary>
		private void PlaceItem(string blueprintId, string spotId)
		{
			var item = AbstractFacade<InventoryFacade>.Instance.GetItemByBlueprintId(blueprintId);
			var spot = AbstractFacade<BaseFacade>.Instance.GetSpotController(spotId);
			spot.PlaceItem(item);
		}
	}
}

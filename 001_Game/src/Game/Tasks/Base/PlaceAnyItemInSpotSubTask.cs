/*
 * Places the first inventory item that has a positive quantity into the spot named by spotId,
 * through that spot's controller.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Facades;
using Newtonsoft.Json;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using System.Linq;
using UnityEngine;

namespace Game.Tasks.Base
{
	public class PlaceAnyItemInSpotSubTask : AbstractSubTask
	{
		public PlaceAnyItemInSpotSubTask(Dictionary<string, ITaskParameter> parameters)
		: base(parameters)
		{
		}

		public override bool AtOnce()
		{
					return false;
		}

		public override IEnumerator Update()
	    {
			var spotId = GetParameterValue<string>("spotId");

			// Any item with stock counts. The result depends on the order of GetItems, not on
			// rarity or type.
			var anyInventoryItem = AbstractFacade<InventoryFacade>.Instance.GetItems().FirstOrDefault(item => item.Quantity > 0);

			if (anyInventoryItem == null)
			{
				// When nothing qualifies, an error is logged and the step ends without placing
				// anything.
				Debug.LogError("Can not find any inventory item to place");
				yield break;
			}

			var spot = AbstractFacade<BaseFacade>.Instance.GetSpotController(spotId);

			spot.PlaceItem(anyInventoryItem);

	        yield return null;
	    }
	}
}

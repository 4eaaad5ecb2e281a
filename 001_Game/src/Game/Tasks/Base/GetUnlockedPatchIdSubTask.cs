/*
 * Finds the first patch that is neither locked nor active and writes its Id to the id parameter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Data.Player.Base;
using Game.Facades;
using Game.Logic;
using Newtonsoft.Json;
using Garvotor.Tasks;
using UnityEngine;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks.Base
{
	public class GetUnlockedPatchIdSubTask : AbstractSubTask
	{
		public GetUnlockedPatchIdSubTask(Dictionary<string, ITaskParameter> parameters)
		: base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			// If every patch is locked or active, id is left as it was, so a later step may read a
			// stale or missing value.
			var availablePatch = AbstractFacade<BaseFacade>.Instance.GetPatches().FirstOrDefault(patch => !(patch.IsLocked || patch.IsActive));

			if (availablePatch != null)
			{
				TrySetParameterValue("id", availablePatch.Id);
			}

			yield return null;
		}
	}
}

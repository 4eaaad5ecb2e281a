/*
 * Scrolls the base-building map to a lot and an optional patch over "duration" seconds. It then
 * keeps the task alive for that same time, measured from the frame Update started, using
 * Time.time.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Logic;
using UnityEngine;

namespace Game.Tasks
{
	public class ScrollBaseSubTask : AbstractSubTask
	{
		public ScrollBaseSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return false;
		}

		public override IEnumerator Update()
		{
			var startTime = Time.time;
			var mapScroll = GameLogic.Instance.GetGameStateBaseBuilding().MapController;
			var targetLot = GetParameterValue<string>("lotNumber");
			var targetPatch = TryGetParameterValue("patchNumber", string.Empty);
			// Required. The same value drives both the scroll and the wait below.
			var duration = GetParameterValue<float>("duration");
			var forceXToZero = TryGetParameterValue("forceXToZero", false);

			mapScroll.ScrollToPatch(targetLot, targetPatch, null, duration, forceXToZero);

			// The check uses <=, so the task ends on the first frame after more than "duration"
			// seconds have passed. Being based on Time.time, the wait is affected by the time
			// scale.
			while (Time.time - startTime <= duration)
			{
				yield return null;
			}
		}
	}
}

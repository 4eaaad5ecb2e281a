/*
 * Polls the spot named by spotId once per frame until IsReady is true, then yields one more frame
 * before finishing.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Facades;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks.Base
{
	public class WaitSpotReadyToCollectSubTask : AbstractSubTask
	{
		public WaitSpotReadyToCollectSubTask(Dictionary<string, ITaskParameter> parameters)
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

			var spot = AbstractFacade<BaseFacade>.Instance.GetSpot(spotId);

			// The spot is fetched once, and the same object is read each frame.
			while(!spot.IsReady) { yield return null; }

			yield return null;
		}
	}
}

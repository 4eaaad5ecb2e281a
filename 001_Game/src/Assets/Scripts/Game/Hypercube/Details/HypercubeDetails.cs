/*
 * Stored hypercube state: the try count and when the current reload began, null when none is
 * running.
 */
using System;

namespace Assets.Scripts.Game.Hypercube.Details
{
	public class HypercubeDetails
	{
		public int tries;
		public DateTime? startLoadingDate;

		public HypercubeDetails(int tries, DateTime? startLoadingDate)
		{
			this.tries = tries;
			this.startLoadingDate = startLoadingDate;
		}
	}
}

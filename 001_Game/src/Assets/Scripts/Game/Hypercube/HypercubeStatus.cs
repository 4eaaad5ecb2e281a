/*
 * Snapshot of tries and reload start, with helpers that tell whether a reload is running and how
 * many seconds remain.
 */
using System;

namespace Assets.Scripts.Game.Hypercube
{
	public class HypercubeStatus
	{
		private readonly HypercubeDefinition _definition;

		public HypercubeStatus(int tries, DateTime? startLoadingDate, HypercubeDefinition definition)
		{
			Tries = tries;
			StartLoadingDate = startLoadingDate;
			_definition = definition;
		}
		
		public int Tries { get; private set; }
		public DateTime? StartLoadingDate { get; set; }

		public bool IsLoading => StartLoadingDate.HasValue;

		public int GetRemainingLoadingTime(DateTime now)
		{
			if (!IsLoading) return 0;
			var ts = StartLoadingDate.Value + TimeSpan.FromSeconds(_definition.LoadingTime) - now;
			// Rounds up and clamps at zero: 10.2 s left gives 11, and an overdue reload gives 0.
			return Math.Max((int) Math.Ceiling(ts.TotalSeconds), 0);
		}

		public bool HasTries()
		{
			return Tries > 0;
		}
	}
}

/*
 * Rebuilds the hypercube's try count from stored details and the current time. It credits one try
 * for each whole reload period that has passed, up to the cap. Spending a try produces a new
 * instance rather than changing this one. Status() exposes the result for display, but nothing
 * here saves it, so callers must store the returned Tries and StartLoadingDate.
 */
using System;
using Assets.Scripts.Game.Hypercube.Details;

namespace Assets.Scripts.Game.Hypercube
{
	class Hypercube
	{
		private readonly HypercubeDefinition _definition;

		private Hypercube(int tries, DateTime? startLoadingDate, HypercubeDefinition definition)
		{
			Tries = tries;
			StartLoadingDate = startLoadingDate;
			_definition = definition;
		}

		public int Tries { get; private set; }
		public DateTime? StartLoadingDate { get; set; }

		public static Hypercube Create(HypercubeDetails details, HypercubeDefinition definition, DateTime now)
		{
			var tries = details.tries;
			// A null start date means no reload was running, so timing starts now.
			DateTime? startLoadingDate = details.startLoadingDate ?? now;
			var loadingTime = TimeSpan.FromSeconds(definition.LoadingTime);

			// Example, cap 5 and loading 1620 s: 3 tries with a start 2000 s ago gives 4 tries,
			// with the start moved to 380 s ago.
			while (!HasMaxTries(definition, tries) && (now - startLoadingDate) >= loadingTime)
			{
				tries++;
				startLoadingDate += loadingTime;
			}

			// At the cap no reload runs, so the start date is cleared even if time is left over.
			if (HasMaxTries(definition, tries))
			{
				startLoadingDate = null;
			}

			return new Hypercube(tries, startLoadingDate, definition);
		}

		private static bool HasMaxTries(HypercubeDefinition definition, int tries)
		{
			return tries >= definition.MaxTries;
		}

		public Hypercube StartChallenge(DateTime now)
		{
			if (Tries == 0)
			{
				throw new Exception("Hypercube does not have tries");
			}

			var nextStartLoadingDate = GetStartLoadingDate(now);
			return new Hypercube(Tries - 1, nextStartLoadingDate, _definition);
		}

		private DateTime? GetStartLoadingDate(DateTime now)
		{
			// Above the cap (bonus tries), spending a try starts no reload; at or below it, a
			// running reload keeps its start and otherwise one begins now.
			if (Tries > _definition.MaxTries)
			{
				return null;
			}

			return StartLoadingDate ?? now;
		}

		public HypercubeStatus Status()
		{
			return new HypercubeStatus(Tries, StartLoadingDate, _definition);
		}
	}
}

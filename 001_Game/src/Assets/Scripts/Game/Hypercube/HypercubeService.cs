/*
 * Entry point for the hypercube. Each call reads the stored details, rebuilds a Hypercube at the
 * clock's current time and returns its status. Get only reads, while StartChallenge spends a try
 * and writes the new count and start date back to storage.
 */
using Assets.Scripts.Game.Hypercube.Details;
using Game.Utils.Infrastructure;

namespace Assets.Scripts.Game.Hypercube
{
	public class HypercubeService
	{
		private const int FIRST_TRIES_BONUS = 2;
		private readonly HypercubeDefinition _hypercubeDefinition;
		private readonly IClock _clock;
		private readonly HypercubeStorage _storage;

		public HypercubeService(HypercubeDefinition hypercubeDefinition, IClock clock,
			HypercubeStorage storage)
		{
			_hypercubeDefinition = hypercubeDefinition;
			_clock = clock;
			_storage = storage;
		}

		public HypercubeStatus Get()
		{
			return GetFromDetails().Status();
		}

		public HypercubeStatus StartChallenge()
		{
			var hypercube = GetFromDetails().StartChallenge(_clock.Now());
			_storage.Put(new HypercubeDetails(hypercube.Tries, hypercube.StartLoadingDate));
			return hypercube.Status();
		}

		private Hypercube GetFromDetails()
		{
			var details = _storage.Get();
			if (details == null)
			{
				// With nothing stored, the player starts above the cap: 5 + 2 = 7 tries with the
				// default definition, and no reload.
				details = new HypercubeDetails(_hypercubeDefinition.MaxTries + FIRST_TRIES_BONUS, null);
			}

			return Hypercube.Create(details, _hypercubeDefinition, _clock.Now());
		}
	}
}

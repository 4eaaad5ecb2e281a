/*
 * Decorator that keeps the last details in memory and writes through to the wrapped storage on
 * every Put.
 */
using Assets.Scripts.Game.Hypercube.Details;

namespace Assets.Scripts.Game.Hypercube.Infrastructure
{
	public class CachedHypercubeStorage : HypercubeStorage
	{
		private readonly HypercubeStorage _hypercubeStorage;
		private HypercubeDetails _hypercubeDetails;

		public CachedHypercubeStorage(HypercubeStorage hypercubeStorage)
		{
			this._hypercubeStorage = hypercubeStorage;
		}

		public void Put(HypercubeDetails details)
		{
			this._hypercubeDetails = details;
			this._hypercubeStorage.Put(details);
		}

		public HypercubeDetails Get()
		{
			// A null read is not cached, so the wrapped storage is asked again on each Get until
			// something is stored.
			if (this._hypercubeDetails == null)
			{
				this._hypercubeDetails = this._hypercubeStorage.Get();
			}

			return this._hypercubeDetails;
		}
	}
}

/*
 * Saves the details as JSON text under one fixed key in the given string storage and reads them
 * back.
 */
using Assets.Scripts.Game.Hypercube.Details;
using Game.Utils.Storage;
using Newtonsoft.Json;

namespace Assets.Scripts.Game.Hypercube.Infrastructure
{
	public class PrefsHypercubeStorage : HypercubeStorage
	{
		private const string Key = "HypercubeStorageKey";
		private readonly IStorage _storage;

		public PrefsHypercubeStorage(IStorage storage)
		{
			this._storage = storage;
		}

		public void Put(HypercubeDetails details)
		{
			var ser = JsonConvert.SerializeObject(details);
			this._storage.SetString(Key, ser);
		}

		public HypercubeDetails Get()
		{
			var ser = this._storage.GetString(Key, string.Empty);
			// An absent or empty entry means no saved state, so the service then creates the
			// first-time defaults.
			if (string.IsNullOrEmpty(ser))
			{
				return null;
			}

			return JsonConvert.DeserializeObject<HypercubeDetails>(ser);
		}
	}
}

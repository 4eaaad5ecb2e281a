/*
 * Fixed set of social networks. Each one is added by id to a static register when it is
 * constructed, so GetById and Values can find it.
 */
using System.Collections.Generic;

namespace Game.Social
{
	public class SocialNetwork
	{
		public string Id { get; private set; }
		public string Alias { get; private set; }
		
		/// <summary>
		/// Must stay declared above the static instances: static initializers run in text order,
		/// and the constructors write to this map.
		/// </summary>
		private static Dictionary<string, SocialNetwork> register = new Dictionary<string, SocialNetwork>();
		
		private SocialNetwork(string id, string alias)
		{
			Id = id;
			Alias = alias;
			// A duplicate id throws here.
			register.Add(id, this);
		}
		
		public static SocialNetwork GetById(string id)
		{
			// For example "PLAY_GAMES" gives PlayGames, while a null or unknown id gives null.
			return id != null && register.ContainsKey(id) ? register[id] : null;
		}
		
		public static IEnumerable<SocialNetwork> Values
		{
			get { return register.Values; }
		}

		public override string ToString()
		{
			return Id;
		}

		public static readonly SocialNetwork PlayGames = new SocialNetwork("PLAY_GAMES", "PlayGames");
		public static readonly SocialNetwork GameCenter = new SocialNetwork("GAME_CENTER", "GameCenter");
	}
}

/*
 * Builds a Cost from JSON with optional "sc" and "hc" amounts, and reads those amounts back from a
 * cost.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace Game.Trades
{
	public class CostHelper
	{
		/// <summary>
		/// Return a Cost given a set of options
		/// </summary>
		public static Cost GetCost(JSONNode data)
		{
			if (data == null)
				return null;

			var costs = GetCosts(data).ToList();

			// One key gives that single cost and both keys give a MultipleCost, e.g.
			// {"sc":100,"hc":5} charges 100 soft and 5 hard. Neither key gives null.
			return costs.Count > 1 ? (Cost)new MultipleCost(costs) : costs.FirstOrDefault();
		}

		private static IEnumerable<Cost> GetCosts(JSONNode data)
		{
			if (data["sc"] != null)
				yield return new ScCost(data["sc"].AsInt);

			if (data["hc"] != null)
				yield return new HcCost(data["hc"].AsInt);
		}

		public static int GetScAmount(Cost cost)
		{
			// 0 when the cost is null or contains no ScCost.
			return (cost?.Get<ScCost>())?.Amount ?? 0;
		}

		public static int GetHcAmount(Cost cost)
		{
			return (cost?.Get<HcCost>())?.Amount ?? 0;
		}
	}
}

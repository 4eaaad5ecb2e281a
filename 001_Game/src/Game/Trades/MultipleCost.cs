/*
 * Combines costs: it is affordable only if every part is, and charging applies each part in list
 * order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Trades
{
	public class MultipleCost : Cost
	{
		public MultipleCost(List<Cost> costs)
		{
			Costs = costs;
		}

		public List<Cost> Costs { get; private set; }

		public override bool CanAfford()
		{
			return Costs.TrueForAll(cost => cost.CanAfford());
		}

		protected override void ApplyOnce()
		{
			// Each part's own Apply also keeps that part from being charged twice.
			Costs.ForEach(cost => cost.Apply());
		}

		public override T Get<T>()
		{
			// Returns the first part of type T, or null when none matches.
			return Costs.Select(cost => cost.Get<T>()).FirstOrDefault(cost => cost != null);
		}
	}
}

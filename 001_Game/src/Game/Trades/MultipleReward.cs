/*
 * Combines rewards: Apply grants each part in list order, and Get returns the first part of the
 * requested type, or null when none matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game.Trades
{
	public class MultipleReward : Reward
	{
		public MultipleReward(List<Reward> rewards)
		{
			Rewards = rewards;
		}

		public List<Reward> Rewards { get; private set; }

		public override void Apply()
		{
			Rewards.ForEach(reward => reward.Apply());
		}

		protected internal override T Get<T>()
		{
			return Rewards.Select(reward => reward.Get<T>()).FirstOrDefault(reward => reward != null);
		}
	}
}

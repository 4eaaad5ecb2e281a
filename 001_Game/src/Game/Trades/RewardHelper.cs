/*
 * Builds a Reward from JSON "sc" and "hc" amounts in the same way CostHelper builds costs, and
 * reads those amounts back.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

namespace Game.Trades
{
	public class RewardHelper
	{
		/// <summary>
		/// Return a Reward given a set of options
		/// </summary>
		public static Reward GetReward(JSONNode data)
		{
			if (data == null)
				return null;

			var rewards = GetRewards(data).ToList();

			// No key gives null, one key gives that reward, and both give a MultipleReward
			// granting both.
			return rewards.Count > 1 ? (Reward)new MultipleReward(rewards) : rewards.FirstOrDefault();
		}

		private static IEnumerable<Reward> GetRewards(JSONNode data)
		{
			if (data["sc"] != null)
				yield return new ScReward(data["sc"].AsInt);

			if (data["hc"] != null)
				yield return new HcReward(data["hc"].AsInt);
		}

		public static int GetScAmount(Reward reward)
		{
			// 0 when the reward is null or contains no ScReward.
			return (reward?.Get<ScReward>())?.Amount ?? 0;
		}

		public static int GetHcAmount(Reward reward)
		{
			return (reward?.Get<HcReward>())?.Amount ?? 0;
		}

		public static int GetAmount(Reward reward)
		{
			// Soft amount if positive, else hard amount if positive, else 0; e.g. sc 0 and hc 5
			// give 5, and sc 100 and hc 5 give 100.
			return FirstPositive(GetScAmount(reward),
			                     GetHcAmount(reward));
		}

		private static int FirstPositive(params int[] values)
		{
			return values.FirstOrDefault(n => n > 0);
		}
	}
}

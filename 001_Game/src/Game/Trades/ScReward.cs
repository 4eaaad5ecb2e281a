/*
 * Soft-currency reward that adds Amount to the wallet on every Apply call.
 */
using Game.Facades;

namespace Game.Trades
{
	public class ScReward : Reward
	{
		public ScReward(int amount)
		{
			Amount = amount;
		}

		public int Amount { get; private set; }

		public override void Apply()
		{
			WalletFacade.Instance.UpdateSoftCurrency(Amount);
		}
	}
}

/*
 * Soft-currency price: affordable when the wallet holds at least Amount, and charged by updating
 * the wallet by -Amount.
 */
using Game.Facades;

namespace Game.Trades
{
	public class ScCost : Cost
	{
		public ScCost(int amount)
		{
			Amount = amount;
		}

		public int Amount { get; private set; }

		public override bool CanAfford()
		{
			return WalletFacade.Instance.GetSoftCurrency() >= Amount;
		}

		protected override void ApplyOnce()
		{
			WalletFacade.Instance.UpdateSoftCurrency(-Amount);
		}
	}
}

/*
 * Hard-currency price: affordable when the wallet holds at least Amount, and charged by updating
 * the wallet by -Amount.
 */
using UnityEngine;
using Game.Facades;

namespace Game.Trades
{
	public class HcCost : Cost
	{
		public HcCost(int amount)
		{
			Amount = amount;
		}

		public int Amount { get; private set; }

		public override bool CanAfford()
		{
			return WalletFacade.Instance.GetHardCurrency() >= Amount;
		}

		protected override void ApplyOnce()
		{
			WalletFacade.Instance.UpdateHardCurrency(-Amount);
		}
	}
}

/*
 * Hard-currency reward that adds Amount to the wallet on every Apply call; unlike Cost, it has no
 * single-use guard.
 */
using UnityEngine;
using Game.Facades;
namespace Game.Trades
{
    public class HcReward : Reward
    {
        public HcReward(int amount)
        {
            Amount = amount;
        }

        public int Amount { get; private set; }

        public override void Apply()
        {
            WalletFacade.Instance.UpdateHardCurrency(Amount);
        }
    }
}

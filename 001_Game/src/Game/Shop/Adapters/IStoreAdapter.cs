/*
 * Reads the receipt payload one app store puts in a purchase, and says which market that store is.
 */
using Game.Shop.Markets;
using Game.Shop.Transactions;

namespace Game.Shop.Adapters
{
    public interface IStoreAdapter
    {
        Market Market { get; }

        Receipt Parse(string payload);
    }
}

/*
 * Receipts of a store the game has no adapter for: the payload is kept as it came, unsigned.
 */
using Game.Shop.Markets;
using Game.Shop.Transactions;

namespace Game.Shop.Adapters
{
    public class DefaultStoreAdapter : IStoreAdapter
    {
        public virtual Market Market
        {
            get { return Market.Unknown; }
        }

        public virtual Receipt Parse(string payload)
        {
            return new Receipt(payload, payload);
        }
    }
}

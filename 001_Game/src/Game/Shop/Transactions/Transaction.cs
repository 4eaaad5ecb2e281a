/*
 * Records one purchase, with its market, transaction id, product id and receipt. It keeps a
 * per-transaction claimed flag in GameInstances.storage under "claimed." plus the transaction id,
 * e.g. "claimed.V-42-1000".
 */
using Game.Shop.Markets;
using Game.Utils;
using UnityEngine;

namespace Game.Shop.Transactions
{
    public class Transaction
    {
        public Transaction(Market market, string transactionId, string productId, Receipt receipt)
        {
            Market = market;
            TransactionId = transactionId;
            ProductId = productId;
            Receipt = receipt;
        }

        public Market Market { get; private set; }
        public string TransactionId { get; private set; }
        public string ProductId { get; private set; }
        public Receipt Receipt { get; private set; }
        private string ClaimedKey => "claimed." + TransactionId;
        
        public bool Claimed {
            get
            {
                // Reads as claimed only when the stored value is exactly 1.
                return GameInstances.storage.GetInt(ClaimedKey) == 1;
            }
            set
            {
                GameInstances.storage.SetInt(ClaimedKey, 1);
                // Saves right away so the flag does not wait for a later save.
                GameInstances.storage.Save();
            }
        }
    }
}

/*
 * Sells products for the player's hard currency without any external store. Initialization and
 * fetching complete immediately. Purchase either returns a finished transaction with a locally
 * built receipt or, when the balance is too low, shows a popup and fails the result with "cancel"
 * once the popup calls back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Facades;
using Game.Shop.Events;
using Game.Shop.Markets;
using Game.Shop.Products;
using Game.Shop.Transactions;
using Game.UI;
using Game.Utils;
using SimpleJSON;

namespace Game.Shop.Strategies
{
    public class ValdelinShopStrategy : IShopStrategy
    {
        public event EventHandler<PendingPurchaseEventArgs> pendingPurchase;
        
        private WalletFacade WalletFacade => WalletFacade.Instance;
        
        public bool Supports(Market market)
        {
            // Markets are compared by reference, so only the shared Market.ValdelinStore instance
            // matches.
            return ReferenceEquals(market, Market.ValdelinStore);
        }

        protected PlayerFacade PlayerFacade => PlayerFacade.Instance;

        public AsyncResult<List<ShopProduct>> InitProducts(List<ShopProduct> products)
        {
            return new AsyncResult<List<ShopProduct>>(SetupProducts(products).ToList());
        }
        
        private IEnumerable<ShopProduct> SetupProducts(List<ShopProduct> products)
        {
            foreach (var product in products)
            {
                if (Supports(product.Market))
                {
                    // The display price is the cost truncated to a whole number, e.g. 12.7 becomes
                    // "12".
                    product.LocalizedCost = new ProductCost(product.Cost.Currency, product.Cost.Value, Decimal.ToInt32(product.Cost.Value).ToString());
                    yield return product;
                }
            }
        }
        
        /// <summary>
        /// Completes immediately with the same product; nothing is looked up.
        /// </summary>
        public AsyncResult<ShopProduct> FetchProduct(ShopProduct product)
        {
            return new AsyncResult<ShopProduct>(product);
        }

        public AsyncResult<Transaction> Purchase(ShopProduct product)
        {
            // A null cost counts as unaffordable; otherwise the hard-currency balance must be at
            // least the cost value.
            if (CanAfford(product.Cost))
            {
                var transactionId = GenerateTransactionId();
                var productId = product.PurchaseId;
                // The payload is JSON text with the generated id and a server-time stamp, and the
                // same text is used as both payload and data.
                var payload = new JSONClass
                {
                    {"transactionId", new JSONData(transactionId)},
                    {"purchaseTime", new JSONData(TimeHelper.GetTimestamp(TimeHelper.ServerTime))}
                }.ToString();
                
                var receipt = new Receipt(payload, payload);
                return new AsyncResult<Transaction>(new Transaction(Market.ValdelinStore, transactionId, productId, receipt));
            }

            var result = new AsyncResult<Transaction>();
            var txt = "NO_GEMS";
            MessagePopup.Show(txt, txt, (popup, res) => {
                // The result stays pending until the popup callback runs, and it fails the same
                // way whatever the popup answer.
                result.SetError("cancel", "Cannot afford product");
            });
            return result;
        }

        private bool CanAfford(ProductCost cost)
        {
            if (cost == null)
            {
                return false;
            }
            var userBalanceCurrency = WalletFacade.GetHardCurrency();
            return userBalanceCurrency >= cost.Value;
        }
        
        private string GenerateTransactionId()
        {
            // The timestamp is written in hexadecimal, e.g. user "42" at timestamp 4096 gives
            // "V-42-1000".
            return "V-" + PlayerFacade.GetUserId() + "-" + TimeHelper.GetTimestamp(DateTime.UtcNow).ToString("X");
        }

        public void Confirm(Transaction transaction)
        {
            //nothing to do :)
        }
    }
}

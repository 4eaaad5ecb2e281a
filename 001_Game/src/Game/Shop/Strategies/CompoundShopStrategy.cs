/*
 * Sells through several strategies as one: each product, purchase or transaction goes to the first
 * strategy that supports its market, and their pending purchases come out of this one. Products
 * are initialised by every strategy for its own markets; the result holds what all of them could
 * sell (it fails only when every strategy failed).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Shop.Events;
using Game.Shop.Markets;
using Game.Shop.Products;
using Game.Shop.Transactions;
using Game.Utils;

namespace Game.Shop.Strategies
{
    public class CompoundShopStrategy : IShopStrategy
    {
        public event EventHandler<PendingPurchaseEventArgs> pendingPurchase;

        /// <summary>
        /// Order matters: for any market, the first strategy in this list that supports it handles
        /// it.
        /// </summary>
        private readonly List<IShopStrategy> strategies;

        public CompoundShopStrategy(List<IShopStrategy> strategies)
        {
            // A null list gives no strategies, and null entries are dropped. Each remaining
            // strategy's pending purchases are re-raised by this object with itself as sender.
            this.strategies = strategies != null ? strategies.Where(s => s != null).ToList() : new List<IShopStrategy>();
            foreach (var strategy in this.strategies)
            {
                strategy.pendingPurchase += OnPendingPurchase;
            }
        }

        public bool Supports(Market market)
        {
            return GetStrategy(market) != null;
        }

        public AsyncResult<List<ShopProduct>> InitProducts(List<ShopProduct> products)
        {
            var results = new List<AsyncResult<List<ShopProduct>>>();
            // Null products are dropped before they are shared out.
            var remaining = (products ?? new List<ShopProduct>()).Where(p => p != null).ToList();
            foreach (var strategy in strategies)
            {
                // Each product goes only to the first strategy supporting its market, because it
                // is then removed from the remaining list. For example, with A supporting the gem
                // store and B supporting the gem store and Google Play, a gem product goes to A
                // and a Google Play product goes to B. Products no strategy supports are never
                // initialised and are missing from the result.
                var own = remaining.Where(p => strategy.Supports(p.Market)).ToList();
                // Strategies with nothing to price are not called. If no strategy gets a product,
                // the combined result succeeds at once with an empty list.
                if (own.Count > 0)
                {
                    remaining.RemoveAll(own.Contains);
                    results.Add(strategy.InitProducts(own));
                }
            }

            return new CombinedProductsResult(results);
        }

        public AsyncResult<ShopProduct> FetchProduct(ShopProduct product)
        {
            // A null product, or one no strategy supports, yields an already failed result with
            // the code "not.supported" instead of a thrown exception.
            var strategy = product != null ? GetStrategy(product.Market) : null;
            return strategy != null
                ? strategy.FetchProduct(product)
                : new AsyncResult<ShopProduct>("not.supported", "No shop strategy for " + product);
        }

        public AsyncResult<Transaction> Purchase(ShopProduct product)
        {
            var strategy = product != null ? GetStrategy(product.Market) : null;
            return strategy != null
                ? strategy.Purchase(product)
                : new AsyncResult<Transaction>("not.supported", "No shop strategy for " + product);
        }

        /// <summary>
        /// A transaction that no strategy supports is left unconfirmed without any error.
        /// </summary>
        public void Confirm(Transaction transaction)
        {
            var strategy = transaction != null ? GetStrategy(transaction.Market) : null;
            if (strategy != null)
            {
                strategy.Confirm(transaction);
            }
        }

        private IShopStrategy GetStrategy(Market market)
        {
            // A null market matches no strategy, so Supports(null) is false.
            return market == null ? null : strategies.FirstOrDefault(s => s.Supports(market));
        }

        private void OnPendingPurchase(object sender, PendingPurchaseEventArgs args)
        {
            // Copies the delegate first, so an unsubscribe between the null check and the call
            // cannot cause a null call.
            var handler = pendingPurchase;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>Done when every part is done; holds the products of the parts that succeeded.</summary>
        private class CombinedProductsResult : AsyncResult<List<ShopProduct>>
        {
            private readonly List<AsyncResult<List<ShopProduct>>> parts;

            public CombinedProductsResult(List<AsyncResult<List<ShopProduct>>> parts)
            {
                this.parts = parts;
                // Progress is the mean of the parts' progress. For example, parts at 0.5 and 1
                // give 0.75; with no parts it is 1.
                SetGetProgress(() => parts.Count == 0 ? 1f : parts.Average(p => p.Progress));
            }

            public override bool Success
            {
                // The outcome is only computed inside IsDone, so Success must read it first.
                get { return IsDone && base.Success; }
            }

            public override bool IsDone
            {
                get
                {
                    // Settles once, on the first read after every part is done; after that, done
                    // stops any recomputation. Products from failed parts are left out as long as
                    // one part succeeded.
                    if (!done && parts.All(p => p.IsDone))
                    {
                        var succeeded = parts.Where(p => p.Success).ToList();
                        if (succeeded.Count > 0 || parts.Count == 0)
                        {
                            // A successful part with null Data adds no products.
                            FillData(succeeded.SelectMany(p => p.Data ?? new List<ShopProduct>()).ToList());
                        }
                        else
                        {
                            // Only when every part failed does the whole fail, taking the first
                            // part's error.
                            SetError(parts[0].ErrorCode, parts[0].ErrorMessage);
                        }
                    }

                    return done;
                }
            }
        }
    }
}

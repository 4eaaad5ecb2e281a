/*
 * One way of selling products (the gem store, the phone's app store): it prices the products it
 * supports, buys one, and confirms a transaction once the game has claimed it.
 */
using System;
using System.Collections.Generic;
using Game.Shop.Events;
using Game.Shop.Markets;
using Game.Shop.Products;
using Game.Shop.Transactions;
using Game.Utils;

namespace Game.Shop.Strategies
{
    public interface IShopStrategy
    {
        event EventHandler<PendingPurchaseEventArgs> pendingPurchase;

        bool Supports(Market market);

        /// <summary>Gives back the products that can be sold, with LocalizedCost filled.</summary>
        AsyncResult<List<ShopProduct>> InitProducts(List<ShopProduct> products);

        AsyncResult<ShopProduct> FetchProduct(ShopProduct product);

        AsyncResult<Transaction> Purchase(ShopProduct product);

        void Confirm(Transaction transaction);
    }
}

/*
 * Loading step (after the game has started): gets the shop's product list from the server and
 * readies it in the shop's stores (the in-game gem store and the app store), keeping the products
 * and the store strategy for the shop.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Shop.Products;
using Game.Shop.Strategies;
using Game.Utils;
using UnityEngine;

namespace Game.Loading.Tasks
{
    public class GetProductsLoadingTask : LoadingTask
    {
        public GetProductsLoadingTask(float weight) : base(weight)
        {
        }

        /// <summary>
        /// The store strategy readied by the last run, or null before it.
        /// </summary>
        public static IShopStrategy ShopStrategy { get; private set; }

        /// <summary>
        /// The products the stores could offer, as readied by the last run (null before it).
        /// </summary>
        public static List<ShopProduct> Products { get; private set; }

        protected override IEnumerator Execute()
        {
            List<ShopProduct> products = null;
            yield return CallUntilSuccess<List<ShopProduct>>(
                (onSuccess, onError) => GameInstances.commandsManager.GetProducts(onSuccess, onError),
                received => products = received);

            Progress = 0.5f;
            var strategy = new ShopStrategyFactory().CreateStrategy();
            var init = strategy.InitProducts(products);
            yield return init;

            ShopStrategy = strategy;
            Products = init.Success ? init.Data : new List<ShopProduct>();
            if (!init.Success)
            {
                Debug.LogWarningFormat("Shop products not ready: {0} - {1}", init.ErrorCode, init.ErrorMessage);
            }
        }
    }
}

/*
 * Sells real-money products through Unity IAP. InitProducts registers every id of the given
 * products as consumable and starts Unity initialization, and Unity then calls OnInitialized or
 * OnInitializeFailed, which completes the stored initProducts result. Purchase stores the product
 * id and a pending result and starts the store purchase, and ProcessPurchase or OnPurchaseFailed
 * completes it. Receipts from other purchases are raised through pendingPurchase. Each receipt is
 * parsed by the adapter for the store it names, and store purchases stay pending until Confirm is
 * called.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Game.Shop.Adapters;
using Game.Shop.Events;
using Game.Shop.Markets;
using Game.Shop.Products;
using Game.Shop.Transactions;
using Game.Utils;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace Game.Shop.Strategies
{
    public class NativeShopStrategy : IShopStrategy, IStoreListener
    {
        /// <summary>
        /// Raised from ProcessPurchase for receipts whose product id differs from the purchase this
        /// instance started.
        /// </summary>
        public event EventHandler<PendingPurchaseEventArgs> pendingPurchase;
        
        private readonly IStoreAdapter defaultAdapter;
        /// <summary>
        /// Keyed by the store name read from each receipt's "Store" field; any other name falls
        /// back to defaultAdapter.
        /// </summary>
        private readonly Dictionary<string, IStoreAdapter> adapters;
        
        /// <summary>
        /// Null until OnInitialized runs; FetchProduct refuses to run while it is null.
        /// </summary>
        private IStoreController controller;
        private List<ShopProduct> products;
        private AsyncResult<List<ShopProduct>> initProducts;

        /// <summary>
        /// Store id of the in-flight purchase; ProcessPurchase compares against it to tell this
        /// instance's own purchase from pending ones.
        /// </summary>
        private string productId;
        private AsyncResult<Transaction> purchase;

        public NativeShopStrategy()
        {
            defaultAdapter = new DefaultStoreAdapter();
            
            adapters = new Dictionary<string, IStoreAdapter>
            {
                {"AppleAppStore", new AppleStoreAdapter()},
                {"GooglePlay", new GooglePlayAdapter()},
                {"AmazonApps", new AmazonAppsAdapter()}
            };
        }

        public bool Supports(Market market)
        {
            // Only the three named adapters count, so the default adapter's market is not reported
            // as supported.
            return adapters.Values.Select(adapter => adapter.Market).Contains(market);
        }

        public AsyncResult<List<ShopProduct>> InitProducts(List<ShopProduct> products)
        {
            // While an initialization is running, a second call gets its own failed result with
            // code "concurrency" and the running one is left alone; once it is done, a new call
            // starts over.
            if (initProducts != null && !initProducts.IsDone)
            {
                return new AsyncResult<List<ShopProduct>>("concurrency", "Previous products initialization in progress");
            }
            
            this.products = products;
            initProducts = new AsyncResult<List<ShopProduct>>();
            
            var module = StandardPurchasingModule.Instance();
            if (Application.isEditor)
            {
                // In the editor the local fakeStore property can force the fake store; a missing
                // property reads as false.
                module.useFakeStoreAlways = Settings.LocalProperties.GetBool("fakeStore") ?? false;
            }
           
            var builder = ConfigurationBuilder.Instance(module);
            // A product may contribute several ids, and each one is registered as a consumable.
            var productIds = products.SelectMany(product => product.GetAllIds());
            foreach (var productId in productIds)
            {
                builder.AddProduct(productId, ProductType.Consumable);
            }
            
            // Initialization is asynchronous: the returned result stays pending until Unity calls
            // one of the two callbacks below.
            UnityPurchasing.Initialize(this, builder);
            return initProducts;
        }
        
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            // Products the store does not know are dropped; ToList runs the lazy SetupProducts so
            // each LocalizedCost is set before the result is filled.
            initProducts.FillData(SetupProducts(this.products).ToList());
        }

        private IEnumerable<ShopProduct> SetupProducts(List<ShopProduct> products)
        {
            foreach (var product in products)
            {
                if (InitProduct(product))
                {
                    yield return product;
                }
            }
        }

        /// <summary>
        /// Looks the product up by PurchaseId in the store catalogue and, if found, copies the
        /// store's currency code, numeric price and formatted price into LocalizedCost; returns
        /// false when the store has no such product.
        /// </summary>
        private bool InitProduct(ShopProduct product)
        {
            var storeProduct = controller.products.WithID(product.PurchaseId);
            if (storeProduct != null)
            {
                var metadata = storeProduct.metadata;
                product.LocalizedCost = new ProductCost(metadata.isoCurrencyCode, metadata.localizedPrice,
                    metadata.localizedPriceString);
                return true;
            }

            return false;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            initProducts.SetError(error.ToString(), "Products initialization failed");
        }
        
        /// <summary>
        /// Adds one product to the store catalogue after initialization; OnFetched then reruns
        /// InitProduct, which can now find it in controller.products.
        /// </summary>
        public AsyncResult<ShopProduct> FetchProduct(ShopProduct product)
        {
            if (controller == null)
            {
                return new AsyncResult<ShopProduct>("not.initilized", "IAP not initialized");
            }
            
            var result = new AsyncResult<ShopProduct>();
            HashSet<ProductDefinition> products = new HashSet<ProductDefinition>
            {
                new ProductDefinition(product.PurchaseId, ProductType.Consumable)
            };
            
            controller.FetchAdditionalProducts(products, 
                () => OnFetched(product, result), 
                error => OnFetchFailed(error, result));

            return result;
        }

        public void OnFetched(ShopProduct product, AsyncResult<ShopProduct> result)
        {
            if (InitProduct(product))
            {
                result.FillData(product);
            }
            else
            {
                result.SetError("not.found", "Product not found");
            }
        }

        public void OnFetchFailed(InitializationFailureReason error, AsyncResult<ShopProduct> result)
        {
            result.SetError(error.ToString(), "Product fetch failed");
        }

        public AsyncResult<Transaction> Purchase(ShopProduct product)
        {
            if (purchase != null && !purchase.IsDone)
            {
                return new AsyncResult<Transaction>("concurrency", "Previous purchase in progress");
            }

            var storeProduct = controller.products.WithID(product.PurchaseId);
            if (storeProduct == null)
            {
                return new AsyncResult<Transaction>("not.found", "Product not found");
            }

            if (!storeProduct.availableToPurchase)
            {
                return new AsyncResult<Transaction>("not.available", "Product not available for purchase");
            }

            // productId and purchase are set before InitiatePurchase so the store callback can
            // match the product and complete this result.
            productId = storeProduct.definition.id;
            purchase = new AsyncResult<Transaction>();
            controller.InitiatePurchase(productId);
            
            return purchase;
        }

        /// <summary>
        /// A purchase of the started product completes the result with a transaction, or with
        /// "no.receipt" when no receipt is attached; a match that arrives when no purchase is
        /// running is ignored. Other products that carry a receipt are raised as pending purchases.
        /// Pending is returned in every case, so the store keeps each purchase unconfirmed until
        /// Confirm calls ConfirmPendingPurchase.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            var storeProduct = args.purchasedProduct;
            if (string.Equals(storeProduct.definition.id, productId))
            {
                if (purchase != null && !purchase.IsDone)
                {
                    if (storeProduct.hasReceipt)
                    {
                        purchase.FillData(GetTransaction(storeProduct));
                    }
                    else
                    {
                        purchase.SetError("no.receipt", "Product has not receipt");
                    }
                }
            }
            else if (storeProduct.hasReceipt)
            {
                pendingPurchase?.Invoke(this, new PendingPurchaseEventArgs(GetTransaction(storeProduct)));
            }
            
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason error)
        {
            purchase.SetError(GetErrorCode(error), "Purchase failed");
        }

        private string GetErrorCode(PurchaseFailureReason error)
        {
            // For example UserCancelled becomes "cancel", the same code ValdelinShopStrategy uses,
            // while DuplicateTransaction keeps its enum name.
            return error == PurchaseFailureReason.UserCancelled ? "cancel" : error.ToString();
        }

        /// <summary>
        /// Does nothing when the transaction's product id is not in the store catalogue.
        /// </summary>
        public void Confirm(Transaction transaction)
        {
            var product = controller.products.WithID(transaction.ProductId);
            if (product != null)
            {
                controller.ConfirmPendingPurchase(product);
            }
        }

        /// <summary>
        /// The receipt is Unity's unified JSON: its "Store" field picks the adapter and its
        /// "Payload" string is parsed by that adapter, while the transaction id and product id come
        /// from the store product.
        /// </summary>
        private Transaction GetTransaction(Product product)
        {
            var receiptData = JSONNode.Parse(product.receipt);
            var transactionId = product.transactionID;
            var productId = product.definition.id;
            var storeName = receiptData["Store"].Value;
            var store = GetAdapter(storeName);
            var market = store.Market;
            var receipt = store.Parse(receiptData["Payload"].Value);
            
            return new Transaction(market, transactionId, productId, receipt);
        }

        private IStoreAdapter GetAdapter(string storeName)
        {
            // For example "GooglePlay" gives the GooglePlayAdapter, while any unlisted store name
            // gives the default adapter.
            return adapters.TryGetValue(storeName, out IStoreAdapter adapter)
                ? adapter
                : defaultAdapter;
        }
    }
}

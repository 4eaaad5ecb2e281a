// Stand-in for Unity IAP's store (stubs/UnityEngine/Purchasing): UnityPurchasing.Initialize hands the
// configured products, with stand-in prices, to the listener on the next frame; a purchase is never
// paid: the store answers it on the next frame with OnPurchaseFailed (PaymentDeclined).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);

        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);

        void InitiatePurchase(string productId);

        void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback,
            Action<InitializationFailureReason> failCallback);

        void ConfirmPendingPurchase(Product product);
    }

    /// <summary>Platform-specific store extensions; the stand-in store has none.</summary>
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : class;
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance() => instance ??= new StandardPurchasingModule();

        public bool useFakeStoreAlways { get; set; }
    }

    public class ConfigurationBuilder
    {
        readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        ConfigurationBuilder(IPurchasingModule module) { this.module = module; }

        /// <summary>
        /// Modules after the first are ignored here; Unity configures the store from all the
        /// modules it is given.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder(first);

        internal IPurchasingModule module { get; }

        public HashSet<ProductDefinition> products => new HashSet<ProductDefinition>(definitions);

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            var definition = new ProductDefinition(id, type);
            if (!definitions.Contains(definition)) definitions.Add(definition);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null) throw new ArgumentNullException(nameof(listener));
            var fake = builder.module is StandardPurchasingModule m && m.useFakeStoreAlways;
            var definitions = builder.products.ToList();
            Debug.Log("UnityIAP: initializing " + (fake ? "fake store" : "store") + " with " + definitions.Count + " products: "
                + string.Join(", ", definitions.Select(d => d.id)));
            IAPUtil.NextFrame(() =>
            {
                if (definitions.Count == 0)
                {
                    Debug.LogWarning("UnityIAP: no products available");
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                var controller = new StandInStoreController(listener);
                controller.AddDefinitions(definitions);
                listener.OnInitialized(controller, controller);
            });
        }
    }

    /// <summary>The stand-in store: it knows every configured product and takes no payment.</summary>
    sealed class StandInStoreController : IStoreController, IExtensionProvider
    {
        const decimal StandInPrice = 0.99m;
        const string StandInCurrency = "USD";

        readonly IStoreListener listener;
        string purchaseInFlight;

        internal StandInStoreController(IStoreListener listener) { this.listener = listener; }

        public ProductCollection products { get; } = new ProductCollection();

        internal void AddDefinitions(IEnumerable<ProductDefinition> definitions)
        {
            foreach (var definition in definitions)
                products.Add(new Product(definition, new ProductMetadata("$0.99", definition.id, string.Empty, StandInCurrency, StandInPrice)));
        }

        public void InitiatePurchase(Product product) => InitiatePurchase(product?.definition.id);

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            Debug.Log("UnityIAP: purchase of " + productId + " started");
            PurchaseFailureReason reason;
            if (product == null || !product.availableToPurchase) reason = PurchaseFailureReason.ProductUnavailable;
            else if (purchaseInFlight != null) reason = PurchaseFailureReason.ExistingPurchasePending;
            else
            {
                purchaseInFlight = productId;
                reason = PurchaseFailureReason.PaymentDeclined;
            }
            IAPUtil.NextFrame(() =>
            {
                if (reason == PurchaseFailureReason.PaymentDeclined) purchaseInFlight = null;
                Debug.Log("UnityIAP: purchase of " + productId + " failed: " + reason);
                listener.OnPurchaseFailed(product, reason);
            });
        }

        public void FetchAdditionalProducts(HashSet<ProductDefinition> definitions, Action successCallback,
            Action<InitializationFailureReason> failCallback)
        {
            var list = definitions == null ? new List<ProductDefinition>() : definitions.ToList();
            Debug.Log("UnityIAP: fetching products " + string.Join(", ", list.Select(d => d.id)));
            IAPUtil.NextFrame(() =>
            {
                if (list.Count == 0)
                {
                    failCallback?.Invoke(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                AddDefinitions(list);
                successCallback?.Invoke();
            });
        }

        /// <summary>
        /// Only logs; in Unity this tells the store the purchase is finished, so it is no longer
        /// pending.
        /// </summary>
        public void ConfirmPendingPurchase(Product product)
        {
            Debug.Log("UnityIAP: confirm pending purchase " + (product == null ? "(none)" : product.definition.id + " " + product.transactionID));
        }

        /// <summary>
        /// Every extension type gives null here, unlike Unity, which returns the active store's
        /// extension when that store has one.
        /// </summary>
        public T GetExtension<T>() where T : class => null;
    }

    /// <summary>The store's hidden helper object: runs the store's answers on the next frame.</summary>
    sealed class IAPUtil : MonoBehaviour
    {
        static IAPUtil instance;
        readonly Queue<Action> pending = new Queue<Action>();

        internal static void NextFrame(Action action)
        {
            if (instance == null)
            {
                var go = new GameObject("IAPUtil") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                instance = go.AddComponent<IAPUtil>();
            }
            instance.pending.Enqueue(action);
        }

        void Update()
        {
            for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    /// <summary>A module that chooses and configures the store (StandardPurchasingModule).</summary>
    public interface IPurchasingModule { }
}

// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with no payment behind it. Initialization hands back the
// products that were configured; every purchase comes back failed as cancelled by the user (unpaid).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { UserCancelled }
    public enum FakeStoreUIMode { Default }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        // The stand-in store knows no prices.
        public string localizedPriceString = string.Empty;
        public string isoCurrencyCode = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; private set; }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();
        internal void Add(Product p) { byId[p.definition.id] = p; }
        public Product WithID(string id)
        {
            Product p;
            return id != null && byId.TryGetValue(id, out p) ? p : null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
    }

    /// <summary>Store-specific product ids: new IDs { { id, GooglePlay.Name }, ... }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> storeToId = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) storeToId[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return storeToId.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode;
        static StandardPurchasingModule instance;
        public static StandardPurchasingModule Instance() { return instance ?? (instance = new StandardPurchasingModule()); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        /// <summary>
        /// The type and storeIDs arguments are ignored in this stub. Only the plain id is kept, so
        /// the IDs mapping never affects which product a store id finds. Unity IAP uses both.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition { id = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new Controller(listener);
            foreach (var d in builder.products)
                controller.products.Add(new Product { definition = d, availableToPurchase = true });
            // This stub calls OnInitialized synchronously, inside Initialize, with the controller
            // serving as its own extension provider. Unity IAP reports initialization later and
            // asynchronously.
            listener.OnInitialized(controller, controller);
        }

        class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();
            public Controller(IStoreListener listener) { this.listener = listener; }

            public void InitiatePurchase(Product product)
            {
                // This stub reports the failure synchronously, before InitiatePurchase returns.
                // Unity IAP answers a purchase asynchronously.
                listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

            // Nothing was ever paid, so there is nothing to restore.
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}

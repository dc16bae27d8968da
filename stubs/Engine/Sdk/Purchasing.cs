// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store whose prices come from catalog.json beside
// this assembly. A purchase answers unpaid unless a test has called UnityPurchasing.PayNextPurchaseForTest().
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { UserCancelled }
    public enum InitializationFailureReason { }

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

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>Store-specific ids of a product, filled by a collection initializer.</summary>
    public class IDs : Dictionary<string, string> { }

    public class ConfigurationBuilder
    {
        internal readonly List<string> productIds = new List<string>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            productIds.Add(id);
            return this;
        }
        /// <summary>
        /// This stub ignores the store-specific IDs, so storeSpecificId always equals the product
        /// id. Unity IAP uses them to map the product to its id in each store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) => AddProduct(id, type);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId => id;
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; } = new ProductDefinition();
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();
        public Product WithID(string id) => byId.TryGetValue(id, out Product p) ? p : null;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class UnityPurchasing
    {
        internal static bool payNext;

        /// <summary>Test hook: the next InitiatePurchase pays (ProcessPurchase) instead of failing.</summary>
        public static void PayNextPurchaseForTest() => payNext = true;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(UnityPurchasing).Assembly.Location), "catalog.json");
            var prices = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
            var store = new LocalStore(listener);
            foreach (string id in builder.productIds)
            {
                var product = new Product();
                product.definition.id = id;
                product.availableToPurchase = prices.TryGetValue(id, out string price);
                product.metadata.localizedPriceString = price;
                store.products.byId[id] = product;
            }
            // This stub calls OnInitialized before Initialize returns and never calls
            // OnInitializeFailed. Unity IAP reports one of the two later and asynchronously. A
            // missing catalog.json throws here instead.
            listener.OnInitialized(store, store);
        }
    }

    internal class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;
        public ProductCollection products { get; } = new ProductCollection();

        public LocalStore(IStoreListener listener) { this.listener = listener; }

        public void InitiatePurchase(Product product)
        {
            if (!UnityPurchasing.payNext)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                return;
            }
            UnityPurchasing.payNext = false;
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        public T GetExtension<T>() => (T)(object)this;

        // Nothing was ever paid for outside this run, so there is nothing to replay.
        public void RestoreTransactions(Action<bool> callback) => callback(true);
    }
}

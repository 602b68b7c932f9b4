// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid. Initialize hands the listener a controller
// holding the configured products, none with a receipt; a purchase ends in OnPurchaseFailed, unless a test marked that
// product paid with StandInStore.MarkPaid, when it goes through ProcessPurchase; a restore finds nothing.
// No file of src/ names these types yet (only `using UnityEngine.Purchasing;`): they are the calls a Unity IAP wrapper
// makes (the game's Global.pUnityIAP), kept to that.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool hasReceipt => receipt != null;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        readonly List<Product> products;
        internal ProductCollection(List<Product> products) { this.products = products; }
        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule module, params IPurchasingModule[] more) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!definitions.Any(d => d.id == id)) definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public static class UnityPurchasing
    {
        /// <summary>Hands the listener, at once, a controller holding the configured products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.definitions.Select(d => new Product(d)).ToList());
            StandInStore.Current = store;
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The stand-in's store: unpaid unless a test says otherwise. Its static members are the test hooks.</summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static readonly HashSet<string> paid = new HashSet<string>();
        static int transactions;
        /// <summary>The store the last Initialize made.</summary>
        public static StandInStore Current;
        /// <summary>Every purchase asked for, with how it ended ("failed: reason", "paid"), in order.</summary>
        public static readonly List<(string productId, string result)> Purchases = new List<(string, string)>();
        /// <summary>How many restores were asked for.</summary>
        public static int Restores;

        /// <summary>Test hook: the next purchase of this product is paid and goes through ProcessPurchase.</summary>
        public static void MarkPaid(string productId) => paid.Add(productId);
        /// <summary>Test hook: back to a store where nothing is paid, with nothing recorded.</summary>
        public static void Reset() { paid.Clear(); Purchases.Clear(); Restores = 0; Current = null; }

        readonly IStoreListener listener;
        readonly ProductCollection collection;

        internal StandInStore(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            collection = new ProductCollection(products);
        }

        public ProductCollection products => collection;

        public void InitiatePurchase(string productId) => InitiatePurchase(collection.WithID(productId) ?? new Product(new ProductDefinition(productId, ProductType.Consumable)));

        public void InitiatePurchase(Product product)
        {
            string id = product.definition.id;
            if (collection.WithID(id) == null)
            {
                Purchases.Add((id, "failed: " + PurchaseFailureReason.ProductUnavailable));
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!paid.Remove(id))
            {
                Purchases.Add((id, "failed: " + PurchaseFailureReason.PaymentDeclined));
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = "stand-in-" + (++transactions);
            product.receipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + id + "\"}";
            Purchases.Add((id, "paid"));
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public void ConfirmPendingPurchase(Product product) { }

        public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;

        /// <summary>Finds nothing to restore: no ProcessPurchase, and the restore reports it ran.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            Restores++;
            callback?.Invoke(true);
        }
    }
}

// Stand-in for Unity IAP (UnityEngine.Purchasing), only what src/MyIAPManager.cs uses. There is no
// store here: UnityPurchasing.Initialize answers OnInitializeFailed(PurchasingUnavailable), so the
// game shows its standard prices and every purchase ends unpaid. The one seam: a test may set
// UnityPurchasing.TestStore (a store it writes itself); Initialize then answers OnInitialized with it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum InitializationFailureReason { PurchasingUnavailable }

    // The type of the reason src's OnPurchaseFailed takes; nothing here calls it.
    public enum PurchaseFailureReason { }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    // Store name -> the product's id in that store (filled by a collection initializer).
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            ids[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    // The products are not kept: there is no store to send them to.
    public class ConfigurationBuilder
    {
        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs ids)
        {
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; }
        public string storeSpecificId { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        readonly List<Product> products;

        public ProductCollection(IEnumerable<Product> products)
        {
            this.products = new List<Product>(products);
        }

        // The product with that id, or null.
        public Product WithID(string id)
        {
            return products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        // Null: no store, Initialize fails. Set by a test: Initialize answers OnInitialized with it.
        public static IStoreController TestStore { get; set; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (TestStore == null)
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
            else
                listener.OnInitialized(TestStore, new Extensions());
        }

        // The extensions that go with TestStore: none (src asks for Apple's on Apple platforms only).
        class Extensions : IExtensionProvider
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                return default;
            }
        }
    }
}

// Stand-in for the Unity engine's in-app purchasing (UnityEngine.Purchasing), a billing stand-in:
// it initialises with every product the builder adds, available and not owned (no receipt); it has
// no catalogue, so a product's title is its id, with no description and no price. Every purchase
// fails as unpaid, unless a test's own call to StoreStandIn.ApproveNextPurchase() lets the next one
// through to ProcessPurchase. Not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class WinRT { public const string Name = "WinRT"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class SamsungApps { public const string Name = "SamsungApps"; }
    public static class AmazonApps { public const string Name = "AmazonApps"; }
    public static class MacAppStore { public const string Name = "MacAppStore"; }

    /// <summary>Store-specific product ids: id, then the stores that use it.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) ids.Add(new KeyValuePair<string, string>(store, id));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return ids.GetEnumerator(); }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// Both modules are ignored and each call returns a new, empty builder; Unity uses the
        /// module to choose which store to talk to.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The store IDs are dropped here, so a product keeps only its own id; in Unity they give
        /// the id the product has in each named store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();

        public Product[] all { get { return list.ToArray(); } }

        public Product WithID(string id) { return list.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    /// <summary>The test side of the billing stand-in.</summary>
    public static class StoreStandIn
    {
        internal static int approvals;

        static StoreStandIn()
        {
            Host.OnReset += () => approvals = 0;
        }

        /// <summary>Lets the next purchase go through as paid. Only tests call this.</summary>
        public static void ApproveNextPurchase() { approvals++; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController controller = new StoreController(listener);
            foreach (ProductDefinition d in builder.products)
            {
                controller.products.list.Add(new Product
                {
                    definition = d,
                    metadata = new ProductMetadata { localizedTitle = d.id, localizedDescription = null, localizedPriceString = string.Empty },
                    availableToPurchase = true,
                    hasReceipt = false
                });
            }
            // The listener hears of success before Initialize returns, and OnInitializeFailed is
            // never called; in Unity initialisation finishes later and can fail.
            listener.OnInitialized(controller, new ExtensionProvider());
        }

        sealed class ExtensionProvider : IExtensionProvider { }

        sealed class StoreController : IStoreController
        {
            readonly IStoreListener listener;
            readonly ProductCollection collection = new ProductCollection();

            public StoreController(IStoreListener listener) { this.listener = listener; }

            public ProductCollection products { get { return collection; } }

            public void InitiatePurchase(Product product)
            {
                if (StoreStandIn.approvals > 0)
                {
                    StoreStandIn.approvals--;
                    if (product.definition.type != ProductType.Consumable) product.hasReceipt = true;
                    // What ProcessPurchase returns is ignored here; in Unity, Pending keeps the
                    // purchase open, and it is delivered again until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}

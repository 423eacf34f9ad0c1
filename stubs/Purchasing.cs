// Stand-in for Unity IAP (store/billing service): local, synchronous; purchases are declined unless a test lets them pay.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }

    // Test-facing controls for the stand-in store.
    public static class StoreStandIn
    {
        public static bool PurchasesPay;
        internal static readonly Dictionary<string, KeyValuePair<decimal, string>> Prices = new Dictionary<string, KeyValuePair<decimal, string>>();

        public static void SetPrice(string productId, decimal price, string isoCurrencyCode) { Prices[productId] = new KeyValuePair<decimal, string>(price, isoCurrencyCode ?? ""); }
        public static void Reset() { PurchasesPay = false; Prices.Clear(); }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    // Prices are looked up when read, so StoreStandIn.SetPrice also applies to products already initialized.
    public class ProductMetadata
    {
        private readonly string _productId;
        public ProductMetadata(string productId) { _productId = productId; }

        private bool TryPrice(out KeyValuePair<decimal, string> p) { return StoreStandIn.Prices.TryGetValue(_productId, out p); }
        public decimal localizedPrice { get { KeyValuePair<decimal, string> p; return TryPrice(out p) ? p.Key : 0m; } }
        public string isoCurrencyCode { get { KeyValuePair<decimal, string> p; return TryPrice(out p) ? p.Value : ""; } }
        public string localizedPriceString
        {
            // Built here as the price with two decimals followed by the currency code, while the
            // real store supplies a string that the platform formats for the user's locale.
            get { KeyValuePair<decimal, string> p; return TryPrice(out p) ? p.Key.ToString("0.00", CultureInfo.InvariantCulture) + " " + p.Value : ""; }
        }
    }

    public class Product
    {
        public Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(definition.id); }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// Always true in this stub, while the real value comes from the store.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> _byId = new Dictionary<string, Product>();
        public ProductCollection(IEnumerable<Product> products) { foreach (var p in products) _byId[p.definition.id] = p; }
        public Product WithID(string id) { Product p; return id != null && _byId.TryGetValue(id, out p) ? p : null; }
        internal bool Contains(Product product) { return product != null && WithID(product.definition.id) == product; }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return _instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.RemoveAll(d => d.id == id);
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private class Controller : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;
            public Controller(IStoreListener listener, ProductCollection products) { _listener = listener; this.products = products; }
            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (!products.Contains(product))
                {
                    Debug.Log("Store: purchase failed, unknown product " + (product == null ? "(null)" : product.definition.id));
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                }
                else if (StoreStandIn.PurchasesPay)
                {
                    Debug.Log("Store: purchase paid for " + product.definition.id);
                    // The returned PurchaseProcessingResult is ignored here, so Pending has no
                    // effect, while Unity IAP keeps a pending purchase and delivers it again until
                    // it is confirmed.
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Debug.Log("Store: purchase declined, not paid for " + product.definition.id);
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }

        /// <summary>
        /// Listener callbacks run before Initialize returns in this stub, while in Unity IAP they
        /// arrive later, once the store has answered.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null || builder == null) throw new ArgumentNullException(listener == null ? "listener" : "builder");
            if (builder.Products.Count == 0)
            {
                Debug.Log("Store: initialization failed, no products");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = new List<Product>();
            foreach (var d in builder.Products) products.Add(new Product(d));
            var controller = new Controller(listener, new ProductCollection(products));
            Debug.Log("Store: initialized with " + products.Count + " product(s)");
            listener.OnInitialized(controller, controller);
        }
    }
}

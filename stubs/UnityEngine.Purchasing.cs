// Stand-in for Unity's purchasing (billing): a store that holds the configured products. It answers
// unpaid, so a purchase fails as declined; only a test's own call to PayInTests makes it pay.
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, Unknown }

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
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId => id;
        public ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        /// <summary>
        /// Always true here; a real store reports for each product whether it can be bought.
        /// </summary>
        public bool availableToPurchase => true;
        public Product(string id) { definition = new ProductDefinition(id); }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        /// <summary>
        /// The product type is ignored here, and every product is stored the same way.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.all.Add(new Product(id)); return this; }
    }

    public static class UnityPurchasing
    {
        private static bool _pays;
        public static void PayInTests(bool pays) { _pays = pays; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new store(listener, builder.products);
            // OnInitialized is called at once, inside Initialize; Unity's purchasing reports
            // initialization later, asynchronously.
            listener.OnInitialized(store, store);
        }

        private class store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener _listener;
            private readonly List<Product> _owned = new List<Product>();
            public ProductCollection products { get; }
            public store(IStoreListener listener, ProductCollection products) { _listener = listener; this.products = products; }

            public void InitiatePurchase(Product product)
            {
                if (!_pays) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                _owned.Add(product);
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            public void RestoreTransactions(Action<bool> callback)
            {
                foreach (Product product in _owned) _listener.ProcessPurchase(new PurchaseEventArgs(product));
                callback(true);
            }
        }
    }
}

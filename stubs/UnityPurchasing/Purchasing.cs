// Stand-in for the Unity IAP billing plug-in (UnityEngine.Purchasing); not its code. No store is there: every purchase is refused unless a test swaps the Pays hook.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }

    public class ProductDefinition
    {
        public string id { get; }
        internal ProductDefinition(string id) { this.id = id; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// These are fixed values here; in Unity IAP the price string, amount and currency code
        /// come from the store.
        /// </summary>
        public string localizedPriceString => "no store";
        public decimal localizedPrice => 0m;
        public string isoCurrencyCode => "XXX";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase => true;
        internal Product(ProductDefinition definition) => this.definition = definition;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product product) => purchasedProduct = product;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { definitions.Add(new ProductDefinition(id)); return this; }
    }

    public static class UnityPurchasing
    {
        static readonly Func<Product, bool> Refuses = p => false;
        // The one answer the billing gives: paid or refused. Only a test may swap in one that pays.
        public static Func<Product, bool> Pays = Refuses;
        static readonly List<(int frame, Action answer)> _answers = new List<(int, Action)>();

        static UnityPurchasing()
        {
            Player.FrameUpdate += Step;
            Player.Resetting += () => { Pays = Refuses; _answers.Clear(); };
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener);
            foreach (var d in builder.definitions) controller.products.all.Add(new Product(d));
            // Initialization always succeeds one frame later here and OnInitializeFailed is never
            // called, whereas Unity IAP can report failed initialization.
            Later(() => listener.OnInitialized(controller, controller));
        }

        internal static void Later(Action answer) => _answers.Add((Player.FrameCount + 1, answer));

        static void Step()
        {
            foreach (var a in _answers.FindAll(a => a.frame <= Player.FrameCount))
            {
                _answers.Remove(a);
                a.answer();
            }
        }

        class StoreController : IStoreController, IExtensionProvider
        {
            readonly IStoreListener _listener;
            public ProductCollection products { get; } = new ProductCollection();
            public StoreController(IStoreListener listener) => _listener = listener;

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (product == null) { Debug.Log("Store: unknown product " + productId); return; }
                Later(() =>
                {
                    // The listener's ProcessPurchase result is dropped here, while Unity IAP keeps
                    // a purchase open when the listener returns Pending.
                    if (Pays(product)) _listener.ProcessPurchase(new PurchaseEventArgs(product));
                    else _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }
        }
    }
}

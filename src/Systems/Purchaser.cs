/*
 * Connects a game's shop to Unity IAP. On Start the subclass runs its own setup and names its
 * consumable and non-consumable product ids, which are registered before initialization begins.
 * The store controller arrives asynchronously in OnInitialized; until then Initialized is false,
 * prices read as empty and purchases are refused with a log. Completed purchases go to the
 * subclass, are reported to an analytics class and are marked complete at once. Subclasses supply
 * the five abstract hooks.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace BRARIVEL.FaceGuess.Systems
{
    public abstract class Purchaser : MonoBehaviour, IStoreListener
    {
        private IStoreController _controller;

        private void Start()
        {
            // OnStart runs before InitializeProductsIds, so whatever it sets up is ready when the
            // ids are read.
            OnStart();

            string[] consumableProducts;
            string[] nonConsumableProducts;
            InitializeProductsIds(out consumableProducts, out nonConsumableProducts);

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var id in consumableProducts)
                builder.AddProduct(id, ProductType.Consumable);
            foreach (var id in nonConsumableProducts)
                builder.AddProduct(id, ProductType.NonConsumable);

            UnityPurchasing.Initialize(this, builder);
        }

        public bool Initialized() => _controller != null;

        public string GetProductPrice(string productId)
        {
            if (!Initialized())
                return string.Empty;

            var product = _controller.products.WithID(productId);
            // An id the store does not know gives an empty string, the same as an uninitialized
            // store.
            return product != null ? product.metadata.localizedPriceString : string.Empty;
        }

        public void BuyProduct(string productId)
        {
            if (!Initialized())
            {
                Debug.Log("BuyProduct " + productId + ": store not initialized");
                return;
            }

            var product = _controller.products.WithID(productId);
            if (product == null || !product.availableToPurchase)
            {
                Debug.Log("BuyProduct " + productId + ": product not found or not available");
                return;
            }

            _controller.InitiatePurchase(productId);
        }

        #region IStoreListener
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            OnSuccessfulyInitialized();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Purchasing initialization failed: " + error);
            OnInitializingFail();
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var product = e.purchasedProduct;
            var productId = product.definition.id;
            OnSuccessfulPurchase(productId);
            ApplovinAnals.instance.reportProduct(productId, (float)product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
            // Complete tells Unity IAP that the purchase needs no further processing, so the
            // reward must be granted in OnSuccessfulPurchase before this returns.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            // Failures are only logged; no subclass hook is called.
            Debug.Log("Purchase of " + product.definition.id + " failed: " + reason);
        }
        #endregion

        protected abstract void InitializeProductsIds(out string[] consumableProducts, out string[] nonConsumableProducts);
        protected abstract void OnStart();
        protected abstract void OnSuccessfulyInitialized();
        protected abstract void OnInitializingFail();
        protected abstract void OnSuccessfulPurchase(string productId);
    }
}

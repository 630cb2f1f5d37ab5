// A stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: NOT the real thing.
// It takes no payment and ANSWERS UNPAID: every purchase fails through
// IStoreListener.OnPurchaseFailed with PurchaseFailureReason.PaymentDeclined.
// Only a test's own call can make it pay: UnityPurchasing.Pays is internal, and the stubs project
// makes internals visible to the test assembly (Overtake.Tests) alone. There is no public switch,
// setting, environment variable or start option for it.
// Only the members the game's Overtake_IAPManager uses are here, shaped on the Unity IAP API.
// Callbacks are synchronous.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable, NonConsumable
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable, PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class Product
    {
    }

    public class PurchaseEventArgs
    {
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> Products = new List<string>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // False: every purchase is declined. Only a test may set it (internal, see the top comment).
        internal static bool Pays { get; set; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener.OnInitialized(new StoreController(listener, builder.Products), new ExtensionProvider());
        }

        private class ExtensionProvider : IExtensionProvider
        {
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;
            private readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

            public StoreController(IStoreListener listener, List<string> ids)
            {
                this.listener = listener;
                foreach (string id in ids)
                {
                    products[id] = new Product();
                }
            }

            public void InitiatePurchase(string productId)
            {
                Product product;
                if (productId == null || !products.TryGetValue(productId, out product))
                {
                    Console.WriteLine("[Unity IAP stand-in] purchase of '" + productId + "': product unavailable");
                    listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                }
                else if (Pays)
                {
                    Console.WriteLine("[Unity IAP stand-in] purchase of '" + productId + "': paid (test)");
                    listener.ProcessPurchase(new PurchaseEventArgs());
                }
                else
                {
                    Console.WriteLine("[Unity IAP stand-in] purchase of '" + productId + "': payment declined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}

// Stand-in for Unity IAP (UnityEngine.Purchasing, .Extension, .Security) and the tangle classes its obfuscator
// generates: a store that answers unpaid. InitiatePurchase is always cancelled; only UnityPurchasing.StandInPurchase
// (called by a host or test) delivers a purchase, and no receipt validates since the tangles hold no key.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        UserCancelled
    }

    public class ProductDefinition
    {
        public ProductDefinition(string _id, ProductType _type)
        {
            id = _id;
        }

        public string id { get; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Both stay at their defaults here, a price of 0 and a null currency code; in Unity IAP
        /// the store fills them in when it initializes.
        /// </summary>
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition _definition)
        {
            definition = _definition;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// This is fixed at true here; in Unity IAP it depends on whether the store could fetch the
        /// product.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string _id)
        {
            return all.Find(_product => _product.definition.id == _id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product _product)
        {
            purchasedProduct = _product;
        }

        public Product purchasedProduct { get; }
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product _product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController _controller, IExtensionProvider _extensions);
        void OnInitializeFailed(InitializationFailureReason _error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _args);
        void OnPurchaseFailed(Product _product, PurchaseFailureReason _reason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule _first, params IPurchasingModule[] _rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string _id, ProductType _type)
        {
            products.Add(new ProductDefinition(_id, _type));
            return this;
        }

        public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> _products)
        {
            products.AddRange(_products);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static Store store;
        static int transactions;

        /// <summary>
        /// The listener hears OnInitialized before this returns, and OnInitializeFailed never
        /// comes; Unity IAP answers later, after the store has fetched the products, and may report
        /// failure.
        /// </summary>
        public static void Initialize(IStoreListener _listener, ConfigurationBuilder _builder)
        {
            store = new Store { listener = _listener };
            foreach (ProductDefinition _definition in _builder.products)
                store.products.all.Add(new Product(_definition));
            _listener.OnInitialized(store, store);
        }

        /// <summary>Host/test control: the store delivers a purchase of this product to the listener.</summary>
        public static PurchaseProcessingResult StandInPurchase(string _productId)
        {
            Product _product = store.products.WithID(_productId);
            _product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + ++transactions + "\",\"Payload\":\"\"}";
            return store.listener.ProcessPurchase(new PurchaseEventArgs(_product));
        }

        class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product _product)
            {
                Debug.Log("Store stand-in: purchase of " + _product.definition.id + " not paid");
                listener.OnPurchaseFailed(_product, PurchaseFailureReason.UserCancelled);
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : System.Exception
    {
        public IAPSecurityException(string _message) : base(_message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] _googlePublicKey, byte[] _appleRootCert, string _appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string _receipt)
        {
            throw new IAPSecurityException("No key to validate the receipt with");
        }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}

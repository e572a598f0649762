// Stand-in for the maker's framework (Dordevel.Purchasing): the billing; the store is not rebuilt: it lists the products with their prices and never charges.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel.Purchasing
{
    public interface IPurchaser
    {
        bool IsShopAvailable();
    }

    public class Purchaser : IPurchaser
    {
        public static readonly IPurchaser Instance = new Purchaser();

        public static readonly StoreController _storeController = new StoreController();

        public bool IsInitialized
        {
            get { return true; }
        }

        public bool IsShopAvailable()
        {
            return true;
        }

        /// <summary>The store never charges: every purchase not yet owned fails (onFail, when given) and is logged.</summary>
        public void Buy(string productId, Action onSuccess = null, Action onFail = null)
        {
            // Only a product already paid for (a receipt that a test's own call set) goes through.
            if (_storeController.products.WithID(productId).hasReceipt)
            {
                Debug.Log("Purchaser: " + productId + " is already owned");
                onSuccess?.Invoke();
                return;
            }
            Debug.Log("Purchaser: buy " + productId + " failed: the store does not charge");
            onFail?.Invoke();
        }
    }

    public class StoreController
    {
        public readonly ProductCollection products = new ProductCollection();
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> _products = new Dictionary<string, Product>();

        /// <summary>The product of that id (made on first ask, with no price until its PurchaseInfo lists it).</summary>
        public Product WithID(string id)
        {
            Product product;
            if (!_products.TryGetValue(id, out product))
            {
                product = new Product { metadata = new ProductMetadata { localizedPriceString = "" } };
                _products[id] = product;
            }
            return product;
        }
    }

    public class Product
    {
        public ProductMetadata metadata;

        /// <summary>Test switch: whether the player owns it (false unless a test sets it).</summary>
        public bool hasReceipt;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    /// <summary>A product as a game asset names it (nested in the IAPItemData JSON).</summary>
    [Serializable]
    public class PurchaseInfo
    {
        public string AndroidId;
        public string IosId;

        /// <summary>The price shown, and the one the store lists.</summary>
        public string PriceString;

        /// <summary>The id on this platform (Android; iOS id when no Android one); the store lists it with PriceString.</summary>
        public string GetPlatformId()
        {
            var id = string.IsNullOrEmpty(AndroidId) ? IosId : AndroidId;
            var product = Purchaser._storeController.products.WithID(id);
            if (string.IsNullOrEmpty(product.metadata.localizedPriceString))
            {
                product.metadata.localizedPriceString = PriceString;
            }
            return id;
        }

        public void Buy(Action onSuccess = null, Action onFail = null)
        {
            ((Purchaser)Purchaser.Instance).Buy(GetPlatformId(), onSuccess, onFail);
        }
    }
}

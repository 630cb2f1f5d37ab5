using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

// In-app purchases through Unity IAP.
[Serializable]
public class Overtake_IAPManager : IStoreListener
{
    public List<Overtake_IAPProduct> Products = new List<Overtake_IAPProduct>();

    private IStoreController storeController;
    private Action<bool, string> purchaseCallback;

    public void Init()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (Overtake_IAPProduct product in Products)
        {
            builder.AddProduct(product.ProductId, product.Type);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    // Calls back once: true and "" when bought, false and the reason otherwise.
    public void BuyProduct(string productId, Action<bool, string> callback)
    {
        if (storeController == null)
        {
            callback(false, "Store is not initialized");
            return;
        }
        if (!Products.Exists(product => product.ProductId == productId))
        {
            callback(false, "Unknown product " + productId);
            return;
        }
        if (purchaseCallback != null)
        {
            callback(false, "Another purchase is in progress");
            return;
        }
        purchaseCallback = callback;
        storeController.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("In-app purchases are not available: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        EndPurchase(true, String.Empty);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        EndPurchase(false, reason.ToString());
    }

    private void EndPurchase(bool success, string msg)
    {
        Action<bool, string> callback = purchaseCallback;
        purchaseCallback = null;
        if (callback != null)
        {
            callback(success, msg);
        }
    }
}

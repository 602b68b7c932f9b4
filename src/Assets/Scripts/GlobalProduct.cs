using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

// The sister project's product purchases (special goods of its "ShopUI" shop): buys a consumable from the store and tells
// the receiver how it ended, with the messages "PurchaseSucceeded" / "PaymentFailedPopup" carrying the product id.
public class GlobalProduct : IStoreListener
{
    public static GlobalProduct PP = new GlobalProduct();

    IStoreController controller;
    readonly List<string> products = new List<string>();
    GameObject receiver;

    public void BuyConsumable(string productId, GameObject receiver)
    {
        this.receiver = receiver;

        if (controller == null || !products.Contains(productId))
        {
            products.Add(productId);
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string id in products)
            {
                builder.AddProduct(id, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        if (controller != null)
        {
            controller.InitiatePurchase(productId);
        }
        else
        {
            Answer("PaymentFailedPopup", productId);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        controller = null;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Answer("PurchaseSucceeded", e.purchasedProduct.definition.id);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Answer("PaymentFailedPopup", product.definition.id);
    }

    void Answer(string message, string productId)
    {
        if (receiver != null)
        {
            receiver.SendMessage(message, productId, SendMessageOptions.DontRequireReceiver);
        }
    }
}

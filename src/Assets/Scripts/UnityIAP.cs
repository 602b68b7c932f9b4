/*
 * Sets the store up from the non-empty pids of both shops when a product is first needed, and
 * tracks one purchase at a time in fields that Buy_Item or Buy_Item_Special fill and
 * ProcessPurchase or Failed clear. Both buy calls go through Purchase, which fails at once when
 * the product can't be found and otherwise leaves the answer to the store's IStoreListener
 * callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

// The game's Unity IAP wrapper (Global.pUnityIAP): the store's products are the pids of Data.gemShop and Data.specialShop.
// A purchase ends in the buyer's success callback with its goods number (gem or special shop index), or in its failed callback.
public class UnityIAP : IStoreListener
{
    /// <summary>
    /// Null until the store calls OnInitialized, and null again after OnInitializeFailed; while it
    /// is null GetProduct returns null and purchases fail.
    /// </summary>
    IStoreController controller;

    //진행 중인 구매
    int nGoodsNum;
    PopupInformation pInfo;
    SpecialItems pGoods;
    Action<int> onSuccess;
    Action<int, PopupInformation, SpecialItems> onSpecialSuccess;
    Action onFailed;

    //상점 상품으로 스토어 초기화
    void Init()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (ShopItem item in Data.gemShop)
        {
            if (!string.IsNullOrEmpty(item.pid))
                builder.AddProduct(item.pid, ProductType.Consumable);
        }
        foreach (ShopItem item in Data.specialShop)
        {
            if (!string.IsNullOrEmpty(item.pid))
                builder.AddProduct(item.pid, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    Product GetProduct(string pid)
    {
        // A missing controller or a pid the store doesn't know both start Init again; store setup
        // answers later, so this lookup can still come back null.
        if (controller == null || controller.products.WithID(pid) == null)
            Init();

        if (controller == null)
            return null;
        return controller.products.WithID(pid);
    }

    public string GetPriceTag(string pid)
    {
        Product product = GetProduct(pid);
        if (product == null)
            return string.Empty;
        return product.metadata.localizedPriceString;
    }

    public void Buy_Item(int goodsNum, Action<int> success, Action failed)
    {
        onSuccess = success;
        // Clearing the special callback makes ProcessPurchase call only the gem one; for example
        // Buy_Item(2, ...) ends in success(2).
        onSpecialSuccess = null;
        Purchase(Data.gemShop[goodsNum].pid, goodsNum, failed);
    }

    public void Buy_Item_Special(int goodsNum, PopupInformation info, SpecialItems goods, Action<int, PopupInformation, SpecialItems> success, Action failed)
    {
        onSuccess = null;
        onSpecialSuccess = success;
        pInfo = info;
        pGoods = goods;
        Purchase(Data.specialShop[goodsNum].pid, goodsNum, failed);
    }

    void Purchase(string pid, int goodsNum, Action failed)
    {
        // Stored before the lookup, because Failed may run right away and needs onFailed already
        // set.
        nGoodsNum = goodsNum;
        onFailed = failed;

        Product product = GetProduct(pid);
        if (product == null)
        {
            Debug.Log("UnityIAP: " + pid + " is not in the store");
            Failed();
            return;
        }
        controller.InitiatePurchase(product);
    }

    void Failed()
    {
        // All callbacks are cleared before failed runs, so a purchase started inside it keeps its
        // own callbacks.
        Action failed = onFailed;
        onSuccess = null;
        onSpecialSuccess = null;
        onFailed = null;

        if (failed != null)
            failed();
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("UnityIAP: initialize failed " + error);
        controller = null;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Callbacks are taken and cleared first; with neither set the purchase is still marked
        // Complete, so the store treats it as delivered while nothing is granted.
        Action<int> success = onSuccess;
        Action<int, PopupInformation, SpecialItems> specialSuccess = onSpecialSuccess;
        onSuccess = null;
        onSpecialSuccess = null;
        onFailed = null;

        Debug.Log("UnityIAP: purchased " + e.purchasedProduct.definition.id);
        if (success != null)
            success(nGoodsNum);
        else if (specialSuccess != null)
            specialSuccess(nGoodsNum, pInfo, pGoods);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("UnityIAP: purchase of " + product.definition.id + " failed: " + reason);
        Failed();
    }
    #endregion
}

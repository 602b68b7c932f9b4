using UnityEngine;

// The sister project's product purchases (special goods of its "ShopUI" shop): hands the product on to the game's own
// store wrapper (Global.pUnityIAP) as the gem or special goods it is, answered by the receiver's PopupManager as the
// shop's own purchases are (BillingSuccess / BillingSpecialSuccess, or the payment-failed popup).
public class GlobalProduct
{
    public static GlobalProduct PP = new GlobalProduct();

    public void BuyConsumable(string productId, GameObject receiver)
    {
        PopupManager popups = receiver.GetComponent<PopupManager>();
        int gem = Data.gemShop.FindIndex(item => item.pid == productId);

        if (gem >= 0)
        {
            Global.pUnityIAP.Buy_Item(gem, popups.BillingSuccess, popups.BillingFailed);
        }
        else
        {
            Global.pUnityIAP.Buy_Item_Special(Data.specialShop.FindIndex(item => item.pid == productId), null, null, popups.BillingSpecialSuccess, popups.BillingSpecialFailed);
        }
    }
}

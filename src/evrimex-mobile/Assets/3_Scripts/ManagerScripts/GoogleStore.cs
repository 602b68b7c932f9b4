// The sister project's store buy (Global.pGoogleStore): the goods are bought from the store through the game's IAP wrapper,
// and end as the shop's gem purchase does (PopupManager.BillingSuccess, or BillingFailed: the payment-failed notice).
public class GoogleStore
{
    public void BuyGoods(int goodsNum, PopupInformation info)
    {
        Global.pUnityIAP.Buy_Item(goodsNum, PopupManager.popupManager.BillingSuccess, PopupManager.popupManager.BillingFailed);
    }
}

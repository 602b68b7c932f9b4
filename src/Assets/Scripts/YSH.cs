// The sister project's store and sign-in helper: the Google account signed in (none until a sign-in sets it) and store prices.
public class YSH
{
    public static YSH instance = new YSH();
    public static GoogleSignInAccount currentlyLoggedInAccount;

    public string GetProductPriceFromStore(string productId)
    {
        return Global.pUnityIAP.GetPriceTag(productId);
    }
}

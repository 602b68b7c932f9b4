// The sister project's LinkLion account: how the player logged in (e.g. "GOOGLE") and the code of that account.
public class GlobalLinkLion
{
    public static GlobalLinkLion pLion = new GlobalLinkLion();

    public string sLoginType = "";
    public string sCode = "";
}

// Stand-in for the Facebook integration as the code reaches it: FacebookManager.instance.InvitedToFriend()
// (PopupManager.OptionsAndShopScene.cs) and Login(). No Facebook SDK type is named anywhere in src/. Plain: an invite is recorded.
public class FacebookManager
{
    public static FacebookManager instance = new FacebookManager();

    /// <summary>How many friend invitations were asked for (stand-in record for tests).</summary>
    public static int Invitations;

    public void InvitedToFriend() { Invitations++; UnityEngine.Engine.Write("FacebookManager.InvitedToFriend"); }

    /// <summary>A plain sign-in: always signed in (stand-in record for tests).</summary>
    public static bool LoggedIn;
    public void Login() { LoggedIn = true; UnityEngine.Engine.Write("FacebookManager.Login"); }
}

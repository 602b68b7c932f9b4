using System.Collections;
using UnityEngine;

// The sister project's login manager: the popup that asked for the login, and the login request to the game server
// (a Global setting on this machine). The server answers the account's UUID, which the caller hands to the cloud save.
public static class GetPopupManager
{
    public static PopupInformation Info;

    public static IEnumerator Register(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        // Only a successful, non-empty answer replaces Global.LionUUID; after an error or an empty
        // body the previous value stays.
        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            Global.LionUUID = www.text.Trim();
        }
        www.Dispose();
    }
}

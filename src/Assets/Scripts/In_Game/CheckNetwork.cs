/*
 * Checks the network every 5 seconds from Start; once two checks in a row leave
 * Global.bConnectNetwork false, each later pass closes btn_Close and shows the disconnect popup.
 */
using UnityEngine;
using System.Collections;

public class CheckNetwork : MonoBehaviour
{
    PopupManager popupManager;
    RequestNetwork checkNetwork;

    int count;

    void Start()
    {
        popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();
        checkNetwork = GameObject.Find("GameObject").GetComponent<RequestNetwork>();
        StartCoroutine("NetworkChecking");
    }

    IEnumerator NetworkChecking()
    {
        if (count >= 2)
        {
            popupManager.ExitButton(this.transform.FindChild("btn_Close"));
            popupManager.DisconnectNetwork();
        }

        checkNetwork.CheckNetwork();

        if (!Global.bConnectNetwork)
        {
            count++;
        }
        else
        {
            count = 0;
        }

        yield return new WaitForSeconds(5f);

        // Recurses as a nested coroutine, so each pass waits on the next.
        yield return NetworkChecking();
    }
}

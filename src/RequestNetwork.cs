using System;
using UnityEngine;

// On the persistent "GameObject" (with Global): tells whether the game is online, in Global.bConnectNetwork.
// No outside host is asked: the answer is the setting STELLARFOX_OFFLINE (environment variable; "1"/"true" = offline),
// online when it is not set. It is read at every check, so it can change while the game runs.
public class RequestNetwork : MonoBehaviour
{
    public void CheckNetwork()
    {
        string offline = Environment.GetEnvironmentVariable("STELLARFOX_OFFLINE");
        Global.bConnectNetwork = !(offline == "1" || string.Equals(offline, "true", StringComparison.OrdinalIgnoreCase));
    }
}

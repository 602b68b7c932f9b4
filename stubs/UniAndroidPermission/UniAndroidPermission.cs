// Stand-in for the UniAndroidPermission plugin (UniAndroidPermission, AndroidPermission): Android's runtime permissions.
// Plain: a permission is granted until a test takes it away (Revoke); a request is recorded, logged and answered with the
// test's AllowRequests choice, running the code's onAllow or onDeny. The setting STELLARFOX_PERMISSION (environment
// variable) starts with storage not granted: "allow" has the player allow the request, "deny" deny it.
using System;
using System.Collections.Generic;

public enum AndroidPermission { WRITE_EXTERNAL_STORAGE }

public static class UniAndroidPermission
{
    static readonly string setting = Environment.GetEnvironmentVariable("STELLARFOX_PERMISSION");
    static readonly HashSet<AndroidPermission> revoked = setting == "allow" || setting == "deny"
        ? new HashSet<AndroidPermission> { AndroidPermission.WRITE_EXTERNAL_STORAGE } : new HashSet<AndroidPermission>();
    /// <summary>Test switch: how the user answers a request (true: allow).</summary>
    public static bool AllowRequests = setting != "deny";
    /// <summary>Every permission requested, in order (stand-in record for tests).</summary>
    public static readonly List<AndroidPermission> Requests = new List<AndroidPermission>();

    /// <summary>Test hook: the permission is not granted (until a request is allowed).</summary>
    public static void Revoke(AndroidPermission permission) => revoked.Add(permission);

    /// <summary>
    /// Granted unless revoked here; on Android 6 and later storage is not granted until the user
    /// allows it.
    /// </summary>
    public static bool IsPermitted(AndroidPermission permission) => !revoked.Contains(permission);

    public static void RequestPremission(AndroidPermission permission, Action onAllow, Action onDeny)
    {
        Requests.Add(permission);
        UnityEngine.Debug.Log("Permission " + permission + (AllowRequests ? " allowed" : " denied"));
        if (AllowRequests) { revoked.Remove(permission); onAllow?.Invoke(); }
        else onDeny?.Invoke();
    }
}

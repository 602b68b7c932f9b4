// Stand-in for the UniAndroidPermission plugin (UniAndroidPermission, AndroidPermission): Android's runtime permissions.
// Plain: a permission is granted until a test takes it away (Revoke); a request is recorded and answered with the test's
// AllowRequests choice, running the code's onAllow or onDeny.
using System;
using System.Collections.Generic;

public enum AndroidPermission { WRITE_EXTERNAL_STORAGE }

public static class UniAndroidPermission
{
    static readonly HashSet<AndroidPermission> revoked = new HashSet<AndroidPermission>();
    /// <summary>Test switch: how the user answers a request (true: allow).</summary>
    public static bool AllowRequests = true;
    /// <summary>Every permission requested, in order (stand-in record for tests).</summary>
    public static readonly List<AndroidPermission> Requests = new List<AndroidPermission>();

    /// <summary>Test hook: the permission is not granted (until a request is allowed).</summary>
    public static void Revoke(AndroidPermission permission) => revoked.Add(permission);

    public static bool IsPermitted(AndroidPermission permission) => !revoked.Contains(permission);

    public static void RequestPremission(AndroidPermission permission, Action onAllow, Action onDeny)
    {
        Requests.Add(permission);
        if (AllowRequests) { revoked.Remove(permission); onAllow?.Invoke(); }
        else onDeny?.Invoke();
    }
}

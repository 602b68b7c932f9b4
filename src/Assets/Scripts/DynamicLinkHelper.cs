using System;
using Firebase.DynamicLinks;

// Share links of custom maps (Firebase Dynamic Links); the link carries the map id.
public static class DynamicLinkHelper
{
    private const string DomainUriPrefix = "http://localhost/link";
    private const string MapLink = "http://localhost/stellarfox/map?mapid=";
    private const string PackageName = "com.brisavio.stellarfox";

    public static Uri MakeDynamicLink(string mapid)
    {
        DynamicLinkComponents components = new DynamicLinkComponents(new Uri(MapLink + Uri.EscapeDataString(mapid)), DomainUriPrefix);
        components.AndroidParameters = new AndroidParameters(PackageName);
        components.IOSParameters = new IOSParameters(PackageName);
        return components.LongDynamicLink;
    }

    // Started by Global.Awake: a link received (the one the app was opened with) names the map StartPreLoad.FinishedLoading downloads.
    public static void Init()
    {
        DynamicLinks.DynamicLinkReceived += OnDynamicLink;
    }

    private static void OnDynamicLink(object sender, ReceivedDynamicLinkEventArgs args)
    {
        string url = args.ReceivedDynamicLink.Url.OriginalString;
        Global.mapid = Uri.UnescapeDataString(url.Substring(url.IndexOf("mapid=") + "mapid=".Length));
        Global.bDynamic = true;
    }
}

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
}

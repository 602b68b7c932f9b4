// Stand-in for Firebase Dynamic Links (Firebase.DynamicLinks): builds the long link from its components; no host is contacted.
// The link the app was opened with is the environment variable STELLARFOX_LINK: a listener registered at start-up (before
// the first frame) receives it on the next frame, resolved to its deep link as Firebase hands it over.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.DynamicLinks
{
    public static class DynamicLinks
    {
        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived
        {
            add
            {
                string link = Environment.GetEnvironmentVariable("STELLARFOX_LINK");
                if (Engine.FrameCount == 0 && !string.IsNullOrEmpty(link))
                    Engine.Later(() => value(null, new ReceivedDynamicLinkEventArgs(new ReceivedDynamicLink(DeepLink(new Uri(link))))));
            }
            remove { }
        }

        // the "link" parameter of a long dynamic link; any other link as it is
        static Uri DeepLink(Uri link)
        {
            foreach (string part in link.Query.TrimStart('?').Split('&'))
                if (part.StartsWith("link="))
                    return new Uri(Uri.UnescapeDataString(part.Substring(5)));
            return link;
        }
    }

    public class ReceivedDynamicLinkEventArgs : EventArgs
    {
        public ReceivedDynamicLinkEventArgs(ReceivedDynamicLink receivedDynamicLink) { ReceivedDynamicLink = receivedDynamicLink; }

        public ReceivedDynamicLink ReceivedDynamicLink { get; }
    }

    public class ReceivedDynamicLink
    {
        public ReceivedDynamicLink(Uri url) { Url = url; }

        public Uri Url { get; }
    }

    public class DynamicLinkComponents
    {
        readonly Uri link;
        readonly string domainUriPrefix;

        public DynamicLinkComponents(Uri link, string domainUriPrefix)
        {
            this.link = link;
            this.domainUriPrefix = domainUriPrefix;
        }

        public AndroidParameters AndroidParameters { get; set; }

        public IOSParameters IOSParameters { get; set; }

        public Uri LongDynamicLink
        {
            get
            {
                List<string> query = new List<string> { "link=" + Uri.EscapeDataString(link.ToString()) };
                if (AndroidParameters != null) query.Add("apn=" + Uri.EscapeDataString(AndroidParameters.PackageName));
                if (IOSParameters != null) query.Add("ibi=" + Uri.EscapeDataString(IOSParameters.BundleId));
                return new Uri(domainUriPrefix.TrimEnd('/') + "/?" + string.Join("&", query));
            }
        }
    }

    public class AndroidParameters
    {
        public AndroidParameters(string packageName) { PackageName = packageName; }

        public string PackageName { get; }
    }

    public class IOSParameters
    {
        public IOSParameters(string bundleId) { BundleId = bundleId; }

        public string BundleId { get; }
    }
}

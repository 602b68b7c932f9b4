// Stand-in for Firebase Dynamic Links (Firebase.DynamicLinks): builds the long link from its components; no host is contacted.
using System;
using System.Collections.Generic;

namespace Firebase.DynamicLinks
{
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

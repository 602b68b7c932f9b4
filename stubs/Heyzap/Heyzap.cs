// Stand-in for the Heyzap ads SDK (namespace Heyzap): HeyzapAds, HZInterstitialAd, HZIncentivizedAd, HZBannerShowOptions as
// ThirdParty_ADMob uses them. Plain: ads are always available; Fetch reports "available" to the display listener, and
// showing an interstitial reports "show" then "hide" (it completes at once).
using System.Collections.Generic;

namespace Heyzap
{
    public class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        /// <summary>The publisher ids Start was called with (stand-in record for tests).</summary>
        public static readonly List<string> Started = new List<string>();

        public static void Start(string publisherId, int options) { Started.Add(publisherId); }
    }

    public class HZBannerShowOptions { }

    public class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        const string Tag = "default";
        static AdDisplayListener listener;
        /// <summary>How many interstitials were shown (stand-in record for tests).</summary>
        public static int ShowCount;

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
        public static void Fetch() { listener?.Invoke("available", Tag); }
        public static bool IsAvailable() => true;
        public static void Show()
        {
            ShowCount++;
            listener?.Invoke("show", Tag);
            listener?.Invoke("hide", Tag);
        }
    }

    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        const string Tag = "default";
        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
        public static void Fetch() { listener?.Invoke("available", Tag); }
    }
}

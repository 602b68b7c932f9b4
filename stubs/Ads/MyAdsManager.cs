// Stand-in for the ad-mediation wrapper MyAdsManager / eMyAdsTypes that the callers find in namespace UnityEngine.UI.
// Plain: every kind of ad is always loaded; showing a banner keeps it shown until HideAds; showing any other kind completes
// it at once and reports (kind, true) to the callback the code set.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public enum eMyAdsTypes { Unknown, Banner, Interstitial, INTER, VIDEO, BONGFLOW, FACEBOOK_NATIVE, OFFER_PANEL_ADS }

    public class MyAdsManager
    {
        static MyAdsManager instance;
        public static MyAdsManager Instance => instance ?? (instance = new MyAdsManager());

        /// <summary>Every ShowAds call, in order, with its tag (stand-in record for tests).</summary>
        public static readonly List<(eMyAdsTypes type, string tag)> Shown = new List<(eMyAdsTypes, string)>();
        /// <summary>Every HideAds call, in order (stand-in record for tests).</summary>
        public static readonly List<eMyAdsTypes> Hidden = new List<eMyAdsTypes>();
        /// <summary>Whether a banner is up now.</summary>
        public static bool BannerShowing;

        Action<eMyAdsTypes, bool> callback;

        public bool IsAdsAvailable(eMyAdsTypes type) => true;

        public void SetCallback(Action<eMyAdsTypes, bool> onResult) { callback = onResult; }

        public void ShowAds(eMyAdsTypes type, string tag = "")
        {
            Shown.Add((type, tag));
            Engine.Write("MyAdsManager.ShowAds " + type);
            if (type == eMyAdsTypes.Banner) { BannerShowing = true; return; }
            callback?.Invoke(type, true);
        }

        public void HideAds(eMyAdsTypes type)
        {
            Hidden.Add(type);
            if (type == eMyAdsTypes.Banner) BannerShowing = false;
        }
    }
}

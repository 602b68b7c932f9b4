// Stand-in for the Google Mobile Ads (AdMob) Unity plugin, GoogleMobileAds.Api: BannerView, AdRequest(.Builder), AdSize,
// AdPosition, AdFailedToLoadEventArgs as ThirdParty_ADMob uses them. Plain: a banner's ad always loads (OnAdLoaded fires
// on LoadAd); Show/Hide only change whether it is shown.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";
        public List<string> TestDevices { get; } = new List<string>();

        public class Builder
        {
            readonly AdRequest request = new AdRequest();
            public Builder AddTestDevice(string deviceId) { request.TestDevices.Add(deviceId); return this; }
            public AdRequest Build() => request;
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        /// <summary>Every banner made, in order (stand-in record for tests).</summary>
        public static readonly List<BannerView> Created = new List<BannerView>();

        public string AdUnitId { get; }
        public AdSize Size { get; }
        public AdPosition Position { get; }
        public bool Loaded { get; private set; }
        public bool Showing { get; private set; }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId; Size = adSize; Position = position;
            Created.Add(this);
        }

        /// <summary>The ad always loads: OnAdLoaded fires, and the banner shows as the plugin does after loading.</summary>
        public void LoadAd(AdRequest request)
        {
            Loaded = true;
            Showing = true;
            // OnAdLoaded fires inside LoadAd here, before it returns; the plugin raises it later,
            // once the network answers, or raises OnAdFailedToLoad instead.
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() { Showing = true; }
        public void Hide() { Showing = false; }
    }
}

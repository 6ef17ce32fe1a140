// Stand-in for Google's mobile ads: no ad network here. A load fills at once, Show writes the ad
// unit to the log, and an interstitial closes at once after it shows.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class BannerView
    {
        private readonly string _unit_id;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { _unit_id = adUnitId; }
        public void LoadAd(AdRequest request) { }
        public void Show() => Debug.Log("ad: banner " + _unit_id + " shown");
        public void Hide() => Debug.Log("ad: banner " + _unit_id + " hidden");
    }

    public class InterstitialAd
    {
        private readonly string _unit_id;
        private bool _loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public InterstitialAd(string adUnitId) { _unit_id = adUnitId; }
        public void LoadAd(AdRequest request) { _loaded = true; }
        public bool IsLoaded() => _loaded;
        public void Show()
        {
            if (!_loaded) return;
            _loaded = false;
            Debug.Log("ad: interstitial " + _unit_id + " shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

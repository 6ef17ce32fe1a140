/*
 * Wraps the Google Mobile Ads banner and interstitial in one eagerly created singleton. Init
 * builds both once. The banner is loaded and hidden at once, so ShowBunner and HideBunner only
 * toggle it. The interstitial reloads itself after every close or failed load. ShowInter and
 * ShowBunner do nothing once user_data reports ads removed.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System;
using Firebase.Analytics;

//https://developers.google.com/admob/unity/start

public class abmob_manager
{
    public static abmob_manager Instance = new abmob_manager();
    private BannerView _bannerView;
    private InterstitialAd _InterstitialAd;
    /// <summary>
    /// Guards Init, so a second call does not create duplicate ad objects and handlers.
    /// </summary>
    private bool is_init_once=false;
    public abmob_manager()
    {
    }
    public void Init()
    {
        if(is_init_once)
        {
            return;
        }
        is_init_once = true;

        InitBunner();
        InitInter();
    }

    public void InitInter()
    {

        _InterstitialAd = new InterstitialAd(generated_coreReskinData.GoogleAdUnitInterAndroid);
        // Called when the ad is closed.
        _InterstitialAd.OnAdClosed += LoadNewAd;
        // Reloading on failure as well as on close keeps a new ad pending; the first load is
        // started by hand with null arguments, which LoadNewAd ignores.
        _InterstitialAd.OnAdFailedToLoad += LoadNewAd;
        LoadNewAd(null,null);
    }
    //https://github.com/googleads/googleads-mobile-unity/blob/master/source-library/GoogleMobileAds/Api/InterstitialAd.cs
    private void LoadNewAd(object sender, EventArgs e)
    {
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder()
                .AddTestDevice("TEST_DEVICE_ID")
                .Build();
        _InterstitialAd.LoadAd(request);
    }
    public void InitBunner()
    {
        
        _bannerView = new BannerView(generated_coreReskinData.GoogleAdUnitBannerAndroid, AdSize.SmartBanner, AdPosition.Bottom);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("TEST_DEVICE_ID")
            .Build();
        _bannerView.LoadAd(request);
        _bannerView.Hide();
  
    }

    public bool ShowInter()
    {
        if (user_data.Instance.isRemovedAds()) return false;
        // The stored last-show value is read as ticks, so the difference is the elapsed time; a
        // show 30 s ago gives 30 and returns false, while 50 s or more goes on to the load check.
        TimeSpan t = TimeSpan.FromTicks(DateTime.Now.Ticks - current_session.Instance.GetLastInterShow());
        if (t.TotalSeconds < 50) return false;
        if (_InterstitialAd.IsLoaded())
        {
            current_session.Instance.SetInterShown();
            _InterstitialAd.Show();
            return true;
        }
        return false;
    }

    public void ShowBunner()
    {
        if (user_data.Instance.isRemovedAds()) return;

        if (_bannerView != null)
        {
            _bannerView.Show();
        }
    }

    public void HideBunner()
    {

        if (_bannerView != null)
        {
            _bannerView.Hide();
        }
    }
}

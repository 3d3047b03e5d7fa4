// Puts the ad and store stand-ins back as at a new start; Engine.Reset calls it.
using UnityEngine;
using UnityEngine.Purchasing;

internal static class PlugIns
{
    internal static void Reset()
    {
        GoogleMobileAds.Api.MobileAds.Fill = true;
        GoogleMobileAds.Api.MobileAds.Shown.Clear();
        GoogleMobileAds.Api.MobileAds.BannerVisible = false;
        GoogleMobileAds.Api.RewardBasedVideoAd.Instance = new GoogleMobileAds.Api.RewardBasedVideoAd();
        AdColony.Ads.Reset();
        ChartboostSDK.Chartboost.Reset();
        StartApp.StartAppWrapper.Reset();
        Store.Pays = false;
        Store.Requests.Clear();
        NativeShare.Shared.Clear();
        AudioSource.Played.Clear();
        Application.OpenedURLs.Clear();
    }
}

// Stand-in for the GoogleMobileAds plug-in's BannerView (GoogleMobileAds.Api): a load answers on the
// next frame, showing the banner or raising OnAdFailedToLoad.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public sealed class BannerView
    {
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Engine.Later(() =>
            {
                if (MobileAds.Fill)
                {
                    MobileAds.BannerVisible = true;
                    MobileAds.Shown.Add("banner");
                }
                else if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
                }
            });
        }

        public void Hide()
        {
            MobileAds.BannerVisible = false;
        }
    }
}

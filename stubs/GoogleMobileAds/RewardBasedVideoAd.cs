// Stand-in for the GoogleMobileAds plug-in's RewardBasedVideoAd (GoogleMobileAds.Api): showing a
// loaded video raises OnAdRewarded.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public sealed class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();

        private bool Loaded;

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Engine.Later(() => Loaded = MobileAds.Fill);
        }

        public bool IsLoaded()
        {
            return Loaded;
        }

        public void Show()
        {
            if (Loaded)
            {
                Loaded = false;
                MobileAds.Shown.Add("rewarded");
                if (OnAdRewarded != null)
                {
                    // Rewards as soon as the video is shown, whereas the plug-in rewards only
                    // after it has been watched.
                    OnAdRewarded(this, new Reward());
                }
            }
        }
    }
}

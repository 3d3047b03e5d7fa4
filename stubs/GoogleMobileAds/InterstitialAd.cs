// Stand-in for the GoogleMobileAds plug-in's InterstitialAd (GoogleMobileAds.Api).
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public sealed class InterstitialAd
    {
        private bool Loaded;

        /// <summary>
        /// The ad unit id is ignored here; the plug-in loads its ads from that unit.
        /// </summary>
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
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
                MobileAds.Shown.Add("interstitial");
            }
        }
    }
}

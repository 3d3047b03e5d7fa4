// Stand-in for the AdMob network behind the GoogleMobileAds plug-in: it fills every request unless
// a test turns Fill off, and keeps what it showed and whether its banner is up.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static bool Fill = true;
        public static bool BannerVisible;

        /// <summary>
        /// "banner", "interstitial" or "rewarded" for each ad shown, in order.
        /// </summary>
        public static readonly List<string> Shown = new List<string>();
    }
}

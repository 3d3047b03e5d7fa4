// Stand-in for the AdColony network and plug-in (AdColony): configuration completes on a later
// frame, a request hands an ad for its zone to OnRequestInterstitial, and showing an ad of a
// rewarded zone raises OnRewardGranted. It fills every request unless a test turns Fill off, and
// keeps the zones of the ads it showed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
    public static class Ads
    {
        public static bool Fill = true;
        public static readonly List<string> Shown = new List<string>();

        /// <summary>
        /// The zones that the network's settings for this app mark as rewarded.
        /// </summary>
        public static readonly List<string> RewardedZones = new List<string> { AdConfig.GetAdColonyRewardedZoneId() };

        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<string, bool, string, int> OnRewardGranted;

        public static void Configure(string appId, AppOptions options, string[] zoneIds)
        {
            List<Zone> zones = new List<Zone>();
            foreach (string id in zoneIds)
            {
                zones.Add(new Zone(id));
            }
            Engine.Later(() => OnConfigurationCompleted?.Invoke(zones));
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions options)
        {
            Engine.Later(() =>
            {
                if (Fill)
                {
                    OnRequestInterstitial?.Invoke(new InterstitialAd(zoneId));
                }
            });
        }

        public static void ShowAd(InterstitialAd ad)
        {
            Shown.Add(ad.ZoneId);
            if (RewardedZones.Contains(ad.ZoneId))
            {
                OnRewardGranted?.Invoke(ad.ZoneId, true, "reward", 1);
            }
        }

        internal static void Reset()
        {
            Fill = true;
            Shown.Clear();
            OnConfigurationCompleted = null;
            OnRequestInterstitial = null;
            OnRewardGranted = null;
        }
    }
}

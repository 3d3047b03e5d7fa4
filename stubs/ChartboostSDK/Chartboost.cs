// Stand-in for the Chartboost network and plug-in (ChartboostSDK): a cache fills on the next frame
// unless a test turns Fill off; showing a rewarded video raises didCompleteRewardedVideo. It keeps
// what it showed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public static class Chartboost
    {
        public static bool Fill = true;

        /// <summary>
        /// "interstitial" or "rewarded" for each ad shown, in order.
        /// </summary>
        public static readonly List<string> Shown = new List<string>();

        private static bool Interstitial;
        private static bool RewardedVideo;

        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        public static void cacheInterstitial(CBLocation location)
        {
            Engine.Later(() => Interstitial |= Fill);
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return Interstitial;
        }

        public static void showInterstitial(CBLocation location)
        {
            if (Interstitial)
            {
                Interstitial = false;
                Shown.Add("interstitial");
            }
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            Engine.Later(() => RewardedVideo |= Fill);
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return RewardedVideo;
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (RewardedVideo)
            {
                RewardedVideo = false;
                Shown.Add("rewarded");
                didCompleteRewardedVideo?.Invoke(location, 1);
            }
        }

        internal static void Reset()
        {
            Fill = true;
            Shown.Clear();
            Interstitial = false;
            RewardedVideo = false;
            didCompleteRewardedVideo = null;
        }
    }
}

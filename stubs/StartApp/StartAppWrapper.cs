// Stand-in for the StartApp network and plug-in (StartApp): loads answer on the next frame, filled
// unless a test turns Fill off; it keeps what it showed and whether its banner is up.
using System.Collections.Generic;
using UnityEngine;

namespace StartApp
{
    /// <summary>
    /// Loads finish at the start of the next frame and succeed only while Fill is on; a failed load
    /// leaves an earlier ready interstitial ready, showAd spends it and records it in Shown, and a
    /// banner shows only if Fill is on then.
    /// </summary>
    public static class StartAppWrapper
    {
        public static bool Fill = true;
        public static readonly List<string> Shown = new List<string>();
        public static bool BannerVisible { get; private set; }

        private static bool Ready;

        public interface AdEventListener
        {
            void onReceiveAd();

            void onFailedToReceiveAd();
        }

        public enum BannerType
        {
            AUTOMATIC,
            STANDARD
        }

        public enum BannerPosition
        {
            TOP,
            BOTTOM
        }

        public static void init()
        {
        }

        public static void loadAd()
        {
            Engine.Later(() => Ready |= Fill);
        }

        public static void loadAd(AdEventListener listener)
        {
            Engine.Later(() =>
            {
                Ready |= Fill;
                if (Fill)
                {
                    listener.onReceiveAd();
                }
                else
                {
                    listener.onFailedToReceiveAd();
                }
            });
        }

        public static void addBanner(BannerType type, BannerPosition position)
        {
            Engine.Later(() =>
            {
                if (Fill)
                {
                    BannerVisible = true;
                    Shown.Add("banner");
                }
            });
        }

        public static void removeBanner(BannerPosition position)
        {
            BannerVisible = false;
        }

        public static bool showAd()
        {
            if (!Ready)
            {
                return false;
            }
            Ready = false;
            Shown.Add("interstitial");
            return true;
        }

        internal static void Reset()
        {
            Fill = true;
            Shown.Clear();
            Ready = false;
            BannerVisible = false;
        }
    }
}

// Stand-in for the GoogleMobileAds plug-in's Reward (GoogleMobileAds.Api).
using System;

namespace GoogleMobileAds.Api
{
    public sealed class Reward : EventArgs
    {
        public string Type = "reward";
        public double Amount = 1;
    }
}

// Stand-in for the GoogleMobileAds plug-in's AdFailedToLoadEventArgs (GoogleMobileAds.Api).
using System;

namespace GoogleMobileAds.Api
{
    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message = "No fill";
    }
}

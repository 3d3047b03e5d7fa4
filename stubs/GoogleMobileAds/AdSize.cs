// Stand-in for the GoogleMobileAds plug-in's AdSize (GoogleMobileAds.Api).
namespace GoogleMobileAds.Api
{
    public sealed class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }
}

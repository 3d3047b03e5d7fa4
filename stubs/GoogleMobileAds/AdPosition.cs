// Stand-in for the GoogleMobileAds plug-in's AdPosition (GoogleMobileAds.Api).
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom
    }
}

/// <summary>
/// Static holder for the ad identifiers. Each getter returns a fixed string for a banner,
/// interstitial or rewarded unit, or for an app or zone ID. The private constructor keeps the class
/// from being instantiated.
/// </summary>
public class AdConfig
{
    private AdConfig()
    {
    }

    public static string GetAdmobBannerUnitID()
    {
        return "YOUR_ADMOB_BANNER_UNIT_ID";
    }

    public static string GetAdmobInterstitialUnitID()
    {
        return "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    }

    public static string GetAdmobRewardedUnitID()
    {
        return "YOUR_ADMOB_REWARDED_UNIT_ID";
    }

    public static string GetAdColonyAppId()
    {
        return "YOUR_ADCOLONY_APP_ID";
    }

    public static string GetAdColonyInterstitialZoneId()
    {
        return "YOUR_ADCOLONY_INTERSTITIAL_ZONE_ID";
    }

    public static string GetAdColonyRewardedZoneId()
    {
        return "YOUR_ADCOLONY_REWARDED_ZONE_ID";
    }
}

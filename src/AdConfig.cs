/// <summary>
/// Holds the ad network identifiers; every getter returns a fixed string literal that has to be
/// filled in per app.
/// </summary>
public class AdConfig
{
    private AdConfig()
    {
    }

    /// <summary>
    /// The value goes straight to the AdMob SDK as the banner unit.
    /// </summary>
    public static string GetAdmobBannerUnitID()
    {
        string result;
        result = "YOUR_ADMOB_BANNER_UNIT_ID";
        return result;
    }

    public static string GetAdmobInterstitialUnitID()
    {
        string result;
        result = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        return result;
    }

    public static string GetAdmobRewardedUnitID()
    {
        string result;
        result = "YOUR_ADMOB_REWARDED_UNIT_ID";
        return result;
    }

    /// <summary>
    /// AdColony needs the app id and the zone ids below to belong to the same app.
    /// </summary>
    public static string GetAdColonyAppId()
    {
        string result;
        result = "YOUR_ADCOLONY_APP_ID";
        return result;
    }

    public static string GetAdColonyInterstitialZoneId()
    {
        string result;
        result = "YOUR_ADCOLONY_INTERSTITIAL_ZONE_ID";
        return result;
    }

    public static string GetAdColonyRewardedZoneId()
    {
        string result;
        result = "YOUR_ADCOLONY_REWARDED_ZONE_ID";
        return result;
    }
}

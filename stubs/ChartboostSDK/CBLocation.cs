// Stand-in for the Chartboost plug-in's CBLocation (ChartboostSDK).
namespace ChartboostSDK
{
    public sealed class CBLocation
    {
        public static readonly CBLocation GameScreen = new CBLocation();
    }
}

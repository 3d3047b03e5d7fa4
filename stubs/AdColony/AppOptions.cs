// Stand-in for the AdColony plug-in's AppOptions (AdColony).
namespace AdColony
{
    public sealed class AppOptions
    {
    }
}

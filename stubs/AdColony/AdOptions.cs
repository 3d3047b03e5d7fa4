// Stand-in for the AdColony plug-in's AdOptions (AdColony).
namespace AdColony
{
    public sealed class AdOptions
    {
    }
}

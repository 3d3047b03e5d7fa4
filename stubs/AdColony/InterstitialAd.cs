// Stand-in for the AdColony plug-in's InterstitialAd (AdColony): a loaded ad of a zone.
namespace AdColony
{
    public sealed class InterstitialAd
    {
        public InterstitialAd(string zoneId)
        {
            ZoneId = zoneId;
        }

        public string ZoneId { get; private set; }
    }
}

// Stand-in for the AdColony plug-in's Zone (AdColony).
namespace AdColony
{
    public sealed class Zone
    {
        public Zone(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; private set; }
    }
}

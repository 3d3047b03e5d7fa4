// Stand-in for the GoogleMobileAds plug-in's AdRequest (GoogleMobileAds.Api).
namespace GoogleMobileAds.Api
{
    public sealed class AdRequest
    {
        public sealed class Builder
        {
            /// <summary>
            /// Ignores the device id, while the plug-in's builder adds it to the request's test
            /// devices.
            /// </summary>
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}

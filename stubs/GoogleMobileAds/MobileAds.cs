// Stand-in for Google Mobile Ads' MobileAds (GoogleMobileAds.Api): starts the ad service for an app id.
namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string AppId { get; private set; }

        public static void Initialize(string appId)
        {
            AppId = appId;
        }
    }
}

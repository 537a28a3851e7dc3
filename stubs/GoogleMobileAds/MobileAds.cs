// Stand-in for Google Mobile Ads' MobileAds (GoogleMobileAds.Api): starting the ad service needs nothing here.
namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }
}

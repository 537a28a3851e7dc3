// Stand-in for Google Mobile Ads' AdRequest (GoogleMobileAds.Api): a request for an ad, made by its Builder.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}

// Stand-in for Google Mobile Ads' RewardBasedVideoAd (GoogleMobileAds.Api): the one rewarded video
// ad. Loading one raises OnAdLoaded; showing a loaded one uses it up and raises OnAdRewarded.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdRewarded;

        private bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            if (OnAdRewarded != null)
            {
                OnAdRewarded(this, EventArgs.Empty);
            }
        }
    }
}

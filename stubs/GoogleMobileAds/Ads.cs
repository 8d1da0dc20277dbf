// A stand-in for the mobile ads SDK, an ad service that is not rebuilt here: only what
// GoogleMobileAdsScript calls, with no network. A load makes an advert ready at once; showing a
// ready advert writes a line that it was shown and uses it up.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class Reward : EventArgs
    {
        public double Amount;
    }

    public abstract class Ad
    {
        string unitId;
        bool loaded;

        internal void Load(string adUnitId)
        {
            unitId = adUnitId;
            loaded = true;
        }

        public bool IsLoaded() => loaded;

        public virtual void Show()
        {
            if (loaded)
            {
                loaded = false;
                Console.WriteLine("(advert) " + GetType().Name + " shown for ad unit " + unitId);
            }
        }
    }

    public class InterstitialAd : Ad
    {
        readonly string adUnitId;
        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;
        public void LoadAd(AdRequest request) => Load(adUnitId);
    }

    public class RewardBasedVideoAd : Ad
    {
        /// <summary>The reward that the ad unit is set up with in the ad service.</summary>
        const double UnitReward = 5;

        public event EventHandler<Reward> OnAdRewarded;
        public void LoadAd(AdRequest request, string adUnitId) => Load(adUnitId);

        /// <summary>Watching the video through raises its reward.</summary>
        public override void Show()
        {
            bool watched = IsLoaded();
            base.Show();
            if (watched)
            {
                OnAdRewarded?.Invoke(this, new Reward { Amount = UnitReward });
            }
        }
    }
}

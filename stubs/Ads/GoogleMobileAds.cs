// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): ads that load at once, and on Show()
// print that they show, report their events synchronously and close.
using System;
using UnityEngine;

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

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    /// <summary>Both kinds: loaded by LoadAd, shown once, then closed.</summary>
    public abstract class Ad
    {
        public event EventHandler<EventArgs> OnAdClosed;

        protected bool loaded;

        protected abstract string Kind { get; }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("Ad: " + Kind + " not loaded");
                return;
            }
            // An ad is shown once; it has to be loaded again before the next Show.
            loaded = false;
            Debug.Log("Ad: " + Kind + " shown");
            Watched();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Watched()
        {
        }
    }

    public class InterstitialAd : Ad
    {
        string adUnitId;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        protected override string Kind { get { return "interstitial"; } }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }
    }

    public class RewardBasedVideoAd : Ad
    {
        // Host setting: the viewer clicks the next rewarded video shown (reset once used).
        public static bool ClickNext;

        public event EventHandler<EventArgs> OnAdLeavingApplication;
        public event EventHandler<Reward> OnAdRewarded;

        string adUnitId;

        protected override string Kind { get { return "rewarded video"; } }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = true;
        }

        protected override void Watched()
        {
            if (ClickNext)
            {
                ClickNext = false;
                OnAdLeavingApplication?.Invoke(this, EventArgs.Empty);
            }
            // The viewer always watches to the end.
            OnAdRewarded?.Invoke(this, new Reward { Type = "point", Amount = 1 });
        }
    }
}

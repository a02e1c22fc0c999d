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

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("Ad: interstitial not loaded");
                return;
            }
            // An ad is shown once; it has to be loaded again before the next Show.
            loaded = false;
            Debug.Log("Ad: interstitial shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd
    {
        // Host setting: the viewer clicks the next rewarded video shown (reset once used).
        public static bool ClickNext;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        string adUnitId;
        bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("Ad: rewarded video not loaded");
                return;
            }
            loaded = false;
            Debug.Log("Ad: rewarded video shown");
            if (ClickNext)
            {
                ClickNext = false;
                OnAdLeavingApplication?.Invoke(this, EventArgs.Empty);
            }
            // The viewer always watches to the end.
            OnAdRewarded?.Invoke(this, new Reward { Type = "point", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

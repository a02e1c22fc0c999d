/*
 * Keeps one ad object alive across scenes, holding an interstitial ad and a rewarded video ad.
 * Each ad is loaded when it is created and loaded again when it is closed, so a fresh ad is ready
 * for the next showing. Init(prefab, receiver) creates the instance on the first call only, and
 * every call makes the caller the target of the rewarded video's callbacks. Reward and click
 * events go to that receiver and are dropped while none is set.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobUtil : MonoBehaviour {
    const string LevelInterUnitId = "level-inter";
    const string PointRewardUnitId = "point-reward";

    public static AdMobUtil I;

    // Shown after some levels.
    public InterstitialAd adLevelInter;
    // Shown to earn points.
    public RewardBasedVideoAd adPointReward;

    IRewardEventReceiver receiver;

    public static void Init(GameObject AdMobUtilPrefab, IRewardEventReceiver receiver) {
        if (I == null) {
            // Only the first call builds the instance from the prefab and loads both ads; later
            // calls skip straight to replacing the receiver.
            I = Instantiate<GameObject>(AdMobUtilPrefab).GetComponent<AdMobUtil>();
            I.Init();
            DontDestroyOnLoad(I);
        }

        // Each scene has a new controller, so every call takes the caller as the receiver.
        I.receiver = receiver;
    }

    public void Init() {
        adLevelInter = new InterstitialAd(LevelInterUnitId);
        // The handler is attached before the first LoadAd, so the reload on close is in place from
        // the start.
        adLevelInter.OnAdClosed += OnLevelInterClosed;
        adLevelInter.LoadAd(new AdRequest.Builder().Build());

        adPointReward = new RewardBasedVideoAd();
        adPointReward.OnAdRewarded += OnPointRewarded;
        adPointReward.OnAdLeavingApplication += OnPointRewardClicked;
        adPointReward.OnAdClosed += OnPointRewardClosed;
        adPointReward.LoadAd(new AdRequest.Builder().Build(), PointRewardUnitId);
    }

    void OnLevelInterClosed(object sender, EventArgs args) {
        // A closed interstitial is spent, so a new one is requested at once for the next level
        // that shows it.
        adLevelInter.LoadAd(new AdRequest.Builder().Build());
    }

    void OnPointRewarded(object sender, Reward reward) {
        if (receiver != null) {
            receiver.OnRewardVideo();
        }
    }

    void OnPointRewardClicked(object sender, EventArgs args) {
        if (receiver != null) {
            receiver.OnRewardVideoClick();
        }
    }

    void OnPointRewardClosed(object sender, EventArgs args) {
        // The rewarded video is reloaded on close whether or not the reward was earned.
        adPointReward.LoadAd(new AdRequest.Builder().Build(), PointRewardUnitId);
    }
}

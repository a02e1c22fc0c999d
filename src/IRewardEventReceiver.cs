/// <summary>
/// Implemented by the scene controllers; AdMobUtil reports rewarded video results to the current one.
/// </summary>
public interface IRewardEventReceiver {
    // The rewarded video was watched to its end.
    void OnRewardVideo();

    // The viewer clicked the rewarded video.
    void OnRewardVideoClick();
}

using UnityEngine;

public class AdsManager : SingeltonBase<AdsManager>
{
    /// <summary>
    /// Loads a rewarded video first when none is ready.
    /// </summary>
    public void ShowRewardedVideo()
    {
        TapdaqManager tapdaq = TapdaqManager.Instance;
        if (!tapdaq.IsRewardedAdReady())
        {
            tapdaq.LoadRewardedVideo();
        }
        tapdaq.ShowRewardedVideo(OnRewardedVideoWatched);
    }

    /// <summary>
    /// Pays the reward only for a video asked for as a rewarded ad, once.
    /// </summary>
    void OnRewardedVideoWatched(Tapdaq.TDVideoReward videoReward)
    {
        if (UnityAdsHelper.isRewardedAd)
        {
            UserPrefs.totalCoins += videoReward.RewardAmount;
            UserPrefs.Save();
            UnityAdsHelper.isRewardedAd = false;
        }
    }
}

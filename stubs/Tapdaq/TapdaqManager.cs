// Stand-in for the Tapdaq ad SDK: an ad service, not rebuilt. It answers through the callbacks it was given and keeps
// its own state: nothing is loaded until LoadAd or LoadRewardedVideo, and a shown ad or video is used up. A shown
// rewarded video pays rewardAmount, which is 0 until a caller sets it.
using System;
using UnityEngine;
using UnityEngine.UI;

public enum AdTypes { Interstitial, CrossPromotion, RewardedVideo }

public enum AdSizes { BANNER, LARGE }

public class AdStrategy { }

namespace Tapdaq
{
    public class TDVideoReward
    {
        public int RewardAmount;
    }
}

public class TapdaqManager : MonoBehaviour
{
    public int rewardAmount;
    Action<AdTypes, AdSizes> onAdAvailable;
    Action<AdTypes> onAdNotAvailable;
    bool adLoaded, rewardedVideoLoaded;

    /// <summary>The scene's manager, made on a new object if there is none.</summary>
    public static TapdaqManager Instance
    {
        get
        {
            TapdaqManager manager = FindObjectOfType<TapdaqManager>();
            return manager != null ? manager : new GameObject("TapdaqManager").AddComponent<TapdaqManager>();
        }
    }

    public void InitTapdaq(AdStrategy strategy, bool isTestMode, Action<AdTypes, AdSizes> adAvailable, Action<AdTypes> adNotAvailable, Action initialized)
    {
        onAdAvailable = adAvailable;
        onAdNotAvailable = adNotAvailable;
        initialized?.Invoke();
    }

    public void LoadAd(int level)
    {
        adLoaded = true;
        onAdAvailable?.Invoke(AdTypes.Interstitial, AdSizes.LARGE);
    }

    public bool IsAdLoaded()
    {
        return adLoaded;
    }

    public void ShowAd(int level)
    {
        if (!adLoaded) onAdNotAvailable?.Invoke(AdTypes.Interstitial);
        adLoaded = false;
    }

    public void ShowCrossPromotion(int level, Image image, AdSizes size)
    {
        image.enabled = true;
        onAdAvailable?.Invoke(AdTypes.CrossPromotion, size);
    }

    public void CrosspromotionAction(string action)
    {
        Debug.Log("Tapdaq: cross-promotion " + action);
    }

    public void LoadRewardedVideo()
    {
        rewardedVideoLoaded = true;
        onAdAvailable?.Invoke(AdTypes.RewardedVideo, AdSizes.LARGE);
    }

    public bool IsRewardedAdReady()
    {
        return rewardedVideoLoaded;
    }

    public void ShowRewardedVideo(Action<Tapdaq.TDVideoReward> onReward)
    {
        if (!rewardedVideoLoaded)
        {
            onAdNotAvailable?.Invoke(AdTypes.RewardedVideo);
            return;
        }
        rewardedVideoLoaded = false;
        onReward(new Tapdaq.TDVideoReward { RewardAmount = rewardAmount });
    }
}

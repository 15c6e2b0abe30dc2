/*
 * Presses the Tapdaq demo screen's buttons in order and checks the log lines and UI each one
 * produces; each step relies on the ad state left by the one before.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TapdaqDemoTests : SceneTest
{
    [Fact]
    public void DemoButtonsDriveTheAdManager()
    {
        TapdaqDemoGUI demo = Make<TapdaqDemoGUI>("Demo");
        demo.GameLevelTxt = Make<Text>();
        demo.rewardtxt = Make<Text>();
        demo.overallImg = Make<Image>();
        demo.overallImgLarge = Make<Image>();
        demo.categoryImg = Make<Image>();
        demo.categoryImgLarge = Make<Image>();
        Host.Frame();

        // Showing before loading logs the not-loaded line. After LoadAd, the next ShowAd uses up
        // the ad.
        demo.Init();
        Assert.Contains("Demo: Tapdaq Initialized", logs);
        demo.ShowAd();
        Assert.Contains("Demo: Ad Not Laoded", logs);
        demo.LoadAd();
        Assert.Contains("Demo: Ad Is Available. [Type: Interstitial, Size: LARGE]", logs);
        // Clearing the logs lets the next check see only the second ShowAd.
        logs.Clear();
        demo.ShowAd();
        Assert.DoesNotContain("Demo: Ad Not Laoded", logs);
        Assert.False(TapdaqManager.Instance.IsAdLoaded());

        // A numeric level appears in the load message, and text that is not a number gives level
        // 0.
        demo.GameLevelTxt.text = "7";
        demo.OnValueChanged();
        demo.LoadAd();
        Assert.Contains("Demo: Load Ad 7", logs);
        demo.GameLevelTxt.text = "seven";
        demo.OnValueChanged();
        Assert.Contains("Game Level: 0", logs);

        // The Show buttons re-enable their images.
        demo.overallImgLarge.enabled = false;
        demo.ShowOverAllLarge();
        Assert.True(demo.overallImgLarge.enabled);
        Assert.Contains("Demo: Ad Is Available. [Type: CrossPromotion, Size: LARGE]", logs);
        demo.categoryImg.enabled = false;
        demo.ShowCategory();
        Assert.True(demo.categoryImg.enabled);
        demo.ClickCategory();
        Assert.Contains("Tapdaq: cross-promotion GetItNow", logs);

        // The rewarded ad reads as not ready until LoadRewardedVideo runs, and showing it writes
        // the reward amount of 25 into rewardtxt.
        demo.isRewardedAdready();
        Assert.Contains("Demo: isRewardedAdReadyFalse", logs);
        TapdaqManager.Instance.rewardAmount = 25;
        demo.LoadRewardedVideo();
        demo.isRewardedAdready();
        Assert.Contains("Demo: isRewardedAdReadyTrue", logs);
        demo.ShowRewardedVideo();
        Assert.Equal("Reward:==25", demo.rewardtxt.text);
    }
}

/*
 * UI handlers that drive the Tapdaq manager singleton. They initialize it with logging callbacks,
 * load and show ads and cross-promotions for the level number typed into a text field, and show
 * rewarded video with the reward amount written to a label.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapdaqDemoGUI : MonoBehaviour
{
    public Image overallImg, categoryImg, overallImgLarge, categoryImgLarge;

    public Text rewardtxt;

    private TapdaqManager mgr;

    // Use this for initialization
    void Start()
    {
        // mgr is only fetched here, so any handler that uses it before Start has run throws.
        mgr = TapdaqManager.Instance;
    }

    // Callback for Ad Available
    public void OnAdAvailable(AdTypes type, AdSizes AdSize)
    {
        Debug.Log("Demo: Ad Is Available. [Type: " + type.ToString() + ", Size: " + AdSize + "]");
    }

    // Callback for Ad not Available
    public void onAdNotAvailable(AdTypes AdType)
    {
        Debug.Log("Demo: Ad Not Available. [Type: " + AdType.ToString() + "]");
    }

    // Callback for Tapdaq Initialized
    public void onTapdaqInitialized()
    {
        Debug.Log("Demo: Tapdaq Initialized");
    }

    public void Init()
    {
        Debug.Log("Demo: Init");
        // The three logging methods above are passed as the available, not-available and
        // initialized callbacks.
        mgr.InitTapdaq(new AdStrategy(), true, OnAdAvailable, onAdNotAvailable, onTapdaqInitialized);
    }
    public Text GameLevelTxt;
    /// <summary>
    /// Starts at 1 and changes only through OnValueChanged.
    /// </summary>
    private int GameLevelInt = 1;
    public void LoadAd()
    {
        Debug.Log("Demo: Load Ad "+ GameLevelInt);
        mgr.LoadAd(GameLevelInt);
    }

    public void ShowAd()
    {
        // An ad is shown only if the manager reports one loaded; otherwise only a log line is
        // written.
        if (mgr.IsAdLoaded())
        {
            mgr.ShowAd(GameLevelInt);
        }
        else
        {
            Debug.Log("Demo: Ad Not Laoded");
        }
    }

    public void OnValueChanged()
    {
        // A failed parse sets GameLevelInt to 0, because TryParse writes the default to its out
        // parameter.
        int.TryParse(GameLevelTxt.text, out GameLevelInt);
        Debug.Log("Game Level: " + GameLevelInt);
    }
    public void ShowOverAll()
    {
        mgr.ShowCrossPromotion(GameLevelInt, overallImg, AdSizes.BANNER);
    }

    public void ShowOverAllLarge()
    {
        mgr.ShowCrossPromotion(GameLevelInt, overallImgLarge, AdSizes.LARGE);
    }

    public void ShowCategory()
    {
        mgr.ShowCrossPromotion(GameLevelInt, categoryImg, AdSizes.BANNER);
    }

    public void ShowCategoryLarge()
    {
        mgr.ShowCrossPromotion(GameLevelInt, categoryImgLarge, AdSizes.LARGE);
    }

    public void ClickOverAll()
    {
        mgr.CrosspromotionAction("GetItNow");
    }

    public void ClickCategory()
    {
        mgr.CrosspromotionAction("GetItNow");
    }

    //API added for rewarded capability
    public void LoadRewardedVideo()
    {
        mgr.LoadRewardedVideo();
    }

    public void ShowRewardedVideo()
    {
        // RewardUser runs as the callback and writes the reward amount into rewardtxt.
        mgr.ShowRewardedVideo(RewardUser);
    }

    public void RewardUser(Tapdaq.TDVideoReward videoReward)
    {
        rewardtxt.text = "Reward:=="+ videoReward.RewardAmount;
    }

    public void isRewardedAdready()
    {
        Debug.Log("Demo: isRewardedAdReady"+ mgr.IsRewardedAdReady());
    }

    private void OnGUI()
    {

    }
}

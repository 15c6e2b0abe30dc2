/// <summary>
/// isRewardedAd marks the next video as one that pays coins.
/// </summary>
public class UnityAdsHelper
{
    public static bool isRewardedAd;
}

/// <summary>
/// How a rewarded video ended, as AdsManager maps the ad network's result.
/// </summary>
public enum RewardVideoResults
{
    Completed,
    Skipped,
    Failed
}

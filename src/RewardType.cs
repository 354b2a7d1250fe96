/// <summary>
/// Kinds of reward a rewarded video can carry; only Cash is defined.
/// </summary>
public enum RewardType
{
    Cash
}

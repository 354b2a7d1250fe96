/// <summary>
/// Four enemy kinds; None is the zero value an unset field holds.
/// </summary>
public enum EnemyType
{
    None,
    SkyDiver,
    Commando,
    Soldier
}

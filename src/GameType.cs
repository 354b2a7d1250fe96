/// <summary>
/// Two play modes, mission or roaming; Mission is the zero value.
/// </summary>
public enum GameType
{
    Mission,
    Roaming
}

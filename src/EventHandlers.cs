using UnityEngine;

/// <summary>
/// Saves the player's totals in PlayerPrefs and passes each new total to every BaseUI in the scene.
/// </summary>
public static class EventHandlers
{
    public static int getTotalCash()
    {
        return PlayerPrefs.GetInt("TotalCash", 0);
    }

    /// <summary>
    /// change is added to the balance, so a purchase passes a negative value.
    /// </summary>
    public static void updateCash(int change)
    {
        int total = getTotalCash() + change;
        PlayerPrefs.SetInt("TotalCash", total);
        foreach (BaseUI ui in Object.FindObjectsOfType<BaseUI>())
            ui.PlayerCashUpdated(total);
    }

    public static void updatePlayer(string playerName)
    {
        foreach (BaseUI ui in Object.FindObjectsOfType<BaseUI>())
            ui.PlayerInfo(playerName);
    }

    public static void UpdateCivilianKills(int kills)
    {
        int total = PlayerPrefs.GetInt("Kills_Civilians", 0) + kills;
        PlayerPrefs.SetInt("Kills_Civilians", total);
        foreach (BaseUI ui in Object.FindObjectsOfType<BaseUI>())
            ui.CiviliansKills(total);
    }

    public static void UpdateGangsterKills(int kills)
    {
        int total = PlayerPrefs.GetInt("Kills_Gangster", 0) + kills;
        PlayerPrefs.SetInt("Kills_Gangster", total);
        foreach (BaseUI ui in Object.FindObjectsOfType<BaseUI>())
            ui.GangsterKills(total);
    }

    public static void UpdateGameTime(float seconds)
    {
        float total = PlayerPrefs.GetFloat("GameTime", 0) + seconds;
        PlayerPrefs.SetFloat("GameTime", total);
        foreach (BaseUI ui in Object.FindObjectsOfType<BaseUI>())
            ui.PlayerGameTime(total);
    }
}

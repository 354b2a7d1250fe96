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
        int total = Add("TotalCash", change);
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
        int total = Add("Kills_Civilians", kills);
        foreach (BaseUI ui in Object.FindObjectsOfType<BaseUI>())
            ui.CiviliansKills(total);
    }

    public static void UpdateGangsterKills(int kills)
    {
        int total = Add("Kills_Gangster", kills);
        foreach (BaseUI ui in Object.FindObjectsOfType<BaseUI>())
            ui.GangsterKills(total);
    }

    static int Add(string key, int change)
    {
        int total = PlayerPrefs.GetInt(key, 0) + change;
        PlayerPrefs.SetInt(key, total);
        return total;
    }

    public static void UpdateGameTime(float seconds)
    {
        float total = PlayerPrefs.GetFloat("GameTime", 0) + seconds;
        PlayerPrefs.SetFloat("GameTime", total);
        foreach (BaseUI ui in Object.FindObjectsOfType<BaseUI>())
            ui.PlayerGameTime(total);
    }
}

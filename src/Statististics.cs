/*
 * Stats panel that receives BaseUI callbacks and writes the player name, cash, kill counts and
 * play time into its Text fields. Awake passes zero to each EventHandlers update.
 */
using UnityEngine;
using UnityEngine.UI;

public class Statististics : BaseUI
{
    /// <summary>
    /// Flipped by SwitchToggleStats; isReady is flipped by SwitchToggle.
    /// </summary>
    [HideInInspector] public bool isStatMenu = false;
    public Text SelectedPlayerNameTxt, PlayerCashTxt, TotalKills_CiviliansTxt,TotalKills_GangstersTxt,GameplayTimerTxt;
    public void SwitchToggleStats()
    {
        isStatMenu = !isStatMenu;
    }
    public void Awake()
    {
        EventHandlers.UpdateCivilianKills(0);
        EventHandlers.updateCash(0);
        EventHandlers.UpdateGameTime(0);
        EventHandlers.UpdateGangsterKills(0);
    }

    public override void PlayerCashUpdated(int PlayerCash)
    {
        PlayerCashTxt.text = "$ " + PlayerCash.ToString();
    }
    public override void PlayerInfo(string PlayerName)
    {
        SelectedPlayerNameTxt.text = PlayerName;
    }

    /// <summary>
    /// TimeSpan.Hours is only the hours part within a day, so whole days are dropped: 90061 seconds
    /// shows as "01h 01m 01s".
    /// </summary>
    public override void PlayerGameTime(float GameTime)
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(GameTime);
        GameplayTimerTxt.text = string.Format("{0:D2}h {1:D2}m {2:D2}s",t.Hours,t.Minutes,t.Seconds);
    }

    public override void CiviliansKills(int CivilianKills)
    {
       TotalKills_CiviliansTxt.text = CivilianKills.ToString();
    }

    public override void GangsterKills(int GangsterKills)
    {
        TotalKills_GangstersTxt.text = GangsterKills.ToString();
    }

    [HideInInspector] public bool isReady = true;
    [HideInInspector] public string TextInfo = string.Empty;

    public void SwitchToggle()
    {
        isReady = !isReady;
    }
}

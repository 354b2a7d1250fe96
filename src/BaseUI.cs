using UnityEngine;

/// <summary>
/// Base of the menu screens that EventHandlers keeps up to date. Each update does nothing unless a
/// screen overrides it.
/// </summary>
public class BaseUI : MonoBehaviour
{
    public virtual void PlayerCashUpdated(int PlayerCash) { }
    public virtual void PlayerInfo(string PlayerName) { }
    public virtual void PlayerGameTime(float GameTime) { }
    public virtual void CiviliansKills(int CivilianKills) { }
    public virtual void GangsterKills(int GangsterKills) { }
}

/// <summary>
/// tasksPanel's children follow this order; None's child is the hint panel.
/// </summary>
public enum MissionTypes
{
    ReachAtPoint,
    EleminateEnemy,
    CommandoFight,
    TanksBattle,
    None
}

/// <summary>
/// The same panel as MissionCompleted, shown when the mission is lost.
/// </summary>
public class MissionFailed : MissionCompleted
{
}

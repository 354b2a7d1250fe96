using UnityEngine;

/// <summary>
/// Sits on a mission object and describes that mission to the HUD.
/// </summary>
public class MissionPoint : MonoBehaviour
{
    public enum LevelType
    {
        Roaming,
        Kill_Gangsters,
        Bike_Steeling_Roaming,
        Vehicle_Steeling_Roaming
    }
    public LevelType typeOfLevel;
    [TextArea(3, 10)]
    public string objective;
    // Time limit in seconds.
    public float time;

    public string getObjective()
    {
        return objective;
    }

    public float getTime()
    {
        return time;
    }
}

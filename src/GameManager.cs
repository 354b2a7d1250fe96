using UnityEngine;

/// <summary>
/// Keeps the play clock of the current mission and fires the player's vehicle gun.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager _instance;

    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }

    [Header("----------Vehicle------------")]
    public GameObject vehicleBullet;
    public Transform vehicleFirePoint;

    // Seconds played in the current mission.
    public float CurrentTime;

    public MissionPoint CurrentMission
    {
        get { return getCurrentMissionSelected(); }
    }

    public MissionPoint getCurrentMissionSelected()
    {
        KS_GameController controller = KS_GameController.Instance;
        return controller.missions[controller.currentMission].missionObject.GetComponent<MissionPoint>();
    }

    void Start()
    {
        KS_GameController.Instance.RefClass.UiManager.UpdateHUDUI(CurrentMission);
    }

    void Update()
    {
        CurrentTime += Time.deltaTime;
    }

    /// <summary>
    /// Adds the mission's play time to the saved total and clears the mission HUD.
    /// </summary>
    public void ResetMissionState()
    {
        EventHandlers.UpdateGameTime(CurrentTime);
        CurrentTime = 0;
        KS_GameController.Instance.RefClass.UiManager.ResetUI();
    }

    public void FirePlayerVehicle()
    {
        Instantiate(vehicleBullet, vehicleFirePoint.position, vehicleFirePoint.rotation);
    }
}

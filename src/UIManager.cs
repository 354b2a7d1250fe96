/*
 * Drives the in-game HUD: cash, kill counters, police threat, mission timers and the caller, shoot
 * and tank controls. Awake registers this instance with KS_GameController and starts a coroutine
 * that sets the mission task panel's visibility after three seconds. UpdateHUDUI shows one of four
 * mission-specific object groups for the given level type, hides the other three and seeds that
 * group's timer from GameManager, while ResetUI hides all four. The timer texts share one "00h 00m
 * 00s" format built from TimeSpan components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour{

	public MissionCall MissionReceived;
	public MissionCompleted MissionCompleted;
	public MissionFailed MissionFailed;
	public BustedPolice Busted;
    public PlayerDeadUI  playerDeadUI;
    [Space(10), Header("HUD Elements")]
	public Text TimerTxt;
    public Text _bikeRideTimeTxt;
    public Text _carRideTimeTxt;
    public Text CiviliansKillCountTxt;
    public Text GangsterKillCountTxt;
	public Text CashTxt;
    public GameObject[] OnCiviliansKillsMissionUI;
    public GameObject[] OnGangsterKillsMissionUI;
    public GameObject[] OnBikeRidingMissionUI;
    public GameObject[] OnCarRidingMissionUI;
    public PoliceFine PoliceThreat;
    public GameObject CallerPanel;
    public GameObject ShootBtn;
    public GameObject tankTouchPad;
    [Header("Mission Task")]
    public GameObject tasksPanel;
    public Sprite taskCheckMark;
    public GameObject storePermission;

	public void UpdateCollectedCash(int value)
	{
		CashTxt.text ="$ "+ value.ToString();
	}

	//#####HUD Elements
	public void ShowCaller(bool active)
	{
		CallerPanel.SetActive(active);
	}

    public void enableShootBtn(bool _enable)
    {
        ShootBtn.SetActive(_enable);
    }
    public void ShowTankTouchPad(bool isActive)
    {
        tankTouchPad.SetActive(isActive);
    }



	public void Shooting()
	{
		GameManager.Instance.FirePlayerVehicle();
	}

    /// <summary>
    /// Hides every mission group, leaving none shown.
    /// </summary>
    public void ResetUI()

    {

        foreach(GameObject go in OnCiviliansKillsMissionUI)

        {

            go.SetActive(false);

        }

        foreach (GameObject go in OnGangsterKillsMissionUI)

        {

            go.SetActive(false);

        }
        foreach (GameObject go in OnBikeRidingMissionUI)
        {

            go.SetActive(false);

        }
        foreach (GameObject go in OnCarRidingMissionUI)
        {

            go.SetActive(false);

        }
    }
    /// <summary>
    /// Level types other than the four handled leave every group as it was. The timer is set inside
    /// each loop, so it is written once per object in the group with the same value; an empty group
    /// sets no timer.
    /// </summary>
    public void UpdateHUDUI(MissionPoint mp)
    {     
        if (mp.typeOfLevel == MissionPoint.LevelType.Bike_Steeling_Roaming)
        {
            foreach (GameObject go in OnCiviliansKillsMissionUI)
            {
                go.SetActive(false);

            }

            foreach (GameObject go in OnGangsterKillsMissionUI)
            {
                go.SetActive(false);

            }
            foreach (GameObject go in OnCarRidingMissionUI)
            {

                go.SetActive(false);

            }

            foreach (GameObject go in OnBikeRidingMissionUI)
            {
                go.SetActive(true);

                // Starts the bike countdown at the mission's full time, with nothing ridden yet
                // and the text dimmed.
                setBikeRideTimer(GameManager.Instance.getCurrentMissionSelected().getTime(), 0, false);

            }
        }

        else if (mp.typeOfLevel == MissionPoint.LevelType.Vehicle_Steeling_Roaming)
        {
            foreach (GameObject go in OnCiviliansKillsMissionUI)
            {
                go.SetActive(false);

            }

            foreach (GameObject go in OnGangsterKillsMissionUI)
            {
                go.SetActive(false);

            }
            foreach (GameObject go in OnBikeRidingMissionUI)
            {
                go.SetActive(false);

            }

            foreach (GameObject go in OnCarRidingMissionUI)
            {
                    
                go.SetActive(true);

                // Same start as the bike timer: full mission time, nothing ridden, text dimmed.
                setCarRideTimer(GameManager.Instance.getCurrentMissionSelected().getTime(), 0, false);


            }
        }

        else if (mp.typeOfLevel == MissionPoint.LevelType.Roaming)
        {
            foreach (GameObject go in OnGangsterKillsMissionUI)
            {
                go.SetActive(false);

            }
            foreach (GameObject go in OnBikeRidingMissionUI)
            {
                go.SetActive(false);

            }

            foreach (GameObject go in OnCarRidingMissionUI)
            {

                go.SetActive(false);

            }

            // Roaming reuses the civilian-kill group and shows GameManager's CurrentTime rather
            // than a mission time limit.
            foreach (GameObject go in OnCiviliansKillsMissionUI)

            {

                go.SetActive(true);
                setTimer(GameManager.Instance.CurrentTime);

            }
        }
        else if(mp.typeOfLevel == MissionPoint.LevelType.Kill_Gangsters)
        {
            foreach (GameObject go in OnCiviliansKillsMissionUI)

            {

                go.SetActive(false);

            }
            foreach (GameObject go in OnBikeRidingMissionUI)
            {

                go.SetActive(false);

            }

            foreach (GameObject go in OnCarRidingMissionUI)
            {

                go.SetActive(false);

            }

            foreach (GameObject go in OnGangsterKillsMissionUI)

            {

                go.SetActive(true);
                setTimer(GameManager.Instance.getCurrentMissionSelected().getTime());

            }
        }
    }

	public void UpdateCivilianKills(int kills)
	{
		CiviliansKillCountTxt.text = kills.ToString();

	}

	/// <summary>
	/// Only an exact match hides the counter: with a target of 5, the text's parent is hidden at
	/// 5/5, while 6/5 would stay visible.
	/// </summary>
	public void UpdateTargetKills(int killTarget, int totalTarget)
	{
        print("Killed: " + killTarget);
		GangsterKillCountTxt.text =killTarget.ToString() + "/" +totalTarget.ToString();
        if (killTarget.Equals(totalTarget))
        {
            GangsterKillCountTxt.transform.parent.gameObject.SetActive(false);
        }
        
	}

	/// <summary>
	/// The threat display is hidden at zero or below, but the level is still passed to it.
	/// </summary>
	public void UpdatePoliceThreat(int currentThreat, int totalThreat)
	{
		if (currentThreat > 0)
		{
			PoliceThreat.gameObject.SetActive(true);
		}
		else
		{
			PoliceThreat.gameObject.SetActive(false);
		}
		PoliceThreat.setThreatLevel(currentThreat);
	}
	/// <summary>
	/// For example 3725 seconds shows as "01h 02m 05s"; whole days are dropped because Hours is
	/// only the part within a day.
	/// </summary>
	public void setTimer(float t)
	{
		System.TimeSpan temp = System.TimeSpan.FromSeconds(t);
		TimerTxt.text = string.Format("{0:D2}h {1:D2}m {2:D2}s", temp.Hours, temp.Minutes, temp.Seconds);
	}

    /// <summary>
    /// Shows time left as totalTime - rideTime: a total of 300 and a ride of 45 give 255 seconds,
    /// shown as "00h 04m 15s". If rideTime passes totalTime the components turn negative and print
    /// with a minus sign. enable fades the text to full opacity over one second, otherwise to half;
    /// the last argument ignores Time.timeScale.
    /// </summary>
    public void setBikeRideTimer(float totalTime , float rideTime  , bool enable)

    {

        System.TimeSpan temp = System.TimeSpan.FromSeconds(totalTime - rideTime);
 
        _bikeRideTimeTxt.text = string.Format("{0:D2}h {1:D2}m {2:D2}s", temp.Hours, temp.Minutes, temp.Seconds);
 
        if (enable)
 
        {
 
            _bikeRideTimeTxt.CrossFadeAlpha(1, 1, true);
 
        }
 
        else
 
        {
 
            _bikeRideTimeTxt.CrossFadeAlpha(0.5f, 1, true);
 
        }

    }

    /// <summary>
    /// Same arithmetic and fading as setBikeRideTimer, applied to the car ride text.
    /// </summary>
    public void setCarRideTimer(float totalTime , float rideTime , bool enable)

    {

        System.TimeSpan temp = System.TimeSpan.FromSeconds(totalTime - rideTime);
 
        _carRideTimeTxt.text = string.Format("{0:D2}h {1:D2}m {2:D2}s", temp.Hours, temp.Minutes, temp.Seconds);
 
        if (enable)
 
        {
 
            _carRideTimeTxt.CrossFadeAlpha(1, 1, true);
 
        }
 
        else
 
        {
 
            _carRideTimeTxt.CrossFadeAlpha(0.5f, 1, true);
 
        }

    }




    /// <summary>
    /// KS_GameController.Instance and its RefClass must already exist when this Awake runs.
    /// </summary>
    private void Awake()
    {
         KS_GameController.Instance.RefClass.UiManager = this;
         StartCoroutine(ShowTaskPanel());
    }

    /// <summary>
    /// childIndex selects a task row under tasksPanel, and that row's second child must hold the
    /// Image that receives the check mark.
    /// </summary>
    public void SetTaskImage(int childIndex)
    {
        tasksPanel.transform.GetChild(childIndex).GetChild(1).GetComponent<Image>().sprite = taskCheckMark;
    }

    /// <summary>
    /// After a three-second wait, shows the panel's parent only in Mission games and hides it
    /// otherwise; the check runs once per Awake.
    /// </summary>
    IEnumerator ShowTaskPanel()
    {
        yield return new WaitForSeconds(3);
        if (KS_GameController.Instance.gameType.Equals(GameType.Mission))
        {
            tasksPanel.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            tasksPanel.transform.parent.gameObject.SetActive(false);
        }
        StopCoroutine("ShowTaskPanel");
    }
}//Class

/*
 * Central scene controller reached through the Instance singleton. It picks the player object from
 * PlayerPrefs, activates the saved mission and places player, tank and heli at that mission's
 * spawn points, and keeps kill counts per target type. EnemyDead advances the counts, updates the
 * UI and, when a target is reached, brings in police, advances the mission point or resets the
 * target. The mission end paths compute a cash reward from the lifetime kill totals, add it to the
 * saved total and count the on-screen cash up one unit per frame. Other components register
 * themselves in RefClass during their Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;


public class KS_GameController : MonoBehaviour {

    [Serializable]
    public class Mission
    {
        public string name;
        public GameObject missionObject;
        public Transform playerPosition;
        public Transform tankPosition;
        public Transform heliposition;
    }
    [Serializable]
    public class KillCount
    {
        [Header("Enemies")]
        public int totalEnemiesKill;
        public int enemiesKillCount;
        public int enemiesKill;
        [Header("Civilian")]
        public int totalCivilianKill;
        public int civilianKillCount;
        public int civilianKill;
        [Header("PoliceMan")]
        public int totalPoliceManKill;
        public int policeKillCount;
        public int policeKill;
    }
    [Serializable]
    public class ReferenceClasses
    {
        public MissionCamera MissionCamera;
        public KS_MissionManager MissionManager;
        public UIManager UiManager;
        public CustomTouchPad touchPad;
        public MissionWeaponStore missionWeaponStore;
        public CreateAI creatAI;

    }
    private static KS_GameController _instance;

    /// <summary>
    /// The first access runs FindObjectOfType and caches the result; if no controller is in the
    /// scene it returns null.
    /// </summary>
    public static KS_GameController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KS_GameController>();
            }
            return _instance;
        }
    }


    public List<Mission> missions = new List<Mission>();

    [Header("----------Player------------")]
    public GameObject player;
    public GameObject playerHead;
    public List<GameObject> gamePlayers;
    public GameObject tank;
    public GameObject heli;
    public GameObject mainCamera;

    const string currentPlayerString = "CurrentPlayer";
    public GameType gameType;
    public int currentMission = 0;
    public bool testCurrentMission = false;

    //**************Mission******************//

    public const string gameMissionString = "GameMission";
    public KillCount killCount;
    public static bool CheckRemoveAds = false;

    public ReferenceClasses RefClass;

    void OnEnable()
    {
        SetPlayer();
    }
    int getCurrentPlayerNo()
    {
        return PlayerPrefs.GetInt(currentPlayerString, 0);
    }
    /// <summary>
    /// Runs from both OnEnable and Awake; once player is set it returns at once, so only the first
    /// call picks a player.
    /// </summary>
    void SetPlayer()
    {
        if (player != null)
        {
            return;
        }
        print("zalnoro player");
        // The saved CurrentPlayer index (default 0) selects from gamePlayers; an index out of
        // range or a null entry only logs an error and leaves player null. playerHead is the
        // player's first child, so each player needs at least one child.
        if (getCurrentPlayerNo() < gamePlayers.Count)
        {
            if (gamePlayers[getCurrentPlayerNo()] != null)
            {
                player = gamePlayers[getCurrentPlayerNo()];
                playerHead = player.transform.GetChild(0).gameObject;
            }
            else
            {
                Debug.LogError("Player is null in list ");
            }
        }
        else
        {
            Debug.LogError("Players List out of Range ");
        }
    }

    void Awake()
    {
        SetPlayer();
        // currentMission is the saved GameMission index, and only the Mission game type activates
        // it.
        currentMission = GetCurrentMission();
        if (gameType.Equals(GameType.Mission))
        {
            ActiveCurrentMission();
        }
        if (SoundController.Instance != null)
        {
            SoundController.Instance.PlayGamePlaySound();
        }
    }
    void Start()
    {
        // The police and civilian targets both start at 2 kills.
        setMissionKill(2, VALSANO.Type.PoliceMan);
        setMissionKill(2, VALSANO.Type.Civilian);
        if (AdsManager.Instance)
            AdsManager.Instance.CanvasObj = this.gameObject;
    }

    /// <summary>
    /// currentMission must be a valid index into missions; each spawn point is optional, and a
    /// missing one leaves that object where it is.
    /// </summary>
    void ActiveCurrentMission()
    {
        missions[currentMission].missionObject.SetActive(true);
        if (missions[currentMission].playerPosition)
        {

            player.transform.position = missions[currentMission].playerPosition.position;
            player.transform.rotation = missions[currentMission].playerPosition.rotation;
            player.SetActive(true);
        }
        if (missions[currentMission].tankPosition)
        {

            tank.transform.position = missions[currentMission].tankPosition.position;
            tank.transform.rotation = missions[currentMission].tankPosition.rotation;
            tank.SetActive(true);
        }
        if (missions[currentMission].heliposition)
        {

            heli.transform.position = missions[currentMission].heliposition.position;
            heli.transform.rotation = missions[currentMission].heliposition.rotation;
            heli.SetActive(true);
        }
    }
    /// <summary>
    /// Picks a random index in [1, missions.Count), so index 0 is never picked here; with 4
    /// missions the result is 1, 2 or 3. If it equals the saved one it rerolls once, so a repeat
    /// can still happen. GetCurrentMission reads the stored result.
    /// </summary>
    public void SetNextMission()
    {
        int randomNo = PlayerPrefs.GetInt(gameMissionString,0);
        if (randomNo >= 0)
        {
            int j = UnityEngine.Random.Range(1, missions.Count);
            if (j.Equals(randomNo))
            {
                j = UnityEngine.Random.Range(1, missions.Count);
            }
            randomNo = j;
        }
        print("GameMission :" + randomNo);
        PlayerPrefs.SetInt(gameMissionString, randomNo);
    }
    public int GetCurrentMission()
    {
        return PlayerPrefs.GetInt(gameMissionString,0);
    }
    /// <summary>
    /// Sets the target and zeroes its progress counter; any type other than PoliceMan or Civilian
    /// sets the enemy target.
    /// </summary>
    public void setMissionKill(int missionKills,VALSANO.Type type)
    {
        if (type.Equals(VALSANO.Type.PoliceMan))
        {
            killCount.policeKill = missionKills;
            killCount.policeKillCount = 0;
        }
        else if (type.Equals(VALSANO.Type.Civilian))
        {
            killCount.civilianKill = missionKills;
            killCount.civilianKillCount = 0;
        }
        else
        {
            killCount.enemiesKill = missionKills;
            killCount.enemiesKillCount = 0;
        }
    }
    /// <summary>
    /// Example with the civilian target of 2: the first kill shows 1/2, the second shows 2/2, calls
    /// in 2 policemen and 1 police vehicle when isPolice is set, and resets the counter to 0. The
    /// enemy branch does not reset its counter when it advances the mission point.
    /// </summary>
    public void EnemyDead(VALSANO.Type type)
    {
        if (type.Equals(VALSANO.Type.PoliceMan))
        {
            killCount.totalPoliceManKill++;
            killCount.policeKillCount++;
            RefClass.UiManager.UpdateTargetKills(killCount.policeKillCount, killCount.policeKill);
            if (killCount.policeKillCount >= killCount.policeKill)
            {
                RefClass.creatAI.DeactivatePolice();
                setMissionKill(2, VALSANO.Type.PoliceMan);
            }
        }
        else if (type.Equals(VALSANO.Type.Civilian))
        {
            killCount.totalCivilianKill++;
            killCount.civilianKillCount++;
            RefClass.UiManager.UpdateTargetKills(killCount.civilianKillCount, killCount.civilianKill);
            if (killCount.civilianKillCount >= killCount.civilianKill)
            {
                if (RefClass.creatAI.isPolice)
                {
                    RefClass.creatAI.ActivatePoliceMan(2);
                    RefClass.creatAI.ActivatePoliceVehicle(1);
                }
                setMissionKill(2, VALSANO.Type.Civilian);
            }
        }
        else
        {
            killCount.totalEnemiesKill++;
            killCount.enemiesKillCount++;
            RefClass.UiManager.UpdateTargetKills(killCount.enemiesKillCount, killCount.enemiesKill);
            if (killCount.enemiesKillCount >= killCount.enemiesKill)
            {
                RefClass.MissionManager.ActiveCurrentMissionPoint();
                
            }
                
        }
    }

    private int GetMissionCompleteReward()
    {
        // Only the enemy and civilian totals are saved here; the police total is used in the
        // reward but not stored.
        PlayerPrefs.SetInt("Kills_Gangster", killCount.totalEnemiesKill);
        PlayerPrefs.SetInt("Kills_Civilians", killCount.totalCivilianKill);
        // Example: 3 enemies, 1 civilian, 2 police gives 300 - 10 + 40 = 330. This sum is not
        // floored.
        int reward = (killCount.totalEnemiesKill * 100 ) + (killCount.totalCivilianKill * -10) + (killCount.totalPoliceManKill * 20);
        SetTotalCash(reward);
        return reward;
    }

    private int GetMissionFailReward()
    {
        // Example: 3 enemies, 1 civilian, 2 police gives 150 - 20 + 40 = 170. The result is
        // floored at 0.
        int reward =(killCount.totalEnemiesKill * 50 ) + (killCount.totalCivilianKill * -20) + (killCount.totalPoliceManKill * 20);
        if (reward < 0)
        {
            reward = 0;
        }

        SetTotalCash(reward);
        return reward;
    }
    
    /// <summary>
    /// Shows the completion panel with the objective and reward, then resets GameManager's mission
    /// state. An even currentMission asks AdsManager for the rate-us popup; an odd one sets the
    /// static CheckRemoveAds flag instead.
    /// </summary>
    public void MissionCompleted()
    {
        RefClass.UiManager.MissionCompleted.gameObject.SetActive(true);
        RefClass.UiManager.MissionCompleted.setDetails(GameManager.Instance.CurrentMission.getObjective(),"You have successfully completed the mission!",GetMissionCompleteReward());
        GameManager.Instance.ResetMissionState();
        
        if (currentMission % 2 == 0)
        {
            if (AdsManager.Instance)
                AdsManager.Instance.ShowRateUsPopUp();
        }
        else
            CheckRemoveAds = true;

    }
    public void MissionFailed()
    {
        RefClass.UiManager.MissionFailed.gameObject.SetActive(true);
        RefClass.UiManager.MissionFailed.setDetails(GameManager.Instance.CurrentMission.getObjective(), "Mission Failed !", GetMissionFailReward());
        GameManager.Instance.ResetMissionState();
    }

    public int GetTotalCash()
    {
        return PlayerPrefs.GetInt("TotalCash", 0);
    }
    /// <summary>
    /// The new total is saved at once, so PlayerPrefs holds the final value while the UI is still
    /// counting. Example: a total of 500 plus 30 sets updateMin 500 and updateMax 530, and the UI
    /// shows 501 through 530 over 30 frames. A zero or negative amount updates the UI straight to
    /// the new total.
    /// </summary>
    public void SetTotalCash(int extraCash)
    {
        int updatedCash = GetTotalCash() + extraCash;
        
        updateMin = updatedCash - extraCash;
        updateMax = updatedCash;
        if (extraCash > 0)
        {
            StartCoroutine(UpdateUICash());
        }else
        {
            RefClass.UiManager.UpdateCollectedCash(updatedCash);
        }
        
        PlayerPrefs.SetInt("TotalCash", updatedCash);
    }

    /// <summary>
    /// Bounds of the on-screen count, shared by every running UpdateUICash chain and overwritten by
    /// each SetTotalCash call.
    /// </summary>
    int updateMin;
    int updateMax;
    /// <summary>
    /// Each step adds one to updateMin, shows it, waits a frame and starts a fresh coroutine for
    /// the next step until updateMin reaches updateMax.
    /// </summary>
    IEnumerator UpdateUICash()
    {
        if(updateMin < updateMax)
        {
            updateMin++;
            RefClass.UiManager.UpdateCollectedCash(updateMin);
            yield return null;
            StopCoroutine("UpdateUICash");
            StartCoroutine(UpdateUICash());
        }else
        {
            StopCoroutine("UpdateUICash");   
        }
    }
}

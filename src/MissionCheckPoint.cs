/*
 * Registers a mission checkpoint with the mission manager at start, and each time it is enabled
 * for a combat mission type, sets the soldier kill target.
 */
using UnityEngine;

public class MissionCheckPoint : MonoBehaviour {
		
	public int priorityIndex;
	public MissionTypes missionType;
	public GameObject CamFollowObj;
	public GameObject missionObject;
	public int enemiesKills;
	void Start () {
			KS_GameController.Instance.RefClass.MissionManager.AddMissonItem(priorityIndex,missionType,gameObject,missionObject,CamFollowObj);	
	}
		
		void OnEnable()
		{
			// Only these three mission types set a kill count.
			if(missionType.Equals(MissionTypes.CommandoFight) || missionType.Equals(MissionTypes.EleminateEnemy) || missionType.Equals(MissionTypes.TanksBattle))
			{
				KS_GameController.Instance.setMissionKill(enemiesKills,VALSANO.Type.Soldier);
			}
		}
	void Update () {
	
	}
	
}

/*
 * Drives a mission's checkpoint sequence from trigger contacts on this object. Touching a
 * MissionCheckPoint records its type and priority index, hides it, shows the task panel for that
 * type and activates the point's mission object. Other contacts open weapon store prompts, collect
 * gifts, open doors or fail the mission on LowerGround. Checkpoints are registered through
 * AddMissonItem, which counts maxMissionPoints. ActiveCurrentMissionPoint, called on reaching a
 * point or by KS_GameController when the enemy target is met, marks the current point done and
 * reveals the next one, or finishes the mission after the last.
 */
using UnityEngine;
using System.Collections;
using System;

public class KS_MissionManager : MonoBehaviour {
    [Serializable]
    public class MissionPoints
    {
        /// <summary>
        /// The array must already have a slot for every id passed to AddMissonItem.
        /// </summary>
        public Detail[] detail;
    }
    [Serializable]
    public class Detail
    {
        public string name;
        public MissionTypes type;
        public bool isCompleted;
        public int index;
        public GameObject checkPoint;
        public GameObject MissionOBJ;
        public GameObject camFollow;
    }
    public MissionTypes missionType;
    /// <summary>
    /// The priorityIndex of the last checkpoint entered; the next point is missionIndex + 1, so
    /// priority indices must follow the order of detail.
    /// </summary>
    public int missionIndex = 0;
    /// <summary>
    /// Counts AddMissonItem calls, so registering the same id twice counts it twice.
    /// </summary>
    public int maxMissionPoints;
    public int nextMissionPoint;
    public MissionPoints missionPoints;

	void Awake () {
        KS_GameController.Instance.RefClass.MissionManager = this;
    }
	
	void Start () {
        
    }
	
	void Update () {
	
	}
    void OnTriggerEnter(Collider col)
    {

        // Each contact is handled by the first matching component in this else-if order only.
        if (col.gameObject.GetComponent<MissionCheckPoint>())
        {
            MissionCheckPoint missionCheckPoint = col.gameObject.GetComponent<MissionCheckPoint>();
            if (missionCheckPoint)
            {
                missionType = missionCheckPoint.missionType;
                missionIndex = missionCheckPoint.priorityIndex;
                missionCheckPoint.gameObject.SetActive(false);
                ShowTaskPopUp();
                StartCoroutine(MissionAction());
            }

        }
        else if (col.gameObject.GetComponent<MissionWeaponStore>())
        {
            MissionWeaponStore missionWeaponStore = col.gameObject.GetComponent<MissionWeaponStore>();
            KS_GameController.Instance.RefClass.missionWeaponStore = missionWeaponStore;

            // The store prompt opens only when it is not already showing and the store is not
            // purchased. The camera turns toward cameraLookAt when one is set, and OnTriggerExit
            // reverses both.
            if (!KS_GameController.Instance.RefClass.UiManager.storePermission.activeInHierarchy && !missionWeaponStore.isPurchased)
            {
                KS_GameController.Instance.RefClass.UiManager.storePermission.SetActive(true);
            }

                if (missionWeaponStore && missionWeaponStore.cameraLookAt != null)
                {
                    KS_GameController.Instance.RefClass.MissionCamera.LookAtPosition(missionWeaponStore.cameraLookAt);
                }
        }
        else if (col.gameObject.GetComponent<GiftCollecter>())
        { 
            GiftCollecter giftCollecter = col.gameObject.GetComponent<GiftCollecter>();
            if (giftCollecter && !giftCollecter.isCollected)
            {
                giftCollecter.CollectGift();

            }
        }
        else if (col.gameObject.GetComponent<AutomaticDoorSystem>())
        {
            AutomaticDoorSystem doorSystem = col.gameObject.GetComponent<AutomaticDoorSystem>();
            // OpenDoor is called only when the door's state is not Open.
            if(doorSystem && !doorSystem.door.Equals(AutomaticDoorSystem.Door.Open))
            {
                doorSystem.OpenDoor();
            }
        }
        else if (col.gameObject.GetComponent<LowerGround>())
        {
            LowerGround lowerGround = col.gameObject.GetComponent<LowerGround>();
            if (lowerGround)
            {
                lowerGround.OnLowerGround();

            }

        }
    }
    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.GetComponent<MissionWeaponStore>())
        {
            MissionWeaponStore missionWeaponStore = col.gameObject.GetComponent<MissionWeaponStore>();
            if (missionWeaponStore && missionWeaponStore.cameraLookAt != null)
            {
                KS_GameController.Instance.RefClass.MissionCamera.EndLerp();
            }

            if (KS_GameController.Instance.RefClass.UiManager.storePermission.activeInHierarchy)
            {
                KS_GameController.Instance.RefClass.UiManager.storePermission.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills slot id of detail and counts it. Every id except 0 starts hidden, so only the first
    /// checkpoint is visible at the start and later ones appear through ActiveCurrentMissionPoint.
    /// </summary>
    public void AddMissonItem(int id, MissionTypes _type, GameObject thisGameObj, GameObject missionObj,GameObject camFollow=null) 
    {
        missionPoints.detail[id].checkPoint = thisGameObj;
        missionPoints.detail[id].index = id;
        missionPoints.detail[id].type = _type;
        missionPoints.detail[id].name = "ChekPoint_" + _type.ToString();
        missionPoints.detail[id].MissionOBJ = missionObj;
        missionPoints.detail[id].camFollow = camFollow;
        maxMissionPoints++;
        if (!id.Equals(0))
        {
            missionPoints.detail[id].checkPoint.SetActive(false);
        }
    }
    /// <summary>
    /// Example with 3 registered points and missionIndex 2: nextMissionPoint is 3, which is at
    /// least 3, so the mission completes after 2 seconds. With missionIndex 0, detail[1].checkPoint
    /// appears after 1.2 seconds. CompleteTaskPopUp starts first and marks the current point
    /// completed.
    /// </summary>
    public void ActiveCurrentMissionPoint()
    {
        StartCoroutine(CompleteTaskPopUp());
        nextMissionPoint = missionIndex + 1;
        if (nextMissionPoint >= maxMissionPoints)
        {
            StartCoroutine(MissionCompleted());
            print("Level Complete");
            return;
        }
        StartCoroutine(_ActiveCurrentMissionPoint());
    }
    IEnumerator _ActiveCurrentMissionPoint()
    {
        yield return new WaitForSeconds(1.2f);
        missionPoints.detail[nextMissionPoint].checkPoint.SetActive(true);
        StopCoroutine("_ActiveCurrentMissionPoint");
    }
    IEnumerator MissionCompleted()
    {
        yield return new WaitForSeconds(2f);
        KS_GameController.Instance.MissionCompleted();
        StopCoroutine(MissionCompleted());
    }

    public void ShowCamFollow()
    {
        if (missionType.Equals(MissionTypes.CommandoFight))
        {
            if (!KS_GameController.Instance.RefClass.MissionCamera.isLerp)
            {
                // The camera turns toward the current point's camFollow for 6 only for
                // CommandoFight, and only while the camera is not already lerping.
                KS_GameController.Instance.RefClass.MissionCamera.LookAtPosition(missionPoints.detail[missionIndex].camFollow, 6f);
            }
        }
    }
    IEnumerator MissionAction()
    {
        // A ReachAtPoint point completes on entry; other types wait for another caller, such as
        // KS_GameController.EnemyDead reaching the enemy target.
        if (missionType.Equals(MissionTypes.ReachAtPoint))
        {
            ActiveCurrentMissionPoint();   
        }
        
        yield return new WaitForSeconds(0f);
        missionPoints.detail[missionIndex].MissionOBJ.SetActive(true);
        StopCoroutine("MissionAction");
    }
    void ShowTaskPopUp()
    {
        for (int i = 0; i < KS_GameController.Instance.RefClass.UiManager.tasksPanel.transform.childCount; i++)
        {
            KS_GameController.Instance.RefClass.UiManager.tasksPanel.transform.GetChild(i).gameObject.SetActive(false);

        }
        // The enum's GetHashCode is its underlying integer, so tasksPanel's children must follow
        // the order of MissionTypes.
        if (KS_GameController.Instance.RefClass.UiManager.tasksPanel.transform.GetChild(missionType.GetHashCode()).gameObject)
        {
            KS_GameController.Instance.RefClass.UiManager.tasksPanel.transform.GetChild(missionType.GetHashCode()).gameObject.SetActive(true);

        }
    }
    IEnumerator CompleteTaskPopUp()
    {

        missionPoints.detail[missionIndex].isCompleted = true;

        KS_GameController.Instance.RefClass.UiManager.SetTaskImage(missionType.GetHashCode());
        yield return new WaitForSeconds(1f);

        // This check runs after the one-second wait, by which time ActiveCurrentMissionPoint has
        // set nextMissionPoint, so the hint appears only if points remain.
        if (nextMissionPoint < maxMissionPoints)
        {
            ShowHintsPopUp();
        }
        StopCoroutine(CompleteTaskPopUp());
    }
    void ShowHintsPopUp()
    {
        for (int i = 0; i < KS_GameController.Instance.RefClass.UiManager.tasksPanel.transform.childCount; i++)
        {
            KS_GameController.Instance.RefClass.UiManager.tasksPanel.transform.GetChild(i).gameObject.SetActive(false);

        }
        // The child at MissionTypes.None's position serves as the hint panel.
        if (KS_GameController.Instance.RefClass.UiManager.tasksPanel.transform.GetChild(MissionTypes.None.GetHashCode()).gameObject)
        {
            KS_GameController.Instance.RefClass.UiManager.tasksPanel.transform.GetChild(MissionTypes.None.GetHashCode()).gameObject.SetActive(true);

        }
    }

}

/*
 * Fails the mission when KS_MissionManager's trigger touches this object.
 */
using UnityEngine;

public class LowerGround : MonoBehaviour {

    public void OnLowerGround()
    {
        KS_GameController.Instance.MissionFailed();
    }
}

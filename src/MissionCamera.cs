/*
 * Temporarily takes over from the third-person camera, gliding this transform from its current
 * pose to a target object's position and rotation. LookAtPosition records both poses, disables the
 * third-person camera and sets isLerp so that Update runs LerpCamera each frame. Control goes back
 * to the third-person camera through EndLerp or, in the timed overload, after the ResetWait delay.
 */
using UnityEngine;
using System.Collections;

public class MissionCamera : MonoBehaviour {
	[HideInInspector]
	public GameObject targetObj;
	public bool isLerp = false;
	private Quaternion startRotation;
	private Quaternion endRotation;
	private Vector3  startPosition;
	private Vector3  endPosition;
	private float lerpTime;
	private void Awake()
	{
		KS_GameController.Instance.RefClass.MissionCamera = this;
	}
	void Start () {
		
	}
	
	void Update () {
		if(isLerp)
			LerpCamera();
	}
	
	public void LookAtPosition(GameObject target ,float time)
	{
				this.enabled = true;
		vThirdPersonCamera.instance.enabled = false;
		targetObj = target;
		startRotation = this.transform.rotation;
		endRotation = targetObj.transform.rotation;
		startPosition = this.transform.position;
		endPosition = targetObj.transform.position;
		isLerp = true;
		lerpTime = 0;
		StartCoroutine(ResetWait(time));
	}
	public void LookAtPosition(Transform target)
	{
		this.enabled = true;
		vThirdPersonCamera.instance.enabled = false;
		targetObj = target.gameObject;
		startRotation = this.transform.rotation;
		endRotation = targetObj.transform.rotation;
		startPosition = this.transform.position;
		endPosition = targetObj.transform.position;
		isLerp = true;
		lerpTime = 0;
	}
	public void EndLerp(){
		isLerp = false;
		vThirdPersonCamera.instance.enabled = true;
		this.enabled = false;
	}
	private IEnumerator ResetWait(float time){
		
		yield return new WaitForSeconds(time);
		
		isLerp = false;
		vThirdPersonCamera.instance.enabled = true;
		this.enabled = false;
		StopCoroutine("ResetWait");
	}
	private void LerpCamera(){
		lerpTime += Time.deltaTime;
		// The factor is elapsed seconds halved, so the glide takes about two seconds whatever the
		// wait: after 1 second it is halfway, and both Lerps clamp at 1.
		this.transform.rotation = Quaternion.Lerp(startRotation,endRotation,lerpTime/2);
		this.transform.position = Vector3.Lerp(startPosition,endPosition,lerpTime/2);
		if(this.transform.position.Equals(endPosition))
		{
			if(this.transform.rotation.Equals(targetObj.transform.rotation))
			{
				isLerp = false;
			}
		}
	}
}

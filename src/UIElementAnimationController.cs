/*
 * On every enable, snaps the element's anchored position to startPos, then after startWait seconds
 * tweens it to moveToPos over speed seconds.
 */
using UnityEngine;

public class UIElementAnimationController : MonoBehaviour {

	public Vector3 startPos;
	public Vector3 moveToPos;
	public float startWait;
	
	public LeanTweenType type=LeanTweenType.easeOutBack;
	public float speed=0.1f;
	
	void OnEnable(){
		GetComponent<RectTransform>().anchoredPosition=startPos;
		Invoke("animateElement",startWait);
	}
	void animateElement(){
		LeanTween.move(GetComponent<RectTransform>(),moveToPos,speed).setEase(type);
	}
}

using UnityEngine;

public class KS_RagdollControl : MonoBehaviour
{
	public bool destroy;
	public float destroyTime = 5f;
	public float colliderDestroyTime = 1f;
	// Use this for initialization
	void Start ()
	{
		// Only when destroy is set does the whole ragdoll get removed after destroyTime seconds.
		if (destroy) {
			Destroy (gameObject, destroyTime);
		}

		// The box collider is removed sooner than the body, after colliderDestroyTime, so it stops
		// blocking while the ragdoll is still shown.
		if (gameObject.GetComponent<BoxCollider> ()) {
			Destroy (gameObject.GetComponent<BoxCollider> (), colliderDestroyTime);
		}
	}
	// Update is called once per frame
	void Update ()
	{
	
	}
}

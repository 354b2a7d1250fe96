/*
 * On Start, sets up the rigidbody (falling back to its own), launches the bullet along its forward
 * axis at MuzzleVelocity and schedules destruction after LifeTime. On collision, it damages a
 * Player-tagged object that has a vThirdPersonController, then deactivates itself.
 */
using UnityEngine;
using Invector.CharacterController;

public class bulletNormal : MonoBehaviour
{
    Vector3 initialVelocity;
    public float MuzzleVelocity = 200f;
    public float LifeTime = 2f;
    public float Damage = 5f;
    public Rigidbody rig;
    vThirdPersonController vthirdPersonController;
	// Use this for initialization
	void Start () {

        // With MuzzleVelocity 200, the bullet moves 200 units per second along its forward axis.
        initialVelocity = transform.forward * MuzzleVelocity;

        if(rig == null)
        {
            rig = GetComponent<Rigidbody>();
        }

        // Unit mass and zero drag keep the launch speed from decaying.
        rig.mass = 1f;
        rig.drag = 0f;
        rig.angularDrag = 0f;
       

        Destroy(gameObject, LifeTime);

        rig.velocity = initialVelocity;

        transform.forward = initialVelocity.normalized;
      
    }

    private void OnCollisionEnter(Collision coll)
    {
        if(coll.gameObject.tag == "Player")
        {
            if(coll.gameObject.GetComponent<vThirdPersonController>())
            {
                if(vthirdPersonController == null)
                {
                    vthirdPersonController = coll.gameObject.GetComponent<vThirdPersonController>();
                }

                vthirdPersonController.TakeDamage(Damage);
            }
        }

        // Runs on every collision, not only hits on the player. The Destroy scheduled in Start
        // still removes the object later.
        gameObject.SetActive(false);
    }
}

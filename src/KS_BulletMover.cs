/*
 * Moves a bullet along its forward axis by setting its Rigidbody velocity each physics step, and
 * removes it after Lifetime seconds or on a hit. A hit on an object tagged with one of targetTag
 * spawns the effect there. It then passes damage to HeliAIController.ApplyDamage or, failing that,
 * KS_DamageManager.ApplyDamage. Any other hit only leaves the effect at the bullet.
 */
using UnityEngine;

public class KS_BulletMover : MonoBehaviour
{
    public int Lifetime;//time of the bullet before destroy

    public float damage;//damage

    public GameObject hitEffect;//hit effect

    public string[] targetTag;

    #region SPEED
    /// <summary>
    /// Speed grows by SpeedMult per second until it reaches SpeedMax; for example, 60 with
    /// SpeedMult 10 reaches 80 in two seconds. The defaults start at the maximum, so speed stays
    /// 80.
    /// </summary>
    public float Speed = 80f;
    public float SpeedMax = 80f;
    public float SpeedMult = 1f;
    #endregion


    // Use this for initialization
    void Start()
    {
        Destroy(gameObject, Lifetime);
    }

    void FixedUpdate()
    {
        // Without a Rigidbody the bullet stays still but is still destroyed after Lifetime.
        if (!GetComponent<Rigidbody>())
        {
            return;
        }
        if (Speed < SpeedMax)
        {
            Speed += SpeedMult * Time.fixedDeltaTime;
        }
        GetComponent<Rigidbody>().velocity = transform.forward * Speed;
    }

    void OnCollisionEnter(Collision col)
    {
        // A tag that is listed but is not this entry falls through both branches until its own
        // entry comes up. A tag missing from the list takes the second branch once and breaks out.
        foreach (string _tag in targetTag)
        {
            if (col.gameObject.tag.Equals(_tag))
            {
                GameObject effect = Instantiate<GameObject>(hitEffect, col.gameObject.transform.position, Quaternion.identity);
                Destroy(effect, 3);
                if (col.gameObject.GetComponent<HeliAIController>())
                {
                    // Only helicopter hits parent the effect, so it moves with the helicopter.
                    effect.transform.parent = col.gameObject.transform;
                    col.gameObject.GetComponent<HeliAIController>().ApplyDamage(damage);
                }
                else if (col.gameObject.GetComponent<KS_DamageManager>())
                {
                    col.gameObject.GetComponent<KS_DamageManager>().ApplyDamage(damage, Vector3.zero, Vector3.zero, transform, true, false);

                }
                Destroy(gameObject);
            }
            else if (System.Array.IndexOf(targetTag, col.gameObject.tag) < 0)
            {
                print("else here");
                GameObject effect = Instantiate<GameObject>(hitEffect, gameObject.transform.position, Quaternion.identity);
                effect.transform.parent = col.gameObject.transform;
                Destroy(effect, 3);
                print("col.GameObject.Name :" + col.gameObject.name + "TAG :" + col.gameObject.tag);
                Destroy(gameObject);
                // One spark for a hit on no target.
                break;
            }
        }
    }
}

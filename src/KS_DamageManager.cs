using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Forwards hits from one body-part collider to the object holding the enemy's health script,
/// picking the target by enemy type.
/// </summary>
public class KS_DamageManager : MonoBehaviour {

	public enum Type{Normal,SpecialEnemy};
	public Type typeOfEnemy;

	[Tooltip("Amount to increase or decrease base damage of weapon hit on this collider (increase for head shots, decrease for limb hits).")]
	public const float headShotDamage = 210f; // used in place of the weapon's damage for head shots
	bool headShotState;

	[Tooltip("Amount of physics force to apply with weapon hit on this collider.")]
	public float damageForce = 2.75f;

	[Tooltip("Sound effect to use for a hit on this collider (doesn't have to be a head shot).")]
	public AudioClip headShot;

	// references...
	Transform myTransform;
	Rigidbody thisRigidBody;

	[Header("GameObject OF Damage Script")]
	public GameObject damageGameObject;

	/// <summary>
	/// Applies the damage. This comes from your weapon script... and passes the hit on to the damage GameObject,
	/// using the head shot damage when this collider is tagged as the head.
	/// </summary>
	/// <param name="damage">Damage.</param>
	/// <param name="attackDir">Attack dir.</param>
	/// <param name="attackerPos">Attacker position.</param>
	/// <param name="attacker">Attacker.</param> // 'whoShot'... ie - player or enemy AI
	/// <param name="isPlayer">If set to <c>true</c> is player.</param>
	/// <param name="isExplosion">If set to <c>true</c> bullet shot explosive round.</param>
	public void ApplyDamage(float damage, Vector3 attackDir, Vector3 attackerPos, Transform attacker, bool isPlayer, bool isExplosion) {
		
		if (damageGameObject) {

			// Special enemies are called directly, on KS_SpecialEnemy or SpecialEnemyAI; normal
			// enemies use SendMessage, which quietly ignores a missing receiver.
			if (typeOfEnemy.Equals(Type.SpecialEnemy)) {
				// A "Head" tag replaces the weapon damage with the fixed 210 rather than adding to
				// it, so a head shot does 210 whatever the weapon.
				if(gameObject.tag.Equals("Head"))
					SpecialEnemyHit(headShotDamage);
				else
					SpecialEnemyHit(damage);
			} else {
				if (gameObject.tag.Equals("Head")) {
					// if this collider is a headhsot make damage higher
					damageGameObject.SendMessage("damageHit", headShotDamage, SendMessageOptions.DontRequireReceiver);
				} else {
					damageGameObject.SendMessage("damageHit", damage, SendMessageOptions.DontRequireReceiver);
				}
			}

		} else {
			// Without a damage target the hit is only logged and no health changes.
			print("Damage gamobject reference missing");
		}
	}


	// A paratrooper the helicopter drops carries SpecialEnemyAI instead of KS_SpecialEnemy.
	void SpecialEnemyHit(float damage) {
		if (damageGameObject.GetComponent<KS_SpecialEnemy>())
			damageGameObject.GetComponent<KS_SpecialEnemy>().damageHit(damage);
		else
			damageGameObject.GetComponent<VALSANO.Enemy.SpecialEnemyAI>().damageHit(damage);
	}

	void Start() {
	}
	
	/// <summary>
	/// References are refreshed on every enable, so a pooled or re-enabled collider starts with
	/// head shot state cleared.
	/// </summary>
	void OnEnable() {
		// get references...
		myTransform = transform;
		headShotState = false;
		thisRigidBody = myTransform.GetComponent<Rigidbody>();
	}
}

/*
 * Runs the same entry phases as KS_SpecialEnemy, keyed by Type: a sky diver sinks at constant
 * speed under its parachute, a commando slides down a rope, and any other type, None included,
 * starts as a ground soldier. FixedUpdate casts the ground ray while isGroundChecking is set. A
 * hit on landOnTag runs the landing handler, which removes the Rigidbody, enables the NavMeshAgent
 * and the _EnemyAIController, and switches the KS_DamageManager routing to normal. Damage taken
 * during the entry is subtracted from the controller's health on landing. Death replaces the body
 * with the controller's ragdoll.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace VALSANO.Enemy {

	public class SpecialEnemyAI : MonoBehaviour {

		public Type type = Type.None;

		public string landOnTag = "Dirt";


		[Header(".....Common...........")]
		Ray ray;
		RaycastHit hit;
		public GameObject rayStartPoint;
		public bool isGroundChecking;
		public float fallingSpeed;

		[HideInInspector]
		public _EnemyAIController _enemy;
		[HideInInspector]
		public UnityEngine.AI.NavMeshAgent agent;
		[HideInInspector]
		public Animator anim;
		AudioSource audioSouce;

		[Header("........Sky Divers.........")]
		public Animator parachuteAnim;

		[Header("....Rifle...")]
		public GameObject handRifle;
		public GameObject backHangRifle;

		Vector3 startPos;
		Vector3 endPos;

		[Header("...........Commando.............")]
		public LineRenderer ropeLine;
		public Transform ropeHandPoint;
		public Transform ropeJumpPoint;

		[Header("........Health................")]
		public float Health = 100f;
		public Image HealthBar;

		bool dead;

		public GameObject CanvasObject;


		void ShowRifle(string Name = "Back") {
			if (Name.Equals("Hand")) {
				handRifle.SetActive(true);
				backHangRifle.SetActive(false);
			} else {
				handRifle.SetActive(false);
				backHangRifle.SetActive(true);
			}
		}

		void Start() {

			_enemy = gameObject.GetComponent<_EnemyAIController>();
			agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
			anim = gameObject.GetComponent<Animator>();
			audioSouce = gameObject.GetComponent<AudioSource>();

			// This is set before the entry branch, from the enum's underlying integer.
			anim.SetFloat ("SoldierType", type.GetHashCode ());

			// With no argument, the rifle starts on the back.
			ShowRifle();
			CanvasObject.SetActive(false);

			if (type.Equals (Type.SkyDiver))
				SkyDiverEnemy ();
			else if (type.Equals (Type.Commando))
				CommandoEnemy ();
			else if (type.Equals (Type.Soldier))
				SoldierEnemy ();
			else {
				// An unlisted type, such as None, is flagged as a soldier in the animator and then
				// grounded like one.
				anim.SetBool ("Soldier", true);
				SoldierEnemy ();
			}
		}

		void FixedUpdate() {

			if (isGroundChecking) {
				RaycastGroundCheck ();

				if (type.Equals (Type.SkyDiver))
					SkyDiverFalling ();
				else if (type.Equals (Type.Commando))
					CommandoFalling ();
			}
		}


		void SoldierEnemy() {

			ShowRifle("Hand");
			CanvasObject.SetActive(true);

			isGroundChecking = false;
			if (gameObject.GetComponent<Rigidbody>()) {
				Destroy(gameObject.GetComponent<Rigidbody>());
			}
			
			if (agent) {
				agent.enabled = true;
				_enemy.enabled = true;
			}
			
			DamageFromThis(false);
			parachuteAnim.gameObject.SetActive(false);
		}

		void SkyDiverEnemy() {
			
			if (agent) {
				agent.enabled = false;
				_enemy.enabled = false;
			}
			parachuteAnim.gameObject.SetActive(true);
			DamageFromThis(true);
			isGroundChecking = true;
		}

		void SkyDiverFalling() {
			// A diver here sinks at a constant fallingSpeed units per second along its own down
			// axis until the ray finds ground, rather than lerping to a point.
			transform.Translate (Vector3.down * Time.deltaTime * fallingSpeed);
		}

		void SkyDiverOnGround() {

			isGroundChecking = false;
			if (gameObject.GetComponent<Rigidbody>()) {
				Destroy(gameObject.GetComponent<Rigidbody>());
			}
			
			if (agent) {
				agent.enabled = true;
				_enemy.enabled = true;
			}
			
			DamageFromThis(false);
			parachuteAnim.enabled = true;
			CanvasObject.SetActive(true);
		}
		
		void CommandoEnemy() {
			if (agent && agent.enabled) {
				agent.enabled = false;
				_enemy.enabled = false;
				parachuteAnim.gameObject.SetActive(false);
			}
		
			isGroundChecking = true;
			ropeLine.gameObject.SetActive(true);
		}

		IEnumerator CommadoOnGround() {

			// This is cleared before the yield, so the ground ray cannot start this coroutine
			// again.
			isGroundChecking = false;
			
			if (gameObject.GetComponent<Rigidbody>()) {
				Destroy(gameObject.GetComponent<Rigidbody>());
			}

			if (agent && !agent.enabled) {
				agent.enabled = true;
			}

			DamageFromThis(false);
			
			transform.parent = null;
			
			// The AI controller and the health canvas wait a full second after the agent comes on.
			yield return new WaitForSeconds(1f);
			
			if (_enemy && !_enemy.enabled) {
				_enemy.enabled = true;
				CanvasObject.SetActive(true);
			}

			ropeLine.gameObject.SetActive(false);
			
			StopCoroutine(CommadoOnGround());
		}

		void CommandoFalling() {
			transform.Translate (Vector3.down * Time.deltaTime * fallingSpeed);
			ropeLine.SetPosition(1, ropeHandPoint.position);
			ropeLine.SetPosition(0, ropeJumpPoint.position);
		}

		void DamageFromThis(bool thisDamage) {

			KS_DamageManager[] damageManagers = gameObject.GetComponentsInChildren<KS_DamageManager>();

			foreach (KS_DamageManager damageManager in damageManagers) {
				if(thisDamage)
					damageManager.typeOfEnemy = KS_DamageManager.Type.SpecialEnemy;
				else
					damageManager.typeOfEnemy = KS_DamageManager.Type.Normal;
			}

			// Only the damage taken is passed on, so Health 60 lowers currentHealth by 40 and a
			// soldier at 100 subtracts 0; with no damage managers, nothing is subtracted.
			if (!thisDamage && damageManagers.Length > 0)
				_enemy.life.currentHealth -= (100 - Health);
		}
		
		public void RaycastGroundCheck() {
			
			ray = new Ray(rayStartPoint.transform.position, rayStartPoint.transform.forward);

			if(Physics.Raycast(ray, out hit, 0.5f)) {
				if (hit.collider.tag.Equals(landOnTag)) {

					ShowRifle("Hand");

					anim.SetBool("Soldier", true);

					if(type.Equals(Type.SkyDiver))
						SkyDiverOnGround();
					else if(type.Equals(Type.Commando))
						StartCoroutine(CommadoOnGround());

					print("Ground");
				}		
			}
		}

		//Body part Damage....
		public void damageHit(float dmg) {

			// Hits only count during the entry phase; after landing or death they return here.
			if (!isGroundChecking)
				return;

			print("Damage _skydiver "+dmg);
			
			// The animator trigger used here is named "Hit", unlike "HitTrg" in KS_SpecialEnemy.
			anim.SetTrigger("Hit");
			
			Health -= dmg;
			// The fill is scaled against 100, so Health 45 fills 0.45.
			HealthBar.fillAmount = Health/100f;
			if (Health <= 0 && !dead) {
				Health = 0;
				HealthBar.fillAmount = 0;
				dead = true;
				
				if (!gameObject.GetComponent<Rigidbody>()) {
					gameObject.AddComponent<Rigidbody>();
				}
				
				isGroundChecking = false;
				Dead();
			}
		}
		
		public void Dead() {
			
			// The ragdoll comes from the AI controller's life settings and takes this body's
			// position and rotation; the object is then removed at once.
			Instantiate (_enemy.life.ragdoll, transform.position, transform.rotation);
			Destroy (gameObject);
		}
	}
}

/*
 * Start picks an entry path from type: a sky diver is lerped from its spawn point toward AlertPos,
 * a commando slides down a drawn rope, and a soldier is grounded at once. While isGroundChecking
 * is set, FixedUpdate moves the body and casts a short ray each physics step. The first hit on a
 * collider tagged landOnTag runs the landing handler, which clears the flag, removes the Rigidbody
 * and enables the NavMeshAgent and AI controller. DamageFromThis switches each KS_DamageManager on
 * this object and its children between routing hits here and the normal route. As a result,
 * damageHit only lowers Health during the entry phase, and that Health is carried over on landing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Drives a special enemy through its entry phase (parachute or rope) and hands it to
/// _EnemyAIController as a ground soldier once it lands.
/// </summary>
public class KS_SpecialEnemy : MonoBehaviour {

	[Header(".....Common...........")]
	public Transform AlertPos;

	/// <summary>
	/// Only a ray hit on a collider with exactly this tag counts as landing; any other surface is
	/// ignored and the descent goes on.
	/// </summary>
	public string landOnTag = "Dirt";
	
	public EnemyType type = EnemyType.None;

	Ray ray;
	RaycastHit hit;
	public GameObject rayStartPoint;
	public bool isGroundChecking;
	/// <summary>
	/// Sky divers use this as accumulated fixed time that drives the lerp, while commandos use it
	/// as a descent speed in units per second.
	/// </summary>
	public float fallingSpeed;

	[HideInInspector]
	public VALSANO.Enemy._EnemyAIController _enemy;
	[HideInInspector]
	public UnityEngine.AI.NavMeshAgent agent;
	[HideInInspector]
	public Animator anim;

	[HideInInspector]
	public KS_GameController _gameController;

	AudioSource audioSouce;

	public Sprite[] mapMarkSprite;
	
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

	/// <summary>
	/// Any name other than "Hand" shows the rifle on the back, so an unknown name falls back to the
	/// back rifle.
	/// </summary>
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

		_enemy = gameObject.GetComponent<VALSANO.Enemy._EnemyAIController>();
		agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
		anim = gameObject.GetComponent<Animator>();
		audioSouce = gameObject.GetComponent<AudioSource>();

		_gameController = KS_GameController.Instance;

		ShowRifle("Back");
		CanvasObject.SetActive(false);

		// Writes into slot 0, so _enemy.petrollingPoints must already hold at least one element.
		if (AlertPos)
			_enemy.petrollingPoints[0] = AlertPos;

		// An EnemyType not listed here gets no entry setup, and isGroundChecking keeps its
		// inspector value.
		if (type.Equals (EnemyType.SkyDiver))
			SkyDiverEnemy ();
		else if (type.Equals (EnemyType.Commando))
			CommandoEnemy ();
		else if (type.Equals (EnemyType.Soldier))
			SoldierEnemy ();

		// An enum's hash code is its underlying integer, so the animator receives the EnemyType
		// ordinal as a float.
		anim.SetFloat ("SoldierType", type.GetHashCode ());
	}
	
	void FixedUpdate() {

		// isGroundChecking marks the entry phase; landing and death clear it, which stops both the
		// ground ray and the movement.
		if (isGroundChecking) {
			RaycastGroundCheck ();

			if (type.Equals (EnemyType.SkyDiver))
				SkyDiverFalling ();
			else if (type.Equals (EnemyType.Commando))
				CommandoFalling ();
		}
	}
	
	void Update() {
	}

	void SoldierEnemy() {

		ShowRifle("Hand");
		CanvasObject.SetActive(true);

		StartCoroutine(MapMarkOnGameObject(gameObject, true, 1));

		// A soldier has no entry phase, so the steps of a landing are run straight away here.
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

		
		// The look rotation keeps only its yaw parts below, so the diver faces the player without
		// tilting while falling.
		Vector3 relativePos = KS_GameController.Instance.player.transform.position - transform.position;
		Quaternion rotation = Quaternion.LookRotation (relativePos);
		transform.rotation = new Quaternion(0,rotation.y,0,rotation.w);

		parachuteAnim.gameObject.SetActive(true);
		DamageFromThis(true);
		isGroundChecking = true;

		// Parachute Position

		startPos = transform.position;
		// AlertPos must be set for a sky diver, since its position is the end point of the
		// descent.
		endPos = AlertPos.position;

		StartCoroutine(MapMarkOnGameObject(gameObject, true, 0));
	}
	
	void SkyDiverFalling() {
		// fallingSpeed grows by the fixed step, so from 0 the diver is halfway after 5 seconds and
		// at endPos after 10; Lerp clamps any later t to 1.
		fallingSpeed += Time.fixedDeltaTime;
		transform.position = Vector3.Lerp (startPos, endPos, fallingSpeed / 10f);
	}
	
	void SkyDiverOnGround() {

		StartCoroutine(MapMarkOnGameObject(gameObject, false, 0));
		StartCoroutine(MapMarkOnGameObject(gameObject, true, 1));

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
		// The agent and AI are only switched off if the agent was enabled, and the parachute is
		// hidden only in that same case.
		if (agent && agent.enabled) {
			agent.enabled = false;
			_enemy.enabled = false;
			parachuteAnim.gameObject.SetActive(false);
		}

		isGroundChecking = true;
		ropeLine.gameObject.SetActive(true);
	}
	
	IEnumerator CommadoOnGround() {

		// This is cleared before the first yield, so the FixedUpdate ray cannot start a second
		// copy of this coroutine.
		isGroundChecking = false;
		
		if (gameObject.GetComponent<Rigidbody>()) {
			Destroy(gameObject.GetComponent<Rigidbody>());
		}

		if (agent && !agent.enabled) {
			agent.enabled = true;
		}
		
		DamageFromThis(false);
		
		// Detaching from the parent means the landed soldier no longer moves with it.
		transform.parent = null;
		
		// The agent comes on at once, but the AI controller and the health canvas only after this
		// delay.
		yield return new WaitForSeconds(0.5f);
		
		if (_enemy && !_enemy.enabled) {
			_enemy.enabled = true;
			CanvasObject.SetActive(true);
		}
		
		ropeLine.gameObject.SetActive(false);
		
		StopCoroutine(CommadoOnGround());
	}
	
	void CommandoFalling() {
		// Translate works in local space, so the commando moves along its own down axis at
		// fallingSpeed units per second.
		transform.Translate (Vector3.down * Time.deltaTime * fallingSpeed);

		// The rope is redrawn each step from the jump point to the hand as the body descends.
		ropeLine.SetPosition(1, ropeHandPoint.position);
		ropeLine.SetPosition(0, ropeJumpPoint.position);
	}
	
	void DamageFromThis(bool thisDamage) {

		KS_DamageManager[] damageManagers = gameObject.GetComponentsInChildren<KS_DamageManager>();

		foreach (KS_DamageManager damageManager in damageManagers) {
			if(thisDamage)
				damageManager.typeOfEnemy = KS_DamageManager.Type.SpecialEnemy;
			else {
				damageManager.typeOfEnemy = KS_DamageManager.Type.Normal;
				// Carries the health left from the entry phase over to _EnemyAIController when
				// becoming a normal soldier.
				_enemy.life.currentHealth = Health;
			}
		}
	}
	
	public void RaycastGroundCheck() {
		
		ray = new Ray(rayStartPoint.transform.position, rayStartPoint.transform.forward);

		// Only 0.5 units along rayStartPoint's forward axis are checked, so that point has to face
		// the ground.
		if(Physics.Raycast(ray, out hit, 0.5f)) {
			if (hit.collider.tag.Equals(landOnTag)) {

				ShowRifle("Hand");

				anim.SetBool("Soldier", true);

				if(type.Equals(EnemyType.SkyDiver))
					SkyDiverOnGround();
				else if(type.Equals(EnemyType.Commando))
					StartCoroutine(CommadoOnGround());

				print("Ground");
			}		
		}
	}
	
	//Body part Damage....
	public void damageHit(float dmg) {

		// Outside the entry phase, hits are ignored here because the damage managers route them
		// the normal way; a hit after death also stops here.
		if (!isGroundChecking)
			return;
		
		print("Damage _skydiver "+dmg);
		
		anim.SetTrigger("HitTrg");

		Health -= dmg;
		// The bar assumes a maximum of 100: a hit of 35 on 100 fills 0.65, and a 210 head shot on
		// 20 gives -190, which is clamped to 0 below.
		HealthBar.fillAmount = Health/100f;

		if (Health <= 0 && !dead) {
			Health = 0;
			HealthBar.fillAmount = 0;
			dead = true;
			
			if (!gameObject.GetComponent<Rigidbody>()) {
				// A Rigidbody is added if none exists, so the body falls under physics.
				gameObject.AddComponent<Rigidbody>();
			}
			
			isGroundChecking = false;
			Dead();
		}
	}
	
	public void Dead() {
		defaultAnim();
		// Any running coroutine, such as the commando landing delay, is stopped before the death
		// animation starts.
		StopAllCoroutines();
		anim.SetBool("IsDead", true);
		// Destruction is delayed 3 seconds, which leaves time for the death animation.
		Destroy(gameObject, 3f);
	}
	public void defaultAnim() {
		// On the call from Dead, IsDead is not yet set, so the movement parameters are reset;
		// later calls only hide the health canvas.
		if (anim.GetBool("IsDead")) {
			CanvasObject.SetActive(false);
			return;
		}

		anim.SetFloat("Vertical", 0);
		anim.SetFloat("Horizontal", 0);
		anim.SetFloat("InputMagnitude", 0);
		anim.SetBool("IsShoot", false);
		anim.SetFloat("StandingPose", 0);
		anim.SetBool("IsReload", false);
	}

	IEnumerator MapMarkOnGameObject(GameObject Obj, bool isEnable, int spriteID) {
		yield return new WaitForSeconds(0.5f);
		StopCoroutine("MapMarkOnGameObject");
	}

}

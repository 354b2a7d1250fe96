/*
 * Drives a tank through a per-frame state machine. It patrols waypoints, chases the player once
 * within targetRange, then stops and turns the cannon toward the player. It fires when a ray from
 * the muzzle hits a collider, then waits out the reload. FSM runs the handler for the current
 * state, waits a frame and starts itself again, and handlers switch behaviour only by assigning
 * state. Waypoints come from an SWS path when one is set, and the track texture scrolls with speed
 * while the tank moves. damageHit lowers engine power; at zero it plays the destruction effects,
 * reports the kill, removes the tank and ends the loop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace VALSANO.Tank {

	public class TankAIController : MonoBehaviour {

		[Header("-----------------Common-----------------")]
		public State state;

		UnityEngine.AI.NavMeshAgent agent;
		/// <summary>
		/// This value is added to each stop distance below, so both thresholds lie beyond the
		/// agent's own stopping distance.
		/// </summary>
		float agentStoppingDistance;

		AudioSource audioSource;

		[Header("-----------------PETROLING-----------------")]
		public Transform[] petrollingPoints;
		public int currentPoint;
		/// <summary>
		/// Initial recomputes this from petrollingPoints, and so does each waypoint arrival, so any
		/// inspector value is overwritten.
		/// </summary>
		public int maxPoints;
		public Material trackMaterial;
		float trackValue;

		public SWS.PathManager path;
		public bool isReversePath;

		[Header("-----------------CHASE-----------------")]
		public GameObject player;
		public float targetRange;
		public Transform cannon;
		
		[Header("-----------------FIRE-----------------")]
		public GameObject bullet;
		public Transform spawnPoint;
		
		[Header("-----------------RELOAD-----------------")]
		float _reloadTime;
		public float reloadTime;

		[Header("--------Power-------")]
		public Engine engine;
		[System.Serializable]
		public class Engine {
			public bool isDestory;
			public AudioClip destroySound;
			public float power;
			public float currentPower;
			public Image powerBar;
			public GameObject fireParticle;
			public GameObject destroyTank;
		}

		public float petrollingSpeed = 3f;
		public float petrollingStopDist = 2f;
		public float chaseSpeed = 3.5f;
		public float chaseStopDist = 10f;

		[Header("-----------------AIMING-----------------")]
		public float aimingSpeed = 1f;

		void Awake() {
			Initial();
		}
		
		void Initial() {

			agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
			agentStoppingDistance = agent.stoppingDistance;
			
			audioSource = gameObject.GetComponent<AudioSource>();
			player = KS_GameController.Instance.player;

			// When a path manager is set, its waypoints replace the inspector list.
			if(path) {
				petrollingPoints = path.waypoints;
			}

			maxPoints = petrollingPoints.Length;
		}
		
		void Start() {

			// A NONE state never starts the loop. Otherwise at least one patrol point is required,
			// because slot 0 is read.
			if (!state.Equals (State.NONE)) {
				StartCoroutine (FSM ());
				if (petrollingPoints [0].gameObject) {
					agent.speed = petrollingSpeed;

					if (isReversePath) {
						// Reverse paths start at the last waypoint, so with 5 points the tank
						// heads for index 4.
						currentPoint = maxPoints - 1;
					} else {
						currentPoint = 0;
					}

					agent.SetDestination (petrollingPoints [currentPoint].transform.position);
				}
			}
		}
		
		void Update() {
		}
		
		/// <summary>
		/// Each pass runs one handler; a state set by a handler takes effect on the next frame's
		/// pass.
		/// </summary>
		IEnumerator FSM() {
			if (!engine.isDestory) {
				print ("Current State :" + state.ToString ());
				switch (state) {
				case State.IDLE:
					Idle ();
					break;
					
				case State.CHASE:
					Chase ();
					break;
					
				case State.FIRE:
					Fire ();
					break;
					
				case State.AIMING:
					Aiming ();
					break;
					
				case State.RELOAD:
					Reload ();
					break;

				case State.PETROLING:
					Petroling ();
					break;
					
				}
			}
			
			yield return null;
			
			// Once the engine is destroyed, no new pass is started and the loop ends.
			if (engine.isDestory) {
				StopCoroutine ("FSM");
			} else {
				StopCoroutine ("FSM");
				StartCoroutine (FSM ());
			}
		}

		void Idle() {

			if (getPlayerDistance() < targetRange) {
				state = State.CHASE;
				agent.isStopped = false;
				agent.speed = chaseSpeed;
				agent.SetDestination(player.transform.position);
			} else {
				// The tank halts within petrollingStopDist plus the agent's stopping distance, for
				// example 2 + 1 = 3 units; otherwise the tracks scroll while it still moves.
				if(agent.hasPath && agent.enabled && agent.remainingDistance < petrollingStopDist + agentStoppingDistance) {
					agent.isStopped = true;
					agent.speed = 0;
				} else if(agent.speed > 0 && !agent.isStopped) {
					// The track scroll per frame grows with speed: 0.01 × 3 gives 0.03 texture
					// units.
					trackValue += 0.01f * petrollingSpeed;
					trackMaterial.mainTextureOffset = new Vector2 (trackValue, 0);
				}
			
			}
		}

		void Petroling() {

			if (getPlayerDistance() < targetRange) {
				state = State.CHASE;
				agent.speed = chaseSpeed;
				agent.SetDestination(player.transform.position);
			} else {
				trackValue += 0.01f * petrollingSpeed;
				trackMaterial.mainTextureOffset = new Vector2 (trackValue, 0);

				if(agent.hasPath && agent.enabled && agent.remainingDistance < petrollingStopDist + agentStoppingDistance) {

					// Refreshing the count means a changed waypoint list is used for the wrap.
					maxPoints = petrollingPoints.Length;

					if(isReversePath) {
						// The index wraps at both ends: with 4 points, forward goes 3 → 0 and
						// reverse goes 0 → 3, so the patrol loops endlessly.
						currentPoint--;
						
						if (currentPoint < 0) {
							currentPoint = maxPoints - 1;
						}
					} else {
						currentPoint++;
						
						if (currentPoint >= maxPoints) {
							currentPoint = 0;
						}
					}

					agent.SetDestination(petrollingPoints[currentPoint].transform.position);
				}
			}
		}

		void Chase() {
		
			// Out of range returns to patrol, and the stop check below is then skipped. In range the
			// tank drives on to where the player is now.
			if(getPlayerDistance() > targetRange) {
				state = State.PETROLING;
				agent.speed = petrollingSpeed;
				agent.SetDestination(petrollingPoints[currentPoint].transform.position);

				trackValue = 0;
			} else {
				agent.SetDestination(player.transform.position);
			}

			trackValue += 0.01f * chaseSpeed;
			trackMaterial.mainTextureOffset = new Vector2 (trackValue, 0);

			// The tank stops within chaseStopDist plus the agent's stopping distance, for example
			// 10 + 1 = 11 units, and moves on to aiming.
			if (state.Equals(State.CHASE) && agent.enabled && agent.remainingDistance < chaseStopDist + agentStoppingDistance) {
				agent.isStopped = true;
				agent.speed = 0;

				state = State.AIMING;

				trackValue = 0;
			}
		}
		
		float getPlayerDistance() {
			return Vector3.Distance(player.transform.position, transform.position);
		}
		
		void Aiming() {

			// If the player moves beyond that stop ring, the chase resumes, but the cannon still
			// turns this frame.
			if (agent.enabled && getPlayerDistance() > chaseStopDist + agentStoppingDistance) {
				agent.isStopped = false;
				agent.speed = chaseSpeed;
				
				state = State.CHASE;
				agent.SetDestination(player.transform.position);
			} 

			Vector3 relativePos = player.transform.position - cannon.transform.position;
			Quaternion rotation = Quaternion.LookRotation (relativePos);
			// Only yaw is kept, so the cannon turns horizontally and never pitches. Normalized, as
			// the cannon's own rotation is.
			Quaternion endRot = new Quaternion(0,rotation.y,0,rotation.w).normalized;
			// RotateTowards caps the turn at aimingSpeed degrees per second, so at 1 a 90 degree
			// swing takes 90 seconds.
			cannon.transform.rotation = Quaternion.RotateTowards (cannon.transform.rotation, endRot, Time.deltaTime * aimingSpeed);

			Quaternion rotateCannon = cannon.transform.rotation;

			// Aim counts as done when the y parts match to two decimal places as text, e.g.
			// "000.71" against "000.71". A chase resumed above is kept.
			if (state.Equals(State.AIMING) && rotateCannon.y.ToString("000.00").Equals (endRot.y.ToString("000.00"))) {
				state = State.FIRE;
			}		
		}

		void Fire() {
			Ray fireRay = new Ray(spawnPoint.transform.position, spawnPoint.transform.forward);
			RaycastHit hit;

			// Any collider within targetRange triggers a shot, not only the player; a clear ray
			// sends the tank back to aiming.
			if (Physics.Raycast(fireRay, out hit, targetRange)) {
				Debug.DrawLine(spawnPoint.transform.position, hit.point, Color.green, 1.0f);
				
				if (hit.collider) {
					Instantiate (bullet, spawnPoint.transform.position, spawnPoint.transform.rotation);
					state = State.RELOAD;				
					// Reload ends after this time: with reloadTime 3 fired at time 10, the tank
					// moves on after 13.
					_reloadTime = Time.time + reloadTime;
				}
			} else {
				state = State.AIMING;
			}
		}
		
		void Reload() {

			if (Time.time > _reloadTime) {
				// A player at or beyond targetRange is chased again; a player inside it is aimed
				// at without moving.
				if(getPlayerDistance() >= targetRange) {
					state = State.CHASE;
					agent.isStopped = false;
					agent.speed = chaseSpeed;
					agent.SetDestination(player.transform.position);
				} else {
					state = State.AIMING;
				}
			}
		}
		
		public void damageHit(float dmg) {

			// The power bar's parent is shown on the first hit.
			if (!engine.powerBar.transform.parent.gameObject.activeInHierarchy) {
				engine.powerBar.transform.parent.gameObject.SetActive(true);
			}

			engine.currentPower -= dmg;
			// The fill is the share of power left, so 60 of 100 gives 0.6.
			engine.powerBar.fillAmount = engine.currentPower / engine.power;
			
			// isDestory makes this block run only once, and it also stops the FSM loop.
			if (engine.currentPower <= 0 && !engine.isDestory) {
				
				engine.isDestory = true;
				audioSource.clip = engine.destroySound;
				// PlayClipAtPoint plays from its own temporary source, so the sound continues
				// after the tank is destroyed below.
				AudioSource.PlayClipAtPoint(audioSource.clip, transform.position);

				GameObject t_smoke = Instantiate(engine.fireParticle, this.gameObject.transform.position, Quaternion.identity);
				t_smoke.transform.parent = gameObject.transform;

				if(engine.destroyTank) {
					Instantiate (engine.destroyTank, transform.position, transform.rotation);
				}

				// The kill is reported to the game controller as VALSANO.Type.Terrorist before the
				// tank is removed.
				KS_GameController.Instance.EnemyDead(VALSANO.Type.Terrorist);
				Destroy(gameObject);
			}
		}
	}
}

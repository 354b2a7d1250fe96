/*
 * Runs a NavMeshAgent enemy through a state machine of patrolling, idling, chasing, aiming, firing
 * and reloading, with Animator bools following each move. FSM runs one handler for the current
 * state each frame, and each handler reads the distance to the player and rewrites state to choose
 * the next. Initial caches components and randomises the ranges before the first FSM step.
 * damageHit drains health on a world-space bar. At zero it marks the enemy dead, which ends FSM,
 * reports the kill and swaps in a ragdoll.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.AI;

namespace VALSANO.Enemy
{
    public class _EnemyAIController : MonoBehaviour
    {
        #region Public Enum

        [Header("---------------------------Type----------------------")]
        public Type type;

        #endregion

        #region Common

        [Header("-----------------Common-----------------")]
        public State state;
        public SWS.PathManager path;
        NavMeshAgent agent;
        /// <summary>
        /// The agent's own stopping distance, added to each arrival and stop threshold so they
        /// count from where the agent actually halts.
        /// </summary>
        float agentStoppingDistance;
        AudioSource audioSource;
        Animator anim;

        #endregion

        #region Petroling

        [Header("-----------------PETROLING-----------------")]
        public Transform[] petrollingPoints;
        public float petrollingSpeed = 3;
        public float petrollingStopDist = 2;
        public int currentPoint = 0;
        /// <summary>
        /// Refreshed from petrollingPoints.Length each time a patrol point is reached.
        /// </summary>
        public int maxPoints;

        #endregion

        #region CHASEING

        [Header("-----------------CHASE-----------------")]
        public GameObject player;
        public float chaseSpeed = 3.5f;
        public float chaseDistance = 15;
        /// <summary>
        /// chaseStopDist and targetRange are rerolled in Initial from chaseDistance and
        /// followRange, so the default here is replaced.
        /// </summary>
        float chaseStopDist = 10;
        float targetRange;

        [Header("-----------------AIMING-----------------")]
        public float aimingSpeed = 1;
        public float followRange = 20;

        #endregion

        #region FIRE

        [Header("-----------------FIRE-----------------")]
        public GameObject bullet;
        public Transform spawnPoint;
        public float fireRate = 1;
        /// <summary>
        /// Time.time after which the next shot is allowed.
        /// </summary>
        float fireRatevalue;
        /// <summary>
        /// Shots since the last reload; reaching ammoSize starts a reload.
        /// </summary>
        public int currentAmmo = 0;
        public float ammoSize = 3;
        public AudioClip fireSound;

        #endregion

        #region RELOAD

        [Header("-----------------RELOAD-----------------")]
        float _reloadTime;
        public float reloadTime;

        #endregion

        #region Power

        [Header("--------Power-------")]
        public Life life;

        #endregion

        #region Protected Prefields 

        Vector3 playerPosition;
        public const string _walk = "Walk";
        public const string _run = "Run";
        public const string _hit = "Hit";
        public const string _reload = "Reload";
        public const string _shoot = "Shoot";

        [System.Serializable]
        public class Life
        {
            public bool isDead;
            public AudioClip deadSound;
            public float health;
            public float currentHealth;
            public Image healthBar;
            public GameObject ragdoll;
        }

        #endregion

        #region Initial_Settings

        /// <summary>
        /// Rolls targetRange within 2 of followRange (20 gives 18 to 22) and chaseStopDist within 2
        /// of chaseDistance (15 gives 13 to 17), so enemies from one prefab spread out. With a
        /// path, its waypoints become the patrol points. Otherwise an empty first point is filled
        /// with the player's transform, so petrollingPoints needs at least one entry.
        /// </summary>
        void Initial()
        {
            targetRange = Random.Range(followRange - 2, followRange + 2);
            chaseStopDist = Random.Range(chaseDistance - 2, chaseDistance + 2);

            agent = gameObject.GetComponent<NavMeshAgent>();

            anim = gameObject.GetComponent<Animator>();

            agentStoppingDistance = agent.stoppingDistance;

            audioSource = gameObject.GetComponent<AudioSource>();

            player = KS_GameController.Instance.player;

            if (path)
            {
                petrollingPoints = path.waypoints;
            }
            else if (!petrollingPoints[0])
            {

                petrollingPoints[0] = KS_GameController.Instance.player.transform;
            }
        }

        #endregion

        #region Monobehaviour_Functions

        /// <summary>
        /// Starts the state loop and sends the agent walking toward the current patrol point.
        /// </summary>
        void Start()
        {
            Initial();
            if (!state.Equals(State.NONE))
            {
                StartCoroutine(FSM());

                if (petrollingPoints[0].gameObject)
                {
                    agent.speed = petrollingSpeed;
                    WalkAnimation();
                    agent.SetDestination(petrollingPoints[currentPoint].transform.position);
                }
            }
        }

        #endregion

        #region FSM_FUNCTIONS

        /// <summary>
        /// Runs one handler per frame while alive. After the yield a new FSM coroutine takes the
        /// next frame, and the chain ends once isDead is set. A state written by a handler takes
        /// effect on the following frame.
        /// </summary>
        IEnumerator FSM()
        {
            if (!life.isDead)
            {
                switch (state)
                {
                    case State.IDLE:
                        Idle();
                        break;
                    case State.CHASE:
                        Chase();
                        break;
                    case State.FIRE:
                        Fire();
                        break;
                    case State.AIMING:
                        Aiming();
                        break;
                    case State.RELOAD:
                        Reload();
                        break;
                    case State.PETROLING:
                        Petroling();
                        break;
                }
            }

            yield return null;

            if (life.isDead)
            {
                StopCoroutine("FSM");
            }
            else
            {
                StopCoroutine("FSM");
                StartCoroutine(FSM());
            }
        }

        #endregion

        #region FSM_State

        /// <summary>
        /// Leaves only for CHASE, when the player comes inside targetRange. Otherwise it halts and
        /// idles near the end of its current path and walks while still moving; Idle never returns
        /// to patrolling.
        /// </summary>
        void Idle()
        {
            if (getPlayerDistance() < targetRange)
            {
                state = State.CHASE;
                agent.isStopped = false;
                agent.speed = chaseSpeed;
                RunAnimation();

                agent.SetDestination(player.transform.position);
            }
            else
            {
                if (agent.hasPath && agent.enabled && (agent.remainingDistance < petrollingStopDist + agentStoppingDistance))
                {
                    agent.isStopped = true;
                    agent.speed = 0;
                    IdleAnimation();
                }
                else
                {
                    if (agent.speed > 0 && !agent.isStopped)
                    {
                        WalkAnimation();
                    }
                }
            }
        }

        /// <summary>
        /// Switches to CHASE when the player is inside targetRange. Otherwise, once the remaining
        /// path is under petrollingStopDist plus the stopping distance, it heads to the next point,
        /// wrapping around: with 3 points, index 2 becomes 3, which is reset to 0.
        /// </summary>
        void Petroling()
        {
            if (getPlayerDistance() < targetRange)
            {
                state = State.CHASE;
                agent.speed = chaseSpeed;
                RunAnimation();


                agent.SetDestination(player.transform.position);
            }
            else
            {
                if (agent.hasPath && agent.enabled && (agent.remainingDistance < petrollingStopDist + agentStoppingDistance))
                {
                    maxPoints = petrollingPoints.Length;
                    currentPoint += 1;
                    if (currentPoint >= maxPoints)
                    {
                        currentPoint = 0;
                    }
                    agent.SetDestination(petrollingPoints[currentPoint].transform.position);
                }
            }
        }

        /// <summary>
        /// Returns to the patrol point it left when the player is beyond targetRange, and turns
        /// toward the player in every branch.
        /// </summary>
        void Chase()
        {
            // Going back to patrol skips the stop check below.
            if (getPlayerDistance() > targetRange)
            {
                state = State.PETROLING;
                agent.speed = petrollingSpeed;
                agent.SetDestination(petrollingPoints[currentPoint].transform.position);
                WalkAnimation();
            }

            // The agent stops once the remaining path is under chaseStopDist plus stopping
            // distance, e.g. 15 + 0.5 m, and then aims from there. Until then it runs on to where
            // the player is now.
            else if (agent.enabled && agent.remainingDistance < chaseStopDist + agentStoppingDistance)
            {
                agent.isStopped = true;
                agent.speed = 0;
                state = State.AIMING;
                IdleAnimation();
            }
            else
            {
                agent.SetDestination(player.transform.position);
            }

            setDirection();
        }


        /// <summary>
        /// Keeps only the y and w parts of the look rotation so the enemy turns about the vertical
        /// axis. RotateTowards limits the turn to aimingSpeed degrees per second.
        /// </summary>
        void setDirection()
        {
            var targetDir = player.transform.position - transform.position;

            var rot = Quaternion.LookRotation(targetDir);
            var tRot = new Quaternion(0, rot.y, 0, rot.w);

            transform.rotation = Quaternion.RotateTowards(transform.rotation, tRot, Time.deltaTime * aimingSpeed);
        }

        float getPlayerDistance()
        {
            return Vector3.Distance(player.transform.position, transform.position);
        }

        /// <summary>
        /// Unlike Chase, this compares the straight-line distance to the player, not the remaining
        /// path length.
        /// </summary>
        void Aiming()
        {
            // Resumes the chase if the player moves past the stop band. Otherwise it fires on the
            // next step.
            if (agent.enabled && getPlayerDistance() > chaseStopDist + agentStoppingDistance)
            {
                agent.isStopped = false;
                agent.speed = chaseSpeed;
                state = State.CHASE;
                RunAnimation();
                agent.SetDestination(player.transform.position);
            }
            else
            {
                state = State.FIRE;
            }

            setDirection();
        }

        /// <summary>
        /// Shoots only after the cooldown, and only if the ray along spawnPoint's forward hits any
        /// collider within targetRange. The next shot is then set fireRate seconds ahead, so with
        /// fireRate 1 and ammoSize 3, three shots about a second apart lead to RELOAD. A ray that
        /// hits nothing sends it back to AIMING.
        /// </summary>
        void Fire()
        {
            if (Time.time > fireRatevalue)
            {
                Ray ray = new Ray(spawnPoint.transform.position, spawnPoint.transform.forward);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, targetRange))
                {
                    Debug.DrawLine(spawnPoint.transform.position, hit.point, Color.green, 1);

                    if (hit.collider)
                    {
                        ShootAnimation();

                        if (fireSound != null)
                        {
                            audioSource.PlayOneShot(fireSound);
                        }

                        Instantiate(bullet, spawnPoint.transform.position, spawnPoint.transform.rotation);

                        currentAmmo++;
                        fireRatevalue = Time.time + fireRate;

                        if (currentAmmo >= ammoSize)
                        {
                            state = State.RELOAD;
                            _reloadTime = Time.time + reloadTime;
                            ReloadAnimation();
                            currentAmmo = 0;
                        }
                    }
                }
                else
                {
                    state = State.AIMING;
                    IdleAnimation();
                }
            }
            else
            {
                // During the cooldown it chases if the player has reached targetRange, and
                // otherwise keeps turning toward them.
                if (getPlayerDistance() >= targetRange)
                {
                    state = State.CHASE;
                    RunAnimation();
                    agent.isStopped = false;
                    agent.speed = chaseSpeed;
                    agent.SetDestination(player.transform.position);
                }
                else
                {
                    setDirection();
                }
            }
        }

        /// <summary>
        /// Returns to AIMING once reloadTime has passed. Before that it gives up and patrols only
        /// if the player is at least targetRange plus chaseStopDist away, for example 20 + 15 = 35.
        /// </summary>
        void Reload()
        {
            setDirection();
            if (Time.time > _reloadTime)
            {
                state = State.AIMING;
            }
            else
            {
                if (getPlayerDistance() >= targetRange + chaseStopDist)
                {
                    state = State.PETROLING;
                    WalkAnimation();
                    agent.isStopped = false;
                    agent.speed = petrollingSpeed;
                    agent.SetDestination(petrollingPoints[currentPoint].position);
                }
            }
        }

        /// <summary>
        /// Shows the health bar on the first hit and scales it by the health left, so 50 of 100
        /// gives 0.5. The death block runs once, guarded by isDead. PlayClipAtPoint plays from a
        /// temporary source, so the sound continues after this object is destroyed.
        /// </summary>
        public void damageHit(float dmg)
        {
            if (!life.healthBar.transform.parent.gameObject.activeInHierarchy)
            {
                life.healthBar.transform.parent.gameObject.SetActive(true);
            }

            life.currentHealth -= dmg;

            life.healthBar.fillAmount = life.currentHealth / life.health;

            if (life.currentHealth <= 0 && !life.isDead)
            {
                life.isDead = true;

                audioSource.clip = life.deadSound;
                AudioSource.PlayClipAtPoint(audioSource.clip, transform.position);

                KS_GameController.Instance.EnemyDead(type);

                Die();
            }
        }

        /// <summary>
        /// With a ragdoll set, the ragdoll takes the pose of the enemy's first child and each of
        /// its rigidbodies gets an impulse of 0.5 away from the player. The ragdoll is removed
        /// after five seconds and the enemy at once. Without one, the enemy object remains, with
        /// FSM stopped by isDead.
        /// </summary>
        void Die()
        {
            Debug.Log("Is Dead");
            // Needs an object tagged Player in the scene.
            playerPosition = GameObject.FindGameObjectWithTag("Player").transform.position;
            if (life.ragdoll)
            {
                print("DeathReplacemnt is calling");
                Vector3 relativeDir = transform.position - playerPosition;

                GameObject _ragdoll = Instantiate(life.ragdoll, transform.position, transform.rotation);
                CopyTransformsRecurse(this.gameObject.transform.GetChild(0), _ragdoll.transform);
                Transform[] trans = _ragdoll.GetComponentsInChildren<Transform>();
                foreach (Transform tran in trans)
                {
                    if (tran.gameObject.GetComponent<Rigidbody>())
                    {
                        tran.gameObject.GetComponent<Rigidbody>().AddForce(relativeDir.normalized * 0.5f, ForceMode.Impulse);
                    }
                }
                Destroy(_ragdoll, 5);
                Destroy(this.gameObject);
            }
        }
        /// <summary>
        /// Copies world position and rotation level by level, matching ragdoll children to enemy
        /// children by name. A ragdoll child with no match, and everything below it, keeps its
        /// spawned pose.
        /// </summary>
        static void CopyTransformsRecurse(Transform enemy, Transform ragdoll)
        {
            ragdoll.position = enemy.position;
            ragdoll.rotation = enemy.rotation;

            // Recurse into children
            foreach (Transform child in ragdoll)
            {

                // Find the corresponding child in the source and clone it
                var srcChild = enemy.Find(child.name);
                if (srcChild)
                {
                    CopyTransformsRecurse(srcChild, child);
                }
            }
        }

        #endregion

        #region Animation 

        /// <summary>
        /// Each of the Walk, Run, Shoot and Reload helpers sets its own bool and clears the other
        /// three, and does nothing if its bool is already on.
        /// </summary>
        void WalkAnimation()
        {
            if (!anim.GetBool(_walk))
            {
                anim.SetBool(_walk, true);
                anim.SetBool(_run, false);
                anim.SetBool(_shoot, false);
                anim.SetBool(_reload, false);
            }
        }

        void RunAnimation()
        {
            if (!anim.GetBool(_run))
            {
                anim.SetBool(_walk, false);
                anim.SetBool(_run, true);
                anim.SetBool(_shoot, false);
                anim.SetBool(_reload, false);
            }
        }

        void ShootAnimation()
        {
            if (!anim.GetBool(_shoot))
            {
                anim.SetBool(_walk, false);
                anim.SetBool(_run, false);
                anim.SetBool(_shoot, true);
                anim.SetBool(_reload, false);
            }
        }

        void ReloadAnimation()
        {
            if (!anim.GetBool(_reload))
            {
                anim.SetBool(_walk, false);
                anim.SetBool(_run, false);
                anim.SetBool(_shoot, false);
                anim.SetBool(_reload, true);
            }
        }

        void HitAnimation()
        {
            anim.SetTrigger(_hit);
        }

        /// <summary>
        /// Clears only Walk and Run; Shoot and Reload stay as they were.
        /// </summary>
        void IdleAnimation()
        {
            if (anim.GetBool(_run) || anim.GetBool(_walk))
            {
                anim.SetBool(_walk, false);
                anim.SetBool(_run, false);
            }
        }

        #endregion
    }
}

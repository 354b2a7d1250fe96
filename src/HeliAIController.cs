/*
 * Drives an enemy helicopter that follows an SWS spline, carries out a repeated task and can be
 * shot down. The task is either firing a raycast-checked bullet at the player or a city target, or
 * dropping special enemies at spawn points. It runs each time WorkOnSWS is called (SWS mode), or
 * on a delayTime timer started from StartHeli (Time mode). ApplyDamage drains engine power, shown
 * on a world-space bar. At zero it sets engine.isDestory, which both task paths check, turns the
 * helicopter into a falling rigidbody and removes it three seconds later.
 */
using SWS;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class HeliAIController : MonoBehaviour
{
    #region Helicopter_Movement
    /// <summary>
    /// Selects the task: SpecialEnemy drops enemies, Fire shoots, and None does nothing in either
    /// mode.
    /// </summary>
    [Header("--------Common Data-------")]
    public HeliType heliType;

    PathManager path;

    splineMove _splineMove;

    /// <summary>
    /// StartHeli is private and called only from Start, so when this is false this class neither
    /// starts the spline nor the timed task loop.
    /// </summary>
    public bool startMove;


    [HideInInspector]
    public AudioSource audioSource;


    [HideInInspector]
    public KS_GameController _gameController;

    #endregion

    /// <summary>
    /// Helicopter health: power is the maximum and currentPower drains with each ApplyDamage.
    /// isDestory latches on the first drop to zero, so the crash runs only once.
    /// </summary>
    [System.Serializable]
    public class Engine
    {
        public bool isDestory;
        public AudioClip destroySound;
        public float power;
        public float currentPower;
        public Image powerBar;
        public GameObject fireParticle;

    }

    #region HeliDestroy

    [Header("--------Power-------")]
    public Engine engine;
    // The running PowerBar, stopped when a later hit starts it again.
    IEnumerator powerBarRoutine;


    public enum HeliDestroyType
    {
        None,
        SpecialType,
        EnemiesType,
        Normal
    }
    /// <summary>
    /// None makes ApplyDamage ignore every hit; any other value lets the helicopter be brought
    /// down.
    /// </summary>
    public HeliDestroyType heliDestroyType;
    #endregion

    #region Helicopter _DestoryAtEnd
    public bool isDestoryAtEnd;

    #endregion

    #region Helicopter_Fire

    [System.Serializable]
    public class FireGameObject
    {
        public GameObject bulletPrefab;
        public GameObject firePoint;
        public float range;
        public AudioClip fireSound;
    }

    [Header("--------Fire-------")]
    public Transform cityTarget;
    public Transform playerTarget;

    public FireGameObject fire;


    #endregion

    #region Helicopter_Job

    public enum WorkOn
    {
        SWS,
        Time
    }

    [Header("--------Heli Task-------")]
    public WorkOn workOn;
    /// <summary>
    /// Set by Throw once every special enemy has been spawned; the Time loop stops repeating when
    /// it is true.
    /// </summary>
    public bool taskIsEmpty;
    public float delayTime;

    /// <summary>
    /// Priority index passed to Throw on each Time tick, counting up from 0.
    /// </summary>
    private int currentIndex;
    #endregion

    #region HeliType
    public enum HeliType
    {
        SpecialEnemy,
        Fire,
        None

    }

    #endregion

    #region SpecialEnemy
    [Header("--------Special Enemy-------")]
    public int totalSpecialEnemy;
    /// <summary>
    /// Counts spawned special enemies. Throw stops once it reaches totalSpecialEnemy, which Awake
    /// sets to the number of entries in specialEnemy.Enemies.
    /// </summary>
    public int currentEnemy;

    [System.Serializable]
    public class SpecialEnemy
    {
        public GameObject specialEnemyPrefab;
        public Transform[] spawnPoint;
        public Enemy[] Enemies;
    }
    public SpecialEnemy specialEnemy;


    /// <summary>
    /// The order matters: a value's position is used as the index into specialEnemy.spawnPoint, so
    /// Left_1 takes spawnPoint[0] and Right_2 takes spawnPoint[3].
    /// </summary>
    public enum SpawnSide
    {
        Left_1,
        Left_2,
        Right_1,
        Right_2

    }

    /// <summary>
    /// One drop. Entries whose priortyIndex equals the index given to Throw spawn together, and
    /// instantiate marks an entry as done so it never spawns twice.
    /// </summary>
    [System.Serializable]
    public class Enemy
    {
        public string name;
        public bool instantiate;
        public int priortyIndex;
        public VALSANO.Type enemyType;
        public SpawnSide spawnSide;
    }
    #endregion

    #region Awake

    /// <summary>
    /// Fills power to full and caches the controller, audio source and spline mover that later
    /// calls use. The enemy total is fixed here, so entries added to Enemies afterwards are not
    /// counted.
    /// </summary>
    void Awake()
    {
        engine.currentPower = engine.power;
        _gameController = KS_GameController.Instance;
        audioSource = gameObject.GetComponentInChildren<AudioSource>();
        _splineMove = gameObject.GetComponent<splineMove>();
        totalSpecialEnemy = specialEnemy.Enemies.Length;



    }


    #endregion

    #region Start
    void Start()
    {
        if (startMove)
        {
            StartHeli();
        }
    }
    #endregion

    #region Update
    void Update()
    {

    }

    #endregion

    #region Helicopter_Destroy

    /// <summary>
    /// Subtracts damage from engine power and shows the bar turned toward the main camera. For
    /// example, power 100 and two hits of 30 leave 40 and a fill of 0.4. The crash block runs only
    /// on the first hit that takes power to zero or below; later hits still lower power and restart
    /// the hide timer.
    /// </summary>
    public void ApplyDamage(float damage)
    {

        if (heliDestroyType.Equals(HeliDestroyType.None))
        {
            return;
        }
        print("Damage");
        engine.powerBar.gameObject.transform.parent.gameObject.SetActive(true);
        engine.powerBar.gameObject.transform.parent.gameObject.transform.LookAt(Camera.main.gameObject.transform);


        engine.currentPower -= damage;

        engine.powerBar.fillAmount = engine.currentPower / engine.power;

        if (engine.currentPower <= 0 && !engine.isDestory)
        {
            engine.isDestory = true;
            audioSource.clip = engine.destroySound;
            audioSource.Play();
            // Stops the spline and hands the body to physics, free on all axes and with gravity.
            // The spline mover is then removed so it cannot move the body again, and the torque
            // adds 1.25 to its angular velocity about world z.
            _splineMove.Stop();
            Rigidbody rb = _splineMove.gameObject.GetComponent<Rigidbody>();
            rb.isKinematic = false;
            rb.useGravity = true;
            rb.constraints = RigidbodyConstraints.None;
            Destroy(_splineMove);
            rb.AddTorque(new Vector3(0, 0, 0.25f) * 5, ForceMode.VelocityChange);

            // The fire effect is raised 0.5 above the helicopter's origin and parented so it falls
            // with it. Both are destroyed three seconds later.
            GameObject effect = Instantiate(engine.fireParticle, gameObject.transform.position, Quaternion.identity);
            effect.transform.position = new Vector3(effect.transform.position.x, effect.transform.position.y + 0.5f, effect.transform.position.z);
            effect.transform.parent = gameObject.transform;
            if (heliDestroyType.Equals(HeliDestroyType.EnemiesType))
            {


            }
            else if (heliDestroyType.Equals(HeliDestroyType.SpecialType))
            {

            }

            Destroy(gameObject, 3);
        }
        // Restarting the timer on each hit keeps the bar visible until five seconds after the
        // latest hit.
        if (powerBarRoutine != null)
        {
            StopCoroutine(powerBarRoutine);
        }
        powerBarRoutine = PowerBar();
        StartCoroutine(powerBarRoutine);

    }

    /// <summary>
    /// Hides the power bar five seconds after it starts, that is after the last hit.
    /// </summary>
    IEnumerator PowerBar()
    {
        yield return new WaitForSeconds(5);
        engine.powerBar.gameObject.transform.parent.gameObject.SetActive(false);
        StopCoroutine(PowerBar());
    }

    /// <summary>
    /// Removes the helicopter at once, with no crash effects.
    /// </summary>
    public void DestroyAtTheEnd()
    {
        Destroy(gameObject);
    }
    #endregion

    #region Helicopter_Fire

    /// <summary>
    /// Shoots only when a target exists and the helicopter is intact. It aims the fire point at the
    /// chosen target and casts a ray up to fire.range. A bullet spawns only if the first collider
    /// hit is tagged Player, CityTarget or Tank, so anything in between blocks the shot.
    /// </summary>
    void Fire()
    {
        if (GetTargetPos() == Vector3.one || engine.isDestory)
        {
            return;
        }
        fire.firePoint.transform.LookAt(playerTarget);

        Ray ray = new Ray(fire.firePoint.transform.position, fire.firePoint.transform.forward);

        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, fire.range))
        {

            Debug.DrawLine(fire.firePoint.transform.position, hit.point, Color.green, 1);

            if (hit.collider.tag.Equals("Player") ||
                hit.collider.tag.Equals("CityTarget") || hit.collider.tag.Equals("Tank"))
            {

                GameObject bullet = Instantiate(fire.bulletPrefab, fire.firePoint.transform.position, fire.firePoint.transform.rotation);
                bullet.transform.LookAt(playerTarget);
                audioSource.PlayOneShot(fire.fireSound);

            }
        }
    }

    /// <summary>
    /// Chooses the target and stores it in playerTarget: the player when closer than fire.range,
    /// otherwise cityTarget if set. Vector3.one is returned to mean no target, and Fire checks for
    /// it.
    /// </summary>
    Vector3 GetTargetPos()
    {
        if (Vector3.Distance(_gameController.player.transform.position, transform.position) < fire.range)
        {

            playerTarget = _gameController.player.transform;

            return playerTarget.position;
        }
        else if (cityTarget != null)
        {

            playerTarget = cityTarget;
            return playerTarget.position;
        }
        print("Return vector3.one");
        return Vector3.one;
    }

    #endregion

    #region Helicoper_Movement Methods

    /// <summary>
    /// Enables and starts the spline mover if there is one, then starts the timed loop in Time
    /// mode. SWS mode waits for WorkOnSWS calls instead.
    /// </summary>
    void StartHeli()
    {
        if (_splineMove)
        {
            path = _splineMove.pathContainer;
            _splineMove.enabled = true;

            _splineMove.StartMove();
        }

        if (workOn.Equals(WorkOn.Time))
        {
            WorkOnTime();
        }
    }


    /// <summary>
    /// Does one task per call in SWS mode, and ignores calls in Time mode or after the crash.
    /// Special enemies use the spline's currentPoint as the priority index, so entries are matched
    /// to waypoint numbers.
    /// </summary>
    public void WorkOnSWS()
    {
        if (engine.isDestory || workOn.Equals(WorkOn.Time))
        {
            return;
        }
        if (heliType.Equals(HeliType.SpecialEnemy))
        {
            Throw(_splineMove.currentPoint);
        }
        else if (heliType.Equals(HeliType.Fire))
        {
            Fire();
        }
        else if (heliType.Equals(HeliType.None))
        {

        }

    }
    /// <summary>
    /// Schedules one task delayTime seconds ahead. _WorkOnTime calls this again after each task,
    /// forming a loop that ends after the crash, in SWS mode, or once taskIsEmpty is set.
    /// </summary>
    void WorkOnTime()
    {

        if (engine.isDestory || workOn.Equals(WorkOn.SWS))
        {
            return;
        }

        StopCoroutine("_WorkOnTime");
        StartCoroutine(_WorkOnTime(delayTime));

    }


    IEnumerator _WorkOnTime(float time)
    {
        yield return new WaitForSeconds(time);

        // Drops priorities 0, 1, 2 and so on, one per tick. The Fire type never sets taskIsEmpty,
        // so it keeps firing every delayTime until the crash.
        if (heliType.Equals(HeliType.SpecialEnemy))
        {
            Throw(currentIndex);
            currentIndex++;
        }
        else if (heliType.Equals(HeliType.Fire))
        {
            Fire();
        }

        if (!taskIsEmpty)
        {
            WorkOnTime();
        }

        StopCoroutine("_WorkOnTime");
    }


    #endregion

    #region Helicopter Throw SPecialEnemi
    /// <summary>
    /// Marks the task list empty once every enemy has been spawned; otherwise spawns all unspawned
    /// entries with this priority index. An index with no matching entry spawns nothing and does
    /// not end the list.
    /// </summary>
    public void Throw(int priortyIndex)
    {

        if (currentEnemy >= totalSpecialEnemy)
        {
            taskIsEmpty = true;
            return;
        }


        StartCoroutine(_ThrowSpecialEnemy(priortyIndex));
    }



    IEnumerator _ThrowSpecialEnemy(int index)
    {

        yield return new WaitForSeconds(0);

        foreach (Enemy _enemy in specialEnemy.Enemies)
        {
            if (_enemy.priortyIndex.Equals(index) && !_enemy.instantiate)
            {

                // Each match pauses the spline mover, passing 7, before its enemy appears.
                _splineMove.Pause(7);

                int spawnIndex = _enemy.spawnSide.GetHashCode();

                // Spawned inactive so that its type and parent are set before it activates.
                GameObject _obj = Instantiate(specialEnemy.specialEnemyPrefab, specialEnemy.spawnPoint[spawnIndex].position, specialEnemy.spawnPoint[spawnIndex].rotation);

                _obj.SetActive(false);
                _enemy.instantiate = true;

                VALSANO.Enemy.SpecialEnemyAI special = _obj.GetComponent<VALSANO.Enemy.SpecialEnemyAI>();

                // Only objects with SpecialEnemyAI are activated and counted; one without it stays
                // inactive and does not move currentEnemy toward the total.
                if (special)
                {
                    special.type = _enemy.enemyType;


                    // Commandos stay parented to the spawn point, which is also their rope jump
                    // point, and the mission camera is told to follow.
                    if (_enemy.enemyType.Equals(VALSANO.Type.Commando))
                    {
                        _obj.transform.parent = specialEnemy.spawnPoint[spawnIndex];
                        special.ropeJumpPoint = specialEnemy.spawnPoint[spawnIndex];
                        KS_GameController.Instance.RefClass.MissionManager.ShowCamFollow();

                    }

                    _obj.SetActive(true);


                    currentEnemy++;

                    print("Curent Enemy :" + currentEnemy);
                    // Matching entries are spaced half a second apart.
                    yield return new WaitForSeconds(0.5f);

                }
            }
        }

        StopCoroutine("_ThrowSpecialEnemy");
    }
    #endregion


}

/*
 * Builds the Gameplay scene in code. Gameplay() first creates the shared enemy bullet, ragdoll and
 * fire prefabs. It then creates the game controller, the three shop characters, the vehicles,
 * camera, HUD, weapon store panel, police spawner, ground, two missions and world props, setting
 * each component's fields directly. Mission0 and Mission1 assemble their checkpoints through
 * MissionRoot, CheckPoint and Starts, and place enemies from Soldier, Tank, Helicopter and
 * SkyDiver under each checkpoint's object holder. Two orders matter: the three statics are read
 * while enemies are built, so they must be set before the missions, and Hud must run before
 * WeaponStorePanel, which reads the store prompt that Hud assigns.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Invector.CharacterController;
using SWS;
using VALSANO;
using VALSANO.Enemy;
using VALSANO.Tank;

public static partial class Scenes
{
    // Prefabs shared by several objects of the Gameplay scene.
    static GameObject enemyBullet, ragdoll, fire;

    static void Gameplay()
    {
        // These three assignments come before the missions because Soldier, Tank, Paratrooper and
        // SkyDiver read the statics; until assigned they are null. The same EnemyBulletPrefab
        // builder yields EnemyBullet with damage 5, HeliBullet with 10 and TankShell with 20.
        enemyBullet = Asset("EnemyBullet", () => EnemyBulletPrefab("EnemyBullet", 5));
        ragdoll = Asset("SoldierRagdoll", Ragdoll);
        fire = Asset("Fire", () => Prefab("Fire"));

        // The controller is made first, so it wakes first and every later Awake can register with it.
        var controllerObj = Obj("GameController");
        var gc = controllerObj.AddComponent<KS_GameController>();
        gc.gameType = GameType.Mission;
        // KillCount and ReferenceClasses are created here so the controller starts with its own
        // non-null instance of each.
        gc.killCount = new KS_GameController.KillCount();
        gc.RefClass = new KS_GameController.ReferenceClasses();

        // One character per shop player, in the shop's order; the controller activates the chosen one.
        gc.gamePlayers = new System.Collections.Generic.List<GameObject> { Character("Soldier"), Character("Commando"), Character("Ranger") };

        // The tank object is also the parent of the vehicle fire point made two lines below.
        gc.tank = Obj("PlayerTank");
        gc.heli = Obj("PlayerHeli");
        var gm = Obj("GameManager").AddComponent<GameManager>();
        // FirePoint hangs under the tank at offset (0, 1.5, 2.5), so vehicle bullets start above
        // and in front of the tank's origin.
        gm.vehicleFirePoint = Obj("FirePoint", gc.tank.transform, new Vector3(0, 1.5f, 2.5f)).transform;
        gm.vehicleBullet = Asset("PlayerBullet", PlayerBulletPrefab);

        var cam = Obj("MainCamera", pos: new Vector3(0, 3, -6));
        // Unity's Camera.main finds the camera through this tag.
        cam.tag = "MainCamera";
        gc.mainCamera = cam;
        cam.AddComponent<Camera>();
        cam.AddComponent<vThirdPersonCamera>();
        // MissionCamera is present but disabled, so the third-person camera alone drives the view
        // until MissionCamera is enabled.
        cam.AddComponent<MissionCamera>().enabled = false;
        var pad = cam.AddComponent<CustomTouchPad>();
        // The touch pad gets a separate LookPivot object as its working transform rather than the
        // camera's own.
        pad.tempTransform = Obj("LookPivot").transform;
        pad.isTouch = true;

        // Hud must run first: WeaponStorePanel hangs its OpenStore button on ui.storePermission,
        // which Hud assigns.
        WeaponStorePanel(Hud());

        var ai = Obj("CreateAI").AddComponent<CreateAI>();
        // The police men and the police car are children of the CreateAI object and pass through
        // Off before being stored.
        ai.policeMen = new[] { Off(Obj("PoliceMan1", ai.transform)), Off(Obj("PoliceMan2", ai.transform)) };
        ai.policeVehicles = new[] { Off(Obj("PoliceCar", ai.transform)) };

        var ground = Obj("Ground", pos: new Vector3(0, -0.5f, 0));
        ground.tag = "Dirt";
        Box(ground, new Vector3(400, 1, 400));

        // Mission0 is added first, so it sits at index 0 of gc.missions and Mission1 at index 1.
        gc.missions.Add(Mission0());
        gc.missions.Add(Mission1());
        World();
    }

    /// <summary>A shop character's gameplay body, left inactive, named "Player" as the player is known.</summary>
    static GameObject Character(string shopName)
    {
        // All three characters share the name and tag Player. They differ only in the model child
        // named from the shop name, for example SoldierModel.
        var player = Off(Obj("Player"));
        player.tag = "Player";
        Body(player, kinematic: true);
        // A 1×2×1 box centred 1 unit up spans heights 0 to 2, which covers the Head point at 1.8.
        Box(player, new Vector3(1, 2, 1), center: new Vector3(0, 1, 0));
        Obj("Head", player.transform, new Vector3(0, 1.8f, 0));
        Obj(shopName + "Model", player.transform);
        player.AddComponent<vThirdPersonController>();
        // Every Detail slot is filled with a new instance, so none of the three entries in
        // missionPoints.detail is null.
        var details = new KS_MissionManager.Detail[3];
        for (int i = 0; i < details.Length; i++) details[i] = new KS_MissionManager.Detail();
        player.AddComponent<KS_MissionManager>().missionPoints = new KS_MissionManager.MissionPoints { detail = details };
        return player;
    }

    /// <summary>
    /// Creates the player, tank and heli start points as children of the mission, all keyed to z.
    /// For Mission1 (z = 100) the player starts at (0, 0, 100), the tank at (-5, 0, 95) and the
    /// heli at (5, 10, 95). For Mission0 (z = 0) the values are 0, -5 and -5.
    /// </summary>
    static KS_GameController.Mission Starts(GameObject mission, float z)
    {
        return new KS_GameController.Mission
        {
            name = mission.name,
            missionObject = mission,
            playerPosition = Obj(mission.name + "PlayerStart", mission.transform, new Vector3(0, 0, z)).transform,
            tankPosition = Obj(mission.name + "TankStart", mission.transform, new Vector3(-5, 0, z - 5)).transform,
            heliposition = Obj(mission.name + "HeliStart", mission.transform, new Vector3(5, 10, z - 5)).transform
        };
    }

    /// <summary>A mission's root, left inactive: the controller activates the current one.</summary>
    static GameObject MissionRoot(string name, MissionPoint.LevelType type, string objective, float time)
    {
        var mission = Off(Obj(name));
        // The MissionPoint on the root carries the level type, objective text and time for that
        // mission.
        var point = mission.AddComponent<MissionPoint>();
        point.typeOfLevel = type;
        point.objective = objective;
        point.time = time;
        return mission;
    }

    /// <summary>
    /// Builds a 3×3×3 box centred 1.5 up, so its base rests at the checkpoint's height. It also
    /// creates a holder for the checkpoint's objects; callers reach that holder through the
    /// returned component's missionObject.
    /// </summary>
    static MissionCheckPoint CheckPoint(string name, Transform parent, Vector3 pos, int priority, MissionTypes type, int kills)
    {
        var go = Obj(name, parent, pos);
        Box(go, new Vector3(3, 3, 3), true, new Vector3(0, 1.5f, 0));
        var cp = go.AddComponent<MissionCheckPoint>();
        cp.priorityIndex = priority;
        cp.missionType = type;
        cp.enemiesKills = kills;
        // The holder is created under parent, not under the checkpoint, so it is a sibling named
        // like CheckPoint1Objects.
        cp.missionObject = Off(Obj(name + "Objects", parent));
        return cp;
    }

    // Mission 0: reach a point, eliminate a soldier, destroy a tank.
    static KS_GameController.Mission Mission0()
    {
        // Checkpoints run in priority 0, 1, 2 at z 10, 20 and 40. The kill counts of 1 on the last
        // two match the single soldier and single tank placed in their holders.
        var mission = MissionRoot("Mission0", MissionPoint.LevelType.Kill_Gangsters, "Eliminate the gangsters and their tank.", 300);
        CheckPoint("CheckPoint0", mission.transform, new Vector3(0, 0, 10), 0, MissionTypes.ReachAtPoint, 0);
        var soldiers = CheckPoint("CheckPoint1", mission.transform, new Vector3(0, 0, 20), 1, MissionTypes.EleminateEnemy, 1).missionObject;
        Soldier(soldiers.transform);
        var tanks = CheckPoint("CheckPoint2", mission.transform, new Vector3(0, 0, 40), 2, MissionTypes.TanksBattle, 1).missionObject;
        Tank(tanks.transform);
        return Starts(mission, 0);
    }

    // Mission 1: a helicopter drops paratroopers and commandos; a sky diver glides in.
    static KS_GameController.Mission Mission1()
    {
        var mission = MissionRoot("Mission1", MissionPoint.LevelType.Bike_Steeling_Roaming, "Hold out against the commando drop.", 120);
        // This single checkpoint asks for 4 kills, which equals the helicopter's three listed
        // enemies plus the sky diver.
        var cp = CheckPoint("Mission1CheckPoint", mission.transform, new Vector3(0, 0, 110), 0, MissionTypes.CommandoFight, 4);
        // CamFollow sits 10 units above z 100, the point where this mission's player start is
        // placed.
        cp.CamFollowObj = Obj("CamFollow", mission.transform, new Vector3(0, 10, 100));
        Helicopter(cp.missionObject.transform);
        SkyDiver(cp.missionObject.transform);
        return Starts(mission, 100);
    }

    static UIManager Hud()
    {
        // Each mission kind gets a one-element group array, and its count or time label is created
        // inside that group. Toggling the group's active state therefore also hides or shows the
        // label.
        var hud = Obj("HUD", ui: true);
        var ui = hud.AddComponent<UIManager>();
        Transform h = hud.transform;
        ui.CashTxt = Label("HudCash", h);
        ui.TimerTxt = Label("Timer", h);
        ui.OnCiviliansKillsMissionUI = new[] { UI("CivilianGroup", h) };
        ui.CiviliansKillCountTxt = Label("CivilianKills", ui.OnCiviliansKillsMissionUI[0].transform);
        ui.OnGangsterKillsMissionUI = new[] { UI("GangsterGroup", h) };
        ui.GangsterKillCountTxt = Label("GangsterKills", ui.OnGangsterKillsMissionUI[0].transform);
        ui.OnBikeRidingMissionUI = new[] { UI("BikeGroup", h) };
        ui._bikeRideTimeTxt = Label("BikeRideTime", ui.OnBikeRidingMissionUI[0].transform);
        ui.OnCarRidingMissionUI = new[] { UI("CarGroup", h) };
        ui._carRideTimeTxt = Label("CarRideTime", ui.OnCarRidingMissionUI[0].transform);

        ui.PoliceThreat = Off(UI("PoliceThreat", h)).AddComponent<PoliceFine>();
        // Five star slots are filled with images named Star1 to Star5, since the name uses i + 1.
        ui.PoliceThreat.stars = new GameObject[5];
        for (int i = 0; i < 5; i++) ui.PoliceThreat.stars[i] = Img("Star" + (i + 1), ui.PoliceThreat.transform).gameObject;
        ui.CallerPanel = Off(UI("CallerPanel", h));
        ui.ShootBtn = Btn("Shoot", h, ui.Shooting).gameObject;
        ui.tankTouchPad = Off(UI("TankTouchPad", h));

        var holder = Off(UI("TasksHolder", h));
        ui.tasksPanel = UI("Tasks", holder.transform);
        // One task entry is made per MissionTypes name. "None" gets the text "Find the next
        // checkpoint", and any other name gets "Task: " plus the name, for example "Task:
        // ReachAtPoint".
        foreach (string type in Enum.GetNames(typeof(MissionTypes)))
        {
            var task = Off(UI("Task" + type, ui.tasksPanel.transform));
            Label(type + "Task", task.transform, type == "None" ? "Find the next checkpoint" : "Task: " + type);
            Img(type + "Check", task.transform);
        }
        ui.taskCheckMark = new Sprite("CheckMark");
        ui.storePermission = Off(UI("StorePrompt", h));
        Label("StorePromptText", ui.storePermission.transform, "Buy weapons?");

        ui.MissionCompleted = Off(UI("MissionCompleted", h)).AddComponent<MissionCompleted>();
        Result(ui.MissionCompleted, "Completed");
        var loading = ui.MissionCompleted.gameObject.AddComponent<SceneLoading>();
        // SetNextMission runs before OpenScene, so whatever it changes on the controller instance
        // is already in place when Gameplay is requested again.
        Btn("NextMission", ui.MissionCompleted.transform, () => { KS_GameController.Instance.SetNextMission(); loading.OpenScene("Gameplay"); });
        ui.MissionFailed = Off(UI("MissionFailed", h)).AddComponent<MissionFailed>();
        // Result takes a MissionCompleted, so passing MissionFailed compiles only because
        // MissionFailed converts to that type.
        Result(ui.MissionFailed, "Failed");
        ui.MissionReceived = Off(UI("MissionCall", h)).AddComponent<MissionCall>();
        ui.Busted = Off(UI("Busted", h)).AddComponent<BustedPolice>();
        ui.playerDeadUI = Off(UI("PlayerDead", h)).AddComponent<PlayerDeadUI>();
        return ui;
    }

    static void Result(MissionCompleted panel, string prefix)
    {
        panel.objectiveText = Label(prefix + "Objective", panel.transform);
        panel.messageText = Label(prefix + "Message", panel.transform);
        panel.rewardText = Label(prefix + "Reward", panel.transform);
    }

    /// <summary>
    /// Prices are indexed by WeaponType position: the first weapon costs 100 with ammo at 20, the
    /// third costs 600 with ammo at 60. Both arrays need at least as many entries as WeaponType has
    /// names.
    /// </summary>
    static readonly int[] gunPrices = { 100, 300, 600 }, ammoPrices = { 20, 40, 60 };

    static void WeaponStorePanel(UIManager ui)
    {
        Transform hud = ui.transform;
        var panel = Off(UI("WeaponStorePanel", hud));
        var storeUI = panel.AddComponent<MissionWeaponStoreUI>();
        // The not-enough-cash label is parented to the HUD rather than the store panel, so closing
        // the panel does not deactivate it.
        storeUI.notEnoughCashPanel = Off(Label("NotEnoughCash", hud, "Not enough cash").gameObject);
        GameObject prompt = ui.storePermission;
        // OpenStore swaps the prompt for the store panel: it activates the panel, then deactivates
        // the prompt it sits on.
        Btn("OpenStore", prompt.transform, () => { panel.SetActive(true); prompt.SetActive(false); });
        string[] names = Enum.GetNames(typeof(WeaponType));
        storeUI.weaponStoreUI = new MissionWeaponStoreUI.WeaponStoreUI[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // Copying i into index gives each lambda its own value. A C# for-loop variable is
            // shared across iterations, so capturing i would make every button see its final
            // value.
            int index = i;
            // The cast (WeaponType)i matches names[i] only while the enum's values run 0, 1, 2… in
            // declaration order.
            storeUI.weaponStoreUI[i] = new MissionWeaponStoreUI.WeaponStoreUI
            {
                weaponType = (WeaponType)i, WeaponName = names[i], weaponPrice = gunPrices[i], ammoPrice = ammoPrices[i],
                weaponPriceText = Label(names[i] + "Price", panel.transform),
                ammoPriceText = Label(names[i] + "AmmoPrice", panel.transform)
            };
            Btn("Buy" + names[i], panel.transform, () => storeUI.ShowGun(index));
            Btn("Buy" + names[i] + "Ammo", panel.transform, () => storeUI.ShowAmmo(index));
        }
    }

    /// <summary>
    /// Builds the weapon store, the cash gift, the automatic door and the lower ground. The store's
    /// WeaponStore array and the keeper's StoreItem array are parallel, indexed by WeaponType
    /// position.
    /// </summary>
    static void World()
    {
        var store = Obj("WeaponStore", pos: new Vector3(-10, 0, 0));
        Box(store, new Vector3(4, 3, 4), true, new Vector3(0, 1.5f, 0));
        var ws = store.AddComponent<MissionWeaponStore>();
        // The camera look-at target sits 2 up and 4 in front of the store origin.
        ws.cameraLookAt = Obj("StoreLookAt", store.transform, new Vector3(0, 2, -4)).transform;
        var keeperObj = Obj("StoreKeeper", store.transform, new Vector3(0, 0, 1.5f));
        keeperObj.AddComponent<Animator>();
        ws.storeKeeper = keeperObj.AddComponent<StoreKeeper>();
        // All weapons share one gun show point and one ammo show point, one unit either side of
        // the store's centre.
        Transform gunPoint = Obj("GunShowPoint", store.transform, new Vector3(-1, 1, 0)).transform;
        Transform ammoPoint = Obj("AmmoShowPoint", store.transform, new Vector3(1, 1, 0)).transform;
        string[] names = Enum.GetNames(typeof(WeaponType));
        ws.weaponStore = new MissionWeaponStore.WeaponStore[names.Length];
        ws.storeKeeper.storeItem = new StoreKeeper.StoreItem[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            ws.weaponStore[i] = new MissionWeaponStore.WeaponStore
            {
                weaponType = (WeaponType)i, WeaponName = names[i], gunShowPoint = gunPoint, ammoShowPoint = ammoPoint,
                gunPrefab = Asset(names[i] + "Gun", () => Prefab(names[i] + "Gun")), ammoPrefab = Asset(names[i] + "AmmoBox", () => Prefab(names[i] + "AmmoBox"))
            };
            // For each weapon, the keeper gets a gun and an ammo object under its own transform,
            // named like KeeperRifle and KeeperRifleAmmo.
            ws.storeKeeper.storeItem[i] = new StoreKeeper.StoreItem
            {
                name = names[i], weaponType = (WeaponType)i,
                gun = Off(Obj("Keeper" + names[i], keeperObj.transform)), ammo = Off(Obj("Keeper" + names[i] + "Ammo", keeperObj.transform))
            };
        }

        var gift = Obj("CashGift", pos: new Vector3(5, 0, 0));
        Box(gift, new Vector3(2, 2, 2), true, new Vector3(0, 1, 0));
        var collecter = gift.AddComponent<GiftCollecter>();
        // Collecting this gift is set to give 100 cash, with a particle object kept under the
        // gift.
        collecter.gifts = new GiftCollecter.Gift
        {
            indicator = Obj("GiftIndicator", gift.transform, new Vector3(0, 2, 0)),
            cashParticle = Off(Obj("CashParticle", gift.transform)),
            cash = 100
        };

        var door = Obj("Door", pos: new Vector3(10, 0, 0));
        Box(door, new Vector3(3, 3, 3), true, new Vector3(0, 1.5f, 0));
        var doorSystem = door.AddComponent<AutomaticDoorSystem>();
        doorSystem.doorTransform = Obj("DoorLeaf", door.transform).transform;
        // The door starts in the Close state, with DoorLeaf as the transform the door system
        // moves.
        doorSystem.door = AutomaticDoorSystem.Door.Close;

        // The lower ground sits 10 units below the main ground: a 20×20 slab under the LowerGround
        // component.
        var lower = Obj("LowerGround", pos: new Vector3(0, -10, 0));
        Box(lower, new Vector3(20, 2, 20), true);
        lower.AddComponent<LowerGround>();
    }

    // ------------------------------------------------------------------ combat

    static GameObject PlayerBulletPrefab()
    {
        // The player bullet lives 3 units of Lifetime and deals 50 damage. It uses KS_BulletMover,
        // while enemy bullets use bulletNormal.
        var bullet = Prefab("PlayerBullet");
        Body(bullet, gravity: false);
        Box(bullet, new Vector3(0.3f, 0.3f, 1.5f));
        var mover = bullet.AddComponent<KS_BulletMover>();
        mover.Lifetime = 3;
        mover.damage = 50;
        mover.hitEffect = Asset("HitEffect", () => Prefab("HitEffect"));
        // These tags match those set on enemy parts in this file: "Enemy" on soldier bodies,
        // "Head" on heads, "Tank" on the enemy tank and "Heli" on the helicopter. "CityTarget" is
        // not in the list.
        mover.targetTag = new[] { "Enemy", "Head", "Tank", "Heli" };
        return bullet;
    }

    static GameObject EnemyBulletPrefab(string name, float damage)
    {
        var bullet = Prefab(name);
        var rb = Body(bullet, gravity: false);
        Box(bullet, new Vector3(0.2f, 0.2f, 0.6f));
        var b = bullet.AddComponent<bulletNormal>();
        // The bullet's own rigidbody is handed to bulletNormal, which is launched at
        // MuzzleVelocity 40 for all three enemy bullet kinds.
        b.rig = rb;
        b.MuzzleVelocity = 40;
        b.Damage = damage;
        return bullet;
    }

    static GameObject Ragdoll()
    {
        var ragdoll = Prefab("SoldierRagdoll");
        Box(ragdoll, new Vector3(0.8f, 1.6f, 0.8f), center: new Vector3(0, 0.8f, 0));
        var control = ragdoll.AddComponent<KS_RagdollControl>();
        control.destroy = true;
        // Hips at (0, 1, 0) with Spine 0.4 above it repeats the bone names and offsets that
        // SoldierBody builds under each model.
        var hips = Obj("Hips", ragdoll.transform, new Vector3(0, 1, 0));
        Body(hips);
        Body(Obj("Spine", hips.transform, new Vector3(0, 0.4f, 0)));
        return ragdoll;
    }

    /// <summary>A soldier's body: model bones first (the ragdoll copies them), then hit boxes that pass damage to root.</summary>
    static _EnemyAIController SoldierBody(GameObject root, string prefix, GameObject bullet, GameObject ragdoll)
    {
        var model = Obj(prefix + "Model", root.transform);
        Obj("Spine", Obj("Hips", model.transform, new Vector3(0, 1, 0)).transform, new Vector3(0, 0.4f, 0));
        // The body box (0.8×1.6×0.8, centred 0.8 up) and the head box each carry a
        // KS_DamageManager pointing at root. A hit on either part is therefore routed to the same
        // controller object.
        var body = Obj(prefix + "Body", root.transform);
        body.tag = "Enemy";
        Box(body, new Vector3(0.8f, 1.6f, 0.8f), center: new Vector3(0, 0.8f, 0));
        body.AddComponent<KS_DamageManager>().damageGameObject = root;
        var head = Obj(prefix + "Head", root.transform, new Vector3(0, 1.8f, 0));
        head.tag = "Head";
        Box(head, new Vector3(0.4f, 0.4f, 0.4f));
        head.AddComponent<KS_DamageManager>().damageGameObject = root;
        root.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f;
        root.AddComponent<Animator>();
        root.AddComponent<AudioSource>();
        var bar = Off(UI(prefix + "HealthBar", root.transform));
        var ai = root.AddComponent<_EnemyAIController>();
        // Terrorist is only the default type: Soldier and SkyDiver overwrite it after calling this
        // method.
        ai.type = VALSANO.Type.Terrorist;
        ai.state = State.PETROLING;
        ai.petrollingPoints = new Transform[1];
        ai.petrollingStopDist = 1;
        // The chase distance of 8 is shorter than the follow range of 15.
        ai.chaseDistance = 8;
        ai.followRange = 15;
        // The soldier aims at 360 speed, four times the tank's 90.
        ai.aimingSpeed = 360;
        ai.bullet = bullet;
        ai.spawnPoint = Obj(prefix + "Muzzle", root.transform, new Vector3(0, 1.5f, 1)).transform;
        ai.reloadTime = 2;
        ai.fireSound = Clip("shot");
        // Health starts full at 100 of 100. The health bar image lives under the HealthBar object
        // created above, which Paratrooper and SkyDiver later use as their canvas object.
        ai.life = new _EnemyAIController.Life { health = 100, currentHealth = 100, healthBar = Img(prefix + "Health", bar.transform), ragdoll = ragdoll, deadSound = Clip("dead") };
        return ai;
    }

    static void Soldier(Transform parent)
    {
        // The first waypoint is placed at the soldier's own spawn point (10, 0, 30), so the patrol
        // begins where the soldier stands and heads 10 units along x.
        var soldier = Obj("Soldier", parent, new Vector3(10, 0, 30));
        var ai = SoldierBody(soldier, "Soldier", enemyBullet, ragdoll);
        ai.type = VALSANO.Type.Soldier;
        ai.path = Obj("SoldierPath", parent).AddComponent<PathManager>();
        ai.path.waypoints = new[] { Obj("SoldierWP1", parent, new Vector3(10, 0, 30)).transform, Obj("SoldierWP2", parent, new Vector3(20, 0, 30)).transform };
    }

    static void Tank(Transform parent)
    {
        // The enemy tank is its own damage target and patrols three waypoints. The first waypoint
        // is its spawn point (30, 0, 60), then (50, 0, 60), then (50, 0, 80).
        var tank = Obj("EnemyTank", parent, new Vector3(30, 0, 60));
        tank.tag = "Tank";
        Box(tank, new Vector3(3, 2, 4), center: new Vector3(0, 1, 0));
        tank.AddComponent<KS_DamageManager>().damageGameObject = tank;
        tank.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f;
        tank.AddComponent<AudioSource>();
        var bar = Off(UI("TankPowerBar", tank.transform));
        var ai = tank.AddComponent<TankAIController>();
        ai.state = State.PETROLING;
        ai.path = Obj("TankPath", parent).AddComponent<PathManager>();
        ai.path.waypoints = new[] { Obj("TankWP1", parent, new Vector3(30, 0, 60)).transform, Obj("TankWP2", parent, new Vector3(50, 0, 60)).transform, Obj("TankWP3", parent, new Vector3(50, 0, 80)).transform };
        ai.trackMaterial = new Material((Shader)null) { name = "Track" };
        ai.targetRange = 25;
        ai.cannon = Obj("Cannon", tank.transform, new Vector3(0, 1.5f, 0)).transform;
        // The shell muzzle is a child of the cannon, 3 units forward of it, so it follows the
        // cannon's turning.
        ai.spawnPoint = Obj("CannonMuzzle", ai.cannon, new Vector3(0, 0, 3)).transform;
        ai.bullet = Asset("TankShell", () => EnemyBulletPrefab("TankShell", 20));
        ai.reloadTime = 3;
        ai.aimingSpeed = 90;

        // Engine power starts full at 300 of 300. The shared fire prefab and a wreck prefab built
        // by Wreck are handed over for the tank's destruction.
        ai.engine = new TankAIController.Engine
        {
            power = 300, currentPower = 300, powerBar = Img("TankPower", bar.transform), fireParticle = fire,
            destroyTank = Asset("TankWreck", Wreck), destroySound = Clip("tank-destroyed")
        };
    }

    /// <summary>
    /// The wreck carries an ExplosionObject set for 5 debris pieces at scale 2 with force (200,
    /// 300, 200). A Flash light of intensity 8 sits 2 units above it.
    /// </summary>
    static GameObject Wreck()
    {
        var wreck = Prefab("TankWreck");
        var explosion = wreck.AddComponent<ExplosionObject>();
        explosion.Force = new Vector3(200, 300, 200);
        explosion.Prefab = Prefab("Debris");
        // The debris prefab gets a rigidbody so the explosion's force can act on the pieces.
        Body(explosion.Prefab);
        explosion.Num = 5;
        explosion.Scale = 2;
        explosion.Sounds = new[] { Clip("explosion") };
        var flash = Obj("Flash", wreck.transform, new Vector3(0, 2, 0));
        flash.AddComponent<Light>().intensity = 8;
        flash.AddComponent<FlashLight>();
        return wreck;
    }


    static void Helicopter(Transform parent)
    {
        // The helicopter is a kinematic body driven by splineMove along three waypoints at height
        // 15. The first waypoint equals its spawn point (0, 15, 130).
        var heli = Obj("Helicopter", parent, new Vector3(0, 15, 130));
        heli.tag = "Heli";
        Body(heli, kinematic: true);
        Box(heli, new Vector3(4, 2, 6));
        Obj("HeliAudio", heli.transform).AddComponent<AudioSource>();
        var move = heli.AddComponent<splineMove>();
        move.pathContainer = Obj("HeliPath", parent).AddComponent<PathManager>();
        move.pathContainer.waypoints = new[] { Obj("HeliWP1", parent, new Vector3(0, 15, 130)).transform, Obj("HeliWP2", parent, new Vector3(30, 15, 130)).transform, Obj("HeliWP3", parent, new Vector3(30, 15, 160)).transform };
        var bar = Off(UI("HeliPowerBar", heli.transform));
        var h = heli.AddComponent<HeliAIController>();
        h.heliType = HeliAIController.HeliType.SpecialEnemy;
        h.workOn = HeliAIController.WorkOn.Time;
        h.delayTime = 2;
        h.startMove = true;
        h.heliDestroyType = HeliAIController.HeliDestroyType.Normal;
        // The waypoint event is wired to WorkOnSWS, which connects the spline mover's waypoint
        // events to the helicopter AI.
        move.waypointEvent.AddListener(h.WorkOnSWS);
        h.engine = new HeliAIController.Engine { power = 200, powerBar = Img("HeliPower", bar.transform), fireParticle = fire, destroySound = Clip("heli-destroyed") };
        // The city target is a 6×10×6 box tagged CityTarget and is assigned as the helicopter's
        // cityTarget.
        var city = Obj("CityTarget", parent, new Vector3(15, 0, 150));
        city.tag = "CityTarget";
        Box(city, new Vector3(6, 10, 6), center: new Vector3(0, 5, 0));
        h.cityTarget = city.transform;
        h.fire = new HeliAIController.FireGameObject { bulletPrefab = Asset("HeliBullet", () => EnemyBulletPrefab("HeliBullet", 10)), firePoint = Obj("HeliGun", heli.transform, new Vector3(0, -1.5f, 3.5f)), range = 40, fireSound = Clip("heli-shot") };
        string[] sides = Enum.GetNames(typeof(HeliAIController.SpawnSide));
        var points = new Transform[sides.Length];
        // Spawn points follow the order of the enum names: indices 0 and 1 get x -2.5 and later
        // ones x 2.5, even indices get z 1 and odd ones z -1. With four names this gives (-2.5,
        // -1, 1), (-2.5, -1, -1), (2.5, -1, 1) and (2.5, -1, -1).
        for (int i = 0; i < sides.Length; i++)
            points[i] = Obj(sides[i], heli.transform, new Vector3(i < 2 ? -2.5f : 2.5f, -1, i % 2 == 0 ? 1 : -1)).transform;
        // All three listed enemies use the one Paratrooper prefab and differ by name, enemyType,
        // spawnSide and priortyIndex: two at priority 0 and the rifleman at priority 1.
        h.specialEnemy = new HeliAIController.SpecialEnemy
        {
            specialEnemyPrefab = Asset("Paratrooper", Paratrooper),
            spawnPoint = points,
            Enemies = new[]
            {
                new HeliAIController.Enemy { name = "Diver", priortyIndex = 0, enemyType = VALSANO.Type.SkyDiver, spawnSide = HeliAIController.SpawnSide.Left_1 },
                new HeliAIController.Enemy { name = "Commando", priortyIndex = 0, enemyType = VALSANO.Type.Commando, spawnSide = HeliAIController.SpawnSide.Right_1 },
                new HeliAIController.Enemy { name = "Rifleman", priortyIndex = 1, enemyType = VALSANO.Type.Soldier, spawnSide = HeliAIController.SpawnSide.Left_2 }
            }
        };
    }

    /// <summary>What the helicopter drops: the entry phase (SpecialEnemyAI) first, then the ground soldier.</summary>
    static GameObject Paratrooper()
    {
        var para = Prefab("Paratrooper");
        var special = para.AddComponent<SpecialEnemyAI>();
        // SpecialEnemyAI is added before SoldierBody runs, so it is on the object before
        // _EnemyAIController.
        var ai = SoldierBody(para, "Para", enemyBullet, ragdoll);
        // C# allows out arguments on fields of a class instance, so EntryParts writes straight
        // into the SpecialEnemyAI fields.
        EntryParts(para, "Para", out special.rayStartPoint, out special.parachuteAnim, out special.handRifle, out special.backHangRifle, out special.ropeLine, out special.ropeHandPoint);
        special.fallingSpeed = 5;
        special.HealthBar = ai.life.healthBar;
        // The canvas object is the parent of the health image, the HealthBar object SoldierBody
        // made under the paratrooper.
        special.CanvasObject = ai.life.healthBar.transform.parent.gameObject;
        return para;
    }

    static void EntryParts(GameObject root, string prefix, out GameObject feet, out Animator parachute, out GameObject hand, out GameObject back, out LineRenderer rope, out Transform ropeHand)
    {
        feet = Obj(prefix + "Feet", root.transform, new Vector3(0, 0.2f, 0));
        // Rotating 90° about x turns the feet object's local forward from +z to straight down.
        feet.transform.localRotation = Quaternion.Euler(90, 0, 0);
        parachute = Obj(prefix + "Parachute", root.transform, new Vector3(0, 3, 0)).AddComponent<Animator>();
        hand = Obj(prefix + "HandRifle", root.transform);
        back = Obj(prefix + "BackRifle", root.transform);
        // The rope's LineRenderer is added to an object passed through Off, unlike the parachute,
        // hand and back parts.
        rope = Off(Obj(prefix + "Rope", root.transform)).AddComponent<LineRenderer>();
        ropeHand = Obj(prefix + "RopeHand", root.transform, new Vector3(0, 2, 0)).transform;
    }

    static void SkyDiver(Transform parent)
    {
        // The sky diver starts 30 units up and uses KS_SpecialEnemy instead of SpecialEnemyAI. It
        // gets the same SoldierBody and entry parts as the paratrooper.
        var diver = Obj("SkyDiver", parent, new Vector3(-20, 30, 130));
        var special = diver.AddComponent<KS_SpecialEnemy>();
        var ai = SoldierBody(diver, "Diver", enemyBullet, ragdoll);
        ai.type = VALSANO.Type.SkyDiver;
        EntryParts(diver, "Diver", out special.rayStartPoint, out special.parachuteAnim, out special.handRifle, out special.backHangRifle, out special.ropeLine, out special.ropeHandPoint);
        // AlertPos lies on the ground at (-20, 0, 120), straight below the diver's x and 10 units
        // short of its z.
        special.AlertPos = Obj("AlertPos", parent, new Vector3(-20, 0, 120)).transform;
        // The type is set twice: as VALSANO.Type on the AI controller and as EnemyType on the
        // special-enemy component.
        special.type = EnemyType.SkyDiver;
        special.HealthBar = ai.life.healthBar;
        special.CanvasObject = ai.life.healthBar.transform.parent.gameObject;
    }
}

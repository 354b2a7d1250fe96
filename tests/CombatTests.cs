/*
 * Runs the Gameplay scene on the engine stubs and checks enemy combat by its visible effects. It
 * covers the soldier's patrol, chase, fire and reload states, damage routed through damage
 * managers, paratroopers and the sky diver entering, the helicopter's drops, fire and crash, the
 * enemy tank, and bullets. Arena holds the shared steps the tests chain: load a mission, walk the
 * player into checkpoints so enemies start, park the player for a few frames, then step until a
 * condition holds or wait a set time. Results are read back through health, kill counts, clone
 * names, states and differences in Time.time.
 */
using System.Linq;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using VALSANO;
using VALSANO.Enemy;
using VALSANO.Tank;
using Xunit;

namespace Combat;

static class Arena
{
    /// <summary>
    /// Shorthand for Play.Frame. It serves as the step size and, multiplied, as a wait of whole
    /// frames.
    /// </summary>
    public const float F = Play.Frame;

    /// <summary>Walks mission 0 into the soldier's checkpoint (with tank: kills the soldier and walks into the tank's), then parks the player.</summary>
    public static void Walk(bool tank = false)
    {
        // With tank, the soldier is first killed by one 100-point damageHit, the full health the
        // hit test reads as 60 after 40. The walk then goes on to z = 40, so only the tank is left
        // acting.
        Play.Move("Player", new Vector3(0, 0, 10));
        Play.Wait(1.5f);
        Play.Move("Player", new Vector3(0, 0, 20));
        if (tank)
        {
            Play.Wait(3 * F);
            Play.Find("Soldier").SendMessage("damageHit", 100f);
            Play.Wait(1.5f);
            Play.Move("Player", new Vector3(0, 0, 40));
        }
        // The player ends at (-60, 0, 0), far from both enemies. The tests that park here or at
        // (-40, 0, 0) expect the enemies back in PETROLING.
        Park(new Vector3(-60, 0, 0));
    }

    /// <summary>
    /// Sets the player's transform directly, then waits three frames so the enemy scripts have run
    /// with the new spot before the caller checks them.
    /// </summary>
    public static void Park(Vector3 at)
    {
        Play.Find("Player").transform.position = at;
        Play.Wait(3 * F);
    }

    /// <summary>Mission 1, saved as the game saves it, with its checkpoint walked into: the helicopter and the sky diver start.</summary>
    public static HeliAIController Heli(System.Action<HeliAIController> setup = null)
    {
        Play.Load("Gameplay");
        // The mission is saved after Play.Load and the scene is loaded a second time, so this
        // second load is the one that starts mission 1.
        PlayerPrefs.SetInt("GameMission", 1);
        Engine.LoadScene("Gameplay");
        // One frame after loading, the helicopter is looked up. setup runs before the walk to z =
        // 110, so changes such as workOn or heliType are already in place when that checkpoint
        // starts the helicopter.
        Engine.Step(F);
        var heli = Play.Get<HeliAIController>("Helicopter");
        setup?.Invoke(heli);
        Play.Move("Player", new Vector3(0, 0, 110));
        return heli;
    }

    /// <summary>
    /// Steps one frame at a time until done is true or 1200 frames pass. It does not fail on the
    /// cap, so a test that needs the condition asserts it afterwards, as the tank test does with
    /// FIRE.
    /// </summary>
    public static void Until(System.Func<bool> done) { for (int i = 0; i < 1200 && !done(); i++) Engine.Step(F); }
    /// <summary>
    /// Matches exact names. Clones carry the "(Clone)" suffix, so Drops lists the paratroopers the
    /// helicopter spawns, and the tests index it in the order they dropped.
    /// </summary>
    public static int Count(string name) { return Engine.AllObjects().Count(g => g.name == name); }
    public static GameObject[] Drops { get { return Engine.AllObjects().Where(g => g.name == "Paratrooper(Clone)").ToArray(); } }
    /// <summary>
    /// Finds a direct child only, so a part such as ParaBody has to sit right under the root
    /// object.
    /// </summary>
    public static GameObject Part(GameObject root, string name) { return root.transform.Find(name).gameObject; }
    public static float Health { get { return Play.Get<vThirdPersonController>("Player").currentHealth; } }
    public static int Kills { get { return KS_GameController.Instance.killCount.totalEnemiesKill; } }

    public static void Hit(GameObject part, float damage)
    {
        // Calls the damage manager directly, with no bullet or collider involved, so only the
        // routing from the manager onward is exercised.
        part.GetComponent<KS_DamageManager>().ApplyDamage(damage, Vector3.zero, Vector3.zero, null, true, false);
    }

    /// <summary>Parks the player's tank and presses the HUD's shoot button.</summary>
    public static void Shoot(Vector3 from, float yaw = 0)
    {
        // yaw turns the tank about the vertical axis. The bullet tests take 0 to fire along +z and
        // 180 along -z.
        Play.Find("PlayerTank").transform.position = from;
        Play.Find("PlayerTank").transform.rotation = Quaternion.Euler(0, yaw, 0);
        Play.Click("Shoot");
    }
}

public class SoldierAI
{
    static _EnemyAIController Soldier { get { return Play.Get<_EnemyAIController>("Soldier"); } }

    /// <summary>
    /// currentPoint reads 1, then 0, then 1 across the waits. This shows the soldier goes back to
    /// its first waypoint after the last instead of stopping, and the x bounds place it near each
    /// end of its route.
    /// </summary>
    [Fact]
    public void PatrolsItsWaypointsInALoop()
    {
        Play.Load("Gameplay");
        Arena.Walk();
        Play.Wait(2.5f);
        Assert.Equal(State.PETROLING, Soldier.state);
        Assert.Equal(1, Soldier.currentPoint);
        Assert.True(Soldier.transform.position.x > 15);
        Assert.True(Play.Get<Animator>("Soldier").GetBool("Walk"));
        Play.Wait(2);
        Assert.Equal(0, Soldier.currentPoint);
        Assert.True(Soldier.transform.position.x < 17);
        Play.Wait(1.5f);
        Assert.Equal(1, Soldier.currentPoint);
    }

    /// <summary>
    /// Parking at (18, 0, 38) starts the chase. Moving the player to (2, 0, 38) and seeing the
    /// soldier's x fall below 10 within 0.5 s shows it follows the new spot.
    /// </summary>
    [Fact]
    public void ChasesThePlayerWhereItGoesStopsTurnsToItAndFiresItsMagazineThenReloads()
    {
        Play.Load("Gameplay");
        Arena.Walk();
        Arena.Park(new Vector3(18, 0, 38));
        Assert.Equal(State.CHASE, Soldier.state);
        Assert.True(Play.Get<Animator>("Soldier").GetBool("Run"));
        Arena.Park(new Vector3(2, 0, 38));
        Play.Wait(0.5f);
        Assert.True(Soldier.transform.position.x < 10);
        Arena.Until(() => Soldier.state == State.FIRE);
        float firstShot = Time.time;
        // The soldier stops 6 to 10.5 units from the player and faces a yaw of about 315 degrees,
        // toward the player.
        Assert.InRange(Vector3.Distance(Soldier.transform.position, new Vector3(2, 0, 38)), 6, 10.5f);
        Assert.InRange(Soldier.transform.eulerAngles.y, 313, 317);
        Arena.Until(() => Soldier.state == State.RELOAD);
        float reload = Time.time;
        // The magazine lasts about 2 s from the first shot to RELOAD.
        Assert.InRange(reload - firstShot, 1.95f, 2.1f);
        Play.Wait(1);
        // Enemy bullets take 5 each (the enemy bullet test reads 95 after one), so 85 means three
        // hits. The reload lasts about 2 s, and a shot half a second after it brings health to 80.
        Assert.Equal(85, Arena.Health);
        Arena.Until(() => Soldier.state != State.RELOAD);
        Assert.Equal(2, Time.time - reload, 1);
        Play.Wait(0.5f);
        Assert.Equal(80, Arena.Health);
    }

    /// <summary>
    /// Euler(-90, 0, 0) turns the muzzle's forward straight up, so its ray meets nothing. The
    /// soldier may sit in AIMING or FIRE but spawns no bullet, and the player keeps 100.
    /// </summary>
    [Fact]
    public void HoldsFireWhileNothingIsOnItsRay()
    {
        Play.Load("Gameplay");
        Play.Find("SoldierMuzzle").transform.localRotation = Quaternion.Euler(-90, 0, 0);
        Arena.Walk();
        Arena.Park(new Vector3(14, 0, 38));
        Play.Wait(4);
        Assert.Contains(Soldier.state, new[] { State.AIMING, State.FIRE });
        Assert.Equal(0, Arena.Count("EnemyBullet(Clone)"));
        Assert.Equal(100, Arena.Health);
    }

    /// <summary>
    /// In every case the soldier must return to PETROLING with the walk animation and cover over 1
    /// unit in 0.5 s.
    /// </summary>
    [Theory]
    [InlineData(State.FIRE)]
    [InlineData(State.RELOAD)]
    [InlineData(State.AIMING)]
    public void PlayerFarAwayAfterAShotDuringAReloadOrWhileAimingSendsItBackToPatrol(State at)
    {
        Play.Load("Gameplay");
        Arena.Walk();
        Arena.Park(new Vector3(22, 0, 30));
        // For FIRE the test waits for one round left rather than for the FIRE state, so the player
        // leaves mid-magazine after shots have gone out.
        Arena.Until(() => at == State.FIRE ? Soldier.currentAmmo == 1 : Soldier.state == at);
        Arena.Park(new Vector3(-40, 0, 0));
        Assert.Equal(State.PETROLING, Soldier.state);
        Assert.True(Play.Get<Animator>("Soldier").GetBool("Walk"));
        var before = Soldier.transform.position;
        Play.Wait(0.5f);
        Assert.True(Vector3.Distance(before, Soldier.transform.position) > 1);
    }

    /// <summary>
    /// NONE is set before the walk starts anything. The soldier must then stay exactly at its
    /// start, (10, 0, 30), and never hurt the player.
    /// </summary>
    [Fact]
    public void StateNoneLeavesItStill()
    {
        Play.Load("Gameplay");
        Soldier.state = State.NONE;
        Arena.Walk();
        Arena.Park(new Vector3(14, 0, 38));
        Play.Wait(3);
        Assert.True(Soldier.transform.position == new Vector3(10, 0, 30));
        Assert.Equal(100, Arena.Health);
    }

    /// <summary>
    /// The bar stays hidden until the first hit. 40 of 100 leaves 60 and a fill of 0.6, and a hit
    /// that does not kill counts no kill.
    /// </summary>
    [Fact]
    public void HitLowersHealthAndShowsItsBarOnTheFirstHit()
    {
        Play.Load("Gameplay");
        Arena.Walk();
        Assert.False(Play.Find("SoldierHealthBar").activeSelf);
        Play.Find("Soldier").SendMessage("damageHit", 40f);
        Assert.True(Play.Find("SoldierHealthBar").activeSelf);
        Assert.Equal(60, Soldier.life.currentHealth);
        Assert.Equal(0.6f, Play.Get<Image>("SoldierHealth").fillAmount, 3);
        Assert.Equal(0, Arena.Kills);
    }

    [Fact]
    public void DeathReportsOnceAndARagdollTakesItsPoseAndIsPushedAwayFromThePlayer()
    {
        Play.Load("Gameplay");
        Arena.Walk();
        var soldier = Soldier.transform;
        var hips = soldier.GetChild(0).Find("Hips");
        // Hips are turned 80 degrees about z so that the ragdoll's copied pose cannot match by a
        // default rotation.
        hips.localRotation = Quaternion.Euler(0, 0, 80);
        // The player stands at the soldier's x and z = 5, so the push direction runs from the
        // player to the soldier.
        Arena.Park(new Vector3(soldier.position.x, 0, 5));
        var at = soldier.position;
        soldier.gameObject.SendMessage("damageHit", 100f);
        // The second lethal hit must not count a second kill.
        soldier.gameObject.SendMessage("damageHit", 100f);
        Assert.Equal(1, Arena.Kills);
        var ragdoll = Play.Find("SoldierRagdoll(Clone)").transform;
        Assert.True(ragdoll.position == at);
        Assert.True(ragdoll.Find("Hips").rotation == hips.rotation);
        // The ragdoll's hips move at 0.5 units per second along that player-to-soldier direction.
        Assert.True(ragdoll.Find("Hips").GetComponent<Rigidbody>().velocity == (at - Play.Find("Player").transform.position).normalized * 0.5f);
        Play.Wait(Arena.F);
        Assert.Null(Play.Find("Soldier"));
    }
}

public class DamageRouting
{
    /// <summary>
    /// A body hit of 30 leaves 70. With the head's damageGameObject cleared, a hit changes nothing
    /// and only logs. Once restored, a head hit of 1 lowers health by 210, to -140, whatever damage
    /// is passed.
    /// </summary>
    [Fact]
    public void BodyHitPassesTheWeaponDamageHeadHitPasses210AndNoTargetOnlyLogs()
    {
        Play.Load("Gameplay");
        Arena.Walk();
        var soldier = Play.Get<_EnemyAIController>("Soldier");
        Arena.Hit(Play.Find("SoldierBody"), 30);
        Assert.Equal(70, soldier.life.currentHealth);
        var head = Play.Get<KS_DamageManager>("SoldierHead");
        head.damageGameObject = null;
        Arena.Hit(head.gameObject, 30);
        Assert.Equal(70, soldier.life.currentHealth);
        Assert.Contains("Damage gamobject reference missing", Debug.logs);
        head.damageGameObject = soldier.gameObject;
        Arena.Hit(head.gameObject, 1);
        Assert.Equal(70 - 210, soldier.life.currentHealth);
    }

    /// <summary>
    /// During entry, a 30 hit on the paratrooper's SpecialEnemyAI leaves 70 and a 25 hit on the sky
    /// diver's KS_SpecialEnemy leaves 75. Both _EnemyAIController lives stay at 100.
    /// </summary>
    [Fact]
    public void EntryPhaseHitGoesToWhicheverEntryScriptTheEnemyCarries()
    {
        Arena.Heli();
        Arena.Until(() => Arena.Drops.Length == 1);
        Play.Wait(0.1f);
        var para = Arena.Drops[0];
        Arena.Hit(Arena.Part(para, "ParaBody"), 30);
        Arena.Hit(Play.Find("DiverBody"), 25);
        Assert.Equal(70, para.GetComponent<SpecialEnemyAI>().Health);
        Assert.Equal(100, para.GetComponent<_EnemyAIController>().life.currentHealth);
        Assert.Equal(75, Play.Get<KS_SpecialEnemy>("SkyDiver").Health);
        Assert.Equal(100, Play.Get<_EnemyAIController>("SkyDiver").life.currentHealth);
    }
}

public class EntryPhase
{
    /// <summary>
    /// With its AI and agent off, the paratrooper falls 5 units in 1 s.
    /// </summary>
    [Fact]
    public void ParatrooperFallsWithItsAIOffThenLandsOnDirtRifleInHandWithTheHealthLeft()
    {
        Arena.Heli();
        Arena.Until(() => Arena.Drops.Length == 1);
        Play.Wait(0.1f);
        var para = Arena.Drops[0];
        var ai = para.GetComponent<_EnemyAIController>();
        Assert.False(ai.enabled || para.GetComponent<NavMeshAgent>().enabled);
        float y = para.transform.position.y;
        Play.Wait(1);
        Assert.Equal(y - 5, para.transform.position.y, 1);
        // Hit for 30 in the air, it must land between y 0 and 0.3, swap the back rifle for the
        // hand rifle and start its AI with the 70 left.
        Arena.Hit(Arena.Part(para, "ParaBody"), 30);
        Arena.Until(() => ai.enabled);
        Assert.InRange(para.transform.position.y, 0, 0.3f);
        Assert.True(Arena.Part(para, "ParaHandRifle").activeSelf);
        Assert.False(Arena.Part(para, "ParaBackRifle").activeSelf);
        Assert.Equal(70, ai.life.currentHealth);
    }

    /// <summary>
    /// The second drop hangs from the helicopter's Right_1 point while the camera follows
    /// CamFollow, and the rope's two ends track that point and the rope hand.
    /// </summary>
    [Fact]
    public void CommandoSlidesDownItsRopeAndItsAIStartsOneSecondAfterLanding()
    {
        var heli = Arena.Heli();
        Arena.Until(() => Arena.Drops.Length == 2);
        var commando = Arena.Drops[1];
        var point = heli.transform.Find("Right_1");
        Assert.Same(point, commando.transform.parent);
        Assert.True(Play.Get<MissionCamera>("MainCamera").enabled);
        Assert.Same(Play.Find("CamFollow"), Play.Get<MissionCamera>("MainCamera").targetObj);
        Play.Wait(1);
        var rope = Arena.Part(commando, "ParaRope").GetComponent<LineRenderer>();
        Assert.True(rope.GetPosition(0) == point.position);
        Assert.True(rope.GetPosition(1) == Arena.Part(commando, "ParaRopeHand").transform.position);
        var ai = commando.GetComponent<_EnemyAIController>();
        // Landing is read as the commando losing its parent. Its AI must start 1 s later, with the
        // rope hidden.
        Arena.Until(() => commando.transform.parent == null);
        float landed = Time.time;
        Assert.False(ai.enabled);
        Arena.Until(() => ai.enabled);
        Assert.Equal(1, Time.time - landed, 1);
        Assert.False(rope.gameObject.activeSelf);
    }

    /// <summary>
    /// A head hit passes 210 (see DamageRouting), more than the paratrooper's 100. So the ragdoll
    /// appears at its position and the paratrooper is destroyed a frame later.
    /// </summary>
    [Fact]
    public void ParatrooperHitToZeroInTheAirIsReplacedByItsRagdoll()
    {
        Arena.Heli();
        Arena.Until(() => Arena.Drops.Length == 1);
        Play.Wait(0.3f);
        var para = Arena.Drops[0];
        Arena.Hit(Arena.Part(para, "ParaHead"), 1);
        Assert.True(Play.Find("SoldierRagdoll(Clone)").transform.position == para.transform.position);
        Play.Wait(Arena.F);
        Assert.True(para == null);
    }

    /// <summary>
    /// The sky diver's first patrol point is AlertPos, and its AI stays off during the glide. At 5
    /// s it is near y 15.
    /// </summary>
    [Fact]
    public void OlderSkyDiverGlidesToAlertPosInTenSecondsAndLandsKeepingItsHealth()
    {
        Arena.Heli();
        Play.Wait(3 * Arena.F);
        var diver = Play.Get<KS_SpecialEnemy>("SkyDiver");
        var ai = Play.Get<_EnemyAIController>("SkyDiver");
        var alert = Play.Find("AlertPos").transform;
        Assert.Same(alert, ai.petrollingPoints[0]);
        Assert.False(ai.enabled);
        float start = Time.time;
        Play.Wait(5);
        Assert.InRange(diver.transform.position.y, 14.5f, 15.5f);
        Arena.Hit(Play.Find("DiverBody"), 30);
        // About 10 s after the start it must be within 0.3 of AlertPos and start its AI. It keeps
        // that patrol point, 70 health and the rifle in hand.
        Arena.Until(() => ai.enabled);
        Assert.InRange(Time.time - start, 9.7f, 10.1f);
        Assert.True(Vector3.Distance(diver.transform.position, alert.position) < 0.3f);
        Play.Wait(Arena.F);
        Assert.Same(alert, ai.petrollingPoints[0]);
        Assert.Equal(70, ai.life.currentHealth);
        Assert.True(Play.Find("DiverHandRifle").activeSelf);
    }

    /// <summary>
    /// Killed by a head hit, it falls more than 4 units in the next second, still exists at 2.9 s
    /// and is gone by 3.1 s.
    /// </summary>
    [Fact]
    public void OlderSkyDiverKilledInTheAirFallsPlaysItsDeathAndIsGoneThreeSecondsLater()
    {
        Arena.Heli();
        Play.Wait(1);
        var diver = Play.Get<KS_SpecialEnemy>("SkyDiver");
        Arena.Hit(Play.Find("DiverHead"), 1);
        Assert.Equal(0, diver.Health);
        Assert.True(Play.Get<Animator>("SkyDiver").GetBool("IsDead"));
        float y = diver.transform.position.y;
        Play.Wait(1);
        Assert.True(diver.transform.position.y < y - 4);
        Play.Wait(1.9f);
        Assert.NotNull(Play.Find("SkyDiver"));
        Play.Wait(0.2f);
        Assert.Null(Play.Find("SkyDiver"));
    }
}

public class Helicopter
{
    /// <summary>
    /// Drops are timed from the first, which comes from Left_1. The second follows 0.5 s later and
    /// the third, from Left_2, 2 s later, while the helicopter holds its position.
    /// </summary>
    [Fact]
    public void FliesItsPathAndDropsEachPriorityBatchOnTimeFromItsSidesPausingThePath()
    {
        var heli = Arena.Heli();
        Play.Wait(1);
        Assert.True(heli.transform.position.x > 4);
        Arena.Until(() => Arena.Drops.Length == 1);
        float first = Time.time;
        Assert.True(Arena.Drops[0].transform.position == heli.transform.Find("Left_1").position);
        var hover = heli.transform.position;
        Arena.Until(() => Arena.Drops.Length == 2);
        Assert.Equal(0.5f, Time.time - first, 1);
        Arena.Until(() => Arena.Drops.Length == 3);
        Assert.Equal(2, Time.time - first, 1);
        var rifleman = Arena.Drops[2];
        Assert.True(rifleman.transform.position == heli.transform.Find("Left_2").position);
        Assert.True(heli.transform.position == hover);
        Play.Wait(Arena.F);
        Assert.True(Arena.Part(rifleman, "ParaHandRifle").activeSelf && Arena.Part(rifleman, "ParaHealthBar").activeSelf);
        // Once its tasks are empty, 8 more seconds bring no fourth drop, and the helicopter has
        // moved on from where it hovered.
        Arena.Until(() => heli.taskIsEmpty);
        Play.Wait(8);
        Assert.Equal(3, Arena.Drops.Length);
        Assert.True(heli.transform.position != hover);
    }

    /// <summary>
    /// With workOn set to SWS before the start, the sky diver and the commando drop at HeliWP1 and
    /// the soldier at HeliWP2. The flight ends exactly on HeliWP3.
    /// </summary>
    [Fact]
    public void OnSwsEachWaypointDropsItsBatchThere()
    {
        var heli = Arena.Heli(h => h.workOn = HeliAIController.WorkOn.SWS);
        Play.Wait(1);
        Assert.Equal(new[] { Type.SkyDiver, Type.Commando }, Arena.Drops.Select(d => d.GetComponent<SpecialEnemyAI>().type));
        Gameplay.Near(Play.Find("HeliWP1").transform.position, heli.transform.position);
        Arena.Until(() => Arena.Drops.Length == 3);
        Gameplay.Near(Play.Find("HeliWP2").transform.position, heli.transform.position);
        Assert.Equal(Type.Soldier, Arena.Drops[2].GetComponent<SpecialEnemyAI>().type);
        Arena.Until(() => heli.taskIsEmpty);
        Assert.True(heli.transform.position == Play.Find("HeliWP3").transform.position);
    }

    /// <summary>
    /// First case: the ray meets the player in range, and one bullet takes 10. Second case: the far
    /// player leaves CityTarget as the target, one bullet goes there and the player keeps 100.
    /// Third case: the player stays the target but is off the ray, so nothing is fired.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 110, "Player", 1, 90)]
    [InlineData(-100, 0, 0, "CityTarget", 1, 100)]
    [InlineData(5, -3, 125, "Player", 0, 100)]
    public void FireHelicopterShootsOnlyWhenItsRayMeetsThePlayerInRangeOrElseItsCityTarget(float x, float y, float z, string target, int bullets, float health)
    {
        var heli = Arena.Heli(h => h.heliType = HeliAIController.HeliType.Fire);
        Arena.Park(new Vector3(x, y, z));
        Play.Wait(3.2f);
        Assert.Equal(target, heli.playerTarget.name);
        Assert.Equal(bullets, Arena.Count("HeliBullet(Clone)"));
        Assert.Equal(health, Arena.Health);
    }

    /// <summary>
    /// 50 damage giving a fill of 0.75 puts full power at 200. The bar is still shown at 4.9 s and
    /// hidden by 5.1 s.
    /// </summary>
    [Fact]
    public void HitShowsAndFillsThePowerBarWhichHidesFiveSecondsLaterAndTypeNoneTakesNoDamage()
    {
        var heli = Arena.Heli();
        Play.Wait(0.1f);
        var bar = Play.Find("HeliPowerBar");
        heli.ApplyDamage(50);
        Assert.True(bar.activeSelf);
        Assert.Equal(0.75f, Play.Get<Image>("HeliPower").fillAmount, 3);
        Play.Wait(4.9f);
        Assert.True(bar.activeSelf);
        Play.Wait(0.2f);
        Assert.False(bar.activeSelf);
        // With HeliDestroyType None, 500 damage leaves power at 150 and the bar hidden.
        heli.heliDestroyType = HeliAIController.HeliDestroyType.None;
        heli.ApplyDamage(500);
        Assert.False(bar.activeSelf);
        Assert.Equal(150, heli.engine.currentPower);
    }

    /// <summary>
    /// 200 empties the power, and the further 50 must not add a second fire.
    /// </summary>
    [Fact]
    public void AtZeroPowerItStopsFallsSpinningInFlamesOnceAndIsGoneThreeSecondsLater()
    {
        var heli = Arena.Heli();
        Play.Wait(1);
        heli.ApplyDamage(200);
        heli.ApplyDamage(50);
        // The body turns non-kinematic with gravity and a spin of 1.25 about z. It loses its
        // splineMove, drops more than 4 units straight down in 1 s and is gone by about 3.1 s.
        var rb = heli.GetComponent<Rigidbody>();
        Assert.True(!rb.isKinematic && rb.useGravity);
        Assert.Equal(1.25f, rb.angularVelocity.z, 3);
        Assert.Equal(1, Arena.Count("Fire(Clone)"));
        Assert.Same(heli.transform, Play.Find("Fire(Clone)").transform.parent);
        var at = heli.transform.position;
        Play.Wait(1);
        Assert.Null(heli.GetComponent<SWS.splineMove>());
        Assert.True(heli.transform.position.y < at.y - 4);
        Assert.Equal(at.x, heli.transform.position.x, 3);
        Play.Wait(2.1f);
        Assert.Null(Play.Find("Helicopter"));
    }
}

public class TankAI
{
    static TankAIController Tank { get { return Play.Get<TankAIController>("EnemyTank"); } }

    /// <summary>
    /// Forward patrol heads first to point 1, reverse to point 2. In 2 s the tank must close more
    /// than 5 units of the gap and scroll the track texture past an offset of 1.
    /// </summary>
    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 2)]
    public void PatrolsItsPathForwardOrInReverseScrollingItsTracks(bool reverse, int point)
    {
        Play.Load("Gameplay");
        Tank.isReversePath = reverse;
        Arena.Walk(tank: true);
        var target = Tank.petrollingPoints[point].position;
        float before = Vector3.Distance(Tank.transform.position, target);
        Play.Wait(2);
        Assert.Equal(point, Tank.currentPoint);
        Assert.True(Vector3.Distance(Tank.transform.position, target) < before - 5);
        Assert.True(Tank.trackMaterial.mainTextureOffset.x > 1);
    }

    /// <summary>
    /// The tank stops 9 to 10.5 units from the player, with the cannon level and within 1 degree of
    /// the heading to the player. One shell takes 20, and the reload lasts about 3 s.
    /// </summary>
    [Fact]
    public void ChasesStopsTurnsItsCannonLevelFiresAShellAndReloadsAimsAtAPlayerAboveAndFollowsOneGoingAway()
    {
        Play.Load("Gameplay");
        Arena.Walk(tank: true);
        var player = new Vector3(42, 0, 75);
        Arena.Park(player);
        Assert.Equal(State.CHASE, Tank.state);
        Arena.Until(() => Tank.state == State.FIRE);
        Assert.InRange(Vector3.Distance(Tank.transform.position, player), 9, 10.5f);
        var aim = Quaternion.LookRotation(player - Tank.transform.position).eulerAngles.y;
        Assert.InRange(Tank.cannon.eulerAngles.y, aim - 1, aim + 1);
        Assert.Equal(0, Tank.cannon.eulerAngles.x, 2);
        Arena.Until(() => Tank.state == State.RELOAD);
        float fired = Time.time;
        Play.Wait(1);
        Assert.Equal(80, Arena.Health);
        Arena.Until(() => Tank.state != State.RELOAD);
        Assert.Equal(3, Time.time - fired, 1);
        var tank = Tank.transform.position;
        // Puts the player 40% of the way toward the old spot and 5 units up. If that spot was 10
        // away, the player ends 4 along and 5 above, higher than the tank, to check that it still
        // fires.
        Arena.Park(tank + (player - tank) * 0.4f + Vector3.up * 5);
        Arena.Until(() => Tank.state == State.FIRE);
        // Confirms that Until ended on FIRE rather than on its 1200-frame cap.
        Assert.Equal(State.FIRE, Tank.state);
        // Moves the player to twice the distance from the tank, for example 20 instead of 10. The
        // tank must chase and stop again 9 to 10.5 units away.
        Arena.Park(player = tank + (player - tank) * 2);
        Play.Wait(7);
        Assert.InRange(Vector3.Distance(Tank.transform.position, player), 9, 10.5f);
    }

    /// <summary>
    /// Moving the player from (58, 0, 60) to (54, 0, 70) must pull the tank past z 60.5 within 0.5
    /// s. Once the player is far, the tank patrols on toward point 2.
    /// </summary>
    [Fact]
    public void ChasesThePlayerWhereItGoesAndOnceItIsOutOfRangePatrolsOn()
    {
        Play.Load("Gameplay");
        Arena.Walk(tank: true);
        Arena.Park(new Vector3(58, 0, 60));
        Arena.Until(() => Tank.state == State.CHASE);
        Arena.Park(new Vector3(54, 0, 70));
        Play.Wait(0.5f);
        Assert.True(Tank.transform.position.z > 60.5f);
        Arena.Until(() => Tank.state == State.AIMING);
        Arena.Park(new Vector3(-60, 0, 0));
        Play.Wait(2);
        Assert.Equal(State.PETROLING, Tank.state);
        Assert.Equal(2, Tank.currentPoint);
    }

    /// <summary>
    /// 100 of 300 leaves a fill of 2/3. Two more hits of 200 overshoot zero but count one kill,
    /// leave a wreck at the tank's spot with a fire under it, and remove the tank a frame later.
    /// </summary>
    [Fact]
    public void HitsLowerItsPowerBarAndAtZeroItBurnsLeavesItsWreckAndCountsOneKill()
    {
        Play.Load("Gameplay");
        Arena.Walk(tank: true);
        var tank = Play.Find("EnemyTank");
        int kills = Arena.Kills;
        tank.SendMessage("damageHit", 100f);
        Assert.True(Play.Find("TankPowerBar").activeSelf);
        Assert.Equal(2 / 3f, Play.Get<Image>("TankPower").fillAmount, 3);
        tank.SendMessage("damageHit", 200f);
        tank.SendMessage("damageHit", 200f);
        Assert.Equal(kills + 1, Arena.Kills);
        Assert.True(Play.Find("TankWreck(Clone)").transform.position == tank.transform.position);
        Assert.Same(tank.transform, Play.Find("Fire(Clone)").transform.parent);
        Play.Wait(Arena.F);
        Assert.Null(Play.Find("EnemyTank"));
    }
}

public class Bullets
{
    /// <summary>
    /// Fired along +z from z 20, in line with the soldier, the player bullet takes 50 of 100. It is
    /// gone within 0.2 s, and its spark lands within 0.5 of the soldier.
    /// </summary>
    [Fact]
    public void PlayerBulletHittingAnEnemyDamagesItThroughItsDamageManagerAndIsGone()
    {
        Play.Load("Gameplay");
        Arena.Walk();
        var soldier = Play.Find("Soldier").transform;
        Arena.Shoot(new Vector3(soldier.position.x, -0.5f, 20));
        Play.Wait(0.2f);
        Assert.Equal(50, Play.Get<_EnemyAIController>("Soldier").life.currentHealth);
        Assert.Equal(0, Arena.Count("PlayerBullet(Clone)"));
        Assert.True(Vector3.Distance(Play.Find("HitEffect(Clone)").transform.position, soldier.position) < 0.5f);
    }

    /// <summary>
    /// Fired from 12 units behind and 1.5 below the helicopter, the bullet takes 50 of 200 power.
    /// The spark is parented under the helicopter.
    /// </summary>
    [Fact]
    public void PlayerBulletHittingTheHelicopterDamagesItThroughItsController()
    {
        var heli = Arena.Heli();
        Play.Wait(0.1f);
        Arena.Shoot(heli.transform.position + new Vector3(0, -1.5f, -12));
        Play.Wait(0.3f);
        Assert.Equal(150, heli.engine.currentPower);
        Assert.Equal(0, Arena.Count("PlayerBullet(Clone)"));
        Assert.Contains(heli.transform.Cast<Transform>(), t => t.name == "HitEffect(Clone)");
    }

    /// <summary>
    /// The first shot meets the player: the spark is parented to Player at height 1.5, and health
    /// stays 100.
    /// </summary>
    [Fact]
    public void PlayerBulletFliesAtItsSpeedSparksAtItselfOnOtherHitsAndExpiresAfterItsLifetime()
    {
        Play.Load("Gameplay");
        Arena.Shoot(new Vector3(0, 0, -10));
        Play.Wait(0.2f);
        Assert.Equal(0, Arena.Count("PlayerBullet(Clone)"));
        var spark = Play.Find("HitEffect(Clone)").transform;
        Assert.Same(Play.Find("Player").transform, spark.parent);
        Assert.Equal(1.5f, spark.position.y, 3);
        Assert.Equal(100, Arena.Health);
        // The second shot, fired along -z, is near z -42.5 after 0.5 s, still exists at 2.9 s and
        // is gone by 3.1 s.
        Arena.Shoot(Vector3.zero, 180);
        Play.Wait(0.5f);
        Assert.Equal(-42.5f, Play.Find("PlayerBullet(Clone)").transform.position.z, 0);
        Play.Wait(2.4f);
        Assert.Equal(1, Arena.Count("PlayerBullet(Clone)"));
        Play.Wait(0.2f);
        Assert.Equal(0, Arena.Count("PlayerBullet(Clone)"));
    }

    [Fact]
    public void EnemyBulletHurtsThePlayerByItsDamageStopsOnAnyHitAndIsGoneAfterItsLifetime()
    {
        Play.Load("Gameplay");
        // shot faces +z toward the player. miss is turned by Euler(90, 0, 0) so that it points
        // straight down.
        var shot = Object.Instantiate(Play.Find("EnemyBullet"), new Vector3(0, 1, -10), Quaternion.identity);
        var miss = Object.Instantiate(Play.Find("EnemyBullet"), new Vector3(5, 1, 0), Quaternion.Euler(90, 0, 0));
        Play.Wait(2 * Arena.F);
        // The checks cover a speed of 40 units per second, one hit taking 5, both bullets
        // deactivating on any hit, and shot being destroyed between 1.9 s and 2.1 s after the two
        // frames.
        Assert.True(shot.GetComponent<Rigidbody>().velocity == new Vector3(0, 0, 40));
        Play.Wait(0.3f);
        Assert.Equal(95, Arena.Health);
        Assert.False(shot.activeSelf || miss.activeSelf);
        Play.Wait(1.6f);
        Assert.True(shot != null);
        Play.Wait(0.2f);
        Assert.True(shot == null);
    }
}

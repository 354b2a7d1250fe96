/*
 * Drives the Gameplay and MainMenu scenes end to end: mission start and HUD groups, checkpoint
 * progress, rewards and failure, cash gifts, doors, the weapon store, the mission camera, HUD
 * updates and touch look. The static Gameplay helper wraps the shared KS_GameController, player
 * moves, kill reports and HUD cash parsing, and its reload keeps PlayerPrefs so that a saved
 * mission or sensitivity takes effect. Each test loads a scene, acts through clicks, moves,
 * SendMessage or direct calls, waits with Play.Wait and asserts on active objects, texts and saved
 * prefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VALSANO;
using Xunit;

static class Gameplay
{
    /// <summary>
    /// Read through the static Instance on every access, so after a reload it refers to the new
    /// scene's controller.
    /// </summary>
    public static KS_GameController Game { get { return KS_GameController.Instance; } }
    /// <summary>
    /// Reports the object's own active flag, not whether its parents are active.
    /// </summary>
    public static bool On(string name) { return Play.Find(name).activeSelf; }
    public static void Walk(float x, float y, float z) { Play.Move("Player", new Vector3(x, y, z)); }
    /// <summary>
    /// Reports deaths straight to the controller and skips combat; a times value of 0 reports
    /// nothing.
    /// </summary>
    public static void Dead(Type type, int times) { for (int i = 0; i < times; i++) Game.EnemyDead(type); }
    /// <summary>
    /// The HUD shows cash as "$ " plus the amount, so Substring(2) drops that prefix, e.g. "$ 250"
    /// gives 250; any other format makes int.Parse throw.
    /// </summary>
    public static int Cash() { return int.Parse(Play.Text("HudCash").Substring(2)); }
    /// <summary>
    /// Passes when the two points lie within 0.1 units of each other and otherwise prints both.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.1f, expected + " != " + actual); }

    /// <summary>Starts the Gameplay scene again, keeping the saved values, as the next game does.</summary>
    public static void Reload()
    {
        SceneManager.LoadScene("Gameplay");
        // Two frames give the reloaded scene time to start before anything is read from it.
        Play.Wait(2 * Play.Frame);
    }

    public static void LoadMission(int mission)
    {
        // The scene is loaded first so the saved mission number is in place before Reload starts
        // the game that reads it.
        Play.Load("Gameplay");
        PlayerPrefs.SetInt("GameMission", mission);
        Reload();
    }
}

public class GameplayMissionTests
{
    [Fact]
    public void PlayFromTheMenuStartsTheSavedMissionWithItsHud()
    {
        Play.Load("MainMenu");
        // On the menu the game music is muted; pressing Play with mission 1 saved swaps which
        // track is muted.
        Assert.True(Play.Get<AudioSource>("GameMusic").mute);
        PlayerPrefs.SetInt("GameMission", 1);
        Play.Click("Play");
        Play.Wait(2 * Play.Frame);
        var game = Gameplay.Game;
        Assert.Same(Play.Find("Player"), game.player);
        Assert.Same(Play.Find("Head"), game.playerHead);
        Assert.True(Gameplay.On("Mission1") && !Gameplay.On("Mission0"));
        // Mission 1 places the player at z 100, the tank 5 to the left and 5 behind, and the heli
        // 5 to the right, 5 behind and 10 up.
        Assert.Equal(new Vector3(0, 0, 100), game.player.transform.position);
        Assert.Equal(new Vector3(-5, 0, 95), game.tank.transform.position);
        Assert.Equal(new Vector3(5, 10, 95), game.heli.transform.position);
        Assert.False(Play.Get<AudioSource>("GameMusic").mute);
        Assert.True(Play.Get<AudioSource>("MenuMusic").mute);
        // Mission 1's targets are 2 police, 2 civilians and 4 enemies, and only the bike group
        // shows, with a two-minute ride timer.
        Assert.Equal((2, 2, 4), (game.killCount.policeKill, game.killCount.civilianKill, game.killCount.enemiesKill));
        Assert.True(Gameplay.On("BikeGroup"));
        Assert.False(Gameplay.On("GangsterGroup") || Gameplay.On("CarGroup") || Gameplay.On("CivilianGroup"));
        Assert.Equal("00h 02m 00s", Play.Text("BikeRideTime"));
    }

    [Theory]
    [InlineData(GameType.Mission, true)]
    [InlineData(GameType.Roaming, false)]
    public void TaskListShowsThreeSecondsInOnlyInMissionGames(GameType type, bool shown)
    {
        Play.Load("Gameplay");
        Gameplay.Game.gameType = type;
        // The task list is still hidden at 2.9 seconds and, in mission games only, shown by 3.05.
        Play.Wait(2.9f);
        Assert.False(Gameplay.On("TasksHolder"));
        Play.Wait(0.15f);
        Assert.Equal(shown, Gameplay.On("TasksHolder"));
    }

    [Theory]
    [InlineData(MissionPoint.LevelType.Roaming, "CivilianGroup", "Timer", "00h 00m 02s")]
    [InlineData(MissionPoint.LevelType.Kill_Gangsters, "GangsterGroup", "Timer", "00h 05m 00s")]
    [InlineData(MissionPoint.LevelType.Bike_Steeling_Roaming, "BikeGroup", "BikeRideTime", "00h 05m 00s")]
    [InlineData(MissionPoint.LevelType.Vehicle_Steeling_Roaming, "CarGroup", "CarRideTime", "00h 05m 00s")]
    public void HudShowsOnlyTheGroupOfTheLevelType(MissionPoint.LevelType level, string group, string label, string text)
    {
        Play.Load("Gameplay");
        Play.Wait(2);
        MissionPoint mission = GameManager.Instance.CurrentMission;
        mission.typeOfLevel = level;
        // UpdateHUDUI is called directly so the changed typeOfLevel takes effect; each level type
        // must activate exactly its own group and set the matching label.
        Play.Get<UIManager>("HUD").UpdateHUDUI(mission);
        foreach (string g in new[] { "CivilianGroup", "GangsterGroup", "BikeGroup", "CarGroup" })
            Assert.Equal(g == group, Gameplay.On(g));
        Assert.Equal(text, Play.Text(label));
    }

    [Fact]
    public void ReachingACheckpointTicksItsTaskThenHintsAndRevealsTheNext()
    {
        Play.Load("Gameplay");
        Assert.True(Gameplay.On("CheckPoint0"));
        Assert.False(Gameplay.On("CheckPoint1") || Gameplay.On("CheckPoint2"));
        // Reaching checkpoint 0 at z 10 hides it and ticks its task at once; its objects appear
        // within 0.95 seconds, TaskNone replaces the task by 1.05, and checkpoint 1 shows up
        // between 1.05 and 1.25.
        Gameplay.Walk(0, 0, 10);
        Assert.False(Gameplay.On("CheckPoint0"));
        Assert.True(Gameplay.On("TaskReachAtPoint"));
        Assert.Equal("CheckMark", Play.Get<Image>("ReachAtPointCheck").sprite.name);
        Play.Wait(0.95f);
        Assert.True(Gameplay.On("CheckPoint0Objects") && !Gameplay.On("TaskNone"));
        Play.Wait(0.1f);
        Assert.True(Gameplay.On("TaskNone") && !Gameplay.On("TaskReachAtPoint"));
        Assert.False(Gameplay.On("CheckPoint1"));
        Play.Wait(0.2f);
        Assert.True(Gameplay.On("CheckPoint1"));
        Gameplay.Walk(0, 0, 20);
        // Checkpoint 1 switches to the eliminate task at once but enables its objects one frame
        // later.
        Assert.True(Gameplay.On("TaskEleminateEnemy") && !Gameplay.On("TaskNone"));
        Play.Wait(Play.Frame);
        Assert.True(Gameplay.On("CheckPoint1Objects"));
    }

    [Fact]
    public void FinishingTheLastPointShowsTheCompletedPanelAndCountsTheReward()
    {
        Play.Load("Gameplay");
        Gameplay.Walk(0, 0, 10);
        Play.Wait(1.3f);
        Gameplay.Walk(0, 0, 20);
        Play.Wait(0.5f);
        // damageHit is sent by name, and the later asserts rely on 100 killing the soldier and 300
        // destroying the tank.
        Play.Find("Soldier").SendMessage("damageHit", 100f);
        Play.Wait(1.25f);
        Gameplay.Walk(0, 0, 40);
        Play.Wait(0.5f);
        Play.Find("EnemyTank").SendMessage("damageHit", 300f);
        Play.Wait(1.95f);
        // The completed panel opens between 1.95 and 2.05 seconds after the last kill.
        Assert.False(Gameplay.On("MissionCompleted"));
        Play.Wait(0.1f);
        Assert.True(Gameplay.On("MissionCompleted"));
        Assert.Equal(("Eliminate the gangsters and their tank.", "$ 200"), (Play.Text("CompletedObjective"), Play.Text("CompletedReward")));
        int cash = Gameplay.Cash();
        // The HUD counts the reward up by 60 per second and shows the full "$ 200" within four
        // seconds.
        Play.Wait(1);
        Assert.Equal(cash + 60, Gameplay.Cash());
        Play.Wait(3);
        Assert.Equal("$ 200", Play.Text("HudCash"));
        // The saved time matches the waits before completion: 1.3 + 0.5 + 1.25 + 0.5 + 2.05 = 5.6
        // seconds.
        Assert.InRange(PlayerPrefs.GetFloat("GameTime"), 5.55f, 5.7f);
        Assert.NotNull(Play.Find("RateUsPopUp"));
        // Mission 0 leaves CheckRemoveAds false and shows the rate-us popup.
        Assert.False(KS_GameController.CheckRemoveAds);
    }

    [Fact]
    public void CommandoKillsCountToTheTargetAndAnOddMissionRaisesCheckRemoveAds()
    {
        Gameplay.LoadMission(1);
        // Mission 1's fight point is at z 110; Commando kills count toward a target of 4, and the
        // mission only completes after the fourth.
        Gameplay.Walk(0, 0, 110);
        Gameplay.Dead(Type.Commando, 3);
        Assert.Equal("3/4", Play.Text("GangsterKills"));
        Play.Wait(2.1f);
        Assert.False(Gameplay.On("MissionCompleted"));
        Gameplay.Dead(Type.Commando, 1);
        Assert.Equal("4/4", Play.Text("GangsterKills"));
        Play.Wait(2.1f);
        Assert.Equal("$ 400", Play.Text("CompletedReward"));
        // Completing mission 1 sets CheckRemoveAds and skips the rate-us popup.
        Assert.True(KS_GameController.CheckRemoveAds);
        Assert.Null(Play.Find("RateUsPopUp"));
    }

    [Theory]
    [InlineData(2, 3, 1, 190, 60)]
    [InlineData(0, 3, 0, -30, 0)]
    public void RewardsCountEveryKillAndTheFailRewardIsFlooredAtZero(int enemies, int civilians, int police, int complete, int fail)
    {
        Play.Load("Gameplay");
        Gameplay.Dead(Type.Soldier, enemies);
        Gameplay.Dead(Type.Civilian, civilians);
        Gameplay.Dead(Type.PoliceMan, police);
        // MissionCompleted is called first and the fall then fails the mission, so both rewards
        // come from one set of kills.
        Gameplay.Game.MissionCompleted();
        Assert.Equal("$ " + complete, Play.Text("CompletedReward"));
        Gameplay.Walk(0, -10, 0);
        Assert.Equal("$ " + fail, Play.Text("FailedReward"));
    }

    [Fact]
    public void FallingOntoTheLowerGroundFailsTheMissionWithTheFailReward()
    {
        Play.Load("Gameplay");
        Play.Wait(1);
        Gameplay.Dead(Type.PoliceMan, 1);
        Assert.True(Gameplay.On("GangsterGroup"));
        // Dropping to y -10 fails the mission, hides the gangster group, pays the $20 fail reward
        // into TotalCash and saves about one second of game time.
        Gameplay.Walk(0, -10, 0);
        Assert.True(Gameplay.On("MissionFailed"));
        Assert.Equal("Eliminate the gangsters and their tank.", Play.Text("FailedObjective"));
        Assert.Equal("Mission Failed !", Play.Text("FailedMessage"));
        Assert.Equal("$ 20", Play.Text("FailedReward"));
        Assert.Equal(20, PlayerPrefs.GetInt("TotalCash"));
        Assert.InRange(PlayerPrefs.GetFloat("GameTime"), 1, 1.1f);
        Assert.False(Gameplay.On("GangsterGroup"));
    }

    [Fact]
    public void NextMissionSavesAMissionOtherThanTheFirst()
    {
        Play.Load("Gameplay");
        Play.Click("NextMission");
        Assert.Equal(1, PlayerPrefs.GetInt("GameMission"));
        var game = Gameplay.Game;
        while (game.missions.Count < 5) game.missions.Add(game.missions[0]);
        var saved = Enumerable.Range(0, 60).Select(i => { Play.Click("NextMission"); return PlayerPrefs.GetInt("GameMission"); }).ToList();
        Assert.Equal(new[] { 1, 2, 3, 4 }, saved.Distinct().OrderBy(m => m));
    }

    [Fact]
    public void PoliceAndCivilianKillsCountApartAndCallOrClearThePolice()
    {
        Play.Load("Gameplay");
        var kills = Gameplay.Game.killCount;
        Gameplay.Dead(Type.PoliceMan, 1);
        // One police kill shows "1/2" and two more civilian kills show "2/2"; once the count is
        // full the gangster group hides and the police appear.
        Assert.Equal("1/2", Play.Text("GangsterKills"));
        Assert.True(Gameplay.On("GangsterGroup"));
        Gameplay.Dead(Type.Civilian, 2);
        Assert.Equal("2/2", Play.Text("GangsterKills"));
        Assert.False(Gameplay.On("GangsterGroup"));
        Assert.True(Gameplay.On("PoliceMan1") && Gameplay.On("PoliceMan2") && Gameplay.On("PoliceCar"));
        Gameplay.Dead(Type.PoliceMan, 1);
        // A further police kill removes the police and leaves policeKillCount at 0, while the
        // totals keep 2 police and 2 civilians.
        Assert.False(Gameplay.On("PoliceMan1") || Gameplay.On("PoliceMan2") || Gameplay.On("PoliceCar"));
        Assert.Equal((2, 0, 2), (kills.totalPoliceManKill, kills.policeKillCount, kills.policeKill));
        Assert.Equal((2, 0, 0), (kills.totalCivilianKill, kills.totalEnemiesKill, kills.enemiesKillCount));
        // With isPolice false, further civilian kills do not bring the police back.
        Play.Get<CreateAI>("CreateAI").isPolice = false;
        Gameplay.Dead(Type.Civilian, 2);
        Assert.False(Gameplay.On("PoliceMan1"));
    }
}

public class GameplayWorldTests
{
    [Fact]
    public void WalkingIntoACashGiftPaysOnceAndTheGiftGoes()
    {
        Play.Load("Gameplay");
        // The gift at x 5 saves 100 to TotalCash on contact, hides its indicator and starts the
        // cash effect; the HUD shows the amount within two seconds.
        Gameplay.Walk(5, 0, 0);
        Assert.Equal(100, PlayerPrefs.GetInt("TotalCash"));
        Assert.False(Gameplay.On("GiftIndicator"));
        Assert.True(Gameplay.On("CashParticle"));
        Play.Wait(2);
        Assert.Equal("$ 100", Play.Text("HudCash"));
        Gameplay.Walk(0, 0, 0);
        // Walking out and back in pays nothing more, and the gift object is destroyed between 2
        // and 2.5 seconds after pickup.
        Gameplay.Walk(5, 0, 0);
        Assert.Equal(100, PlayerPrefs.GetInt("TotalCash"));
        Assert.NotNull(Play.Find("CashGift"));
        Play.Wait(0.5f);
        Assert.Null(Play.Find("CashGift"));
    }

    [Fact]
    public void WalkingIntoAClosedDoorOpensItAndCloseDoorShutsItAlsoMidSwing()
    {
        Play.Load("Gameplay");
        var door = Play.Get<AutomaticDoorSystem>("Door");
        Gameplay.Walk(10, 0, 0);
        int frames = 0;
        // Counts frames until the state reads Open, capped at 100; the swing to 110 degrees must
        // take 64 to 68 frames.
        while (door.door != AutomaticDoorSystem.Door.Open && frames < 100) { Play.Wait(Play.Frame); frames++; }
        Assert.InRange(frames, 64, 68);
        Assert.Equal(Quaternion.Euler(0, 110, 0), door.doorTransform.localRotation);
        Play.Find("Door").SendMessage("CloseDoor");
        Play.Wait(1.2f);
        Assert.Equal(Quaternion.identity, door.doorTransform.localRotation);
        Assert.Equal(AutomaticDoorSystem.Door.Close, door.door);
        // With the state forced to Open, OpenDoor still starts a swing that reaches 45 to 55
        // degrees in half a second, and CloseDoor from that point returns the door to closed
        // within a second.
        door.door = AutomaticDoorSystem.Door.Open;
        door.OpenDoor();
        Play.Wait(0.5f);
        Assert.InRange(door.doorTransform.localEulerAngles.y, 45, 55);
        door.CloseDoor();
        Play.Wait(1);
        Assert.Equal(Quaternion.identity, door.doorTransform.localRotation);
    }

    [Fact]
    public void TheWeaponStorePromptsAndTakesTheCameraWhileThePlayerIsIn()
    {
        Play.Load("Gameplay");
        var cam = Play.Get<MissionCamera>("MainCamera");
        // Entering the store at x -10 shows the prompt and hands the view from the third-person
        // camera to the mission camera, which reaches (-10,2,-4) within 2.1 seconds; leaving hands
        // it back.
        Gameplay.Walk(-10, 0, 0);
        Assert.True(Gameplay.On("StorePrompt"));
        Assert.True(cam.enabled && !vThirdPersonCamera.instance.enabled);
        Play.Wait(2.1f);
        Gameplay.Near(new Vector3(-10, 2, -4), cam.transform.position);
        Gameplay.Walk(0, 0, 0);
        Assert.False(Gameplay.On("StorePrompt"));
        Assert.True(!cam.enabled && vThirdPersonCamera.instance.enabled);
    }

    [Theory]
    [InlineData("Rifle", 300, "RifleGun(Clone)", "KeeperRifleAmmo")]
    [InlineData("RifleAmmo", 40, "RifleAmmoBox(Clone)", "KeeperRifle")]
    public void BuyingWithTheWholeBalanceHandsTheItemOverThroughTheKeeper(string item, int price, string clone, string otherItem)
    {
        Play.Load("Gameplay");
        // The balance equals the price, so the buy must succeed and leave exactly 0.
        PlayerPrefs.SetInt("TotalCash", price);
        Gameplay.Walk(-10, 0, 0);
        Play.Click("OpenStore");
        Play.Wait(Play.Frame);
        Assert.Equal("Price : $300", Play.Text("RiflePrice"));
        Assert.Equal("Price : $40", Play.Text("RifleAmmoPrice"));
        Play.Click("Buy" + item);
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCash"));
        Assert.False(Gameplay.On("WeaponStorePanel") || Gameplay.On("NotEnoughCash") || Gameplay.On(clone));
        Assert.True(Play.Get<Animator>("StoreKeeper").GetBool("Item"));
        // PickItem and DropItem are sent directly: the first shows only the keeper's copy of the
        // bought item, the second spawns the clone, hides the copy and clears the Item flag.
        Play.Find("StoreKeeper").SendMessage("PickItem");
        Assert.True(Gameplay.On("Keeper" + item) && !Gameplay.On(otherItem));
        Play.Find("StoreKeeper").SendMessage("DropItem");
        Assert.True(Gameplay.On(clone) && !Gameplay.On("Keeper" + item));
        Assert.False(Play.Get<Animator>("StoreKeeper").GetBool("Item"));
        Gameplay.Walk(0, 0, 0);
        Gameplay.Walk(-10, 0, 0);
        // After a purchase, entering the store again does not show the prompt.
        Assert.False(Gameplay.On("StorePrompt"));
    }

    [Theory]
    [InlineData("BuyPistol", 99)]
    [InlineData("BuyPistolAmmo", 19)]
    public void ABuyDearerThanTheBalanceShowsNotEnoughCash(string button, int cash)
    {
        Play.Load("Gameplay");
        // Balances of 99 and 19 fall short of these prices, so the buy shows NotEnoughCash, keeps
        // the cash and leaves the keeper idle; entering again prompts as before.
        PlayerPrefs.SetInt("TotalCash", cash);
        Gameplay.Walk(-10, 0, 0);
        Play.Click("OpenStore");
        Play.Click(button);
        Assert.True(Gameplay.On("NotEnoughCash") && !Gameplay.On("WeaponStorePanel"));
        Assert.Equal(cash, PlayerPrefs.GetInt("TotalCash"));
        Assert.False(Play.Get<Animator>("StoreKeeper").GetBool("Item"));
        Gameplay.Walk(0, 0, 0);
        Gameplay.Walk(-10, 0, 0);
        Assert.True(Gameplay.On("StorePrompt"));
    }
}

public class GameplayCameraTests
{
    [Fact]
    public void LookAtPositionGlidesInTwoSecondsAndHandsBackAfterItsTime()
    {
        Play.Load("Gameplay");
        var cam = Play.Get<MissionCamera>("MainCamera");
        // The GameObject overload with a time of 3 disables the third-person camera at once; the
        // midpoint at one second and the end point by about two fit a linear two-second glide, and
        // control returns at three.
        cam.LookAtPosition(Play.Find("StoreLookAt"), 3);
        Assert.False(vThirdPersonCamera.instance.enabled);
        Play.Wait(1);
        Gameplay.Near(new Vector3(-5, 2.5f, -5), cam.transform.position);
        Play.Wait(1.05f);
        Gameplay.Near(new Vector3(-10, 2, -4), cam.transform.position);
        Assert.True(cam.enabled);
        Play.Wait(1);
        Assert.True(!cam.enabled && vThirdPersonCamera.instance.enabled);
        // The Transform overload gets no time, so the view stays with the mission camera until
        // EndLerp hands it back.
        cam.LookAtPosition(Play.Find("GunShowPoint").transform);
        Play.Wait(10);
        Assert.True(cam.enabled && !vThirdPersonCamera.instance.enabled);
        cam.EndLerp();
        Assert.True(!cam.enabled && vThirdPersonCamera.instance.enabled);
    }

    [Fact]
    public void TheCamFollowPanIsOnlyForCommandoFightPointsAndNotDuringAGlide()
    {
        Play.Load("Gameplay");
        Gameplay.Walk(0, 0, 20);
        // At mission 0's checkpoint 1, ShowCamFollow leaves the mission camera off because that
        // point is not a commando fight.
        Play.Get<KS_MissionManager>("Player").ShowCamFollow();
        Assert.False(Play.Get<MissionCamera>("MainCamera").enabled);
        Gameplay.LoadMission(1);
        var cam = Play.Get<MissionCamera>("MainCamera");
        Gameplay.Walk(0, 0, 110);
        Play.Wait(3);
        // At mission 1's z 110 point the pan targets CamFollow within three seconds and hands back
        // by nine.
        Assert.True(cam.enabled && !vThirdPersonCamera.instance.enabled);
        Assert.Same(Play.Find("CamFollow"), cam.targetObj);
        Play.Wait(6);
        Assert.True(!cam.enabled && vThirdPersonCamera.instance.enabled);
        cam.LookAtPosition(Play.Find("StoreLookAt").transform);
        // During a glide, ShowCamFollow keeps the current target.
        Play.Get<KS_MissionManager>("Player").ShowCamFollow();
        Assert.Same(Play.Find("StoreLookAt"), cam.targetObj);
    }
}

public class GameplayHudTests
{
    [Fact]
    public void HudLabelsThreatMeterAndRideTimersShowWhatTheyAreGiven()
    {
        Play.Load("Gameplay");
        var hud = Play.Get<UIManager>("HUD");
        hud.UpdateCollectedCash(250);
        hud.UpdateCivilianKills(3);
        Assert.Equal(("$ 250", "3"), (Play.Text("HudCash"), Play.Text("CivilianKills")));
        hud.UpdatePoliceThreat(3, 5);
        Assert.True(Gameplay.On("PoliceThreat"));
        // A threat of 3 out of 5 lights stars 1 to 3, and a threat of 0 hides the meter.
        Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(i => Gameplay.On("Star" + i)));
        hud.UpdatePoliceThreat(0, 5);
        Assert.False(Gameplay.On("PoliceThreat"));
        hud.setBikeRideTimer(120, 45, true);
        hud.setCarRideTimer(120, 45, false);
        // Both timers show the time left, 120 - 45 = 75 seconds, as "00h 01m 15s"; the flag gives
        // full alpha when true and 0.5 when false.
        Assert.Equal("00h 01m 15s", Play.Text("BikeRideTime"));
        Assert.Equal("00h 01m 15s", Play.Text("CarRideTime"));
        Assert.Equal(1f, Play.Get<Text>("BikeRideTime").color.a);
        Assert.Equal(0.5f, Play.Get<Text>("CarRideTime").color.a);
    }

    [Fact]
    public void HudPanelsShowAndHideAndTheShootButtonFiresFromTheTank()
    {
        Play.Load("Gameplay");
        var hud = Play.Get<UIManager>("HUD");
        hud.ShowCaller(true);
        hud.ShowTankTouchPad(true);
        hud.enableShootBtn(false);
        Assert.True(Gameplay.On("CallerPanel") && Gameplay.On("TankTouchPad") && !Gameplay.On("Shoot"));
        hud.ShowCaller(false);
        hud.ShowTankTouchPad(false);
        hud.enableShootBtn(true);
        Assert.False(Gameplay.On("CallerPanel") || Gameplay.On("TankTouchPad") || !Gameplay.On("Shoot"));
        Play.Click("Shoot");
        // The shot spawns at FirePoint's position and rotation.
        Transform bullet = Play.Find("PlayerBullet(Clone)").transform;
        Assert.Equal(Play.Find("FirePoint").transform.position, bullet.position);
        Assert.Equal(Play.Find("FirePoint").transform.rotation, bullet.rotation);
        foreach (string g in new[] { "CivilianGroup", "BikeGroup", "CarGroup" }) Play.Find(g).SetActive(true);
        // ResetUI hides all four groups, including GangsterGroup, which was not switched on here.
        hud.ResetUI();
        Assert.DoesNotContain(new[] { "CivilianGroup", "GangsterGroup", "BikeGroup", "CarGroup" }, Gameplay.On);
    }
}

public class GameplayLookTests
{
    /// <summary>One finger put down at from, moved to to and held there a second, then lifted.</summary>
    static void Drag(Vector2 from, Vector2 to)
    {
        Input.touches = new[] { new Touch { position = from, phase = TouchPhase.Began } };
        Play.Wait(Play.Frame);
        // The Moved touch is held at one spot for a second; the asserts show the turn depends on
        // the drag distance, not the hold time.
        Input.touches = new[] { new Touch { position = to, phase = TouchPhase.Moved } };
        Play.Wait(1);
        Input.touches = new Touch[0];
        Play.Wait(Play.Frame);
    }

    [Theory]
    [InlineData(null, 1f)]
    [InlineData(2.5f, 2.5f)]
    public void ADragOnTheRightTurnsByTheDragTimesTheSensitivity(float? saved, float sensitivity)
    {
        Play.Load("Gameplay");
        if (saved.HasValue) PlayerPrefs.SetFloat("MouseSensitivity", saved.Value);
        // Reloading after saving lets the pad read the value; with nothing saved the sensitivity
        // is 1.
        Gameplay.Reload();
        var pad = Play.Get<CustomTouchPad>("MainCamera");
        // A drag of 18 right and 9 down gives 1 and 0.5 times the sensitivity, so each pixel turns
        // by 1/18 of the sensitivity.
        Drag(new Vector2(900, 300), new Vector2(918, 291));
        Assert.Equal(sensitivity, pad.xRotation, 2);
        Assert.Equal(0.5f * sensitivity, pad.yRotation, 2);
        // The pivot uses the negated pitch and the yaw, with no roll.
        Assert.True(Quaternion.Euler(-pad.yRotation, pad.xRotation, 0) == Play.Find("LookPivot").transform.localRotation);
    }

    [Fact]
    public void TouchesInTheLeftDeadZoneAreIgnoredAndPitchStopsAtSixty()
    {
        Play.Load("Gameplay");
        var pad = Play.Get<CustomTouchPad>("MainCamera");
        // A touch starting at x 50 falls in the dead zone and turns nothing.
        Drag(new Vector2(50, 300), new Vector2(100, 600));
        Assert.Equal((0f, 0f), (pad.xRotation, pad.yRotation));
        Drag(new Vector2(900, 100), new Vector2(900, 700));
        // A 600-pixel drag gives -600/18, about -33.3; a second drag would reach -66.7 but stops
        // at -60.
        Assert.Equal(-600f / 18, pad.yRotation, 1);
        Drag(new Vector2(900, 100), new Vector2(900, 700));
        Assert.Equal(-60f, pad.yRotation);
    }

    [Fact]
    public void LookKeysTurnOnlyWhileTouchIsOn()
    {
        Play.Load("Gameplay");
        var pad = Play.Get<CustomTouchPad>("MainCamera");
        Input.SetKey(KeyCode.I, true);
        Play.Wait(1);
        Input.SetKey(KeyCode.I, false);
        Input.SetKey(KeyCode.J, true);
        Play.Wait(1);
        Assert.Equal(3f, pad.yRotation, 1);
        Assert.Equal(-3f, pad.xRotation, 1);
        // With TouchStart false, neither a held key nor a drag changes the yaw.
        Play.Find("MainCamera").SendMessage("TouchStart", false);
        Play.Wait(1);
        Input.SetKey(KeyCode.J, false);
        Drag(new Vector2(900, 300), new Vector2(990, 300));
        Assert.Equal(-3f, pad.xRotation, 1);
    }

    [Fact]
    public void StunTiltsThePitchAndEasesBack()
    {
        Play.Load("Gameplay");
        Transform pivot = Play.Find("LookPivot").transform;
        Play.Find("MainCamera").SendMessage("Stun", 10f);
        Play.Wait(Play.Frame);
        // Each frame keeps 0.95 of the tilt, 10 to 9.5 to 9.025, and the pivot is level again
        // within three seconds.
        Assert.Equal(9.5f, Quaternion.Angle(Quaternion.identity, pivot.localRotation), 2);
        Play.Wait(Play.Frame);
        Assert.Equal(9.025f, Quaternion.Angle(Quaternion.identity, pivot.localRotation), 2);
        Play.Wait(3);
        Assert.True(Quaternion.identity == pivot.localRotation);
    }
}

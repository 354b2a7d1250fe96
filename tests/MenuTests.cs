/*
 * Drives the main menu scene end to end with xUnit. Each test loads "MainMenu", presses buttons,
 * moves sliders and toggles through the Play and Engine helpers, and then asserts on saved
 * PlayerPrefs keys, UI text, active panels, audio sources, the ad and store stubs, and logged
 * events. The Menu class gathers the lookups that several test classes use. State is shared across
 * tests through PlayerPrefs, singletons such as SoundController.Instance and AdsManager.Instance,
 * the static KS_GameController flag, and the Advertisement and Application fields, so every test
 * starts with Play.Load("MainMenu") and then seeds the values it needs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Shortcuts over the loaded scene. None of them caches anything, so each call reads the live scene
/// or PlayerPrefs at the moment it runs.
/// </summary>
static class Menu
{
    /// <summary>
    /// Loads the scene again and advances one Play.Frame, so callers assert on the menu as it
    /// stands after that first step rather than straight after loading.
    /// </summary>
    public static void Reload() { Engine.LoadScene("MainMenu"); Engine.Step(Play.Frame); }
    public static SoundController.Sounds Sound => SoundController.Instance.sounds;
    /// <summary>
    /// Returns null when no active DialogBox has that name, because Unity's FindObjectsOfType skips
    /// inactive and destroyed objects. Tests use that null to check that a dialog has closed.
    /// </summary>
    public static DialogBox Dialog(string name) => Object.FindObjectsOfType<DialogBox>().FirstOrDefault(d => d.name == name);
    /// <summary>
    /// Invokes the button's onClick listeners directly instead of simulating input. If the dialog
    /// or the named child is missing, the chain throws a NullReferenceException rather than failing
    /// an assert.
    /// </summary>
    public static void Press(string dialog, string button) => Dialog(dialog).transform.Find(button).GetComponent<Button>().onClick.Invoke();
    /// <summary>
    /// Status keys are built per character, so "Commando" reads "Commando_Status".
    /// </summary>
    public static string Status(string player) => PlayerPrefs.GetString(player + "_Status");
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 when "TotalCash" has never been saved.
    /// </summary>
    public static int Cash => PlayerPrefs.GetInt("TotalCash");
    public static void Frame() => Play.Wait(Play.Frame);
    /// <summary>
    /// Waits one frame after the click so the store panel can finish filling its labels and
    /// statuses before tests read them.
    /// </summary>
    public static void OpenStore() { Play.Click("Store"); Frame(); }
}

/// <summary>
/// Checks what the menu applies as it starts: saved cash, music volume and mute state, the one-shot
/// remove-ads flag, and the debug flags set on the controller.
/// </summary>
public class MenuStartTests
{
    [Fact]
    public void MenuShowsSavedCashAndPlaysMenuMusicAtSavedVolumeOrHalf()
    {
        Play.Load("MainMenu");
        // Nothing has saved "MusicVolume" yet, so the menu music is expected at its 0.5 default.
        Assert.Equal(0.5f, Menu.Sound.mainMenuSource.volume);
        PlayerPrefs.SetInt("TotalCash", 120);
        PlayerPrefs.SetFloat("MusicVolume", 0.7f);
        // Switching to gameplay music first means the reload has to swap the sources back, which
        // the two mute asserts then prove.
        SoundController.Instance.PlayGamePlaySound();
        Menu.Reload();
        Assert.Equal("120", Play.Text("Cash"));
        Assert.Equal(0.7f, Menu.Sound.mainMenuSource.volume);
        Assert.False(Menu.Sound.mainMenuSource.mute);
        Assert.True(Menu.Sound.gamePlaySource.mute);
    }

    [Fact]
    public void RaisedRemoveAdsFlagShowsThePopUpOnceAndIsCleared()
    {
        Play.Load("MainMenu");
        Assert.Null(Menu.Dialog("RemoveAdsPopUp"));
        // The flag is static, so it survives the reload. The test raises it before reloading and
        // expects the menu to consume it.
        KS_GameController.CheckRemoveAds = true;
        Menu.Reload();
        // The pop-up must be created under MainCanvas, not at the scene root.
        Assert.Same(Play.Find("MainCanvas").transform, Menu.Dialog("RemoveAdsPopUp").transform.parent);
        Assert.False(KS_GameController.CheckRemoveAds);
        Menu.Reload();
        Assert.Null(Menu.Dialog("RemoveAdsPopUp"));
    }

    [Fact]
    public void ClearPlayerPrefsWipesSavedValuesBeforeReadAndUnlockAllClearsFifteenLevels()
    {
        Play.Load("MainMenu");
        GameObject canvas = Play.Find("MainCanvas");
        // Deactivating the canvas makes the instantiated copy start inactive, too. This lets both
        // debug flags be set before the copy's startup code runs.
        canvas.SetActive(false);
        var menu = canvas.GetComponent<MainMenuUIController>();
        menu.isClearPlayerPrefs = menu.unlockAll = true;
        PlayerPrefs.SetInt("TotalCash", 120);
        GameObject copy = Object.Instantiate(canvas);
        // Activating the copy runs its startup. A cash label of "0" together with a removed key
        // shows that the wipe happened before the saved 120 was read.
        copy.SetActive(true);
        Assert.Equal("0", copy.GetComponent<MainMenuUIController>().cashText.text);
        Assert.False(PlayerPrefs.HasKey("TotalCash"));
        // Unlocking all levels is expected to land only one frame after activation, so the level
        // count is read after waiting.
        Menu.Frame();
        Assert.Equal(15, PlayerPrefs.GetInt("LevelsCleared"));
    }
}

/// <summary>
/// Covers the rewarded video button and the interstitials that the remove-ads purchase should
/// suppress.
/// </summary>
public class MenuVideoAndAdsTests
{
    [Fact]
    public void WatchVideoWithNoVideoReadyShowsTheNoticeForTwoSeconds()
    {
        Play.Load("MainMenu");
        Play.Click("WatchVideo");
        Assert.True(Play.Find("NoVideo").activeSelf);
        // The notice is still shown at 1.9 s and hidden at 2.1 s, which brackets a two-second
        // timeout.
        Play.Wait(1.9f);
        Assert.True(Play.Find("NoVideo").activeSelf);
        Play.Wait(0.2f);
        Assert.False(Play.Find("NoVideo").activeSelf);
    }

    [Fact]
    public void OnlyACompletedVideoAddsFiftyCash()
    {
        Play.Load("MainMenu");
        PlayerPrefs.SetInt("TotalCash", 120);
        // Marking the rewarded placement as ready makes the click play a video instead of showing
        // the no-video notice.
        Advertisement.readyPlacements.Add("rewardedVideo");
        // A skipped or failed video must leave the balance at 120.
        foreach (ShowResult end in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            Advertisement.nextResult = end;
            Play.Click("WatchVideo");
            Assert.Equal(120, Menu.Cash);
        }
        Advertisement.nextResult = ShowResult.Finished;
        Play.Click("WatchVideo");
        // Only a finished video pays: 120 + 50 = 170, seen both in the saved key and in the cash
        // label.
        Assert.Equal(170, Menu.Cash);
        Assert.Equal("170", Play.Text("Cash"));
    }

    [Fact]
    public void UnpaidRemoveAdsKeepsInterstitials()
    {
        Play.Load("MainMenu");
        Play.Click("RemoveAds");
        // With no approval armed, the purchase leaves the "RemoveAds" key unset.
        Assert.False(PlayerPrefs.HasKey("RemoveAds"));
        Play.Click("Settings");
        Play.Click("Exit");
        Play.Click("TestAds");
        // Advertisement.shown is not cleared in this test, so all three entries count every
        // interstitial recorded since the scene loaded.
        Assert.Equal(new[] { "video", "video", "video" }, Advertisement.shown);
    }

    [Fact]
    public void PaidRemoveAdsIsSavedLoggedAndStopsEveryInterstitial()
    {
        Play.Load("MainMenu");
        // Arms the store stub to approve the purchase started by the next click.
        AppStore.ApproveNextPurchase();
        Play.Click("RemoveAds");
        Assert.Equal("true", PlayerPrefs.GetString("RemoveAds"));
        Assert.Contains(Debug.logs, l => l.StartsWith("Event: In App Purchased"));
        Play.Click("Settings");
        Play.Click("Exit");
        Play.Click("TestAds");
        // The same clicks as in the unpaid test must record no interstitial at all once
        // "RemoveAds" is "true".
        Assert.Empty(Advertisement.shown);
    }

    [Fact]
    public void RemoveAdsPopUpBuyButtonPurchasesAndCloses()
    {
        Play.Load("MainMenu");
        KS_GameController.CheckRemoveAds = true;
        Menu.Reload();
        Menu.Frame();
        // The first press comes with no approval armed, so it must save nothing. The pop-up is
        // then raised again through the static flag for a second try.
        Menu.Press("RemoveAdsPopUp", "PositiveButton");
        Assert.False(PlayerPrefs.HasKey("RemoveAds"));
        KS_GameController.CheckRemoveAds = true;
        Menu.Reload();
        Menu.Frame();
        AppStore.ApproveNextPurchase();
        Menu.Press("RemoveAdsPopUp", "PositiveButton");
        Assert.Equal("true", PlayerPrefs.GetString("RemoveAds"));
        // The dialog only disappears after a frame, so the null check comes after Menu.Frame.
        Menu.Frame();
        Assert.Null(Menu.Dialog("RemoveAdsPopUp"));
    }
}

public class MenuNavigationTests
{
    /// <summary>
    /// The null one-shot overwrites whatever clip was played last, so the name check after the
    /// click cannot pass on a clip left over from an earlier click.
    /// </summary>
    static void ClickWithSound(string button)
    {
        Menu.Sound.tempSource.PlayOneShot(null);
        Play.Click(button);
        Assert.Equal("click", Menu.Sound.tempSource.lastPlayed.name);
    }

    [Fact]
    public void SettingsAndExitPanelsOpenAndCloseWithAClickAndYesQuits()
    {
        Play.Load("MainMenu");
        // quitRequested is a static flag, so it is reset before the test relies on it staying
        // false after "No".
        Application.quitRequested = false;
        ClickWithSound("Settings");
        Assert.True(Play.Find("SettingsPanel").activeSelf);
        ClickWithSound("CloseSettings");
        Assert.False(Play.Find("SettingsPanel").activeSelf);
        // Clears the interstitial record so that exactly one "video" can be attributed to opening
        // the exit panel.
        Advertisement.shown.Clear();
        ClickWithSound("Exit");
        Assert.True(Play.Find("ExitPanel").activeSelf);
        Assert.Equal(new[] { "video" }, Advertisement.shown);
        Assert.Contains("Event: Game_Exit", Debug.logs);
        ClickWithSound("ExitNo");
        Assert.False(Play.Find("ExitPanel").activeSelf);
        Assert.False(Application.quitRequested);
        // Reopens the exit panel without the sound check, only to reach the Yes button.
        Play.Click("Exit");
        ClickWithSound("ExitYes");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void MoreGamesOpensBackShowsMainAndPlayLoadsGameplayAtFrameEnd()
    {
        Play.Load("MainMenu");
        ClickWithSound("MoreGames");
        Assert.True(Play.Find("MoreGamesPanel").activeSelf);
        // Hides the main screen by hand so that Back visibly turning it on again can be observed.
        Play.Find("MainMenuScreen").SetActive(false);
        ClickWithSound("Back");
        Assert.True(Play.Find("MainMenuScreen").activeSelf);
        ClickWithSound("Play");
        Assert.True(Play.Find("LoadingScreen").activeSelf);
        // The gameplay scene must not load on the click itself. Only after one engine step is
        // MainCanvas gone and GameController present.
        Assert.Null(Play.Find("GameController"));
        Engine.Step(Play.Frame);
        Assert.Null(Play.Find("MainCanvas"));
        Assert.NotNull(Play.Find("GameController"));
    }
}

public class MenuLinkTests
{
    /// <summary>
    /// Store page prefix. The app's page is this prefix plus Application.identifier.
    /// </summary>
    const string Store = "https://play.google.com/store/apps/details?id=";

    [Fact]
    public void RatePrivacyDeveloperStoreAndShareOpenTheirUrls()
    {
        Play.Load("MainMenu");
        Play.Click("RateUs");
        Assert.Equal(Store + Application.identifier, Application.lastURL);
        Play.Click("PrivacyPolicy");
        Assert.Equal("http://studio.example/privacy-policy/", Application.lastURL);
        Play.Click("MoreGames");
        Play.Click("OpenTAGStore");
        Assert.Equal("https://play.google.com/store/apps/dev?id=DEVELOPER_ID", Application.lastURL);
        Menu.OpenStore();
        Play.Click("Share");
        // Share is expected to open a mail link whose body is the app's store page.
        Assert.Equal("mailto:?body=" + Store + Application.identifier, Application.lastURL);
    }

    [Fact]
    public void EachGameOpensItsOwnPageAndAnUnknownNameOpensNothing()
    {
        Play.Load("MainMenu");
        Play.Click("MoreGames");
        // Records the URL each game button opens. lastURL is reset before every click so that a
        // button opening nothing yields null and fails the StartsWith check.
        var urls = new[] { "SuperHero", "PrisonEscapeV3", "PrisonEscapeV2", "NavyGunner" }.Select(game =>
        {
            Application.lastURL = null;
            Play.Click(game);
            return Application.lastURL;
        }).ToArray();
        Assert.All(urls, u => Assert.StartsWith(Store, u));
        // Four distinct URLs prove that each game maps to its own page.
        Assert.Equal(4, urls.Distinct().Count());
        Application.lastURL = null;
        // Called directly because no button carries an unknown name. A null lastURL afterwards
        // means nothing was opened.
        Play.Get<MainMenuUIController>("MainCanvas").ReDirectToGame("Unknown");
        Assert.Null(Application.lastURL);
    }
}

public class MenuSettingsAndSoundTests
{
    /// <summary>
    /// The first row saves nothing and expects the defaults 1, 0.5 and 0.5. The second row saves 3,
    /// 0.8 and 0.1 and expects them back.
    /// </summary>
    [Theory]
    [InlineData(false, 1f, 0.5f, 0.5f)]
    [InlineData(true, 3f, 0.8f, 0.1f)]
    public void SlidersStartAtSavedValuesOrDefaultsAndMovingOneSavesItAndReachesTheSound(bool saved, float sensitivity, float music, float sound)
    {
        Play.Load("MainMenu");
        if (saved)
        {
            PlayerPrefs.SetFloat("MouseSensitivity", sensitivity);
            PlayerPrefs.SetFloat("MusicVolume", music);
            PlayerPrefs.SetFloat("SoundVolume", sound);
        }
        Play.Click("Settings");
        // Waits a frame after opening settings so the sliders and audio volumes have been loaded
        // from the saved values.
        Menu.Frame();
        Assert.Equal(sensitivity, Play.Get<Slider>("Sensitivity").value);
        Assert.Equal(music, Play.Get<Slider>("Music").value);
        Assert.Equal(sound, Play.Get<Slider>("Sound").value);
        // Music volume reaches the gameplay source and sound volume reaches the temp source.
        Assert.Equal(music, Menu.Sound.gamePlaySource.volume);
        Assert.Equal(sound, Menu.Sound.tempSource.volume);
        // Setting Slider.value raises onValueChanged only when the value changes. Every new value
        // here (4, 0.3, 0.2) differs from both rows' start values, so each handler fires.
        Play.Get<Slider>("Sensitivity").value = 4f;
        Play.Get<Slider>("Music").value = 0.3f;
        Play.Get<Slider>("Sound").value = 0.2f;
        Assert.Equal(4f, PlayerPrefs.GetFloat("MouseSensitivity"));
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("SoundVolume"));
        // One music slider change must set both the menu and the gameplay sources to 0.3.
        Assert.Equal(0.3f, Menu.Sound.mainMenuSource.volume);
        Assert.Equal(0.3f, Menu.Sound.gamePlaySource.volume);
        Assert.Equal(0.2f, Menu.Sound.tempSource.volume);
    }

    [Fact]
    public void SoundControllerOutlivesScenesSwapsMusicAndASecondCopyRemovesItself()
    {
        Play.Load("MainMenu");
        SoundController first = SoundController.Instance;
        Play.Click("Play");
        // Waits two frames so the gameplay scene has loaded before the singleton and music swap
        // are checked.
        Play.Wait(2 * Play.Frame);
        Assert.Same(first, SoundController.Instance);
        Assert.True(first.sounds.mainMenuSource.mute);
        Assert.False(first.sounds.gamePlaySource.mute);
        Menu.Reload();
        // Two GameObjects named SoundController but a single component means the reloaded copy has
        // removed its component, while the first instance stays the singleton.
        Assert.Equal(2, Engine.AllObjects().Count(g => g.name == "SoundController"));
        Assert.Single(Object.FindObjectsOfType<SoundController>());
        Assert.Same(first, SoundController.Instance);
        Assert.False(first.sounds.mainMenuSource.mute);
        Assert.True(first.sounds.gamePlaySource.mute);
        first.sounds.tempSource.PlayOneShot(null);
        // PlayClickSound must play the buttonClick clip on the temp source.
        first.PlayClickSound();
        Assert.Same(first.sounds.buttonClick, first.sounds.tempSource.lastPlayed);
    }
}

public class MenuPopUpTests
{
    [Fact]
    public void RateUsLaterClosesAndRateOpensTheStoreAfterWhichItIsNotShownAgain()
    {
        Play.Load("MainMenu");
        // Shows the pop-up through the ads manager and waits a frame before pressing it.
        AdsManager.Instance.ShowRateUsPopUp();
        Menu.Frame();
        Menu.Press("RateUsPopUp", "NegativeButton");
        Menu.Frame();
        Assert.Null(Menu.Dialog("RateUsPopUp"));
        // "Later" must close the dialog without opening any URL.
        Assert.Null(Application.lastURL);
        AdsManager.Instance.ShowRateUsPopUp();
        Menu.Frame();
        Menu.Press("RateUsPopUp", "PositiveButton");
        Assert.Equal("https://play.google.com/store/apps/details?id=" + Application.identifier, Application.lastURL);
        // Rating saves "RateUsClicked" as "true". Because of that, the third ShowRateUsPopUp call
        // below must create no dialog.
        Assert.Equal("true", PlayerPrefs.GetString("RateUsClicked"));
        Menu.Frame();
        Assert.Null(Menu.Dialog("RateUsPopUp"));
        AdsManager.Instance.ShowRateUsPopUp();
        Assert.Null(Menu.Dialog("RateUsPopUp"));
    }

    /// <summary>
    /// Positive records consent as the string "true" and negative records it as "false".
    /// </summary>
    [Theory]
    [InlineData("PositiveButton", "true")]
    [InlineData("NegativeButton", "false")]
    public void ConsentAnswerIsRecordedAndClosesTheDialog(string button, string consent)
    {
        Play.Load("MainMenu");
        Play.Click("Consent");
        Menu.Frame();
        Menu.Press("Consent", button);
        Assert.Equal(consent, PlayerPrefs.GetString("Consent"));
        Menu.Frame();
        Assert.Null(Menu.Dialog("Consent"));
    }

    [Fact]
    public void AgePopUpShowsWhileNoConsentAndYesRecordsNoConsent()
    {
        Play.Load("MainMenu");
        // With no "Consent" saved, the age pop-up appears on load. The test waits one frame before
        // pressing it.
        Menu.Frame();
        Menu.Press("AgePopUp", "PositiveButton");
        // Answering yes to being under 16 stores "false" for consent. Once the key exists, the
        // reload must not bring the pop-up back.
        Assert.Equal("false", PlayerPrefs.GetString("Consent"));
        Menu.Frame();
        Assert.Null(Menu.Dialog("AgePopUp"));
        Menu.Reload();
        Assert.Null(Menu.Dialog("AgePopUp"));
    }

    [Fact]
    public void AgePopUpNoOpensTheConsentPopUp()
    {
        Play.Load("MainMenu");
        Menu.Frame();
        // No leaves "Consent" unset and opens the Consent dialog at once, while the age pop-up is
        // gone one frame later.
        Menu.Press("AgePopUp", "NegativeButton");
        Assert.False(PlayerPrefs.HasKey("Consent"));
        Assert.NotNull(Menu.Dialog("Consent"));
        Menu.Frame();
        Assert.Null(Menu.Dialog("AgePopUp"));
    }

    [Fact]
    public void DialogWithoutImageHidesItAndCentresHeadingTextAndButtons()
    {
        Play.Load("MainMenu");
        DialogBox d = Menu.Dialog("AgePopUp");
        Assert.Equal("Age", d.headingText.text);
        Assert.Equal("Are you under 16?", d.instructionText.text);
        Assert.False(d.displayImage.gameObject.activeSelf);
        Assert.False(d.bottomLineText.gameObject.activeSelf);
        // Without an image, the layout places the heading at y 150, the instruction at y 50, and
        // the two buttons at x -150 and 150 on y -150.
        Assert.Equal(new Vector2(0, 150), d.headingText.rectTransform.anchoredPosition);
        Assert.Equal(new Vector2(0, 50), d.instructionText.rectTransform.anchoredPosition);
        Assert.Equal(new Vector2(-150, -150), d.positiveButton.GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(new Vector2(150, -150), d.negativeButton.GetComponent<RectTransform>().anchoredPosition);
    }

    [Fact]
    public void OneButtonFormsHideTheNegativeButtonAndCentreThePositive()
    {
        Play.Load("MainMenu");
        DialogBox info = Object.Instantiate(AdsManager.Instance.dialogBoxPrefab);
        // Two one-button overloads: five arguments with a null image, and four arguments with no
        // instruction text.
        info.SetPopUpDetails("Info", "Hi", "OK", "Read this", null);
        DialogBox notice = Object.Instantiate(AdsManager.Instance.dialogBoxPrefab);
        notice.SetPopUpDetails("Notice", "Hi", "OK", null);
        foreach (DialogBox d in new[] { info, notice })
        {
            Assert.False(d.negativeButton.gameObject.activeSelf);
            // With the negative button hidden, the positive one is centred at x 0.
            Assert.Equal(new Vector2(0, -150), d.positiveButton.GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal("OK", d.positiveButton.GetComponentInChildren<Text>().text);
        }
        Assert.Equal("Read this", info.instructionText.text);
        Assert.True(info.instructionText.gameObject.activeSelf);
        // The four-argument form has no instruction, so its text object is hidden.
        Assert.False(notice.instructionText.gameObject.activeSelf);
    }

    [Fact]
    public void AutoDestroyDialogIsGoneAfterTwoSeconds()
    {
        Play.Load("MainMenu");
        DialogBox d = Object.Instantiate(AdsManager.Instance.dialogBoxPrefab);
        d.autoDestroy = true;
        Play.Wait(1.9f);
        // Unity's bool conversion on an object turns false once it has been destroyed. The object
        // is alive at 1.9 s and gone by 2.1 s.
        Assert.True(d);
        Play.Wait(0.2f);
        Assert.False(d);
    }
}

public class MenuShopTests
{
    [Fact]
    public void FirstStoreOpeningGrantsAndSelectsTheFreePlayerAndFillsTheCashPack()
    {
        Play.Load("MainMenu");
        Menu.OpenStore();
        Assert.Equal("Selected", Menu.Status("Soldier"));
        // The default of -1 ensures that reading 0 proves the store actually wrote the free
        // Soldier's index.
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentPlayer", -1));
        Assert.Equal("Current Player", Play.Text("SoldierStatus"));
        Assert.Equal("Cash Pack", Play.Text("CashPackName"));
        Assert.Equal("1000 cash", Play.Text("CashPackDescription"));
        Assert.Equal("$0.99", Play.Text("CashPackPrice"));
    }

    [Fact]
    public void BuyingForCashNeedsThePriceThenChargesSelectsAndCongratulates()
    {
        Play.Load("MainMenu");
        // Balance 600 drops to 50, so the Commando costs 550. With 500 the purchase is refused and
        // no status or cash changes.
        PlayerPrefs.SetInt("TotalCash", 500);
        Menu.OpenStore();
        Play.Click("BuyCommandoCash");
        Assert.Equal("NO Cash", Play.Text("AlertTitle"));
        Assert.Equal(500, Menu.Cash);
        Assert.Equal("Unpurchased", Menu.Status("Commando"));
        Assert.Equal("Selected", Menu.Status("Soldier"));
        PlayerPrefs.SetInt("TotalCash", 600);
        Play.Click("BuyCommandoCash");
        Assert.Equal("Congrats!", Play.Text("AlertTitle"));
        Assert.Equal(50, Menu.Cash);
        Assert.Equal("Selected", Menu.Status("Commando"));
        Assert.Equal("Purchased", Menu.Status("Soldier"));
        // Commando is index 1. Buying it selects it and demotes the previous Soldier from
        // "Selected" to "Purchased".
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentPlayer"));
    }

    [Fact]
    public void ABoughtCharacterPlaysInGameplayAtTheMissionStart()
    {
        Play.Load("MainMenu");
        PlayerPrefs.SetInt("TotalCash", 700);
        Menu.OpenStore();
        Play.Click("BuyCommandoCash");
        // Records the log length so only lines written after entering gameplay are searched for
        // errors.
        int logged = Debug.logs.Count;
        Play.Click("Play");
        Menu.Frame();
        var game = KS_GameController.Instance;
        Assert.Same(game.gamePlayers[1], game.player);
        // Of the three gameplay players, only index 1, the bought Commando, is active.
        Assert.Equal(new[] { false, true, false }, game.gamePlayers.Select(p => p.activeSelf));
        Assert.Same(game.player, Play.Find("Player"));
        // Unity's Vector3 == compares approximately, so the spawn point check tolerates tiny float
        // differences.
        Assert.True(game.player.transform.position == game.missions[0].playerPosition.position);
        Assert.DoesNotContain(Debug.logs.Skip(logged), line => line.StartsWith("Error"));
    }

    [Fact]
    public void InappPlayerIsGrantedOnlyByItsOwnApprovedPurchase()
    {
        Play.Load("MainMenu");
        Menu.OpenStore();
        Play.Click("BuyRangerInapp");
        Assert.Equal("Unpurchased", Menu.Status("Ranger"));
        AppStore.ApproveNextPurchase();
        // The approved purchase is used up by the remove-ads click, so Ranger must stay
        // unpurchased until its own approved purchase.
        Play.Click("RemoveAds");
        Assert.Equal("true", PlayerPrefs.GetString("RemoveAds"));
        Assert.Equal("Unpurchased", Menu.Status("Ranger"));
        AppStore.ApproveNextPurchase();
        Play.Click("BuyRangerInapp");
        Assert.Equal("Selected", Menu.Status("Ranger"));
        Assert.Equal("Purchased", Menu.Status("Soldier"));
        // Ranger is index 2, so buying it saves 2 as the current player and demotes Soldier to
        // "Purchased".
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentPlayer"));
        Assert.Equal("Congrats!", Play.Text("AlertTitle"));
    }

    [Fact]
    public void TurningOnAnOwnedPlayersToggleSelectsItTurningOneOffSelectsNobodyAndOwnedPlayersStayOwned()
    {
        Play.Load("MainMenu");
        PlayerPrefs.SetString("Commando_Status", "Purchased");
        Menu.OpenStore();
        Assert.Equal("Selected", Menu.Status("Soldier"));
        // Setting Toggle.isOn raises onValueChanged only when the value changes, which runs the
        // selection handler.
        Play.Get<Toggle>("SelectCommando").isOn = true;
        Assert.Equal("Selected", Menu.Status("Commando"));
        Assert.Equal("Purchased", Menu.Status("Soldier"));
        Assert.Equal("Unpurchased", Menu.Status("Ranger"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentPlayer"));
        Play.Get<Toggle>("SelectSoldier").isOn = true;
        Assert.Equal("Selected", Menu.Status("Soldier"));
        Assert.Equal("Purchased", Menu.Status("Commando"));
        Play.Get<Toggle>("SelectSoldier").isOn = false;
        Assert.Equal("Selected", Menu.Status("Soldier"));
        Assert.Equal("Unpurchased", Menu.Status("Ranger"));
        // A reload followed by reopening the store must keep the Commando owned.
        Menu.Reload();
        Menu.OpenStore();
        Assert.Equal("Purchased", Menu.Status("Commando"));
    }

    [Fact]
    public void ActiveShopPlayerShowsOnlyThatPreview()
    {
        Play.Load("MainMenu");
        Menu.OpenStore();
        var ui = Play.Get<UIController>("StorePanel");
        // Activating 2 and then 1 checks that showing a new preview hides the one shown before.
        ui.ActiveShopPlayer(2);
        ui.ActiveShopPlayer(1);
        Assert.Equal(new[] { false, true, false },
            new[] { "Soldier", "Commando", "Ranger" }.Select(p => Play.Find(p + "Preview").activeSelf));
    }
}

public class MenuStatsAndAlertTests
{
    [Fact]
    public void StatsShowSavedCashKillsAndGameTime()
    {
        Play.Load("MainMenu");
        PlayerPrefs.SetInt("TotalCash", 120);
        PlayerPrefs.SetInt("Kills_Civilians", 3);
        PlayerPrefs.SetInt("Kills_Gangster", 7);
        PlayerPrefs.SetFloat("GameTime", 90f);
        Play.Click("Stats");
        Assert.Equal("$ 120", Play.Text("StatsCash"));
        Assert.Equal("3", Play.Text("StatsCivilianKills"));
        Assert.Equal("7", Play.Text("StatsGangsterKills"));
        // 90 seconds formats as zero hours, one minute and thirty seconds, each field padded to
        // two digits.
        Assert.Equal("00h 01m 30s", Play.Text("StatsGameTime"));
    }

    [Fact]
    public void StatsFollowACashPurchaseAndThePlayerSelection()
    {
        Play.Load("MainMenu");
        PlayerPrefs.SetInt("TotalCash", 600);
        // The stats panel is opened before the purchase, so the labels must update live: 600 - 550
        // leaves "$ 50", and the selected player becomes Commando.
        Play.Click("Stats");
        Menu.OpenStore();
        Assert.Equal("Soldier", Play.Text("StatsPlayer"));
        Play.Click("BuyCommandoCash");
        Assert.Equal("$ 50", Play.Text("StatsCash"));
        Assert.Equal("Commando", Play.Text("StatsPlayer"));
    }

    [Fact]
    public void AlertIsFilledAndShownAndItsButtonHidesIt()
    {
        Play.Load("MainMenu");
        Play.Get<UIController>("StorePanel").setAlert("Title", "Text", "Go", "ok");
        Assert.True(Play.Find("AlertBox").activeSelf);
        Assert.Equal("Title", Play.Text("AlertTitle"));
        Assert.Equal("Text", Play.Text("AlertDescription"));
        Assert.Equal("Go", Play.Find("AlertOk").GetComponentInChildren<Text>().text);
        Play.Click("AlertOk");
        Assert.False(Play.Find("AlertBox").activeSelf);
    }

    [Fact]
    public void OpenSceneShowsTheLoadingPanelOnTheCanvasAndLoadsTheScene()
    {
        Play.Load("MainMenu");
        Play.Get<UIController>("StorePanel").OpenScene("Gameplay");
        // The loading panel is a cloned prefab placed under MainCanvas. One frame later the
        // gameplay scene replaces the menu.
        Assert.Same(Play.Find("MainCanvas").transform, Play.Find("LoadingPanel(Clone)").transform.parent);
        Menu.Frame();
        Assert.Null(Play.Find("MainCanvas"));
        Assert.NotNull(Play.Find("GameController"));
    }
}

public class MenuCharacterAndSlideTests
{
    [Fact]
    public void MenuCharacterShowsItsWeaponAndSetsTheAnimator()
    {
        Play.Load("MainMenu");
        Transform weapons = Play.Find("Weapons").transform;
        // Only the Rifle is active among the menu character's three weapons.
        Assert.Equal(new[] { false, true, false },
            new[] { "Pistol", "Rifle", "Sniper" }.Select(w => weapons.Find(w).gameObject.activeSelf));
        var anim = Play.Get<Animator>("MainMenuPlayer");
        Assert.Equal(2f, anim.GetFloat("Blend"));
        Assert.True(anim.GetBool("Aim"));
        Assert.True(anim.GetBool("Idle"));
        Assert.False(anim.GetBool("Reload"));
    }

    [Fact]
    public void TitleSlidesInAfterItsWaitAndReplaysWhenEnabledAgain()
    {
        Play.Load("MainMenu");
        var title = Play.Get<RectTransform>("Title");
        // Runs the slide twice. The second pass follows a disable and enable of the title to prove
        // the animation restarts from y 400.
        for (int shown = 0; shown < 2; shown++)
        {
            Assert.Equal(new Vector2(0, 400), title.anchoredPosition);
            // The title still sits at 400 after 0.15 s, has moved by 0.45 s, and rests at 200 by
            // 0.75 s.
            Play.Wait(0.15f);
            Assert.Equal(new Vector2(0, 400), title.anchoredPosition);
            Play.Wait(0.3f);
            Assert.True(title.anchoredPosition.y < 400);
            Play.Wait(0.3f);
            Assert.Equal(new Vector2(0, 200), title.anchoredPosition);
            title.gameObject.SetActive(false);
            title.gameObject.SetActive(true);
        }
    }
}

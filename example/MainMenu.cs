/*
 * Builds the MainMenu scene in code. It creates the sound controller, the ads manager and a
 * registered loading panel prefab, then a canvas driven by MainMenuUIController whose buttons call
 * its methods. The canvas gets exit, more-games, settings, store, alert and stats panels. Store
 * builds the shop with three character cards and one cash pack on Shopping and UIController. A
 * preview player with one child per weapon type finishes the scene. Store reads
 * menu.mainMenuScreen, so it must run after the main screen is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using VALSANO;

public static partial class Scenes
{
    static void MainMenu()
    {
        // Sound and ads live through every scene; a later copy removes itself.
        var soundObj = Obj("SoundController");
        var sound = soundObj.AddComponent<SoundController>();
        // The menu music, game music and click sound each get their own AudioSource child under
        // the sound controller.
        sound.sounds = new SoundController.Sounds
        {
            mainMenuSource = Obj("MenuMusic", soundObj.transform).AddComponent<AudioSource>(),
            gamePlaySource = Obj("GameMusic", soundObj.transform).AddComponent<AudioSource>(),
            tempSource = Obj("ClickSound", soundObj.transform).AddComponent<AudioSource>(),
            buttonClick = Clip("click")
        };
        var ads = Obj("AdsManager").AddComponent<AdsManager>();
        ads.dialogBoxPrefab = Asset("DialogBox", DialogBoxPrefab);
        // The factory returns the LoadingPanel GameObject after adding SceneLoading to it, and
        // that object is what gets registered under "LoadingPanel".
        Resources.Register("LoadingPanel", Asset("LoadingPanel", () => Prefab("LoadingPanel", true).AddComponent<SceneLoading>().gameObject));

        var canvas = Obj("MainCanvas", ui: true);
        ads.CanvasObj = canvas;
        var menu = canvas.AddComponent<MainMenuUIController>();
        Transform c = canvas.transform;

        var main = UI("MainMenuScreen", c);
        menu.mainMenuScreen = main;
        menu.cashText = Label("Cash", main.transform);
        // The title animates from y 400 down to y 200 after a 0.2 wait, at speed 0.5.
        var title = UI("Title", main.transform).AddComponent<UIElementAnimationController>();
        title.startPos = new Vector3(0, 400, 0);
        title.moveToPos = new Vector3(0, 200, 0);
        title.startWait = 0.2f;
        title.speed = 0.5f;
        Btn("Play", main.transform, menu.PlayBtn);
        Btn("Settings", main.transform, menu.SettingsBtn);
        Btn("RateUs", main.transform, menu.RateUs);
        Btn("PrivacyPolicy", main.transform, menu.PrivacyPolicy);
        Btn("MoreGames", main.transform, menu.MoreGamesClicked);
        Btn("Exit", main.transform, menu.ExitClicked);
        Btn("WatchVideo", main.transform, menu.WatchVideo);
        // The product identifier "remove_ads" is passed as the argument of RemoveAdsFunction.
        Btn("RemoveAds", main.transform, () => menu.RemoveAdsFunction("remove_ads"));
        Btn("Consent", main.transform, menu.ShowConsent);

        menu.noVideoAvailable = Off(Label("NoVideo", c, "No video available").gameObject);
        menu.loadingScreen = Off(Label("LoadingScreen", c, "Loading...").gameObject);

        var exit = Off(UI("ExitPanel", c));
        menu.exitPanel = exit;
        Btn("ExitYes", exit.transform, menu.ExitYesClicked);
        Btn("ExitNo", exit.transform, menu.ExitNoClicked);

        var more = Off(UI("MoreGamesPanel", c));
        menu.moreGamesPanel = more;
        Btn("OpenTAGStore", more.transform, menu.OpenTAGStore);
        // Since C# 5 each foreach iteration has its own game variable, so every button's lambda
        // redirects to its own name.
        foreach (string game in new[] { "SuperHero", "PrisonEscapeV3", "PrisonEscapeV2", "NavyGunner" })
            Btn(game, more.transform, () => menu.ReDirectToGame(game));
        Btn("Back", more.transform, menu.BackFromLevelSelection);

        var settingsPanel = Off(UI("SettingsPanel", c));
        menu.settingsScreen = settingsPanel;
        var settings = settingsPanel.AddComponent<Settings>();
        // Sensitivity ranges from 0.1 to 10, while music and sound volumes range from 0 to 1.
        settings.sensitivitySlider = Slider("Sensitivity", settingsPanel.transform, 0.1f, 10f);
        settings.musicSlider = Slider("Music", settingsPanel.transform, 0f, 1f);
        settings.soundSlider = Slider("Sound", settingsPanel.transform, 0f, 1f);
        Btn("CloseSettings", settingsPanel.transform, menu.SettingScreenClose);

        // Store adds its Store button to menu.mainMenuScreen, so it must come after that field is
        // set above.
        Store(c, menu);

        var statsPanel = Off(UI("StatsPanel", c));
        var stats = statsPanel.AddComponent<Statististics>();
        stats.SelectedPlayerNameTxt = Label("StatsPlayer", statsPanel.transform);
        stats.PlayerCashTxt = Label("StatsCash", statsPanel.transform);
        stats.TotalKills_CiviliansTxt = Label("StatsCivilianKills", statsPanel.transform);
        stats.TotalKills_GangstersTxt = Label("StatsGangsterKills", statsPanel.transform);
        stats.GameplayTimerTxt = Label("StatsGameTime", statsPanel.transform);
        Btn("Stats", main.transform, () => statsPanel.SetActive(true));

        var player = Obj("MainMenuPlayer");
        player.AddComponent<Animator>();
        var weapons = Obj("Weapons", player.transform);
        // One child per WeaponType name is created under Weapons. The animation starts on Rifle
        // with aim and idle set.
        foreach (string w in System.Enum.GetNames(typeof(WeaponType))) Off(Obj(w, weapons.transform));
        player.AddComponent<MainMenuPlayer>().animationControls = new MainMenuPlayer.AnimationControls
        {
            weaponType = WeaponType.Rifle, aim = true, idle = true, weapons = weapons
        };
    }

    static Slider Slider(string name, Transform parent, float min, float max)
    {
        var s = UI(name, parent).AddComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        return s;
    }

    static void Store(Transform c, MainMenuUIController menu)
    {
        var store = Off(UI("StorePanel", c));
        menu.storeScreen = store;
        // The Store button on the main screen only activates the store panel.
        Btn("Store", menu.mainMenuScreen.transform, () => store.SetActive(true));
        var shop = store.AddComponent<Shopping>();
        var ui = store.AddComponent<UIController>();
        ui.MainCanvas = c.gameObject;
        ui.playersParent = UI("Previews", store.transform).transform;
        Btn("Share", store.transform, ui.ShareGame);
        Btn("TestAds", store.transform, ui.ShowTestAds);

        var alert = Off(UI("AlertBox", c)).AddComponent<AlertBox>();
        alert.titleText = Label("AlertTitle", alert.transform);
        alert.descriptionText = Label("AlertDescription", alert.transform);
        alert.button = Btn("AlertOk", alert.transform);
        // This lookup relies on the alert button having a direct child named Text. Transform.Find
        // returns null otherwise, and the GetComponent call then throws.
        alert.buttonText = alert.button.transform.Find("Text").GetComponent<Text>();
        ui.AlertBoxPrefab = alert.gameObject;

        shop.PlayerToggleGroup = UI("Players", store.transform).AddComponent<ToggleGroup>();
        // Prices run 0, 550 and 2000 cash. Soldier and Commando are marked local items and Ranger
        // is not.
        shop.Players = new[]
        {
            Card(shop, ui, "Soldier", "The free soldier.", "player_soldier", 0, true),
            Card(shop, ui, "Commando", "A commando for cash.", "player_commando", 550, true),
            Card(shop, ui, "Ranger", "A ranger from the store.", "player_ranger", 2000, false)
        };
        var pack = UI("CashPack", store.transform).transform;
        shop.CashPacks = new[]
        {
            new Shopping.CashItem
            {
                Name = "Cash Pack", Description = "1000 cash", ProductID = "cp_1", CashValue = 1000,
                NameTxt = Label("CashPackName", pack), DescriptionTxt = Label("CashPackDescription", pack),
                ValueTxt = Label("CashPackPrice", pack), BuyBtn = Btn("BuyCashPack", pack)
            }
        };
    }

    /// <summary>
    /// Builds one character card. It creates a preview object under the store's Previews parent, a
    /// card under the toggle group and a Select toggle joined to that group, so at most one
    /// character toggle is on at a time. The returned item binds the card's labels and buttons to
    /// the shop data.
    /// </summary>
    static Shopping.PlayerItem Card(Shopping shop, UIController ui, string name, string description, string productId, int cash, bool local)
    {
        Off(Obj(name + "Preview", ui.playersParent));
        Transform card = UI(name + "Card", shop.PlayerToggleGroup.transform).transform;
        var toggle = UI("Select" + name, card).AddComponent<Toggle>();
        toggle.group = shop.PlayerToggleGroup;
        return new Shopping.PlayerItem
        {
            Name = name, Description = description, ProductID = productId, CashValue = cash, isLocalItem = local,
            NameTxt = Label(name + "Name", card), DescriptionTxt = Label(name + "Description", card),
            CashValueTxt = Label(name + "Price", card), BuyValueTxt = Label(name + "StorePrice", card),
            CashBtn = Btn("Buy" + name + "Cash", card), BuyBtn = Btn("Buy" + name + "Inapp", card),
            Selected = toggle, playerText = Label(name + "Status", card)
        };
    }

    /// <summary>
    /// The heading sits at (-100, 150) above the instruction at (-100, 50). The positive and
    /// negative buttons mirror each other at x -200 and x 200 on y -150.
    /// </summary>
    static DialogBox DialogBoxPrefab()
    {
        var box = Prefab("DialogBox", true).AddComponent<DialogBox>();
        Transform t = box.transform;
        box.headingText = Label("Heading", t);
        box.headingText.rectTransform.anchoredPosition = new Vector2(-100, 150);
        box.instructionText = Label("Instruction", t);
        box.instructionText.rectTransform.anchoredPosition = new Vector2(-100, 50);
        box.displayImage = Img("Image", t);
        box.positiveButton = Btn("PositiveButton", t);
        box.positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-200, -150);
        box.negativeButton = Btn("NegativeButton", t);
        box.negativeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, -150);
        box.bottomLineText = Label("BottomLine", t);
        return box;
    }
}

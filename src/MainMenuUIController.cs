/*
 * Runs the main menu canvas. It toggles panels from button handlers, shows the cash saved under
 * "TotalCash" in PlayerPrefs, and reacts to purchase and rewarded-video events from AdsManager.
 * OnEnable subscribes to those events and OnDisable removes them, so rewards and purchases are
 * handled only while the menu is enabled. Inspector flags let Awake wipe PlayerPrefs and let Start
 * set "LevelsCleared". Start also registers this object as AdsManager's CanvasObj. It shows the
 * remove-ads popup when KS_GameController.CheckRemoveAds is set, then clears that flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuUIController : MonoBehaviour
{
    public GameObject mainMenuScreen, settingsScreen, storeScreen, loadingScreen, exitPanel, moreGamesPanel, noVideoAvailable;
    public Text cashText;
    /// <summary>
    /// Cached copy of the saved cash, refreshed only by SetCashOnStart.
    /// </summary>
    int totalCash;

    /// <summary>
    /// When set, Awake clears PlayerPrefs. Because Awake runs before OnEnable, the volume and cash
    /// then read their defaults of 0.5 and 0.
    /// </summary>
    public bool isClearPlayerPrefs;
    public bool unlockAll;

    void OnEnable()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnItemPurchased += PurchaseProducts;
            AdsManager.Instance.OnRewardedVideoCallBack += RewardCash;
        }
        // Restores music volume from "MusicVolume", with Settings' default of 0.5 when none is saved.
        SoundController.Instance.sounds.mainMenuSource.volume = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
        SetCashOnStart();
    }

    void OnDisable()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnItemPurchased -= PurchaseProducts;
            AdsManager.Instance.OnRewardedVideoCallBack -= RewardCash;
        }
    }

    /// <summary>
    /// Only a completed video with a Cash reward adds value. Example: saved 120 plus a value of 50
    /// gives 170, which is saved and then shown.
    /// </summary>
    void RewardCash(RewardVideoResults result, RewardType type, int value)
    {
        if (result == RewardVideoResults.Completed)
        {
            if (type == RewardType.Cash)
            {
                // The sum starts from PlayerPrefs rather than totalCash, so the saved value stays
                // the single source.
                int cash = PlayerPrefs.GetInt("TotalCash", 0) + value;
                PlayerPrefs.SetInt("TotalCash", cash);
                SetCashOnStart();
            }
        }
    }

    void TurnOffVideoEffect()
    {
        noVideoAvailable.SetActive(false);
    }

    public void WatchVideo()
    {
        // Requests a rewarded video worth 50 cash. If none is available, noVideoAvailable shows
        // for 2 seconds.
        if (AdsManager.Instance && AdsManager.Instance.hasUnityAds_RewardedVideo())
            AdsManager.Instance.ShowUnityAds_RewardedVideo(RewardType.Cash, 50);
        else
        {
            noVideoAvailable.SetActive(true);
            // Invoke finds the method by its name as a string, so renaming TurnOffVideoEffect
            // breaks this call.
            Invoke("TurnOffVideoEffect", 2);
        }
    }

    public void RemoveAdsFunction(string sku)
    {
        if (AdsManager.Instance)
        {
            // The result arrives through PurchaseProducts only while this component is enabled and
            // subscribed.
            AdsManager.Instance.PurchaseProduct(sku);
        }
    }

    void PurchaseProducts(bool result, string sku)
    {
        if (result)
        {
            if (sku.Equals("remove_ads"))
            {
                PlayerPrefs.SetString("RemoveAds", "true");

                if (AdsManager.Instance)
                {
                    // The sku is appended with no space, for example "In App Purchasedremove_ads".
                    AdsManager.Instance.SetEvent("In App Purchased" + sku);
                }
            }
        }
    }

    void Awake()
    {
        if (isClearPlayerPrefs)
        {
            PlayerPrefs.DeleteAll();
        }
    }

    void Start()
    {
        if (unlockAll)
        {
            // This runs on every Start while unlockAll is set, overwriting any saved progress.
            PlayerPrefs.SetInt("LevelsCleared", 15);
        }

        if (SoundController.Instance != null)
        {
            SoundController.Instance.PlayMainMenuSound();
        }

        if (AdsManager.Instance)
            AdsManager.Instance.CanvasObj = gameObject;

        if (KS_GameController.CheckRemoveAds)
        {
            if (AdsManager.Instance)
                AdsManager.Instance.ShowRemoveAdsPopUp();

            // Clearing the flag keeps the popup from showing again on the next Start.
            KS_GameController.CheckRemoveAds = false;
        }
    }

    public void SetCashOnStart()
    {
        totalCash = PlayerPrefs.GetInt("TotalCash", 0);
        cashText.text = totalCash.ToString();
    }

    public void ShowConsent()
    {
        AdsManager.Instance.ShowConsentPopup();
    }

    public void SettingScreenClose()
    {
        SoundController.Instance.PlayClickSound();
        settingsScreen.SetActive(false);
    }

    public void PlayBtn()
    {
        loadingScreen.SetActive(true);
        SceneManager.LoadScene("Gameplay");
        SoundController.Instance.PlayClickSound();
    }

    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        SoundController.Instance.PlayClickSound();
    }

    public void PrivacyPolicy()
    {
        Application.OpenURL("http://studio.example/privacy-policy/");
        SoundController.Instance.PlayClickSound();
    }

    public void SettingsBtn()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnSettingsScreen();
            AdsManager.Instance.SetEvent("Game_Settings");
        }
        SoundController.Instance.PlayClickSound();
        settingsScreen.SetActive(true);
    }

    public void OpenTAGStore()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }

    /// <summary>
    /// The four checks are independent. A name matching none of them opens nothing.
    /// </summary>
    public void ReDirectToGame(string name)
    {
        if (name.Equals("SuperHero"))
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.prison.escape.superhero.survival.jail.escape");
        }
        if (name.Equals("PrisonEscapeV3"))
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.survival.prison.escape.v3");
        }
        if (name.Equals("PrisonEscapeV2"))
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.survivor.prision.escape.v2");
        }
        if (name.Equals("NavyGunner"))
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.gunner.shootwar3d");
        }
    }
    public void ExitClicked()
    {
        SoundController.Instance.PlayClickSound();
        // Quitting happens only in ExitYesClicked; ExitNoClicked hides this panel again.
        exitPanel.SetActive(true);
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnExitScreen();
            AdsManager.Instance.SetEvent("Game_Exit");
        }
    }
    public void BackFromLevelSelection()
    {
        SoundController.Instance.PlayClickSound();
        // Only activates mainMenuScreen; no other panel is deactivated here.
        mainMenuScreen.SetActive(true);
    }
    public void MoreGamesClicked()
    {
        SoundController.Instance.PlayClickSound();
        if (AdsManager.Instance)
        {
            AdsManager.Instance.SetEvent("More_Games");
        }
        moreGamesPanel.SetActive(true);
    }

    public void ExitYesClicked()
    {
        SoundController.Instance.PlayClickSound();
        Application.Quit();
    }
    public void ExitNoClicked()
    {
        SoundController.Instance.PlayClickSound();
        exitPanel.SetActive(false);
    }
}

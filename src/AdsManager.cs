/*
 * A single ads, purchases and pop-ups component that survives scene loads. The first Awake claims
 * the instance; every later copy destroys its own object. On Start it asks the age question unless
 * consent is already saved. Every pop-up is built from dialogBoxPrefab under CanvasObj. Purchases
 * and rewarded videos report back only through their events. Saved flags count only when they hold
 * the string "true".
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

/// <summary>
/// Ads, in-app purchases, pop-ups and analytics. One instance lives through every scene; its
/// results reach the game through OnItemPurchased and OnRewardedVideoCallBack.
/// </summary>
public class AdsManager : MonoBehaviour
{
    private static AdsManager instance;
    /// <summary>
    /// Stays true after the first Awake even if that instance is later destroyed, so every
    /// AdsManager created after it destroys itself.
    /// </summary>
    private static bool isCreated;

    public static AdsManager Instance
    {
        get
        {
            // Falls back to a scene search while instance is null, as before any Awake has run.
            if (instance == null)
            {
                instance = FindObjectOfType<AdsManager>();
            }
            return instance;
        }
    }

    public event Action<bool, string> OnItemPurchased;
    public event Action<RewardVideoResults, RewardType, int> OnRewardedVideoCallBack;

    // Pop-ups are parented here; each scene's controller sets it.
    public GameObject CanvasObj;
    public DialogBox dialogBoxPrefab;

    const string interstitialPlacement = "video";
    const string rewardedPlacement = "rewardedVideo";
    const string consentString = "Consent";

    void Awake()
    {
        if (!isCreated)
        {
            isCreated = true;
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // The age pop-up shows on each start until SetConsent has written the consent key.
        if (!PlayerPrefs.HasKey(consentString))
        {
            ShowDialog().SetPopUpDetails("AgePopUp", "Age", "Yes", "No", "Are you under 16?", null, "");
        }
    }

    DialogBox ShowDialog()
    {
        DialogBox dialog = Instantiate(dialogBoxPrefab);
        // CanvasObj must be set by the current scene before any pop-up is shown.
        dialog.transform.SetParent(CanvasObj.transform, false);
        return dialog;
    }

    public void ShowRateUsPopUp()
    {
        // Only the exact string "true" suppresses the pop-up.
        if (PlayerPrefs.GetString("RateUsClicked") == "true")
            return;
        ShowDialog().SetPopUpDetails("RateUsPopUp", "Rate Us", "Rate", "Later", "Enjoying the game? Rate us on the store.", null, "");
    }

    public void ShowRemoveAdsPopUp()
    {
        if (PlayerPrefs.GetString("RemoveAds") == "true")
            return;
        ShowDialog().SetPopUpDetails("RemoveAdsPopUp", "Remove Ads", "Buy", "Later", "Play without ads.", null, "");
    }

    public void ShowConsentPopup()
    {
        ShowDialog().SetPopUpDetails("Consent", "Consent", "Yes", "No", "May we show you personalised ads?", null, "");
    }

    public void SetConsent(bool consent)
    {
        PlayerPrefs.SetString(consentString, consent ? "true" : "false");
    }

    public void PurchaseProduct(string sku)
    {
        // The store's result and product id reach OnItemPurchased unchanged; the result is dropped
        // when nothing is subscribed.
        AppStore.Purchase(sku, (result, id) =>
        {
            if (OnItemPurchased != null)
                OnItemPurchased(result, id);
        });
    }

    public bool hasUnityAds_RewardedVideo()
    {
        return Advertisement.IsReady(rewardedPlacement);
    }

    public void ShowUnityAds_RewardedVideo(RewardType type, int value)
    {
        Advertisement.Show(rewardedPlacement, new ShowOptions
        {
            resultCallback = result =>
            {
                // Finished maps to Completed and Skipped to Skipped; every other result maps to
                // Failed. The type and value passed in come back with it, so a handler knows which
                // reward to grant.
                RewardVideoResults videoResult = result == ShowResult.Finished ? RewardVideoResults.Completed
                    : result == ShowResult.Skipped ? RewardVideoResults.Skipped : RewardVideoResults.Failed;
                if (OnRewardedVideoCallBack != null)
                    OnRewardedVideoCallBack(videoResult, type, value);
            }
        });
    }

    public void ShowChartBoost_Interstitial()
    {
        if (PlayerPrefs.GetString("RemoveAds") == "true")
            return;
        // Shows the interstitial placement with no result callback.
        Advertisement.Show(interstitialPlacement);
    }

    public void OnSettingsScreen()
    {
        // The settings and exit screens both show the same interstitial, which RemoveAds
        // suppresses.
        ShowChartBoost_Interstitial();
    }

    public void OnExitScreen()
    {
        ShowChartBoost_Interstitial();
    }

    /// <summary>
    /// There is no analytics service here; the event is logged.
    /// </summary>
    public void SetEvent(string eventName)
    {
        Debug.Log("Event: " + eventName);
    }
}

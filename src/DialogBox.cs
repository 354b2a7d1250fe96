/*
 * Drives a popup whose content is filled by one of three SetPopUpDetails overloads and whose
 * buttons act according to the GameObject's name. The overloads differ by layout: two buttons with
 * an optional bottom line, one button with an instruction, or one button with only a heading.
 * Start attaches both button listeners and can schedule self-destruction. Each click branches on
 * the name set by SetPopUpDetails, so popUpName must match a case string for a button to do more
 * than close the popup. For the remove-ads purchase, the popup subscribes to AdsManager's purchase
 * event and stores the result in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogBox : MonoBehaviour
{
    public Text headingText;
    public Text instructionText;
    public Image displayImage;
    public Button positiveButton;
    public Button negativeButton;
    public Text bottomLineText;
    /// <summary>
    /// With autoDestroy the popup destroys itself 2 seconds after Start; hasBottomLine is read only
    /// by the two-button overload.
    /// </summary>
    public bool autoDestroy, hasBottomLine;

    private void Start()
    {
        // The callbacks read gameObject.name when clicked, not when attached, so a name set after
        // Start still selects the action.
        positiveButton.onClick.AddListener(() => { PositiveButtonCallBack(); });
        negativeButton.onClick.AddListener(() => { NegativeButtonCallBack(); });

        if (autoDestroy)
            Destroy(gameObject, 2);
    }

    /// <summary>
    /// Two-button layout: when image is null the image is hidden, heading and instruction move to x
    /// = 0, and the buttons move to x = -150 and x = +150, each keeping its own y.
    /// </summary>
    public void SetPopUpDetails(string popUpName, string heading, string positiveButtonText, string negativeButtonText, string instruction, Sprite image, string bottomLine)
    {
        gameObject.name = popUpName;
        headingText.text = heading;
        if (image != null)
        {
            displayImage.overrideSprite = image;
            displayImage.SetNativeSize();
        }
        else
        {
            displayImage.gameObject.SetActive(false);
            // Only x changes; y is copied from the current position and z is set to 0.
            instructionText.rectTransform.anchoredPosition = new Vector3(0, instructionText.rectTransform.anchoredPosition.y, 0);
            headingText.rectTransform.anchoredPosition = new Vector3(0, headingText.rectTransform.anchoredPosition.y, 0);
            positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-150, positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
            negativeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(150, negativeButton.GetComponent<RectTransform>().anchoredPosition.y);
        }
        instructionText.text = instruction;
        if (hasBottomLine)
        {
            bottomLineText.text = bottomLine;
        }
        else
        {
            bottomLineText.gameObject.SetActive(false);
        }
        positiveButton.GetComponentInChildren<Text>().text = positiveButtonText;
        negativeButton.GetComponentInChildren<Text>().text = negativeButtonText;
    }

    /// <summary>
    /// One-button layout: the negative button is hidden and the positive button ends at x = 0
    /// whether or not an image is given; bottomLineText is left as it is.
    /// </summary>
    public void SetPopUpDetails(string popUpName, string heading, string positiveButtonText, string instruction, Sprite image)
    {
        gameObject.name = popUpName;
        headingText.text = heading;
        instructionText.text = instruction;
        if (image != null)
        {
            displayImage.overrideSprite = image;
            displayImage.SetNativeSize();
        }
        else
        {
            displayImage.gameObject.SetActive(false);
            instructionText.rectTransform.anchoredPosition = new Vector3(0, instructionText.rectTransform.anchoredPosition.y, 0);
            headingText.rectTransform.anchoredPosition = new Vector3(0, headingText.rectTransform.anchoredPosition.y, 0);
            positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-150, positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
            negativeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(150, negativeButton.GetComponent<RectTransform>().anchoredPosition.y);
        }
        negativeButton.gameObject.SetActive(false);
        // This overwrites the x = -150 set in the no-image branch above.
        positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
        positiveButton.GetComponentInChildren<Text>().text = positiveButtonText;
    }

    /// <summary>
    /// Heading-only layout: same as the one-button overload, but instructionText is also hidden and
    /// no instruction text is set.
    /// </summary>
    public void SetPopUpDetails(string popUpName, string heading, string positiveButtonText, Sprite image)
    {
        gameObject.name = popUpName;
        headingText.text = heading;
        if (image != null)
        {
            displayImage.overrideSprite = image;
            displayImage.SetNativeSize();
        }
        else
        {
            displayImage.gameObject.SetActive(false);
            instructionText.rectTransform.anchoredPosition = new Vector3(0, instructionText.rectTransform.anchoredPosition.y, 0);
            headingText.rectTransform.anchoredPosition = new Vector3(0, headingText.rectTransform.anchoredPosition.y, 0);
            positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(-150, positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
            negativeButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(150, negativeButton.GetComponent<RectTransform>().anchoredPosition.y);
        }
        instructionText.gameObject.SetActive(false);
        negativeButton.gameObject.SetActive(false);
        positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
        positiveButton.GetComponentInChildren<Text>().text = positiveButtonText;
    }

    /// <summary>
    /// Example: a popup named "RateUsPopUp" opens this app's store page and saves "RateUsClicked"
    /// as "true"; a name with no matching case only destroys the popup.
    /// </summary>
    void PositiveButtonCallBack()
    {
        switch (gameObject.name)
        {
            case "RateUsPopUp":
                Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
                PlayerPrefs.SetString("RateUsClicked", "true");
                break;
            case "RemoveAdsPopUp":
                if (AdsManager.Instance)
                {
                    // Subscribing before PurchaseProduct attaches the handler before the purchase
                    // result can be raised.
                    AdsManager.Instance.OnItemPurchased += Instance_OnPurchaseSucceedCallBack;
                    AdsManager.Instance.PurchaseProduct("remove_ads");
                }
                break;
            // For "AgePopUp" the positive button sets consent to false, while for "Consent" it
            // sets consent to true.
            case "AgePopUp":
                if (AdsManager.Instance)
                {
                    AdsManager.Instance.SetConsent(false);
                }
                break;
            case "Consent":
                if (AdsManager.Instance)
                {
                    AdsManager.Instance.SetConsent(true);
                }
                break;
        }
        // Runs for every name, and whether or not AdsManager.Instance exists.
        Destroy(gameObject);
    }

    void NegativeButtonCallBack()
    {
        switch (gameObject.name)
        {
            case "RateUsPopUp":
                break;
            case "RemoveAdsPopUp":
                break;
            case "AgePopUp":
                // For "AgePopUp" the negative button opens the consent popup instead of setting
                // consent.
                if (AdsManager.Instance)
                {
                    AdsManager.Instance.ShowConsentPopup();
                }
                break;
            case "Consent":
                if (AdsManager.Instance)
                {
                    AdsManager.Instance.SetConsent(false);
                }
                break;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Only a successful result for "remove_ads" saves "RemoveAds" as "true". The handler detaches
    /// itself only in that case.
    /// </summary>
    void Instance_OnPurchaseSucceedCallBack(bool result, string sku)
    {
        if (result)
        {
            if (sku == "remove_ads")
            {
                PlayerPrefs.SetString("RemoveAds", "true");
                AdsManager.Instance.OnItemPurchased -= Instance_OnPurchaseSucceedCallBack;
            }
        }
    }
}

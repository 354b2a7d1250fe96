/*
 * Fills the alert's title, description and button label, then shows it. Clicking the button hides
 * the box again. Earlier listeners are cleared on each call, so repeated setups never stack close
 * actions.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertBox : MonoBehaviour
{
    public Text titleText;
    public Text descriptionText;
    public Text buttonText;
    public Button button;

    public void Setup(string title, string desc, string btnMsg, string act)
    {
        titleText.text = title;
        descriptionText.text = desc;
        buttonText.text = btnMsg;
        // The one action, "ok", closes the box.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => { gameObject.SetActive(false); });
        gameObject.SetActive(true);
    }
}

/*
 * Fills the panel's three texts; a reward of 250 shows as "$ 250".
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionCompleted : MonoBehaviour
{
    public Text objectiveText;
    public Text messageText;
    public Text rewardText;

    public void setDetails(string objective, string message, int reward)
    {
        objectiveText.text = objective;
        messageText.text = message;
        rewardText.text = "$ " + reward.ToString();
    }
}

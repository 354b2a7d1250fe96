using UnityEngine;

public class PoliceFine : MonoBehaviour
{
    public GameObject[] stars;

    /// <summary>
    /// Shows the first level stars and hides the rest.
    /// </summary>
    public void setThreatLevel(int level)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < level);
        }
    }
}

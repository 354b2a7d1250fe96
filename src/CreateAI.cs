using UnityEngine;

/// <summary>
/// Holds the police that KS_GameController calls in when civilians are killed.
/// </summary>
public class CreateAI : MonoBehaviour
{
    public bool isPolice = true;
    public GameObject[] policeMen;
    public GameObject[] policeVehicles;

    void Awake()
    {
        KS_GameController.Instance.RefClass.creatAI = this;
    }

    public void ActivatePoliceMan(int count)
    {
        Activate(policeMen, count);
    }

    public void ActivatePoliceVehicle(int count)
    {
        Activate(policeVehicles, count);
    }

    public void DeactivatePolice()
    {
        foreach (GameObject go in policeMen)
            go.SetActive(false);
        foreach (GameObject go in policeVehicles)
            go.SetActive(false);
    }

    /// <summary>
    /// Activates up to count of the inactive objects.
    /// </summary>
    void Activate(GameObject[] items, int count)
    {
        foreach (GameObject go in items)
        {
            if (count <= 0)
                return;
            if (!go.activeSelf)
            {
                go.SetActive(true);
                count--;
            }
        }
    }
}

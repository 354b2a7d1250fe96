/*
 * Shared UI helpers for alerts, scene loading, the shop's player models, sharing the game and
 * showing an ad.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{

    public GameObject AlertBoxPrefab;
    public GameObject MainCanvas;

    [Header("Shop UI Players")]
    public Transform playersParent;
    /// <summary>
    /// Configures the AlertBox component on the object AlertBoxPrefab references; no copy is
    /// instantiated, so each call reuses and overwrites that one box.
    /// </summary>
    public void setAlert(string title,string desc,string btnMsg , string act)
    {
        AlertBox box = AlertBoxPrefab.GetComponent<AlertBox>();
        box.Setup(title, desc, btnMsg,act);
        

    }
    public void OpenScene(string SceneName)
    {
        // Loads "LoadingPanel" from Resources, which must carry a SceneLoading component;
        // SetParent with false keeps the panel's local layout under MainCanvas instead of its
        // world position.
        GameObject Loading = Instantiate(Resources.Load("LoadingPanel")) as GameObject;
        Loading.GetComponent<SceneLoading>().OpenScene(SceneName);
        Loading.transform.SetParent(MainCanvas.transform, false);
    }

    /// <summary>
    /// Shows the child at index currentPlayer and hides every other child; an index outside 0 to
    /// childCount - 1 hides them all.
    /// </summary>
    public void ActiveShopPlayer(int currentPlayer)
    {
        for (int i = 0; i < playersParent.childCount; i++)
        {
            if (currentPlayer.Equals(i))
            {
                if (playersParent.GetChild(i) != null)
                {
                    if (!playersParent.GetChild(i).gameObject.activeInHierarchy)
                    {
                        playersParent.GetChild(i).gameObject.SetActive(true);
                    }
                }
                
            }
            else
            {
                if (playersParent.GetChild(i) !=null)
                {
                    if (playersParent.GetChild(i).gameObject.activeInHierarchy)
                    {
                        playersParent.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    public  void ShareGame()
    {
        // Opens a mail draft whose body links to the store page built from the app's identifier.
        Application.OpenURL("mailto:?body=" + "https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void ShowTestAds()
    {
        AdsManager.Instance.ShowChartBoost_Interstitial();
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// On the "LoadingPanel" resource: shown while the named scene loads.
/// </summary>
public class SceneLoading : MonoBehaviour
{
    public void OpenScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}

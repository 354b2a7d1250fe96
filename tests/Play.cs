using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// Loads a scene of the example host, as the game would be started, and runs its frames.
/// </summary>
static class Play
{
    public const float Frame = 1f / 60f;
    static bool registered;

    /// <summary>
    /// A fresh player (no saved values) in the named scene after its first frame. The menu's
    /// sound and ads objects, which live through every scene, are made by MainMenu first.
    /// </summary>
    public static void Load(string scene)
    {
        if (!registered) Scenes.Register();
        registered = true;
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        KS_GameController.CheckRemoveAds = false;
        Advertisement.readyPlacements.Remove("rewardedVideo");
        Advertisement.nextResult = ShowResult.Finished;
        Advertisement.shown.Clear();
        Application.lastURL = null;
        Random.InitState(1);
        if (!SoundController.Instance)
        {
            Engine.LoadScene("MainMenu");
            Engine.Step(Frame);
        }
        Engine.LoadScene(scene);
        Engine.Step(Frame);
    }

    public static GameObject Find(string name) { return Scenes.Find(name); }
    public static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
    public static void Wait(float seconds) { Engine.Run(seconds, Frame); }
    public static void Click(string name) { Get<Button>(name).onClick.Invoke(); }
    public static string Text(string name) { return Get<Text>(name).text; }

    /// <summary>Places the object; contacts follow on the next frame, which runs.</summary>
    public static void Move(string name, Vector3 position)
    {
        Find(name).transform.position = position;
        Engine.Step(Frame);
    }
}

// Stand-in for UnityEngine.SceneManagement.SceneManager: scenes are built in code by the host,
// registered by name, and loaded at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>host: registers the code that builds a scene.</summary>
        public static void Register(string sceneName, Action build) { Engine.RegisterScene(sceneName, build); }
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}

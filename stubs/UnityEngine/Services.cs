// Stand-in for Unity's engine services: Time, PlayerPrefs (in memory), Input (set by the host),
// Screen, Application, Debug and Resources (host-registered assets).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 1 and read-only here, unlike Unity, which lets scripts set it to slow or pause
        /// time.
        /// </summary>
        public static float timeScale { get; } = 1f;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void DeleteAll() { s_Values.Clear(); }
        public static int GetInt(string key, int defaultValue = 0) { return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return s_Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static void SetFloat(string key, float value) { s_Values[key] = value; }
        public static void SetString(string key, string value) { s_Values[key] = value; }
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { None, I, J, K, L, UpArrow, DownArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        /// <summary>host: the touches of the coming frames.</summary>
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }

        /// <summary>host: holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool down) { if (down) s_Keys.Add(key); else s_Keys.Remove(key); }
        internal static void Clear() { s_Keys.Clear(); touches = new Touch[0]; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, where Unity reports the real window or display size.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
    }

    public static class Application
    {
        public static string identifier { get; set; } = "com.examplestudio.shooter";
        /// <summary>host: the last URL opened.</summary>
        public static string lastURL { get; set; }
        /// <summary>host: whether Quit was called.</summary>
        public static bool quitRequested { get; set; }

        /// <summary>
        /// Records and logs the URL instead of opening it as Unity does. Quit likewise only sets a
        /// flag.
        /// </summary>
        public static void OpenURL(string url) { lastURL = url; Debug.Log("OpenURL: " + url); }
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class Debug
    {
        /// <summary>host: every line logged, in order.</summary>
        public static readonly List<string> logs = new List<string>();

        public static void Log(object message) { Write(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogError(object message) { Write("Error: " + message); }
        /// <summary>
        /// Draws nothing, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        static void Write(string line) { logs.Add(line); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        /// <summary>host: registers what Load returns for a path.</summary>
        public static void Register(string path, Object asset) { s_Assets[path] = asset; }
        public static Object Load(string path) { return s_Assets.TryGetValue(path, out Object a) ? a : null; }
    }
}

// Stand-in for the engine components and assets the scripts use with plain state: Animator
// parameters, AudioSource/AudioClip, Light, LineRenderer, Renderer/Material/Shader, Camera, Sprite.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Parameters live only in a dictionary with no controller behind them, so any name can be set
    /// and an unset name reads as 0 or false without the warning Unity gives for a missing
    /// parameter.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value) { m_Parameters[name] = value; }
        public float GetFloat(string name) { return m_Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetBool(string name, bool value) { m_Parameters[name] = value; }
        public bool GetBool(string name) { return m_Parameters.TryGetValue(name, out object v) && v is bool b && b; }
        /// <summary>A trigger stays set until the host reads it back with GetBool.</summary>
        public void SetTrigger(string name) { m_Parameters[name] = true; }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>host: a blank clip.</summary>
        public AudioClip(string name = "clip") { this.name = name; }
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>host: the clip last played at a point by PlayClipAtPoint, and where.</summary>
        public static AudioClip lastClipAtPoint { get; private set; }
        public static Vector3 lastPointPlayed { get; private set; }

        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public AudioClip clip { get; set; }
        /// <summary>host: the clip this source last played.</summary>
        public AudioClip lastPlayed { get; private set; }

        /// <summary>
        /// Playing only records the clip. Nothing is heard and no playing state is kept, unlike
        /// Unity's AudioSource.
        /// </summary>
        public void Play() { lastPlayed = clip; }
        public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { lastClipAtPoint = clip; lastPointPlayed = position; }
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public sealed class LineRenderer : Component
    {
        /// <summary>
        /// Holds exactly two positions with no positionCount, so an index past 1 throws, whereas
        /// Unity's LineRenderer has an adjustable count.
        /// </summary>
        Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly List<string> s_Properties = new List<string>();

        /// <summary>host: makes a shader known to Find.</summary>
        public static void Register(string name) { s_Shaders[name] = new Shader { name = name }; }
        public static Shader Find(string name) { return s_Shaders.TryGetValue(name, out Shader s) ? s : null; }
        public static int PropertyToID(string name)
        {
            if (!s_Properties.Contains(name)) s_Properties.Add(name);
            return s_Properties.IndexOf(name);
        }
    }

    public sealed class Material : Object
    {
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();

        public Shader shader { get; private set; }
        public Vector2 mainTextureOffset { get; set; }

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            m_Floats = new Dictionary<int, float>(source.m_Floats);
        }

        public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; }
        /// <summary>
        /// An unset ID reads as 0 here, where Unity gives the shader's default for that property.
        /// </summary>
        public float GetFloat(int nameID) { return m_Floats.TryGetValue(nameID, out float v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        Material m_Material;
        [System.NonSerialized] bool m_Instanced;

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_Instanced = false; } }
        /// <summary>The first read gives this renderer its own copy, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!m_Instanced && m_Material != null) { m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" }; m_Instanced = true; }
                return m_Material;
            }
            set { m_Material = value; m_Instanced = true; }
        }
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); } }
    }

    public sealed class Sprite : Object
    {
        /// <summary>host: a blank sprite.</summary>
        public Sprite(string name = "sprite") { this.name = name; }
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code in their plainest form: each object gets the components and references
/// its scripts use, as the inspector would set them. Roots stay inactive while a scene is built and
/// are then activated in the order they were made, so every Awake sees its fields filled.
/// </summary>
public static partial class Scenes
{
    static readonly List<GameObject> roots = new List<GameObject>();
    static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
    static Transform prefabs;

    public static void Register()
    {
        SceneManager.Register("MainMenu", () => Build(MainMenu));
        SceneManager.Register("Gameplay", () => Build(Gameplay));
        SceneManager.Register("Wheel", () => Build(Wheel));
    }

    /// <summary>Finds an object of the scene by name, active or not; of several, an active one first.</summary>
    public static GameObject Find(string name) { return Engine.AllObjects().Where(g => g.name == name).OrderBy(g => !g.activeInHierarchy).FirstOrDefault(); }

    static void Build(System.Action build)
    {
        roots.Clear();
        if (prefabs == null)
        {
            // Prefabs are assets: parked under an inactive root that is never activated and
            // outlives every scene.
            prefabs = new GameObject("Prefabs").transform;
            prefabs.gameObject.SetActive(false);
            Object.DontDestroyOnLoad(prefabs);
        }
        build();
        foreach (GameObject root in roots) root.SetActive(true);
    }

    // ------------------------------------------------------------------ building blocks

    /// <summary>An object under parent; without a parent, a root activated once the scene is built.</summary>
    static GameObject Obj(string name, Transform parent = null, Vector3 pos = default(Vector3), bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else go.transform.SetParent(parent, false);
        go.transform.localPosition = pos;
        return go;
    }

    static GameObject Prefab(string name, bool ui = false) { return Obj(name, prefabs, default(Vector3), ui); }

    /// <summary>The prefab made by make, made once and kept, as an asset is.</summary>
    static T Asset<T>(string name, System.Func<T> make) where T : Object
    {
        if (!assets.TryGetValue(name, out Object asset) || asset == null) assets[name] = asset = make();
        return (T)asset;
    }
    static GameObject UI(string name, Transform parent) { return Obj(name, parent, default(Vector3), true); }

    /// <summary>Starts inactive: a root is left out of the activation, a child is switched off.</summary>
    static GameObject Off(GameObject go)
    {
        if (!roots.Remove(go)) go.SetActive(false);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        var t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick = null)
    {
        var b = UI(name, parent).AddComponent<Button>();
        Label("Text", b.transform, name);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static Image Img(string name, Transform parent) { return UI(name, parent).AddComponent<Image>(); }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false, Vector3 center = default(Vector3))
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        box.isTrigger = trigger;
        return box;
    }

    static Rigidbody Body(GameObject go, bool kinematic = false, bool gravity = true)
    {
        var rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = kinematic;
        rb.useGravity = gravity;
        return rb;
    }

    static AudioClip Clip(string name) { return new AudioClip(name); }

    // ------------------------------------------------------------------ Wheel

    static void Wheel()
    {
        Shader.Register("Hidden/MotionVectorWheel");
        var wheel = Obj("Wheel");
        Body(wheel, gravity: false);
        var renderer = wheel.AddComponent<Renderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Hidden/MotionVectorWheel")) { name = "Wheel" };
        var controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 20f;
        controller.motionVectorRenderer = renderer;
    }
}

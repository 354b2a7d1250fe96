// Stand-in for the Unity player loop (host): the object registry, Awake/OnEnable/Start/Update
// life cycle, coroutines, Invoke, Destroy, Instantiate's cloning and scene loading. Host members:
// AllObjects, Step, Run, Reset, LoadScene, AddTween.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Advances everything one host-called Step at a time. Within a step it calls Start,
    /// FixedUpdate, physics and Update, then runs tweens, coroutines, due Invoke calls, delayed
    /// destroys and any pending scene load. LateUpdate is never called, unlike in Unity's player
    /// loop.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly List<Func<bool>> tweens = new List<Func<bool>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        const double Epsilon = 1e-5;

        internal static double time;
        /// <summary>host: every live object, active or not.</summary>
        public static GameObject[] AllObjects() { return objects.ToArray(); }

        static int frameCount;

        // ---------------------------------------------------------------- frame loop (host)

        /// <summary>host: runs one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            // Unity keeps fixedDeltaTime as its own setting and runs FixedUpdate zero or more
            // times a frame. Here it is overwritten with each frame's scaled delta, and
            // FixedUpdate runs exactly once per Step.
            Time.fixedDeltaTime = Time.deltaTime;
            time += Time.deltaTime;

            foreach (Behaviour b in Live())
                if (!b.started && b.enabled)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            foreach (Behaviour b in Live()) if (b.started && b.enabled) Call(b, "FixedUpdate", null);
            if (Time.deltaTime > 0f) Physics.Step(Time.deltaTime);
            foreach (Behaviour b in Live()) if (b.started && b.enabled) Call(b, "Update", null);
            foreach (Func<bool> tween in tweens.ToArray()) if (!tween()) tweens.Remove(tween);

            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && frameCount >= c.resumeFrame && time >= c.resumeAt - Epsilon) Resume(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.ToArray())
                if (time >= inv.due - Epsilon)
                {
                    invokes.Remove(inv);
                    if (inv.owner) Call(inv.owner, inv.method, null);
                }

            foreach (var d in destroys.ToArray())
                if (time >= d.due - Epsilon)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>host: runs frames of 1/60 s for the given seconds.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (int i = 0, n = (int)Math.Round(seconds / dt); i < n; i++) Step(dt);
        }

        static IEnumerable<Behaviour> Live()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && !b.destroyed && b.awoken && go.activeInHierarchy) yield return b;
            }
        }

        // ---------------------------------------------------------------- scenes (host)

        /// <summary>Adds a per-frame step for the asset stand-ins; it runs until it returns false.</summary>
        public static void AddTween(Func<bool> step) { tweens.Add(step); }

        internal static void RegisterScene(string name, Action build) { scenes[name] = build; }
        internal static void RequestScene(string name) { pendingScene = name; }

        /// <summary>host: destroys every object not kept by DontDestroyOnLoad, then builds the named scene.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Clear();
            build();
        }

        /// <summary>host: an empty scene; objects kept by DontDestroyOnLoad stay, as between scenes.</summary>
        public static void Reset()
        {
            Clear();
            pendingScene = null;
            Input.Clear();
            Debug.logs.Clear();
        }

        static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            destroys.RemoveAll(d => d.obj.destroyed);
            Physics.Forget();
        }

        // ---------------------------------------------------------------- life cycle

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a method by name, as Unity's messages do; false when there is none.</summary>
        internal static bool Call(Object target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                Type p = ps.Length == 0 ? null : ps[0].ParameterType;
                if (arg is string s && p != null && p != typeof(string))
                    arg = p.IsEnum ? Enum.Parse(p, s) : Convert.ChangeType(s, p, System.Globalization.CultureInfo.InvariantCulture);
                m.Invoke(target, p == null ? null : new[] { arg ?? (p.IsValueType ? Activator.CreateInstance(p) : null) });
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (Exception e) when (e is FormatException || e is ArgumentException) { LogException(e); }
            return true;
        }

        static void LogException(Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

        static IEnumerable<Behaviour> Behaviours(GameObject go, bool activeOnly)
        {
            if (activeOnly && !go.activeInHierarchy) yield break;
            foreach (Component c in go.components.ToArray()) if (c is Behaviour b && !b.destroyed) yield return b;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (Behaviour b in Behaviours(child.gameObject, activeOnly)) yield return b;
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now)
                foreach (Behaviour b in Behaviours(go, true)) { if (b.gameObject.activeInHierarchy) Wake(b); }
            else if (wasActive && !now)
                foreach (Behaviour b in Behaviours(go, false)) Sleep(b);
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable", null);
            }
        }

        static void Sleep(Behaviour b)
        {
            if (b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable", null);
            }
            if (b is MonoBehaviour mb) StopCoroutines(c => c.owner == mb);
        }

        internal static void EnableChanged(Behaviour b)
        {
            if (b.enabled) Wake(b);
            else if (b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable", null);
            }
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more || c.done) { c.done = true; return; }
            c.resumeFrame = frameCount + 1;
            // Every yielded value other than WaitForSeconds, a yielded Coroutine included, waits
            // just one frame here, while Unity waits for a yielded Coroutine to finish.
            c.resumeAt = time + (c.routine.Current is WaitForSeconds w ? w.seconds : 0f);
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines) if (match(c)) c.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float t) { invokes.Add((owner, method, time + t)); }

        // ---------------------------------------------------------------- destruction

        internal static void ScheduleDestroy(Object obj, float t) { destroys.Add((obj, time + t)); }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Behaviour b in Behaviours(go, false)) Sleep(b);
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b) Sleep(b);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            if (position.HasValue) clone.transform.localPosition = position.Value;
            if (rotation.HasValue) clone.transform.localRotation = rotation.Value;
            clone.SetActive(source.activeSelf);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            Transform st = source.transform;
            var go = new GameObject(source.name, parent == null ? false : source.activeSelf,
                st is RectTransform ? new[] { typeof(RectTransform) } : null) { tag = source.tag };
            map[source] = go;
            map[st] = go.transform;
            if (parent != null) { go.transform.SetParent(parent, false); }
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            if (st is RectTransform rt) ((RectTransform)go.transform).anchoredPosition = rt.anchoredPosition;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(go);
                    go.components.Add(copy);
                    map[c] = copy;
                }
            foreach (Transform child in st.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static bool IsStub(Type t) { return t.Assembly == typeof(Engine).Assembly; }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour sb) ((Behaviour)target).enabled = sb.enabled;
            for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Fields of script types are copied only when public, so a private field
                    // marked SerializeField keeps its initial value in the clone, unlike Unity's
                    // Instantiate.
                    if (!IsStub(t) && !f.IsPublic) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Delegate _: return null;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IDictionary d:
                    var nd = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, map);
                    return nd;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) nl.Add(CopyValue(e, map));
                    return nl;
            }
            Type type = v.GetType();
            if (type.IsValueType) return v;
            // A UnityEvent field gets a new empty event, so listeners set on the original are not
            // carried to the clone as Unity carries persistent listeners.
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type)) return Activator.CreateInstance(type);
            if (!type.IsDefined(typeof(SerializableAttribute), false) && !IsStub(type)) return v;
            object copy = Activator.CreateInstance(type, true);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}

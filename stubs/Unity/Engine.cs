// Stand-in for the Unity engine: the host-facing frame, the lifecycle calls, scene loading and the
// engine services (Time, Input, Debug, PlayerPrefs, Screen, Application, SceneManager).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<Transform> roots = new List<Transform>();
        internal static List<Object> doomed = new List<Object>();
        internal static string pendingScene;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Set by the host: builds the named scene.
        public static Action<string> sceneLoader;
        // Set by Application.Quit.
        public static bool quit;
        // Exceptions thrown by scripts: logged as Unity does, and counted.
        public static int exceptions;

        // Runs one frame of the given length.
        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.unscaledTime += seconds;
            Time.time += Time.deltaTime;
            EventSystem.current.Step();
            List<Behaviour> list = Behaviours();
            foreach (Behaviour b in list)
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // Only Start and Update are sent each frame. Unity's loop also calls FixedUpdate and
            // LateUpdate, which this stub never calls.
            foreach (Behaviour b in list)
                if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            list = Behaviours();
            foreach (VideoPlayer v in list.OfType<VideoPlayer>()) v.Advance(Time.deltaTime);
            foreach (VerticalLayoutGroup g in list.OfType<VerticalLayoutGroup>()) g.Rebuild();
            foreach (Object o in doomed.ToArray())
                if (o is GameObject go) Kill(go);
                else if (o is Component c) c.gameObject.components.Remove(c);
            doomed.Clear();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (Transform t in roots.ToArray()) Kill(t.gameObject);
                sceneLoader(scene);
            }
            Input.Clear();
        }

        // Input for the next frame.
        public static void Pointer(Vector2 screenPoint) { Input.mousePosition = screenPoint; }
        public static void Key(KeyCode key) { Input.keys.Add(key); }

        public static void MouseButton(int button, bool down)
        {
            if (down) Input.down[button] = true;
            else Input.up[button] = true;
            Input.held[button] = down;
        }

        // Every object of the scene in hierarchy order.
        public static List<GameObject> All()
        {
            List<GameObject> all = new List<GameObject>();
            void Walk(Transform t)
            {
                all.Add(t.gameObject);
                foreach (Transform c in t.children) Walk(c);
            }
            foreach (Transform t in roots) Walk(t);
            return all;
        }

        static List<Behaviour> Behaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in All())
                if (go.live)
                    foreach (Component c in go.components)
                        if (c is Behaviour b) list.Add(b);
            return list;
        }

        // Calls a script's message method (Awake, Start, Update, ...) if it has one.
        internal static void Call(Component c, string method)
        {
            (Type, string) key = (c.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return;
            try { m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e)
            {
                exceptions++;
                Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        // Runs Awake/OnEnable or OnDisable where an object's activity in the hierarchy changed.
        internal static void Refresh(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now != go.live)
            {
                go.live = now;
                foreach (Component c in go.components.ToArray())
                    if (now) Wake(c);
                    else if (c is Behaviour b && b.on && b.awoken) Call(b, "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.on && b.gameObject.live) Call(b, "OnEnable");
        }

        /// <summary>
        /// Switching the object off sends OnDisable, but OnDestroy is never sent here; Unity calls
        /// OnDestroy on the scripts of a destroyed object.
        /// </summary>
        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            go.selfActive = false;
            Refresh(go);
            go.transform.SetParent(null, false);
            roots.Remove(go.transform);
            foreach (GameObject g in Below(go))
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
        }

        static IEnumerable<GameObject> Below(GameObject go)
        {
            return new GameObject[] { go }.Concat(go.transform.children.SelectMany(c => Below(c.gameObject)));
        }

        // The serializer's defaults: "" for null strings, empty arrays for null arrays.
        internal static void Serialize(object o)
        {
            for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && f.GetValue(o) == null)
                    {
                        if (f.FieldType == typeof(string)) f.SetValue(o, "");
                        else if (f.FieldType.IsArray) f.SetValue(o, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    }
        }

        // Instantiate: copies the object with its children and components; references inside the copy
        // point into the copy, and every UnityEvent is a fresh one.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            copy.transform.SetParent(parent, false);
            return copy;
        }

        static GameObject Copy(GameObject o, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(o.name);
            roots.Remove(go.transform);
            go.live = false;
            go.selfActive = o.selfActive;
            map[o] = go;
            map[o.transform] = go.transform;
            foreach (Component c in o.components)
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(n);
                    map[c] = n;
                }
            foreach (Transform child in o.transform.children)
            {
                Transform t = Copy(child.gameObject, map).transform;
                t.parentTransform = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (f.DeclaringType.Assembly != typeof(Engine).Assembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object m)) return m;
            // Unity's Instantiate keeps the persistent listeners set up in the Inspector, but here
            // the copy's event starts empty.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
            if (v is Array a)
            {
                Array b = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
                return b;
            }
            // Lists and other objects that are not arrays are given to the copy as the same
            // instance. Unity's Instantiate gives the copy its own copies of serialized lists and
            // classes.
            return v;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { Return, KeypadEnter, Tab, Escape, Space, M }

    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool[] down = new bool[3], up = new bool[3], held = new bool[3];

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }

        internal static void Clear()
        {
            keys.Clear();
            Array.Clear(down);
            Array.Clear(up);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
    }

    // Kept in memory; Save writes them to a file in the working folder, read back at first use.
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FileName))
                    foreach (string line in File.ReadAllLines(FileName))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                return values;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        /// <summary>
        /// Only this call writes the file. Unity also saves PlayerPrefs on its own when the
        /// application quits.
        /// </summary>
        public static void Save() { File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value)); }
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; } = true;
    }

    public static class Application
    {
        /// <summary>
        /// The stub only sets a flag for the host to read; Unity closes the player.
        /// </summary>
        public static void Quit() { Engine.quit = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loaded at the end of the frame.
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}

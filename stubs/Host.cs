// Stand-in for the Unity engine's own part: the player loop (UnityEngine.Host runs frames for the example
// and the tests), and the engine services Time, Input, Application, Screen, Camera, LayerMask, Debug and
// PlayerPrefs (kept in memory).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames only when Frame or Run is called: it advances time, sends messages by
    /// reflection, and applies destroys, activation, prefab registration and scene loads itself,
    /// keeping the scene in static lists until Reset empties them.
    /// </summary>
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static float fixedAccumulator;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal class Invocation { public MonoBehaviour owner; public string method; public float due, rate; }

        public static Vector3 mousePosition;
        public static bool isEditor;

        /// <summary>Runs one frame of the given length: Start, FixedUpdate, Update, coroutines, Invoke,
        /// LateUpdate, end of frame, then pending destroys and a pending scene load.</summary>
        public static void Frame(float seconds = 0.02f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            // deltaTime is not capped here, while Unity limits it by Time.maximumDeltaTime;
            // Frame(1) runs about fifty FixedUpdate steps at the default fixedDeltaTime of 0.02.
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += seconds;
            keysDown = pressed;
            pressed = new HashSet<KeyCode>();

            foreach (var b in Behaviours()) if (!b.started) { b.started = true; Call(b, "Start"); }
            for (fixedAccumulator += Time.deltaTime; fixedAccumulator >= Time.fixedDeltaTime; fixedAccumulator -= Time.fixedDeltaTime)
                foreach (var b in Behaviours()) if (b.started) Call(b, "FixedUpdate");
            foreach (var b in Behaviours()) if (b.started) Call(b, "Update");
            foreach (var co in coroutines.ToArray()) if (!co.done && co.Ready()) co.Step();
            foreach (var i in invokes.ToArray())
            {
                if (i.due > Time.time || !invokes.Contains(i)) continue;
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                Call(i.owner, i.method);
            }
            foreach (var b in Behaviours()) if (b.started) Call(b, "LateUpdate");
            foreach (var co in coroutines.ToArray()) if (!co.done && co.WaitsForEndOfFrame) co.Step();
            coroutines.RemoveAll(c => c.done);
            keysDown.Clear();

            foreach (var d in pendingDestroy.ToArray())
                if (d.Value <= Time.time) { pendingDestroy.Remove(d); DestroyNow(d.Key); }
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Runs frames of the given length until the given time has passed.</summary>
        public static void Run(float seconds, float frame = 0.02f)
        {
            for (int i = Mathf.CeilToInt(seconds / frame - 0.001f); i > 0; i--) Frame(frame);
        }

        /// <summary>Empties the scene, PlayerPrefs, the registered assets, time and input; the frame count
        /// runs on, as Unity's does.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); assets.Clear();
            Resources.cache.Clear(); Physics2D.ignored.Clear();
            PlayerPrefs.DeleteAll();
            SceneManagement.SceneManager.Clear();
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1; fixedAccumulator = 0;
            pressed.Clear(); keysDown.Clear(); mousePosition = Vector3.zero; isEditor = false;
            Screen.SetResolution(1080, 1920, true);
            Advertisements.Advertisement.showResult = Advertisements.ShowResult.Finished;
        }

        /// <summary>Registers an object for Resources.Load by name. A game object becomes a prefab asset:
        /// it leaves the scene, so no message reaches it or what is added under it.</summary>
        public static void AddResource(string name, Object obj)
        {
            assets[name] = obj;
            if (obj is GameObject go)
            {
                bool was = go.activeInHierarchy;
                go.isAsset = true;
                ActivityChanged(go, was);
            }
        }

        /// <summary>Presses a key for the next frame (Input.GetKeyDown answers true during it).</summary>
        public static void Press(KeyCode key) { pressed.Add(key); }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (var go in objects.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed && b.enabled && go.activeInHierarchy) yield return b;
        }

        internal static void ScheduleDestroy(Object obj, float t) { pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go, true);
                foreach (var t in go.GetComponentsInChildren<Transform>(true).Reverse()) Remove(t.gameObject);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(b, "OnDisable");
                Finish(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void Remove(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Finish(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Finish(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.awoken) Call(b, "OnDestroy");
                StopCoroutines(b);
                invokes.RemoveAll(i => i.owner == b);
            }
            c.destroyed = true;
        }

        internal static void StopCoroutines(MonoBehaviour b) { foreach (var co in coroutines) if (co.owner == b) co.done = true; }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            if (was && !now) Deactivate(go, true);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour b && !b.destroyed) Awaken(b);
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Call(b, "OnEnable");
        }

        static void Deactivate(GameObject go, bool root)
        {
            if (!root && !go.m_Active) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (b.enabled && b.awoken) Call(b, "OnDisable");
                    StopCoroutines(b);
                }
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject, false);
        }

        /// <summary>Calls a message by name, as Unity does: any visibility, no argument or the one given.</summary>
        internal static void Call(MonoBehaviour b, string name, object arg = null, bool withArg = false)
        {
            var type = b.GetType();
            string key = type.FullName + "." + name;
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is System.Collections.IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public static class Time
    {
        public static float time, deltaTime, unscaledDeltaTime, realtimeSinceStartup, timeScale = 1f, fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    /// <summary>
    /// Only Escape is defined here; Unity's KeyCode has many more keys and gives Escape the same
    /// value.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Host.mousePosition; } }
        public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isEditor { get { return Host.isEditor; } }
        /// <summary>
        /// Only logs the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// A fixed 320 here, where Unity reports the device's density.
        /// </summary>
        public static float dpi { get { return 320; } }
        /// <summary>
        /// fullscreen is ignored here, while Unity also switches the screen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }

        /// <summary>
        /// Treats the camera as orthographic and unrotated, unlike Unity: with orthographicSize 5
        /// and a 1920-pixel height, a pixel spans 10/1920 units, so the top edge maps to 5 units
        /// above the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2 * orthographicSize / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
    }

    public struct LayerMask
    {
        static Dictionary<string, int> layers;

        /// <summary>Layer names come from the project settings file ProjectSettings/Layers.txt ("index name").</summary>
        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                layers = new Dictionary<string, int>();
                var file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt");
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file).Select(l => l.Trim().Split(new[] { ' ' }, 2)).Where(p => p.Length == 2))
                        layers[line[1]] = int.Parse(line[0]);
            }
            return layers.TryGetValue(layerName, out var layer) ? layer : -1;
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(string tag, object message);
    }

    public static class Debug
    {
        class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
            public void Log(string tag, object message) { Write(tag + ": " + message); }
        }

        public static ILogger unityLogger { get; } = new Logger();
        /// <summary>
        /// Writes to standard error, where Unity writes to its Console and player log.
        /// </summary>
        static void Write(string text) { if (unityLogger.logEnabled) Console.Error.WriteLine(text); }
        public static void Log(object message) { Write(message?.ToString()); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception exception) { Write("Exception: " + exception); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        /// <summary>
        /// Writes nothing, unlike Unity, which stores the values on disk.
        /// </summary>
        public static void Save() { }
    }
}

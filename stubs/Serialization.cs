// Stand-in for Unity's serialization: Instantiate's copy of serialized fields, JsonUtility, and Resources
// (objects the host registered, JSON assets that name their script class, blank art and sound placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Copies an object for Instantiate. Build makes the new tree and maps each original to its
    /// copy. Serialized fields are then copied, with references inside the tree pointed at the
    /// copies and references outside it kept. JsonUtility and Resources reuse its rules for which
    /// fields are serialized.
    /// </summary>
    static class Cloner
    {
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = Build(srcRoot, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            root.name = srcRoot.name + "(Clone)";
            var t = root.transform;
            if (parent != null) { t.m_Parent = parent; parent.children.Add(t); }
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (worldStays) { t.rotation = srcRoot.transform.rotation; t.position = srcRoot.transform.position; }
            Host.ActivityChanged(root, false);
            return original is GameObject ? root : map[original];
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            dst.m_Active = src.m_Active;
            map[src] = dst;
            if (src.transform is RectTransform) dst.AddComponent(typeof(RectTransform));
            map[src.transform] = dst.transform;
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform)
            {
                var t = Build(child.gameObject, map).transform;
                t.m_Parent = dst.transform;
                dst.transform.children.Add(t);
            }
            return dst;
        }

        internal static bool Serialized(FieldInfo f, bool engine)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
            return engine || f.IsPublic || f.CustomAttributes.Any(a => a.AttributeType.Name == "SerializeField");
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f, engine)) yield return f;
            }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), f.FieldType, map);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Type declared, Dictionary<Object, Object> map)
        {
            // Each copied UnityEvent is a fresh empty instance, so persistent listeners on the
            // original are lost, unlike Unity's Instantiate, which copies them.
            if (typeof(Events.UnityEventBase).IsAssignableFrom(declared))
                return v == null && declared.IsAbstract ? null : Activator.CreateInstance(v?.GetType() ?? declared);
            // A null array, list or serializable-class field stays null here, while Unity's copy
            // holds an empty or new instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            if (type.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var e = type.GetElementType();
                var r = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) { var x = CopyValue(a.GetValue(i), e, map); r.SetValue(x == Skip ? null : x, i); }
                return r;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var e = type.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(type);
                foreach (var x in (IList)v) { var y = CopyValue(x, e, map); r.Add(y == Skip ? null : y); }
                return r;
            }
            if (type.IsSerializable && !(v is Delegate) && type.Assembly != typeof(object).Assembly)
            {
                var r = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, r, map);
                return r;
            }
            return Skip;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint })) Write(w, obj);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static void Write(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case float f: w.WriteNumberValue(f); break;
                case double d: w.WriteNumberValue(d); break;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); break;
                case Object o: w.WriteStartObject(); w.WriteNumber("instanceID", o.GetInstanceID()); w.WriteEndObject(); break;
                case IList list: w.WriteStartArray(); foreach (var x in list) Write(w, x); w.WriteEndArray(); break;
                default:
                    if (v.GetType().IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); break; }
                    w.WriteStartObject();
                    foreach (var f in Cloner.Fields(v.GetType())) { w.WritePropertyName(f.Name); Write(w, f.GetValue(v)); }
                    w.WriteEndObject();
                    break;
            }
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement, type);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var doc = JsonDocument.Parse(json)) ReadInto(doc.RootElement, objectToOverwrite);
        }

        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            if (t.IsArray)
            {
                var items = e.EnumerateArray().Select(x => Read(x, t.GetElementType())).ToArray();
                var r = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) r.SetValue(items[i], i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in e.EnumerateArray()) r.Add(Read(x, t.GetGenericArguments()[0]));
                return r;
            }
            // Asked for directly, a UnityEngine.Object type yields null here; Unity's FromJson
            // throws for MonoBehaviour and ScriptableObject types.
            if (typeof(Object).IsAssignableFrom(t)) return null;
            var o = Activator.CreateInstance(t, true);
            ReadInto(e, o);
            return o;
        }

        static void ReadInto(JsonElement e, object target)
        {
            foreach (var f in Cloner.Fields(target.GetType()))
                if (e.TryGetProperty(f.Name, out var value)) f.SetValue(target, Read(value, f.FieldType));
        }
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!Host.assets.TryGetValue(path, out var obj) && !cache.TryGetValue(path, out obj))
            {
                obj = LoadFile(path);
                if (obj == null) return null;
                cache[path] = obj;
            }
            if (systemTypeInstance.IsInstanceOfType(obj)) return obj;
            if (obj is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return null;
        }

        static Object LoadFile(string path)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            Object asset;
            switch (Path.GetExtension(file))
            {
                case ".json":
                    var text = File.ReadAllText(file);
                    string script;
                    using (var doc = JsonDocument.Parse(text)) script = doc.RootElement.GetProperty("m_Script").GetString();
                    var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).First(t => t != null);
                    asset = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(text, asset);
                    break;
                case ".wav": asset = new AudioClip(); break;
                default: asset = new Sprite(); break;
            }
            asset.name = name;
            return asset;
        }

        /// <summary>
        /// Returns at once and unloads nothing, where Unity frees assets no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        string m_Name;
        public string name { get { return m_Name ?? ""; } internal set { m_Name = value; } }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static Scene active;
        static string pending;

        /// <summary>Raised when a loaded scene starts; the host builds the scene's objects here.</summary>
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        /// <summary>Loads at the end of the frame: every object not kept by DontDestroyOnLoad goes first.</summary>
        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            active = new Scene { name = pending };
            pending = null;
            foreach (var go in Host.objects.ToArray())
                if (go.transform.parent == null && !go.dontDestroy && !go.isAsset) Host.DestroyNow(go);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Clear() { active = default(Scene); pending = null; sceneLoaded = null; }
    }
}

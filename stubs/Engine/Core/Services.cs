// Stand-in for the Unity engine's services: Time, Debug, PlayerPrefs, JsonUtility, Resources, Input, Screen, Application, attributes and assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { frameCount++; deltaTime = dt * timeScale; time += deltaTime; unscaledTime += dt; }
        internal static void Reset() { deltaTime = time = unscaledTime = 0; timeScale = 1; frameCount = 0; }
    }

    public static class Debug
    {
        public static void Log(object message) => Runtime.Print(Runtime.StripTags(message?.ToString() ?? "Null"));
        /// <summary>
        /// Warnings and errors go through the same plain Log output in this stub, unlike Unity,
        /// which records them at warning and error severity.
        /// </summary>
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) => Log(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message, Object context) => Log(message);
        public static void LogError(object message, Object context) => Log(message);
        // The example plays as a release build.
        public static bool isDebugBuild => false;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int def = 0) => values.TryGetValue(key, out object v) && v is int i ? i : def;
        public static float GetFloat(string key, float def = 0) => values.TryGetValue(key, out object v) && v is float f ? f : def;
        public static string GetString(string key, string def = "") => values.TryGetValue(key, out object v) && v is string s ? s : def;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Save does nothing in this stub, so prefs stay in memory unless SaveFile is called;
        /// Unity's Save writes the prefs to persistent storage.
        /// </summary>
        public static void Save() { }

        /// <summary>Loads the prefs from a JSON file: {"key": {"int": 1}} / {"float": 1.5} / {"string": "x"}.</summary>
        public static void LoadFile(string path)
        {
            if (!File.Exists(path)) return;
            foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
            {
                JsonProperty v = p.Value.EnumerateObject().First();
                values[p.Name] = v.Name == "int" ? v.Value.GetInt32() : v.Name == "float" ? (object)v.Value.GetSingle() : v.Value.GetString();
            }
        }

        public static void SaveFile(string path)
        {
            Dictionary<string, Dictionary<string, object>> doc = values.ToDictionary(p => p.Key, p => new Dictionary<string, object>
                { [p.Value is int ? "int" : p.Value is float ? "float" : "string"] = p.Value });
            File.WriteAllText(path, JsonSerializer.Serialize(doc, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)Read(JsonDocument.Parse(json).RootElement, typeof(T));
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool pretty) => JsonSerializer.Serialize(Write(obj), new JsonSerializerOptions { WriteIndented = pretty });

        static IEnumerable<FieldInfo> Fields(Type t) => Runtime.Fields(t, typeof(MonoBehaviour)).Where(Runtime.IsSerialized).Reverse();

        static object Read(JsonElement e, Type t)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt32());
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.Number && e.GetInt32() != 0;
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(e.GetDouble(), t);
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type el = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                List<object> items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => Read(x, el)).ToList() : new List<object>();
                if (t.IsArray) { Array a = Array.CreateInstance(el, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                IList l = (IList)Activator.CreateInstance(t);
                foreach (object x in items) l.Add(x);
                return l;
            }
            if (typeof(Object).IsAssignableFrom(t)) return null;
            object obj = Activator.CreateInstance(t, true);
            if (e.ValueKind != JsonValueKind.Object) return obj;
            foreach (FieldInfo f in Fields(t))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(obj, Read(v, f.FieldType));
            if (!t.IsValueType) Runtime.FillSerialized(obj);
            return obj;
        }

        static object Write(object v)
        {
            if (v == null || v is string || v.GetType().IsPrimitive) return v;
            if (v.GetType().IsEnum) return Convert.ToInt32(v);
            if (v is Object) return null;
            if (v is IEnumerable list) return list.Cast<object>().Select(Write).ToList();
            Dictionary<string, object> d = new Dictionary<string, object>();
            foreach (FieldInfo f in Fields(v.GetType())) d[f.Name] = Write(f.GetValue(v));
            return d;
        }
    }

    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>
        /// Only a Sprite backed by a .png, which carries no texture data here, and a TextAsset read
        /// from a .json or .txt file are loaded; every other type or extension gives null, unlike
        /// Unity, which loads many asset types and more text extensions.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Root, path);
            if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png")) return (T)(Object)new Sprite { name = Path.GetFileName(path) };
            foreach (string ext in new[] { ".json", ".txt" })
                if (typeof(T) == typeof(TextAsset) && File.Exists(file + ext)) return (T)(Object)new TextAsset(File.ReadAllText(file + ext));
            return null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetTexture(string p, Texture t) => props[p] = t;
        public Texture GetTexture(string p) => props.TryGetValue(p, out object v) ? v as Texture : null;
        public void SetColor(string p, Color c) => props[p] = c;
        public Color GetColor(string p) => props.TryGetValue(p, out object v) && v is Color c ? c : Color.white;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { A = 97 }

    public static class Input
    {
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int i) => touches[i];
        /// <summary>
        /// Always false in this stub, unlike Unity, which reports a key pressed this frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, whereas Unity reports the real screen or window
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer here, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    /// <summary>
    /// The min and max arguments are dropped in this stub, unlike Unity's RangeAttribute, which
    /// keeps them as fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } public AddComponentMenu(string menu, int order) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;
        public RequireComponent(Type type) { m_Type0 = type; }
    }
}

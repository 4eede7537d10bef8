// Stand-in for the engine's runtime services: Debug, Application, Time, Input, PlayerPrefs, Resources,
// assets (TextAsset, Sprite, Texture2D, Font, Material), Camera, Canvas, CanvasGroup, TextMesh,
// the yield instructions and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Stubs;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.Error.WriteLine("[warning] " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Engine.Report(message.ToString());

        // Pauses the editor; a player goes on.
        public static void Break() { }
    }

    public static class Application
    {
        /// <summary>
        /// Only prints the URL, where the engine opens it in the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[open] " + url);
    }

    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
        public static float time => (float)Engine.time;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    /// <summary>
    /// Values live in memory and, when Engine.Reset names a file, are written through to it.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string file;

        internal static void Open(string path)
        {
            values.Clear();
            file = path;
            if (file == null || !File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var cols = line.Split('\t');
                if (cols.Length != 3) continue;
                values[cols[1]] = cols[0] == "i" ? int.Parse(cols[2], CultureInfo.InvariantCulture)
                    : cols[0] == "f" ? (object)float.Parse(cols[2], CultureInfo.InvariantCulture) : cols[2];
            }
        }

        static void set(string key, object value)
        {
            values[key] = value;
            if (file == null) return;
            File.WriteAllLines(file, values.Select(kv => string.Join("\t",
                kv.Value is int ? "i" : kv.Value is float ? "f" : "s", kv.Key,
                Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        static T get<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => get(key, defaultValue);
        public static void SetInt(string key, int value) => set(key, value);
        public static void SetFloat(string key, float value) => set(key, value);
        public static void SetString(string key, string value) => set(key, value);
    }

    /// <summary>
    /// Text assets are files under the Resources folder (any extension), prefabs come from the
    /// builders the host registers, and any Sprite is a blank placeholder named after its path.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        internal static void Clear() => prefabs.Clear();

        public static Object Load(string path) => (Object)loadText(path) ?? loadPrefab(path);

        public static T Load<T>(string path) where T : Object
        {
            // A Sprite is made for any path, even one with no file, where the engine returns null
            // for a missing asset.
            if (typeof(T) == typeof(Sprite)) return (T)(Object)new Sprite { name = path };
            if (typeof(T) == typeof(TextAsset)) return (T)(Object)loadText(path);
            // Every other type is looked up among prefabs only, so a Texture2D, Font or Material
            // request gives null here, though the engine would load such assets.
            return loadPrefab(path) as T;
        }

        static TextAsset loadText(string path)
        {
            var dir = Path.Combine(Engine.resourcesDir, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }

        static GameObject loadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out var prefab)) return prefab;
            var builder = Engine.FindPrefabBuilder(path);
            if (builder == null) return null;
            prefab = new GameObject(Path.GetFileName(path), true) { prefabBuilder = builder, prefabPath = path };
            prefabs[path] = prefab;
            return prefab;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public class Material : Object { }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Font font { get; set; }
        public TextAnchor anchor { get; set; }
        public int fontSize { get; set; }
        public Color color { get; set; }
    }

    /// <summary>
    /// Camera.main checks no tag here, while the engine only returns a camera tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        // The first enabled camera on an active object.
        public static Camera main => Engine.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal object wait;
        internal double resumeTime;
        internal int resumeFrame;
        internal bool done;
    }

    public class MissingReferenceException : Exception { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}

// Stand-in for Unity's Time, Application, PlayerPrefs, Debug, JsonUtility, Screen, Cursor, QualitySettings,
// Input, ScreenCapture and LayerMask: game time from the stand-in loop, prefs kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void ResetStandIn()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }

    public static class Application
    {
        /// <summary>
        /// This path is settable here and defaults to a data folder under the working directory,
        /// unlike Unity, where it is read-only and chosen by the platform.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "data");
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit()
        {
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>()) EngineLoop.CallMessage(mb, "OnApplicationQuit", null);
            EngineLoop.QuitRequested = true;
        }
    }

    public static class PlayerPrefs
    {
        static string loadedFrom;
        static JsonObject store;

        static JsonObject Store
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (store == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    store = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
                }
                return store;
            }
        }

        /// <summary>
        /// Each Set writes the whole store to PlayerPrefs.json at once, unlike Unity, which keeps
        /// changes in memory until Save or quit, so Save below does nothing.
        /// </summary>
        static void Set(string key, JsonNode value)
        {
            Store[key] = JsonNode.Parse(value.ToJsonString());
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(loadedFrom, store.ToJsonString());
        }

        public static bool HasKey(string key) { return Store.ContainsKey(key); }
        public static void SetInt(string key, int value) { Set(key, JsonValue.Create(value)); }
        public static void SetFloat(string key, float value) { Set(key, JsonValue.Create(value)); }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? (int)Store[key].GetValue<double>() : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return HasKey(key) ? (float)Store[key].GetValue<double>() : defaultValue; }
        public static void Save() { }
        internal static void ResetStandIn() { store = null; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) yield return f;
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            var json = new JsonObject();
            // Only the top level follows Unity's field rules. Nested values go through
            // System.Text.Json, which takes public fields and public properties but skips private
            // SerializeField fields, unlike Unity, which applies the same rules at every depth.
            foreach (FieldInfo f in Fields(obj.GetType())) json[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(obj), f.FieldType, options);
            return json.ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            var obj = Activator.CreateInstance<T>();
            JsonObject node = JsonNode.Parse(json).AsObject();
            foreach (FieldInfo f in Fields(typeof(T)))
                if (node.TryGetPropertyValue(f.Name, out JsonNode value))
                    f.SetValue(obj, value == null ? null : value.Deserialize(f.FieldType, options));
            return obj;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        public static Resolution[] resolutions { get; set; }
        public static Resolution currentResolution { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size takes effect at once, unlike Unity, where the switch happens when the
            // current frame ends.
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
            currentResolution = new Resolution { width = width, height = height, refreshRate = currentResolution.refreshRate };
        }

        internal static void ResetStandIn()
        {
            resolutions = new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
            currentResolution = resolutions[1];
            width = 1920; height = 1080; fullScreen = true;
        }

        static Screen() { ResetStandIn(); }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        static int level;
        /// <summary>
        /// Only stores the index, which nothing reads, unlike Unity, which applies that level's
        /// settings.
        /// </summary>
        public static void SetQualityLevel(int index) { level = index; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, F = 102, P = 112, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12 }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> keyDownFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<int, int> mouseDownFrame = new Dictionary<int, int>();

        /// <summary>Stand-in: presses a key for the next frame, as a keyboard would.</summary>
        public static void PressKey(KeyCode key) { keyDownFrame[key] = Time.frameCount + 1; }

        /// <summary>Stand-in: clicks a mouse button (0 left) for the next frame.</summary>
        public static void PressMouseButton(int button) { mouseDownFrame[button] = Time.frameCount + 1; }

        public static bool GetKeyDown(KeyCode key) { return keyDownFrame.TryGetValue(key, out int f) && f == Time.frameCount; }
        public static bool GetMouseButtonDown(int button) { return mouseDownFrame.TryGetValue(button, out int f) && f == Time.frameCount; }
        internal static void ResetStandIn() { keyDownFrame.Clear(); mouseDownFrame.Clear(); }
    }

    public static class ScreenCapture
    {
        // The smallest valid PNG (one black pixel): nothing is rendered here, but the file is written.
        static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg==");
        public static void CaptureScreenshot(string filename) { File.WriteAllBytes(filename, blankPng); }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
    }

    // Inspector attributes: kept for the scripts, they do nothing here.
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Scripting
{
    public class PreserveAttribute : Attribute { }
}

namespace UnityEngine.Experimental.PlayerLoop
{
    // The namespace is imported by a script; it holds Unity's player-loop phase markers.
    public struct Update { }
}

// Stand-in for Unity's platform services (Unity engine, not available here): Application, PlayerPrefs, Debug,
// Input, Physics (Ray, RaycastHit, Collider) and Camera.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        // Unity's runtime has code page 936 (GBK) built in; .NET needs the provider registered.
        static Application() { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); }

        // DICE_PROJECT_ROOT, else the first folder holding Assets/Resources upward from the current directory,
        // then from the program's folder.
        static string ProjectRoot
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("DICE_PROJECT_ROOT");
                if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
                string Search(string start)
                {
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return d.FullName;
                    return null;
                }
                return Search(Directory.GetCurrentDirectory()) ?? Search(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
            }
        }

        /// <summary>
        /// Fixed here; Unity returns the application identifier set in the player settings.
        /// </summary>
        public static string dataPath => Path.Combine(ProjectRoot, "Assets");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("DICE_PERSISTENT_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
                p = Path.GetFullPath(p);
                if (p.Length > 1) p = p.TrimEnd('/');
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string identifier => "com.game.dice";
        /// <summary>
        /// Always LinuxPlayer in this stub; Unity reports the platform the player is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    // Kept in <persistentDataPath>/PlayerPrefs.json: key -> [kind ("i", "f" or "s"), value].
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                        data[kv.Key] = kv.Value[0] == "i" ? int.Parse(kv.Value[1], CultureInfo.InvariantCulture)
                            : kv.Value[0] == "f" ? float.Parse(kv.Value[1], CultureInfo.InvariantCulture)
                            : (object)kv.Value[1];
                return data;
            }
        }

        internal static void Reload() { data = null; }

        public static void Save()
        {
            var raw = Data.ToDictionary(kv => kv.Key, kv => kv.Value is int i ? new[] { "i", i.ToString(CultureInfo.InvariantCulture) }
                : kv.Value is float f ? new[] { "f", f.ToString("R", CultureInfo.InvariantCulture) }
                : new[] { "s", (string)kv.Value });
            File.WriteAllText(FilePath, JsonSerializer.Serialize(raw));
        }

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
    }

    // Everything goes to standard error; standard output is the screen.
    public static class Debug
    {
        static void Write(string s) => Console.Error.WriteLine(s);
        static string Str(object m) => m is null ? "Null" : m.ToString();

        public static void Log(object message) => Write(Str(message));
        /// <summary>
        /// The context object is ignored; in Unity it only ties the message to that object in the
        /// editor console.
        /// </summary>
        public static void Log(object message, Object context) => Write(Str(message));
        public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
        public static void LogError(object message) => Write("Error: " + Str(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogWarning(object message, Object context) => Write("Warning: " + Str(message));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: " + string.Format(format, args));
        public static void LogException(Exception exception) => Write("Exception: " + exception);
    }

    // No touches; the mouse and axes are set by the host (Set* are not Unity APIs).
    public static class Input
    {
        static Vector3 mouse;
        static readonly bool[] held = new bool[3];
        static readonly int[] downFrame = { -1, -1, -1 };
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition => mouse;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => touches[index];
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => downFrame[button] == EngineRuntime.frame;

        public static void SetMousePosition(Vector3 p) { mouse = p; }
        // A press shows in GetMouseButtonDown during the next frame only.
        public static void SetMouseButton(int b, bool down)
        {
            if (down && !held[b]) downFrame[b] = EngineRuntime.frame + 1;
            held[b] = down;
        }
        public static void SetAxis(string name, float v) { axes[name] = v; }

        internal static void Clear()
        {
            mouse = Vector3.zero;
            for (int i = 0; i < held.Length; i++) { held[i] = false; downFrame[i] = -1; }
            axes.Clear();
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        public Collider collider => m_Collider;
        public Vector3 point => m_Point;
    }

    public class Collider : Component { }

    // Stands in for the renderer's picking: every ray hits the collider of the object under the pointer.
    public static class Physics
    {
        public static GameObject pointerTarget;  // not a Unity API: set by the host

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Hit(out hitInfo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Hit(out hitInfo);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) => Hit(out hitInfo);

        static bool Hit(out RaycastHit hit)
        {
            hit = default(RaycastHit);
            if (pointerTarget == null || !pointerTarget.activeInHierarchy) return false;
            Collider c = pointerTarget.GetComponentInChildren<Collider>();
            if (c == null) return false;
            hit.m_Collider = c;
            // Unity puts the hit point where the ray meets the collider's surface; here it is the
            // collider's transform position, and the ray, distance and layer mask play no part.
            hit.m_Point = c.transform.position;
            return true;
        }
    }

    public class Camera : Behaviour
    {
        // The first active, enabled camera on an object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject g in EngineRuntime.ActiveObjects())
                    if (g.tag == "MainCamera")
                    {
                        Camera c = g.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        /// <summary>
        /// Unity casts this ray from the camera through the screen point; here the screen position
        /// itself is the origin and the direction is always world forward.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(pos, Vector3.forward);
        /// <summary>
        /// Both conversions return the position unchanged here; Unity maps between screen and world
        /// space through the camera's projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }
}

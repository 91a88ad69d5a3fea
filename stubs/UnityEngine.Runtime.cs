// Stand-in for Unity's engine: the headless runtime (frame loop and messages, Time, Random, Debug, Application,
// Screen, Input, LayerMask, PlayerPrefs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Component> components = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Tick(float seconds)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.unscaledTime += seconds;
            Time.time += Time.deltaTime;

            MonoBehaviour[] behaviours = Live().ToArray();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.isActiveAndEnabled)) Send(b, "Update");
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.isActiveAndEnabled)) Send(b, "LateUpdate");

            try
            {
                DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void ApplicationPause(bool paused)
        {
            MonoBehaviour[] behaviours = Live().Where(b => b.isActiveAndEnabled).ToArray();
            foreach (MonoBehaviour b in behaviours) Send(b, "OnApplicationPause", paused);
            foreach (MonoBehaviour b in behaviours) Send(b, "OnApplicationFocus", !paused);
        }

        static IEnumerable<MonoBehaviour> Live() => components.OfType<MonoBehaviour>();

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            if (b.destroyed) return;
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Sync(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed) return;
            if (b.gameObject.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool on = b.isActiveAndEnabled;
            if (on == b.onEnabled) return;
            b.onEnabled = on;
            Send(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Sync(c);
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Destroy(GameObject go)
        {
            if (go.dying) return;
            go.dying = true;
            foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
            foreach (Component c in go.components.ToArray()) Destroy(c);
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = go.transform.destroyed = true;
            components.Remove(go.transform);
        }

        internal static void Destroy(Component c)
        {
            if (c.dying) return;
            c.dying = true;
            if (c is MonoBehaviour b)
            {
                if (b.onEnabled)
                {
                    b.onEnabled = false;
                    Send(b, "OnDisable");
                }
                if (b.awoken) Send(b, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            components.Remove(c);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with a fixed 0, so every run draws the same sequence, unlike Unity, which seeds
        /// its generator differently on each run.
        /// </summary>
        static readonly System.Random random = new System.Random(0);

        /// <summary>
        /// NextDouble never returns 1, so this never yields 1.0, whereas Unity's Random.value can.
        /// </summary>
        public static float value => (float)random.NextDouble();
        public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
        public static float Range(float min, float max) => min + (max - min) * value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>
        /// Unlike Unity, where this is read-only and chosen by the platform, it defaults to the
        /// TELRETOR_DATA environment variable or a PlayerPrefs folder under the working directory.
        /// Setting it drops the cached prefs so they reload from the new folder.
        /// </summary>
        public static string persistentDataPath
        {
            get => dataPath ??= Environment.GetEnvironmentVariable("TELRETOR_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs");
            set { dataPath = value; PlayerPrefs.values = null; }
        }

        /// <summary>
        /// Only logs the URL, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here, whereas Unity reports the real display size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Input
    {
        /// <summary>
        /// Settable here so callers can supply the pointer position, while Unity's is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRate { get; set; }
    }

    public struct LayerMask
    {
        static readonly string[] layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Ground", "Trampoline", "BoostPlatform", "Obstacles", "Box", "Pickups", "Character", "CharacterCollider",
            "Bike", "Store", "StoreBike"
        };

        public static int NameToLayer(string name) => Array.IndexOf(layers, name);
        public static string LayerToName(int layer) => layer >= 0 && layer < layers.Length ? layers[layer] : "";
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i);
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (KeyValuePair<string, JsonNode> p in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
                {
                    JsonElement e = p.Value.GetValue<JsonElement>();
                    values[p.Key] = e.TryGetInt32(out int i) ? (object)i : e.GetSingle();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object v) ? Convert.ToSingle(v) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        /// <summary>
        /// Every set writes the whole JSON file at once, while Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }) + "\n");
        }
    }
}

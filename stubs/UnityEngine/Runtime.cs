// Stand-in for the Unity engine's services: Time, Application, Screen, Debug, PlayerPrefs, Input, physics, audio, rendering and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1, time, deltaTime, unscaledDeltaTime, smoothDeltaTime, fixedDeltaTime = 0.02f;
        public static float realtimeSinceStartup => (float)Engine.Now;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always reports a local-network connection in this stub, where Unity reports the device's
        /// actual reachability.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int loadedLevel => Engine.loaded;
        public static void LoadLevel(int index) => Engine.LoadScene(index);
        public static void LoadLevel(string name) => Engine.LoadScene(Engine.SceneIndex(name));
        /// <summary>
        /// Only prints the address here; Unity opens it in the device's browser.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("open url: " + url);
        public static void Quit() { Engine.Print("quit"); Engine.QuitRequested = true; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size that scripts may overwrite; in Unity these are read-only properties
        /// giving the real screen size.
        /// </summary>
        public static int width = 1080, height = 1920, sleepTimeout;
    }

    public static class QualitySettings
    {
        public static int vSyncCount, level;
        /// <summary>
        /// Ignores applyExpensiveChanges and only records the index, whereas Unity applies the
        /// quality settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString() ?? "Null");
        public static void LogError(object message) => Engine.Print("Error: " + message);
        public static void LogWarning(object message) => Engine.Print("Warning: " + message);
    }

    /// <summary>
    /// Kept in a JSON file between runs, as on a phone: written, as Unity does, on Save, on a scene
    /// load and when the game quits. The file is the PLAYERPREFS_FILE setting, PlayerPrefs.json in
    /// the working folder by default.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JValue> values;
        public static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";
        static Dictionary<string, JValue> All => values ??= File.Exists(Path)
            ? JsonConvert.DeserializeObject<Dictionary<string, JValue>>(File.ReadAllText(Path)) : new Dictionary<string, JValue>();
        /// <summary>Reads the file again, as a new start of the game would.</summary>
        public static void Reload() => values = null;
        static T Get<T>(string key, T byDefault, JTokenType type) => All.TryGetValue(key, out var v) && v.Type == type ? v.ToObject<T>() : byDefault;
        static void Set(string key, JValue value) => All[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue, JTokenType.Integer);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue, JTokenType.Float);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue, JTokenType.String);
        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue((double)(decimal)value));
        public static void SetString(string key, string value) => Set(key, new JValue(value ?? ""));
        public static bool HasKey(string key) => All.ContainsKey(key);
        public static void DeleteAll() => All.Clear();
        public static void DeleteKey(string key) => All.Remove(key);
        public static void Save() { if (values != null) File.WriteAllText(Path, JsonConvert.SerializeObject(values, Formatting.Indented)); }
        public static IEnumerable<string> Lines() => All.Select(p => p.Key + " = " + p.Value);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    /// <summary>Fed by the Host: a touch a frame from Feed, the device's tilt in acceleration.</summary>
    public static class Input
    {
        static readonly Queue<Touch> fed = new Queue<Touch>();
        static Touch[] current = new Touch[0];
        public static Vector3 acceleration;
        public static bool mouseDown;
        public static void Feed(Touch touch) => fed.Enqueue(touch);
        public static bool Idle => fed.Count == 0 && current.Length == 0;
        internal static void Clear() { fed.Clear(); current = new Touch[0]; acceleration = Vector3.zero; }
        /// <summary>
        /// At most one fed touch becomes current each frame, so touchCount is never above one,
        /// unlike Unity, which reports every finger on the screen.
        /// </summary>
        internal static void BeginFrame() => current = fed.Count > 0 ? new[] { fed.Dequeue() } : new Touch[0];
        public static int touchCount => current.Length;
        public static Touch[] touches => current;
        public static Touch GetTouch(int index) => current[index];
        /// <summary>
        /// Ignores which button is asked for; Unity tracks each button separately.
        /// </summary>
        public static bool GetMouseButton(int button) => mouseDown;
        /// <summary>
        /// Always 0 whatever the axis name, where Unity returns the configured axis input.
        /// </summary>
        public static float GetAxis(string axisName) => 0;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Moves each body by its velocity under gravity, then starts the triggers of colliders that begin to overlap a body's.</summary>
        internal static void Step(float dt)
        {
            var live = Engine.Live(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
            foreach (Rigidbody rb in Engine.Live(typeof(Rigidbody)))
                if (!rb.isKinematic)
                {
                    if (rb.useGravity) rb.velocity += gravity * dt;
                    rb.transform.position += rb.velocity * dt;
                }
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in live.Where(c => c.GetComponent<Rigidbody>() != null))
                foreach (var b in live)
                    if (a.gameObject != b.gameObject && b.Overlaps(a))
                    {
                        var key = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                        if (!now.Add(key) || touching.Contains(key)) continue;
                        // Any new overlap fires OnTriggerEnter on both objects; Unity sends it
                        // only when one of the colliders is a trigger, and also sends
                        // OnTriggerStay and OnTriggerExit, which this stub never does.
                        Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
                        Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
                    }
            touching = now;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic, useGravity = true;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        internal abstract void Bounds(out Vector3 min, out Vector3 max);
        internal virtual bool Overlaps(Collider other)
        {
            other.Bounds(out var min, out var max);
            Bounds(out var bmin, out var bmax);
            return bmin.x <= max.x && bmax.x >= min.x && bmin.y <= max.y && bmax.y >= min.y && bmin.z <= max.z && bmax.z >= min.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            // Bounds use position only, ignoring the transform's rotation and scale, which Unity
            // applies to colliders.
            min = transform.position + center - size / 2;
            max = transform.position + center + size / 2;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            var r = new Vector3(radius, radius, radius);
            min = transform.position + center - r;
            max = transform.position + center + r;
        }
        internal override bool Overlaps(Collider other)
        {
            other.Bounds(out var min, out var max);
            var c = transform.position + center;
            var nearest = new Vector3(Math.Clamp(c.x, min.x, max.x), Math.Clamp(c.y, min.y, max.y), Math.Clamp(c.z, min.z, max.z));
            return Vector3.Distance(c, nearest) <= radius;
        }
    }

    /// <summary>Keeps the bools that the scripts set; nothing is animated.</summary>
    public class Animator : Behaviour
    {
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, (float length, string endEvent)> clips = new Dictionary<string, (float, string)>();
        /// <summary>The scene names the clip that a bool plays: its length, and the method its end event calls.</summary>
        public void Clip(string name, float length, string endEvent) => clips[name] = (length, endEvent);
        public void SetBool(string name, bool value)
        {
            if (value && !GetBool(name) && clips.TryGetValue(name, out var clip))
                foreach (var b in Engine.Components(gameObject).OfType<MonoBehaviour>()) b.Invoke(clip.endEvent, clip.length);
            bools[name] = value;
        }
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public IEnumerable<string> TrueBools => bools.Where(b => b.Value).Select(b => b.Key);
    }

    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
    public class AudioClip : Object
    {
        public AudioDataLoadState loadState = AudioDataLoadState.Loaded;
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public void Play() { if (!mute) Engine.Print("sound: " + (clip ? clip.name : "none") + " (" + name + ")"); }
        public void Stop() { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Shader : Object { }
    public class Material : Object
    {
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
    }
    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Sprite : Object
    {
        public Texture2D texture;
        public Sprite(string name) => this.name = name;
        /// <summary>
        /// Ignores rect and pivot, unlike Unity, which cuts the sprite from that rectangle of the
        /// texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite("downloaded " + texture.width + "x" + texture.height) { texture = texture };
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public enum FontStyle { Normal, Bold }
    public class GUIStyleState { public Color textColor; }
    public class GUIStyle
    {
        public FontStyle fontStyle;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Unity's rules on Newtonsoft.Json: public fields only; what the text lacks keeps its default.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        class FieldsOnly : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            /// <summary>
            /// Only public instance fields are serialized; Unity's JsonUtility also includes
            /// private fields marked SerializeField.
            /// </summary>
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType) =>
                objectType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Cast<System.Reflection.MemberInfo>().ToList();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.SceneName(Engine.loaded) };
    }
}

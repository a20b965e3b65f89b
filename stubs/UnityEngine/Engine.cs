// Stand-in for the Unity engine's player loop: scenes, frames, messages, coroutines, Invoke and the main thread's SynchronizationContext.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Drives the scripts as the engine would: the Host and the tests register scenes, load one
    /// and run its frames. What the player would see or hear is printed and kept in Lines.
    /// </summary>
    public static class Engine
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoker> invokes = new List<Invoker>();
        static readonly List<Component> toStart = new List<Component>();
        static readonly List<Component> toAwake = new List<Component>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly FrameContext context = new FrameContext();
        static int building;
        static int? nextScene;
        static bool initialized;
        static double lastFrame;
        static float fixedTime;
        internal static int loaded = -1;
        internal static double Now => clock.Elapsed.TotalSeconds;

        public static readonly List<string> Lines = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static bool Echo = true;
        public static bool QuitRequested;

        public static void Print(string line)
        {
            lock (Lines) Lines.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            lock (Errors) Errors.Add(e.ToString());
            Print("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));
        public static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : "";
        public static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        /// <summary>Forgets every object, scene and timer: a new start of the game.</summary>
        public static void Reset()
        {
            foreach (var o in objects) o.destroyed = true;
            objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); toStart.Clear(); toAwake.Clear();
            scenes.Clear(); Lines.Clear(); Errors.Clear(); Input.Clear();
            nextScene = null; loaded = -1; initialized = false; QuitRequested = false;
            Time.timeScale = 1; Time.time = 0; fixedTime = 0;
        }

        /// <summary>Loads a scene at once (the start of the game).</summary>
        public static void Load(string name)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            LoadNow(SceneIndex(name));
        }

        internal static void LoadScene(int index)
        {
            // An index outside the scene list throws here, while Unity's SceneManager.LoadScene
            // logs an error and loads nothing.
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene " + index + " is not in the build");
            nextScene = index;
        }

        static void LoadNow(int index)
        {
            foreach (var o in objects.Where(o => !o.keep).ToList()) { o.destroyed = true; objects.Remove(o); }
            coroutines.RemoveAll(c => !c.owner);
            invokes.RemoveAll(i => !i.owner);
            loaded = index;
            // PlayerPrefs are saved at every scene load here; Unity writes them to disk only when
            // Save is called or the application quits.
            PlayerPrefs.Save();
            Print("scene: " + scenes[index].name);
            Build(scenes[index].build);
            if (!initialized)
            {
                initialized = true;
                // Each RuntimeInitializeOnLoadMethod method runs once, after the first loaded
                // scene is built and its Awake calls are sent, whatever load type its attribute
                // names; Unity runs BeforeSceneLoad methods before that scene's Awake calls.
                foreach (var m in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")).SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                    .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null))
                    Call(null, m);
            }
        }

        /// <summary>Builds objects with their fields set before any Awake runs, as a scene or prefab is loaded.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0)
            {
                var list = toAwake.ToList();
                toAwake.Clear();
                foreach (var c in list) Awake(c);
            }
        }

        public static Component[] Components(GameObject g) => g.components.Where(c => !c.destroyed).ToArray();
        public static GameObject[] Roots() => objects.Where(o => o.transform.parent == null).ToArray();

        /// <summary>Makes a prefab of a root object: kept out of the scene, copied active by Instantiate.</summary>
        public static GameObject Prefab(GameObject root)
        {
            root.active = false;
            root.prefab = true;
            return root;
        }

        internal static void Added(Component c)
        {
            if (building > 0) toAwake.Add(c);
            else if (!copying) Awake(c);
        }

        static bool copying;
        internal static void Wake(GameObject root)
        {
            if (building > 0) return;
            foreach (var c in root.Tree().SelectMany(g => g.components).ToList()) Awake(c);
        }

        static void Awake(Component c)
        {
            if (c is MonoBehaviour)
            {
                if (c.gameObject.activeInHierarchy) Send(c, "Awake");
                toStart.Add(c);
            }
        }

        internal static GameObject CopyHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component, Component)>();
            bool was = copying;
            copying = true;
            try
            {
                var root = CopyTree(src, parent, map, pairs);
                root.name += "(Clone)";
                foreach (var (s, d) in pairs) CopyFields(s, d, map);
                return root;
            }
            finally { copying = was; }
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name) { tag = src.tag, active = src.active || src.prefab };
            map[src] = g;
            g.transform.SetParent(parent, false);
            foreach (var c in src.components.Where(c => !c.destroyed))
            {
                var d = c is Transform ? g.transform : g.AddComponent(c.GetType());
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var child in src.transform.children.Where(t => !t.Dead).ToList()) CopyTree(child.gameObject, g.transform, map, pairs);
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(Flags | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.Name == "_parent" || f.Name == "children") continue;
                    // Public fields marked NonSerialized are copied too, and so are dictionaries,
                    // unlike Unity's Instantiate, which copies only serialized fields and leaves
                    // the clone's other fields at their initial values.
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && t.Assembly != typeof(Engine).Assembly) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var x in l) list.Add(CopyValue(x, map));
                    return list;
                case IDictionary d:
                    var dict = (IDictionary)Activator.CreateInstance(d.GetType());
                    foreach (DictionaryEntry e in d) dict[e.Key] = e.Value;
                    return dict;
                // Any other value, such as an instance of a Serializable class, is shared by
                // reference between the original and the copy, whereas Unity's Instantiate gives
                // the copy its own instance of such a field.
                default: return v;
            }
        }

        internal static IEnumerable<Object> Live(Type type) =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => type == typeof(GameObject) ? new Object[] { o } : o.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>());

        static MethodInfo Method(Type t, string name)
        {
            if (!methods.TryGetValue((t, name), out var m))
            {
                for (var b = t; b != null && m == null; b = b.BaseType) m = b.GetMethod(name, Flags | BindingFlags.DeclaredOnly);
                methods[(t, name)] = m;
            }
            return m;
        }

        internal static void Call(object target, MethodInfo m, params object[] args)
        {
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (Exception e) { LogException(e); }
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            var m = Method(c.GetType(), message);
            if (m != null) Call(c, m, args);
        }

        static IEnumerable<MonoBehaviour> Running() =>
            objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>().ToList())
                .Where(b => b.enabled && !b.Dead && !toStart.Contains(b));

        internal static void SendAll(GameObject g, string message, params object[] args)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) if (b.enabled && !b.Dead) Send(b, message, args);
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            double now = Now;
            // The real time between frames is capped at 0.1 seconds here, while Unity's default
            // Time.maximumDeltaTime allows up to about a third of a second.
            float real = (float)Math.Min(now - lastFrame, 0.1);
            lastFrame = now;
            Time.unscaledDeltaTime = real;
            Time.deltaTime = real * Time.timeScale;
            // smoothDeltaTime is simply this frame's deltaTime here, not the smoothed value Unity
            // gives.
            Time.smoothDeltaTime = Time.deltaTime;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            StartPending();
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                foreach (var b in Running()) Send(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                StartPending();
            }
            // Only FixedUpdate and Update are sent each frame; no LateUpdate is sent, which Unity
            // calls after every Update.
            foreach (var b in Running()) Send(b, "Update");
            foreach (var i in invokes.ToList())
            {
                if (!i.owner) { invokes.Remove(i); continue; }
                if (Time.time < i.next) continue;
                if (i.rate < 0) invokes.Remove(i); else i.next += i.rate;
                Send(i.owner, i.method);
            }
            context.RunPosted();
            StepCoroutines(false);
            StepCoroutines(true);
            foreach (var o in destroyQueue.ToList())
            {
                if (o is GameObject g)
                {
                    foreach (var x in g.Tree().ToList()) { x.destroyed = true; objects.Remove(x); }
                    g.transform._parent?.children.Remove(g.transform);
                }
                else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            destroyQueue.Clear();
            if (nextScene is int next) { nextScene = null; LoadNow(next); }
        }

        static void StartPending()
        {
            foreach (var c in toStart.ToList())
            {
                if (c.Dead) { toStart.Remove(c); continue; }
                if (!c.gameObject.activeInHierarchy) continue;
                toStart.Remove(c);
                Send(c, "Start");
            }
        }

        /// <summary>Runs frames at about 60 a second for that many real seconds, as a device would.</summary>
        public static void Run(double seconds)
        {
            double end = Now + seconds;
            do
            {
                double start = Now;
                Frame();
                int rest = (int)((1.0 / 60 - (Now - start)) * 1000);
                if (rest > 0) Thread.Sleep(rest);
            } while (Now < end && !QuitRequested);
        }

        /// <summary>The end of the game: OnApplicationQuit on every script, and the sockets' closing let through.</summary>
        public static void Quit()
        {
            foreach (var b in Running()) Send(b, "OnApplicationQuit");
            for (int i = 0; i < 20; i++) { context.RunPosted(); Thread.Sleep(10); }
            PlayerPrefs.Save();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Advance(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.wait = null; c.until = 0; c.endOfFrame = false;
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); break; }
                if (!more) { c.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: c.until = Time.time + w.seconds; return;
                    case WaitForSecondsRealtime w: c.until = -(Now + w.seconds); return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; return;
                    case CustomYieldInstruction y: c.wait = y; return;
                    case AsyncOperation op: c.wait = op; return;
                    case Coroutine other: c.wait = other; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: return;
                }
            }
            c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            if (c.until > 0) return Time.time >= c.until;
            if (c.until < 0) return Now >= -c.until;
            switch (c.wait)
            {
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                // A coroutine ends here only when its owner is destroyed, so it keeps running when
                // the owner's GameObject is deactivated; Unity stops coroutines in that case.
                if (!c.owner || c.done) { coroutines.Remove(c); continue; }
                if (c.endOfFrame != endOfFrame || !Ready(c)) continue;
                Advance(c);
                if (c.done) coroutines.Remove(c);
            }
        }

        internal class Invoker
        {
            public MonoBehaviour owner;
            public string method;
            public float next, rate;
        }

        class FrameContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public void RunPosted()
            {
                var previous = Current;
                SetSynchronizationContext(this);
                for (int n = posted.Count; n > 0 && posted.TryDequeue(out var p); n--)
                {
                    try { p.Item1(p.Item2); }
                    catch (Exception e) { LogException(e); }
                }
                SetSynchronizationContext(previous);
            }
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal bool endOfFrame, done;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) => seconds = time; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool done;
        public bool isDone => done;
    }
}

// The example that does the engine's part: builds a scene, runs its frames and takes the player's actions as typed commands.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Both the default for new threads and the current thread get the invariant culture,
            // so float.Parse in commands such as "tilt 0.5" always reads a dot as the decimal
            // point, whatever the machine's locale. The reader thread started below inherits this
            // default.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // With no argument the run starts at the main menu. A name that Engine.SceneIndex does
            // not find exits with code 2 after listing the scene names.
            string scene = args.Length > 0 ? args[0] : "mainmenu";
            // The three scenes are added to Engine before the requested name is checked against
            // them.
            Scenes.Register();
            if (Engine.SceneIndex(scene) < 0)
            {
                Console.Error.WriteLine("scenes: mainmenu, Game_bdy, scene2");
                return 2;
            }
            // ReadLine blocks, so a background thread feeds console lines into this queue and
            // frames keep running while no command waits. CompleteAdding at end of input lets the
            // loop see IsCompleted once the queue is drained.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            Engine.Load(scene);
            Engine.Frame();
            // Each pass runs at most one command or one frame of 1/60 s, and a waiting command
            // always comes first. Piped commands therefore run back to back, with only the frames
            // the commands themselves run between them. The loop ends when the game asks to quit
            // or when input has ended and the queue is empty.
            while (!Engine.QuitRequested)
            {
                if (lines.TryTake(out var line)) Command(line);
                else if (lines.IsCompleted) break;
                else Engine.Run(1.0 / 60);
            }
            Engine.Quit();
            return 0;
        }

        /// <summary>One of the player's actions (see the README).</summary>
        public static void Command(string line)
        {
            // The line splits into at most three words: the command, its first argument and the
            // rest with its spaces kept. So "call Canvas/X Comp.Method some text" keeps
            // "Comp.Method some text" together in words[2].
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            Console.WriteLine("> " + line.Trim());
            // Any failure is printed as one "! " line and the main loop goes on. That includes a
            // missing word, a bad number or an exception thrown inside an invoked method. A
            // reflected call wraps the game's own exception, so the inner message is shown.
            try
            {
                switch (words[0])
                {
                    case "wait": Engine.Run(float.Parse(words[1])); break;
                    case "tilt": Input.acceleration = new Vector3(float.Parse(words[1]), 0, 0); break;
                    case "prefs": foreach (var p in PlayerPrefs.Lines()) Console.WriteLine(p); break;
                    // Everything after the five characters "show " becomes the path, so a path
                    // holding spaces is not cut at the first one.
                    case "show": Show(words.Length > 1 ? line.Trim().Substring(5) : null); break;
                    case "swipe": Swipe(float.Parse(words[1]), float.Parse(words[2])); break;
                    case "type": Type(Find(words[1]), words.Length > 2 ? words[2] : ""); break;
                    case "call":
                        // Splitting words[2] once gives the Component.Member name and an optional
                        // argument text. With no argument, Call looks for a parameterless method.
                        var rest = words[2].Split(' ', 2);
                        Call(Find(words[1]), rest[0], rest.Length > 1 ? rest[1] : null);
                        break;
                    default: Console.WriteLine("commands: call, type, swipe, tilt, wait, show, prefs"); break;
                }
            }
            catch (Exception e) { Console.WriteLine("! " + (e.InnerException ?? e).Message); }
        }

        /// <summary>The active object at path; a step name[n] picks the n-th child of that name.</summary>
        static GameObject Find(string path)
        {
            // Without brackets the whole path goes to GameObject.Find.
            int open = path.IndexOf('[');
            if (open < 0) return GameObject.Find(path) ?? throw new ArgumentException("no active object at " + path);
            // Trace of "Canvas/Top/Scroll/Content/TopRow[2]/Value": slash is the '/' before
            // "TopRow", so name is "TopRow", the index is 2 and rest is "Value".
            int slash = path.LastIndexOf('/', open), close = path.IndexOf(']', open);
            string name = path.Substring(slash + 1, open - slash - 1), rest = path.Substring(close + 1).TrimStart('/');
            // The part before slash resolves recursively, so it may hold brackets of its own. The
            // zero-based index then picks among the same-named children; [2] is the third child
            // named TopRow.
            var child = Find(path.Substring(0, slash)).transform.Cast<Transform>().Where(t => t.name == name)
                .ElementAtOrDefault(int.Parse(path.Substring(open + 1, close - open - 1))) ?? throw new ArgumentException("no " + path.Substring(0, close + 1));
            // When text follows the bracket, it is resolved below the chosen child with
            // Transform.Find.
            return rest == "" ? child.gameObject : child.Find(rest)?.gameObject ?? throw new ArgumentException("no active object at " + path);
        }

        /// <summary>One finger touches the middle of the screen, moves by (dx, dy) over five frames and lifts.</summary>
        public static void Swipe(float dx, float dy)
        {
            // Example dx = 300, dy = 0: step is (60, 0), so the five Moved touches sit 60, 120,
            // 180, 240 and 300 pixels right of the centre, each with deltaPosition 60. Ended lands
            // at +300.
            var at = new Vector2(Screen.width / 2f, Screen.height / 2f);
            var step = new Vector2(dx / 5, dy / 5);
            Input.Feed(new Touch { phase = TouchPhase.Began, position = at });
            for (int i = 1; i <= 5; i++) Input.Feed(new Touch { phase = TouchPhase.Moved, position = at + new Vector2(step.x * i, step.y * i), deltaPosition = step });
            // The touches are queued through Input.Feed, and frames then run until Input reports
            // Idle. The command therefore returns only after the game has consumed the whole
            // gesture.
            Input.Feed(new Touch { phase = TouchPhase.Ended, position = at + new Vector2(dx, dy) });
            while (!Input.Idle) Engine.Run(1.0 / 60);
        }

        public static void Type(GameObject target, string value)
        {
            // The first widget found wins, checked in the order InputField, Dropdown, Slider,
            // Toggle. The text is parsed to suit each one: a dropdown index as int, a slider value
            // as float, a toggle as true/false.
            if (target.GetComponent<InputField>() is InputField input) input.text = value;
            else if (target.GetComponent<Dropdown>() is Dropdown dropdown) dropdown.value = int.Parse(value);
            else if (target.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value);
            else if (target.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = bool.Parse(value);
            else throw new ArgumentException(target.name + " takes no typing");
        }

        /// <summary>What an event bound in the scene does: a method of a component, or a UnityEvent such as Button.onClick.</summary>
        public static void Call(GameObject target, string what, string argument)
        {
            // "what" has the form Component.Member. The component is matched by its short type
            // name, and the first match returned by Engine.Components is used.
            var parts = what.Split('.');
            var component = Engine.Components(target).FirstOrDefault(c => c.GetType().Name == parts[0]) ?? throw new ArgumentException("no " + parts[0] + " on " + target.name);
            var type = component.GetType();
            // An overload is picked by name and by arity alone: one parameter when an argument was
            // given, none otherwise. Among equal candidates the first one GetMethods returns is
            // taken.
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (argument == null ? 0 : 1));
            // With no matching method, a public field holding a UnityEvent is invoked instead, so
            // "call Path Button.onClick" presses a button. Any argument text is not passed to the
            // event.
            if (method == null && type.GetField(parts[1])?.GetValue(component) is UnityEngine.Events.UnityEvent e) { e.Invoke(); return; }
            if (method == null) throw new ArgumentException("no " + what + (argument == null ? "()" : "(argument)"));
            // The single argument is converted from text according to the chosen method's declared
            // parameter type.
            object[] args = argument == null ? null : new[] { Argument(method.GetParameters()[0].ParameterType, argument) };
            method.Invoke(component, args);
        }

        /// <summary>
        /// Text becomes a number or bool, an object found by path, or a component of that object.
        /// Any other parameter type receives the raw text.
        /// </summary>
        static object Argument(System.Type type, string text)
        {
            if (type == typeof(int)) return int.Parse(text);
            if (type == typeof(float)) return float.Parse(text);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(GameObject)) return Find(text);
            // The component type is known only at run time, so the generic GetComponent is closed
            // over it through reflection and then invoked on the found object.
            if (typeof(Component).IsAssignableFrom(type)) return typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type).Invoke(Find(text), null);
            return text;
        }

        /// <summary>
        /// Gives the slash path from the root, e.g. "Canvas/Header/Score". Same-named siblings
        /// produce identical paths, which Find's [n] form tells apart.
        /// </summary>
        public static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        /// <summary>Each active Text, InputField and TextMeshProUGUI under path, each Animator's true bools, and briefly what else a player sees.</summary>
        public static void Show(string path)
        {
            // With no path, every scene root is walked; otherwise only the objects under the given
            // path are.
            var roots = path == null ? Engine.Roots() : new[] { Find(path) };
            // Only objects active in the hierarchy are listed.
            foreach (var g in roots.SelectMany(r => r.Tree()).Where(g => g.activeInHierarchy))
            {
                // The first of the three text components found supplies the text.
                string text = g.GetComponent<Text>()?.text ?? g.GetComponent<InputField>()?.text ?? g.GetComponent<TMPro.TextMeshProUGUI>()?.text;
                var bools = g.GetComponent<Animator>()?.TrueBools.ToList();
                // A Selectable with interactable false reports "cannot be pressed". An object
                // without a Selectable gives null, which does not equal false, so it adds nothing.
                // A zero x scale reports "hidden".
                var seen = new[]
                {
                    g.transform.localScale.x == 0 ? "hidden" : null,
                    g.GetComponent<Image>()?.sprite is Sprite sprite ? "picture " + sprite.name : null,
                    g.GetComponent<Dropdown>() is Dropdown dropdown ? "value " + dropdown.value : null,
                    g.GetComponent<Slider>() is Slider slider ? "value " + slider.value : null,
                    g.GetComponent<Toggle>() is Toggle toggle ? "on " + toggle.isOn : null,
                    g.GetComponent<Selectable>()?.interactable == false ? "cannot be pressed" : null,
                }.Where(s => s != null).ToList();
                // Newlines are escaped so each object stays on one output line. An object with no
                // text, no true bools and nothing seen prints nothing.
                var line = new[]
                {
                    text?.Replace("\n", "\\n"),
                    bools?.Count > 0 ? "[" + string.Join(", ", bools) + "]" : null,
                    seen.Count > 0 ? "(" + string.Join(", ", seen) + ")" : null,
                }.Where(part => part != null).ToList();
                if (line.Count > 0) Console.WriteLine(Path(g.transform) + ": " + string.Join(" ", line));
            }
        }
    }
}

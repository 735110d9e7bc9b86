// The host's typed commands: wait, mouse, point, press/hold/release, axis, key, click, show, quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Drives the game from typed lines: each command sets input and steps fixed frames, or prints
    /// the scene.
    /// </summary>
    public class Shell
    {
        /// <summary>
        /// Every frame step advances time by this fixed amount.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        readonly TextWriter output;
        /// <summary>
        /// Set by the quit command, or once the game requests quit.
        /// </summary>
        public bool Quit { get; private set; }

        public Shell(TextWriter output) { this.output = output; }

        /// <summary>Registers the game's scenes, loads the one of this build index and runs its first frame.</summary>
        public void Start(int sceneIndex)
        {
            // Resets the player loop first, so each Start begins a fresh session.
            PlayerLoop.Reset();
            UnityEngine.Random.InitState(sceneIndex); // a typed session replays the same way each start
            // Maps each const field of CookAction to its integer value by name; a constant that is
            // not an int would fail the cast.
            Rewired.ReInput.SetActions(typeof(Cooking.CookAction).GetFields().Where(f => f.IsLiteral).ToDictionary(f => f.Name, f => (int)f.GetRawConstantValue()));
            SceneList.Register();
            SceneManager.LoadScene(sceneIndex);
            // One frame runs right after the load, so the scene exists before the first command.
            PlayerLoop.Step(FrameTime);
        }

        public void Execute(string line)
        {
            // A null separator splits on any whitespace, so "press  Interact" gives command
            // "press" and args ["Interact"]; blank lines and lines starting with # do nothing.
            var parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return;
            // Only the command is lowercased; arguments keep their case. Any exception, a missing
            // argument included, becomes an error line and the session goes on.
            try { Run(parts[0].ToLowerInvariant(), parts.Skip(1).ToArray()); }
            catch (Exception e) { output.WriteLine($"error: {e.Message}"); }
            // Checked after every line, even a failed one.
            if (Application.quitRequested) Quit = true;
        }

        void Run(string command, string[] args)
        {
            // Input commands step at least one frame so the game sees the change; press and key
            // step two, one with the input down and one with it up, while hold and release leave
            // the state in place for later commands.
            switch (command)
            {
                case "wait": PlayerLoop.Run(Number(args, 0), FrameTime); break;
                case "mouse": Input.mousePosition = new Vector3(Number(args, 0), Number(args, 1), 0); Frame(); break;
                // Arguments are joined with spaces, so names like Recipe Paper work.
                case "point": Point(Find(string.Join(" ", args))); break;
                case "press": Rewired.ReInput.SetButton(args[0], true); Frame(); Rewired.ReInput.SetButton(args[0], false); Frame(); break;
                case "hold": Rewired.ReInput.SetButton(args[0], true); Frame(); break;
                case "release": Rewired.ReInput.SetButton(args[0], false); Frame(); break;
                case "axis": Rewired.ReInput.SetAxis(args[0], Number(args, 1)); Frame(); break;
                // Key names parse ignoring case.
                case "key": var k = (KeyCode)Enum.Parse(typeof(KeyCode), args[0], true); Input.SetKey(k, true); Frame(); Input.SetKey(k, false); Frame(); break;
                case "click": UnityEngine.EventSystems.UIInput.Click(Find(string.Join(" ", args))); Frame(); break;
                case "show": if (args.Length == 0) ShowHierarchy(); else ShowObject(Find(string.Join(" ", args))); break;
                case "quit": Quit = true; break;
                default: output.WriteLine($"unknown command: {command}"); break;
            }
        }

        static void Frame() => PlayerLoop.Step(FrameTime);
        /// <summary>
        /// Invariant culture makes "0.5" parse the same under any locale.
        /// </summary>
        static float Number(string[] args, int i) => float.Parse(args[i], CultureInfo.InvariantCulture);

        /// <summary>An object by name or by path (a/b/c), active ones first; name#2 is the second of that name.</summary>
        public static GameObject Find(string name)
        {
            // Includes inactive objects; the stable sort puts active ones first without reordering
            // within each group.
            var all = Object.FindObjectsOfType<Transform>(true).OrderByDescending(t => t.gameObject.activeInHierarchy);
            // "Plate#2" matches as name Plate and skips one hit; "#0" gives a negative skip, which
            // skips nothing.
            var nth = System.Text.RegularExpressions.Regex.Match(name, @"^(.+)#(\d+)$");
            if (nth.Success) name = nth.Groups[1].Value;
            // A hit is an exact name, a path ending in /name, or the full path.
            var found = all.Where(t => t.name == name || Path(t).EndsWith("/" + name) || Path(t) == name).Skip(nth.Success ? int.Parse(nth.Groups[2].Value) - 1 : 0).FirstOrDefault();
            // Execute reports this as an error line.
            if (found == null) throw new ArgumentException($"no object named {name}");
            return found.gameObject;
        }

        /// <summary>
        /// Builds the path recursively from the root, with names joined by /.
        /// </summary>
        static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        /// <summary>Puts the pointer on the object's screen position through the live camera.</summary>
        void Point(GameObject go)
        {
            var renderer = go.GetComponentInChildren<Renderer>();
            var collider = go.GetComponentInChildren<Collider>();
            // Prefers a collider's bounds centre, then a renderer's, then the object's own
            // position.
            var world = collider != null ? collider.bounds.center : renderer != null ? renderer.bounds.center : go.transform.position;
            // Goes through Camera.main and drops the depth from the result.
            var screen = Camera.main.WorldToScreenPoint(world);
            Input.mousePosition = new Vector3(screen.x, screen.y, 0);
            output.WriteLine($"pointer at {screen.x:0} {screen.y:0}");
            Frame();
        }

        void ShowHierarchy()
        {
            // Inactive objects are included; roots are grouped by their scene's name.
            var scenes = Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null).GroupBy(t => t.gameObject.scene.name);
            foreach (var scene in scenes)
            {
                output.WriteLine($"[{scene.Key}]");
                foreach (var root in scene) ShowTree(root, 1);
            }
        }

        void ShowTree(Transform t, int depth)
        {
            var comps = t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name);
            // Two spaces per level; "(inactive)" uses activeSelf, so a child under an inactive
            // parent is not marked.
            output.WriteLine($"{new string(' ', depth * 2)}{t.name}{(t.gameObject.activeSelf ? "" : " (inactive)")} [{string.Join(", ", comps)}]");
            foreach (Transform child in t) ShowTree(child, depth + 1);
        }

        void ShowObject(GameObject go)
        {
            output.WriteLine($"{Path(go.transform)} active={go.activeInHierarchy} layer={go.layer} tag={go.tag} position={go.transform.position}");
            foreach (var c in go.GetComponents<Component>())
            {
                output.WriteLine($"  {c.GetType().Name}");
                // For engine types only: walks base types until MonoBehaviour or one of its bases,
                // printing public declared properties that are strings or value types other than
                // Matrix4x4.
                for (var type = c.GetType(); type.Assembly == typeof(Object).Assembly && !type.IsAssignableFrom(typeof(MonoBehaviour)); type = type.BaseType)
                    foreach (var p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (p.GetIndexParameters().Length == 0 && (p.PropertyType.IsValueType && p.PropertyType != typeof(Matrix4x4) || p.PropertyType == typeof(string)))
                            output.WriteLine($"    {p.Name} = {Describe(p.GetValue(c))}");
                // For the game's types: walks up to the first engine type, printing every declared
                // instance field; a field named <Speed>k__BackingField prints as Speed, and other
                // names containing < are skipped.
                for (var type = c.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.Name.Contains("<") || f.Name.EndsWith("k__BackingField")) // auto-properties under their own names
                            output.WriteLine($"    {f.Name.Replace(">k__BackingField", "").TrimStart('<')} = {Describe(f.GetValue(c))}");
            }
        }

        /// <summary>
        /// Case order matters: Object and string come before IEnumerable because strings are
        /// enumerable, and the Unity bool check prints a destroyed object as null. Generic type
        /// names drop their `1 suffix; a collection shows at most 8 items and then ", ...", and
        /// counting them walks it in full.
        /// </summary>
        static string Describe(object v) => v switch
        {
            null => "null",
            Object o => o ? o.name : "null",
            string s => $"\"{s}\"",
            // A state machine shows its state, a cached value its current value.
            _ when (v.GetType().GetProperty("CurrentStateID") ?? v.GetType().GetProperty("Curr")) is PropertyInfo p => $"{v.GetType().Name.Split('`')[0]} {Describe(p.GetValue(v))}",
            System.Collections.IEnumerable a => $"[{string.Join(", ", a.Cast<object>().Take(8).Select(Describe))}{(a.Cast<object>().Count() > 8 ? ", ..." : "")}]",
            // The game's own serializable values (e.g. a food's cooking state) show their public fields.
            _ when v.GetType().IsSerializable && v.GetType().Assembly == typeof(Cooking.FoodState).Assembly && !v.GetType().IsEnum =>
                $"{{{string.Join(", ", v.GetType().GetFields().Where(f => !f.IsStatic).Select(f => $"{f.Name}={Describe(f.GetValue(v))}"))}}}",
            _ => v.ToString(),
        };
    }
}

// Stand-in for Yarn Spinner for Unity (Yarn, Yarn.Unity): the runner plays nodes of the plain dialogue files of its
// YarnProject (sourceScripts) in a subset of the language: `title:` headers, `---`/`===` bodies, `Name: text` lines,
// `-> option` groups with indented bodies, `<<command args>>` (registered handlers, waiting for returned coroutines),
// `<<jump Node>>`, `<<stop>>` and `<<set $var to value>>`. Lines go to every enabled dialogue view and the runner goes
// on when all of them have finished and dismissed the line; options go to RunOptions and the chosen body runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Yarn.Markup;

namespace Yarn
{
    public class Dialogue
    {
        public bool IsActive { get; internal set; }
    }
}

namespace Yarn.Unity
{
    internal sealed class Statement
    {
        public string id, text;
        public bool command;
        public List<Statement> options, body;
    }

    public class YarnProject : ScriptableObject
    {
        public TextAsset[] sourceScripts = new TextAsset[0];
        [NonSerialized] Dictionary<string, List<Statement>> nodes;

        internal Dictionary<string, List<Statement>> Nodes => nodes ??= Parse();

        Dictionary<string, List<Statement>> Parse()
        {
            var result = new Dictionary<string, List<Statement>>();
            foreach (var script in sourceScripts)
            {
                string title = null;
                List<(int indent, string text)> lines = null;
                foreach (var raw in script.text.Replace("\r", "").Split('\n'))
                {
                    var t = raw.Trim();
                    if (lines == null)
                    {
                        if (t == "---") lines = new List<(int, string)>();
                        else if (t.StartsWith("title:")) title = t.Substring(6).Trim();
                    }
                    else if (t == "===")
                    {
                        int i = 0, n = 0;
                        result[title] = Block(lines, ref i, 0, title, ref n);
                        lines = null;
                    }
                    else if (t != "" && !t.StartsWith("//")) lines.Add((raw.TakeWhile(char.IsWhiteSpace).Sum(c => c == '\t' ? 4 : 1), t));
                }
            }
            return result;
        }

        static List<Statement> Block(List<(int indent, string text)> lines, ref int i, int indent, string node, ref int n)
        {
            var block = new List<Statement>();
            while (i < lines.Count && lines[i].indent >= indent)
            {
                var (at, t) = lines[i];
                if (t.StartsWith("->"))
                {
                    var group = new Statement { options = new List<Statement>() };
                    while (i < lines.Count && lines[i].indent == at && lines[i].text.StartsWith("->"))
                    {
                        var option = new Statement { id = $"line:{node}-{n++}", text = lines[i++].text.Substring(2).Trim() };
                        option.body = Block(lines, ref i, at + 1, node, ref n);
                        group.options.Add(option);
                    }
                    block.Add(group);
                    continue;
                }
                i++;
                bool command = t.StartsWith("<<") && t.EndsWith(">>");
                // Hashtags such as #line: stay in the delivered text here, and the ID is always
                // made up from the node name and a running count; Yarn Spinner moves hashtags into
                // the line's metadata and takes the ID from the #line tag.
                block.Add(command ? new Statement { command = true, text = t.Substring(2, t.Length - 4).Trim() } : new Statement { id = $"line:{node}-{n++}", text = t });
            }
            return block;
        }
    }

    public class LocalizedLine
    {
        public string TextID;
        public MarkupParseResult Text;

        /// <summary>
        /// Inline expressions such as {$gold} are not substituted in this stub and reach the views
        /// as written, unlike Yarn Spinner, which evaluates them before the line is delivered.
        /// </summary>
        internal LocalizedLine(string id, string text) { TextID = id; Text = MarkupParseResult.Parse(text); }
    }

    public class DialogueOption
    {
        public int DialogueOptionID;
        public string TextID;
        public LocalizedLine Line;
    }

    public abstract class DialogueViewBase : MonoBehaviour
    {
        public virtual void DialogueStarted() { }
        public virtual void RunLine(LocalizedLine dialogueLine, Action onDialogueLineFinished) => onDialogueLineFinished();
        public virtual void DismissLine(Action onDismissalComplete) => onDismissalComplete();
        public virtual void RunOptions(DialogueOption[] dialogueOptions, Action<int> onOptionSelected) { }
        public virtual void DialogueComplete() { }
    }

    public abstract class VariableStorageBehaviour : MonoBehaviour
    {
        readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        public bool TryGetValue<T>(string variableName, out T result)
        {
            bool found = variables.TryGetValue(variableName, out var value) && value is T;
            result = found ? (T)value : default;
            return found;
        }

        public void SetValue(string variableName, string stringValue) => variables[variableName] = stringValue;
        public void SetValue(string variableName, float floatValue) => variables[variableName] = floatValue;
        public void SetValue(string variableName, bool boolValue) => variables[variableName] = boolValue;
    }

    public class InMemoryVariableStorage : VariableStorageBehaviour { }

    public class DialogueRunner : MonoBehaviour
    {
        public YarnProject yarnProject;
        public VariableStorageBehaviour variableStorage;
        public DialogueViewBase[] dialogueViews = new DialogueViewBase[0];
        public string startNode = "Start";
        public bool startAutomatically = true;
        /// <summary>The chosen option is delivered to the views as a line (with no speaker) before its body runs.</summary>
        public bool runSelectedOptionAsLine;
        readonly Dictionary<string, Delegate> commands = new Dictionary<string, Delegate>();
        Coroutine running;
        string jump;
        bool stopping;

        public Dialogue Dialogue { get; } = new Dialogue();

        void Start()
        {
            if (startAutomatically) StartDialogue(startNode);
        }

        public void AddCommandHandler(string commandName, Action handler) => commands[commandName] = handler;
        public void AddCommandHandler(string commandName, Func<Coroutine> handler) => commands[commandName] = handler;
        public void AddCommandHandler<T1>(string commandName, Action<T1> handler) => commands[commandName] = handler;
        public void AddCommandHandler<T1>(string commandName, Func<T1, Coroutine> handler) => commands[commandName] = handler;
        public void AddCommandHandler<T1, T2>(string commandName, Func<T1, T2, Coroutine> handler) => commands[commandName] = handler;

        public void StartDialogue(string startNode)
        {
            if (Dialogue.IsActive)
            {
                Debug.LogError("Can't start a dialogue that is already running");
                return;
            }
            Dialogue.IsActive = true;
            foreach (var view in Views()) view.DialogueStarted();
            running = StartCoroutine(Run(startNode));
        }

        public void Stop()
        {
            if (!Dialogue.IsActive) return;
            if (running != null) StopCoroutine(running);
            Complete();
        }

        void Complete()
        {
            running = null;
            Dialogue.IsActive = false;
            foreach (var view in Views()) view.DialogueComplete();
        }

        DialogueViewBase[] Views() => dialogueViews.Where(v => v != null && v.enabled).ToArray();

        IEnumerator Run(string node)
        {
            for (jump = node, stopping = false; jump != null && !stopping;)
            {
                if (!yarnProject.Nodes.TryGetValue(node = jump, out var body))
                {
                    Debug.LogError($"No node named {node} has been loaded.");
                    break;
                }
                jump = null;
                yield return RunBlock(body);
            }
            Complete();
        }

        IEnumerator RunBlock(List<Statement> block)
        {
            foreach (var s in block)
            {
                if (jump != null || stopping) yield break;
                if (s.options != null)
                {
                    var options = s.options.Select((o, i) => new DialogueOption { DialogueOptionID = i, TextID = o.id, Line = new LocalizedLine(o.id, o.text) }).ToArray();
                    int chosen = -1;
                    bool waiting = false;
                    foreach (var view in Views()) view.RunOptions(options, i => { chosen = i; if (waiting) PlayerLoop.Resume(running); });
                    waiting = true;
                    yield return new WaitUntil(() => chosen >= 0);
                    if (runSelectedOptionAsLine) yield return RunLine(options[chosen].Line);
                    yield return RunBlock(s.options[chosen].body);
                }
                else if (s.command) yield return Command(s.text);
                else yield return RunLine(new LocalizedLine(s.id, s.text));
            }
        }

        IEnumerator RunLine(LocalizedLine line)
        {
            yield return AllViews((view, done) => view.RunLine(line, done));
            yield return AllViews((view, done) => view.DismissLine(done));
        }

        IEnumerator AllViews(Action<DialogueViewBase, Action> call)
        {
            // Like Yarn Spinner, the dialogue goes on from the view's callback, in the same frame.
            var views = Views();
            int pending = views.Length;
            bool waiting = false;
            foreach (var view in views) call(view, () => { if (--pending <= 0 && waiting) PlayerLoop.Resume(running); });
            waiting = true;
            yield return new WaitUntil(() => pending <= 0);
        }

        IEnumerator Command(string text)
        {
            var args = Regex.Matches(text, "\"([^\"]*)\"|\\S+").Cast<Match>().Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
            // Only jump, stop and set are built in here; Yarn Spinner's built-in wait command is
            // missing, so <<wait 1>> logs the not-found error unless a handler named wait is
            // added.
            switch (args[0])
            {
                case "jump": jump = args[1]; yield break;
                case "stop": stopping = true; yield break;
                // Only the last token is stored, so <<set $x to $y + 1>> stores the float 1 in
                // this stub, where Yarn Spinner evaluates the whole expression.
                case "set": Set(args[1], args[args.Length - 1]); yield break;
            }
            if (!commands.TryGetValue(args[0], out var handler))
            {
                Debug.LogError($"No Command <<{args[0]}>> was found. Did you remember to use the YarnCommand attribute or AddCommandHandler() function in C#?");
                yield break;
            }
            var parameters = handler.GetType().GetMethod("Invoke").GetParameters();
            var values = parameters.Select((p, i) => Convert.ChangeType(args[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            if (handler.DynamicInvoke(values) is Coroutine coroutine) yield return coroutine;
        }

        void Set(string name, string value)
        {
            if (variableStorage == null) variableStorage = gameObject.AddComponent<InMemoryVariableStorage>();
            if (bool.TryParse(value, out var b)) variableStorage.SetValue(name, b);
            else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) variableStorage.SetValue(name, f);
            else variableStorage.SetValue(name, value);
        }
    }
}

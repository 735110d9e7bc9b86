// Stand-in for Rewired: one shared input state (action id -> value and the controller type that gave it) that the host
// sets; every Player reads it. Button down/up edges compare this frame with the previous one (rolled before Update).
// Action names map to ids through the table the host registers from the game's action constants.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2, Custom = 20 }

    public struct InputActionSourceData
    {
        public ControllerType controllerType { get; internal set; }
    }

    public static class ReInput
    {
        public sealed class PlayerHelper
        {
            internal readonly Player[] players = { new Player(0, "Player0") };
            internal readonly Player system = new Player(9999999, "System");
            public int playerCount => players.Length;
            public IList<Player> Players => players;
            public IList<Player> AllPlayers => new List<Player> { system }.Concat(players).ToList();
            public Player SystemPlayer => system;
            public Player GetPlayer(int playerId) => playerId == system.id ? system : players.FirstOrDefault(p => p.id == playerId);
            public Player GetPlayer(string playerName) => AllPlayers.FirstOrDefault(p => p.name == playerName);
        }

        static readonly PlayerHelper helper = new PlayerHelper();
        public static PlayerHelper players => helper;
        public static bool isReady => true;

        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, (float value, ControllerType source)> pending = new Dictionary<int, (float, ControllerType)>();
        internal static Dictionary<int, (float value, ControllerType source)> current = new Dictionary<int, (float, ControllerType)>();
        internal static Dictionary<int, (float value, ControllerType source)> previous = new Dictionary<int, (float, ControllerType)>();
        static int nextUnnamed = 1 << 20;

        static ReInput()
        {
            PlayerLoop.BeforeUpdate += Roll;
            PlayerLoop.OnReset += () => { pending.Clear(); current.Clear(); previous.Clear(); };
        }
        static void Roll() { previous = current; current = new Dictionary<int, (float, ControllerType)>(pending); }

        // Host-facing: the action table (name -> id), and the state of an action as it will be read from the next frame on.
        public static void SetActions(IDictionary<string, int> actions) { foreach (var kv in actions) ids[kv.Key] = kv.Value; }
        public static void SetButton(int actionId, bool down, ControllerType source = ControllerType.Keyboard) => SetAxis(actionId, down ? 1f : 0f, source);
        public static void SetButton(string actionName, bool down, ControllerType source = ControllerType.Keyboard) => SetButton(ActionId(actionName), down, source);
        public static void SetAxis(int actionId, float value, ControllerType source = ControllerType.Keyboard)
        {
            if (value == 0f) pending.Remove(actionId); else pending[actionId] = (value, source);
        }
        public static void SetAxis(string actionName, float value, ControllerType source = ControllerType.Keyboard) => SetAxis(ActionId(actionName), value, source);
        public static void ReleaseAll() => pending.Clear();
        public static IReadOnlyDictionary<string, int> Actions => ids;

        // An unknown name gets its own id, so a name the table lacks still works between the host and the game.
        public static int ActionId(string actionName)
        {
            if (int.TryParse(actionName, out var id)) return id;
            if (!ids.TryGetValue(actionName, out id)) ids[actionName] = id = nextUnnamed++;
            return id;
        }
    }

    public class Player
    {
        internal Player(int id, string name) { this.id = id; this.name = name; }
        public int id { get; }
        public string name { get; set; }

        static float Now(int a) => ReInput.current.TryGetValue(a, out var v) ? v.value : 0f;
        static float Before(int a) => ReInput.previous.TryGetValue(a, out var v) ? v.value : 0f;
        static int Id(string a) => ReInput.ActionId(a);

        public bool GetButton(int actionId) => Now(actionId) != 0f;
        public bool GetButton(string actionName) => GetButton(Id(actionName));
        public bool GetButtonDown(int actionId) => Now(actionId) != 0f && Before(actionId) == 0f;
        public bool GetButtonDown(string actionName) => GetButtonDown(Id(actionName));
        public bool GetButtonUp(int actionId) => Now(actionId) == 0f && Before(actionId) != 0f;
        public bool GetButtonUp(string actionName) => GetButtonUp(Id(actionName));
        public bool GetAnyButtonDown() => ReInput.current.Keys.Any(a => Before(a) == 0f);
        public bool GetAnyButton() => ReInput.current.Count > 0;
        public float GetAxis(int actionId) => Now(actionId);
        public float GetAxis(string actionName) => GetAxis(Id(actionName));
        public float GetAxisRaw(int actionId) => Now(actionId);
        public float GetAxisDelta(int actionId) => Now(actionId) - Before(actionId);
        public Vector2 GetAxis2D(int xAxisActionId, int yAxisActionId) => new Vector2(Now(xAxisActionId), Now(yAxisActionId));

        // The sources giving the action a value this frame (none while it is idle).
        public IList<InputActionSourceData> GetCurrentInputSources(int actionId)
            => ReInput.current.TryGetValue(actionId, out var v) ? new List<InputActionSourceData> { new InputActionSourceData { controllerType = v.source } } : new List<InputActionSourceData>();
        public bool IsCurrentInputSource(int actionId, ControllerType controllerType) => ReInput.current.TryGetValue(actionId, out var v) && v.source == controllerType;
    }
}

namespace Rewired.Utils
{
    // The game imports this namespace without using a type from it.
    public static class MathTools { }
}

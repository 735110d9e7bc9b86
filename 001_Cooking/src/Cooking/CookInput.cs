/*
 * Stores the first Rewired player in a static field when the singleton starts, hides the system
 * cursor, and reports whether an action's current input comes from a joystick or a mouse.
 */
using Rewired;
using UnityEngine;

namespace Cooking
{
    public class CookInput: MonoSingleton<CookInput>
    {
        public static Player Player;
        public const int Press = CookAction.Press, Lean = CookAction.Lean, MouseWheelVertical = CookAction.MouseWheelVertical;

        public static class Action
        {
            public const int Drag = CookAction.Drag;
        }

        void Start()
        {
            Player = ReInput.players.GetPlayer(0);
            Cursor.visible = false;
        }
        
        
        /// <summary>
        /// These helpers read the static Player, which stays null until Start has run.
        /// </summary>
        public static bool IsController(int action) => Player.IsCurrentInputSource(action, ControllerType.Joystick);
        public static bool IsMouse(int action) => Player.IsCurrentInputSource(action, ControllerType.Mouse);
        /// <summary>
        /// Whether the pointer moves by a joystick.
        /// </summary>
        public static bool IsController() => IsController(CookAction.MoveX) || IsController(CookAction.MoveZ);
    }
}

/*
 * Holds the integer input action ids as named constants; GameAction repeats the Interact id as an
 * enum member.
 */
namespace Cooking
{
    /// <summary>
    /// Rewired action ids.
    /// </summary>
    public static class CookAction
    {
        public const int Drag = 0;
        public const int Press = 1;
        public const int Lean = 2;
        public const int Down = 3;
        public const int RotateY = 4;
        public const int RedoCurrent = 5;
        public const int MouseWheelVertical = 6;
        public const int MoveX = 7;
        public const int MoveZ = 8;
        public const int Interact = 12;
    }

    public enum GameAction
    {
        /// <summary>
        /// Defined from the constant, so this enum value always equals CookAction.Interact, which
        /// is 12.
        /// </summary>
        Interact = CookAction.Interact
    }
}

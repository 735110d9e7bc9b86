using UnityEngine;

namespace Cyletix.Extensions
{
    public static class DebugExtensions
    {
        /// <summary>
        /// Extension form of DebugHelper.DrawMarkLine: a cross in the XZ plane at position.
        /// </summary>
        public static void DrawMarkLine(this Vector3 position, float size, Color color, float duration)
        {
            DebugHelper.DrawMarkLine(position, size, color, duration);
        }
    }
}

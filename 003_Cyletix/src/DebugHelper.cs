/*
 * Draws short debug marks in the Scene view: either a segment through a point, or a cross lying in
 * the XZ plane.
 */
using UnityEngine;

namespace Cyletix
{
    public static class DebugHelper
    {
        public static void DrawMarkLine(Vector3 position, Vector3 dir, Color color, float duration)
        {
            // The segment spans twice dir, centred on position.
            Debug.DrawLine(position + dir, position - dir, color, duration);
        }

        public static void DrawMarkLine(Vector3 position, float size, Color color, float duration)
        {
            DrawMarkLine(position, Vector3.right * size, color, duration);
            DrawMarkLine(position, Vector3.forward * size, color, duration);
        }
    }
}

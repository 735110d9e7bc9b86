using UnityEngine;

namespace Cyletix
{
    /// <summary>
    /// Masks are bit masks (1 &lt;&lt; layer); only HasLayer and LayerToLayerMask take a layer index.
    /// </summary>
    public static class LayerMaskHelper
    {
        public const int Nothing = 0;

        public static bool HasLayer(int mask, int layer)
        {
            return (mask & (1 << layer)) != 0;
        }

        /// <summary>
        /// Clears from mask every bit set in masks.
        /// </summary>
        public static int Remove(int mask, params int[] masks)
        {
            foreach (var m in masks)
            {
                mask &= ~m;
            }
            return mask;
        }

        public static int Add(params int[] masks)
        {
            int mask = Nothing;
            foreach (var m in masks)
            {
                mask |= m;
            }
            return mask;
        }

        public static LayerMask LayerToLayerMask(int layer)
        {
            return 1 << layer;
        }
    }
}

/*
 * Returns a new color with the same RGB and only its alpha replaced.
 */
using UnityEngine;

namespace Cyletix
{
    public static class ColorHelper
    {
        public static Color AlphaTo(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }
    }
}

/*
 * Sphere-casts a 0.01 radius up to 2 units along the main camera's cursor ray, defaulting to
 * Unity's default raycast layers, with grey editor-only preview.
 */
using Cameras;
using Cyletix;
using RotaryHeart.Lib.PhysicsExtension;
using UnityEngine;

namespace Cooking.Helpers
{
    public static class RayHelper
    {
        public static bool GeneralRaycast(out RaycastHit hit, int layerMask = UnityEngine.Physics.DefaultRaycastLayers)
        {
            var ray = BaseCursorManager.GetPerspectiveRay(CamerasManager.MainCam);
            return RotaryHeart.Lib.PhysicsExtension.Physics.SphereCast(ray, 0.01f, out hit, 2.0f, layerMask, PreviewCondition.Editor, 0f, Color.grey);
        }
    }
}

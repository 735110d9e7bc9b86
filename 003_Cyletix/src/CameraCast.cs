using System.Collections.Generic;
using UnityEngine;

namespace Cyletix
{
    public class CameraCastInfo
    {
        public GameObject gameObject;
        /// <summary>
        /// The first collider of gameObject that a ray hit.
        /// </summary>
        public Collider collider;
        /// <summary>
        /// How many grid cells' rays hit this object.
        /// </summary>
        public int hitBoxes;
    }

    public static class CameraCast
    {
        /// <summary>
        /// Casts one ray through the centre of each cell of a resolution x resolution grid that
        /// covers the viewport square from viewportStart to viewportStart + viewportSize (0.1 and
        /// 0.8 put the rays of a 4 x 4 grid at 0.2, 0.4, 0.6 and 0.8). A ray stops at the first
        /// collider in rayMask; that hit is counted in result, keyed by the collider's GameObject,
        /// only when its layer is in targetMask.
        /// </summary>
        public static void CastAll(Camera camera, Dictionary<GameObject, CameraCastInfo> result, LayerMask rayMask, LayerMask targetMask, float maxDistance, float viewportStart, int resolution, float viewportSize)
        {
            float cell = viewportSize / resolution;
            for (int x = 0; x < resolution; x++)
            {
                for (int y = 0; y < resolution; y++)
                {
                    var viewportPoint = new Vector3(viewportStart + (x + 0.5f) * cell, viewportStart + (y + 0.5f) * cell, 0);
                    var ray = camera.ViewportPointToRay(viewportPoint);
                    if (!Physics.Raycast(ray, out var hit, maxDistance, rayMask))
                        continue;
                    var go = hit.collider.gameObject;
                    if (!LayerMaskHelper.HasLayer(targetMask, go.layer))
                        continue;
                    if (!result.TryGetValue(go, out var info))
                    {
                        info = new CameraCastInfo { gameObject = go, collider = hit.collider };
                        result.Add(go, info);
                    }
                    info.hitBoxes++;
                }
            }
        }
    }
}

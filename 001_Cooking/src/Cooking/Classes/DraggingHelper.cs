/*
 * Finds where the cursor's ray from the main camera first meets the assigned colliders, testing
 * each collider on its own up to 4 units away and keeping the nearest hit point.
 */
using Cameras;
using Cyletix;
using System;
using UnityEngine;

namespace Cooking.Classes
{
    [Serializable]
    public class DraggingHelper
    {
        public Collider[] colliders;

        public bool GetDragPosition(out Vector3 pos)
        {
            var ray = BaseCursorManager.GetPerspectiveRay(CamerasManager.MainCam);
            float minDistance = float.PositiveInfinity;
            pos = Vector3.zero;
            bool foundPoint = false;
            foreach (var col in colliders)
            {
                RaycastHit hit;
                // note: 这里不用 layer mask 有分开调的情况
                if (col.Raycast(ray, out hit, 4.0f))
                {
                    // The smallest hit.distance wins; with no hit, pos stays Vector3.zero and
                    // false is returned.
                    if(hit.distance < minDistance)
                    {
                        pos = hit.point;
                        minDistance = hit.distance;
                        foundPoint = true;

                        VariableWatcher.Watch("drag hit", hit.collider.name);
                    }
                }
            }
            return foundPoint;
        }
    }
}

/*
 * Returns the component of type T under the cursor: a raycast on rayLayerMask, accepted only when
 * the hit collider's layer is in targetLayerMask, looked up with GetComponentInParent.
 */
using Cyletix;
using System;
using UnityEngine;

namespace Cooking.Classes
{
    public class Highlighter<TOutliner, TTarget> where TOutliner : Outliner
    {
    }

    [Serializable]
    public class HighlightHelper<T> where T : MonoBehaviour
    {
        public LayerMask rayLayerMask;
        public LayerMask targetLayerMask;
        protected Collider lastHitCollider;
        protected T target;

        public T GetHighlight()
        {
            if (MonoSingleton<BaseCursorManager>.Instance.Raycast(out var hit, rayLayerMask, 0, false))
            {
                var col = hit.collider;
                // The same collider as last time returns the cached target without a new lookup; a
                // miss returns null but keeps the cache, so returning to that collider reuses it.
                if (lastHitCollider == col)
                {
                    return target;
                }
                lastHitCollider = col;

                // 打到了可高亮的物体上
                if (LayerMaskHelper.HasLayer(targetLayerMask, col.gameObject.layer))
                {
                    target = hit.collider.GetComponentInParent<T>();
                }
                else
                {
                    target = null;
                }

                return target;
            }
            return null;
        }
    }
}

/*
 * Outlines this object's child renderers through the OutlineCamera singleton while the component
 * is enabled, and removes the outlines when it is disabled. Awake collects the renderers once.
 */
using Cyletix;
using System.Linq;
using UnityEngine;

namespace Cooking.BetterOutline
{
    public class OutlineComponent : MonoBehaviour
    {
        [SerializeField] private LayerMask excludeLayers;
        private Renderer[] renderers;

        private bool isHighlighting;

        private void Awake()
        {
            renderers = GetComponentsInChildren<Renderer>();
            // Renderers on a layer in excludeLayers are dropped; with an empty mask every child
            // renderer is kept.
            if (excludeLayers != LayerMaskHelper.Nothing)
            {
                renderers = renderers.Filter(r => !LayerMaskHelper.HasLayer(excludeLayers, r.gameObject.layer))
                    .ToArray();
            }
        }

        private void OnEnable()
        {
            foreach (var childRenderer in renderers)
            {
                OutlineCamera.Instance.SetOutline(childRenderer.gameObject, true);
            }
            isHighlighting = true;
        }

        private void OnDisable()
        {
            isHighlighting = false;
            if (!OutlineCamera.Instance)
            {
                return;
            }

            foreach (var childRenderer in renderers)
            {
                OutlineCamera.Instance.SetOutline(childRenderer.gameObject, false);
            }
        }

        /// <summary>
        /// OnDisable clears outlines only for the current array, so swapping it while enabled
        /// leaves the old renderers outlined.
        /// </summary>
        public void ResetRenders(Renderer[] renderers)
        {
            this.renderers = renderers;
        }
    }
}

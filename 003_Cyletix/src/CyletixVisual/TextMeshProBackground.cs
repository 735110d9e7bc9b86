/*
 * Keeps a box behind a TextMeshPro text, sized to the text bounds plus padding and placed by its
 * vertical alignment. Awake runs Setup, which finds the text component, builds a shadowless cube
 * child with no collider when no background is assigned, and sizes it once. After that, Resize has
 * to be called whenever the text changes, because nothing here calls it again. Enabling or
 * disabling the component shows or hides the background object.
 */
using Cyletix.Extensions;
using TMPro;
using UnityEngine;

namespace Cyletix.CyletixVisual
{
    public class TextMeshProBackground : MonoBehaviour
    {
        [SerializeField]
        protected TMP_Text textComp;
        [SerializeField]
        protected Transform background;
        [SerializeField]
        protected Vector2 padding;
        [SerializeField]
        protected Vector3 offset;
        void Awake()
        {
            // Builds the background cube when none is assigned.
            Setup();
        }
        void OnEnable()
        {
            background.gameObject.SetActive(true);
        }
        void OnDisable()
        {
            background.gameObject.SetActive(false);
        }

        /// <summary>
        /// if changed text
        /// </summary>
        public void Resize()
        {
            // Does nothing before the text has a mesh, so the background keeps its last size and
            // position.
            if (textComp.mesh)
            {
                var bound = textComp.textBounds;
                var size = bound.size;
                var pos = Vector3.zero;
                // The box shifts half the text height away from the alignment edge, and the pivot
                // moves to that edge. For example, Top alignment with text 2 units tall puts the
                // box at y = -1 under a top pivot. Alignments other than these three leave y at 0
                // and the pivot unchanged.
                switch (textComp.verticalAlignment)
                {
                    case VerticalAlignmentOptions.Top:
                        pos.y = -size.y / 2;
                        textComp.rectTransform.SetPivotY(1);
                        break;
                    case VerticalAlignmentOptions.Bottom:
                        pos.y = size.y / 2;
                        textComp.rectTransform.SetPivotY(0);
                        break;
                    case VerticalAlignmentOptions.Middle:
                        pos.y = 0;
                        textComp.rectTransform.SetPivotY(0.5f);
                        break;
                }
                background.localPosition = pos+ offset;
                size.x += padding.x;
                size.y += padding.y;
                // Depth is set to 1 so the cube keeps a thickness, since the text bounds are flat.
                size.z = 1;
                background.localScale = size;
            }
        }
        void Setup()
        {
            if (textComp == null)
                textComp = GetComponent<TMP_Text>();
            if (background == null)
            {
                var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
                // The collider is removed so the background takes no part in physics.
                GeneratorHelper.UniversalDestroy(cube.GetComponent<Collider>());
                var meshRenderer = cube.GetComponent<Renderer>();

                meshRenderer.receiveShadows = false;
                meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

                cube.layer = gameObject.layer;
                background = cube.transform;
                background.parent = transform;
                background.localPosition = Vector3.zero;
                background.localRotation = Quaternion.identity;
            }
            Resize();
        }
    }
}

/*
 * Poster sprite holding a credits text. Highlighting tweens it 0.01 units against its forward axis
 * over 0.3 seconds, and un-highlighting tweens it back.
 */
using DG.Tweening;
using UnityEngine;

namespace Cooking
{
    public class PosterController : MonoBehaviour, IHighlightable
    {
        [TextArea(3, 5)]
        [SerializeField] public string text;
        protected SpriteRenderer spriteRenderer;
        protected float originalScale;
        protected Vector3 defaultPos;

        void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            var t = transform;
            // Each sorting order step shifts the resting point 0.001 against forward; for example,
            // order 3 gives 0.003.
            defaultPos = t.position - t.forward * 0.001f * spriteRenderer.sortingOrder;
            t.position = defaultPos;
            originalScale = t.localScale.x;
            
            // "Name (role)" becomes "Name <size=0.3>(role)</size>", which shrinks bracketed parts
            // in the text mesh.
            text = text.Replace("(", "<size=0.3>(").Replace(")", ")</size>");
        }
        
        private Tweener tweener;
        public void SetHighlight(bool toHighlight)
        {
            // Killing the running tween lets a fast toggle start from wherever the poster
            // currently is.
            tweener?.Kill();

            if (toHighlight)
            {
                tweener = transform.DOMove(defaultPos - 0.01f * transform.forward, 0.3f);
            }
            else
            {
                tweener = transform.DOMove(defaultPos, 0.3f);
            }
        }
    }
}

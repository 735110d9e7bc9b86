using System;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Shows one annotation next to a collider.
    /// </summary>
    [Serializable]
    public class AnnotationHelper
    {
        [SerializeField] protected Annotation annotation;

        /// <summary>
        /// Places the annotation at the anchor's bounds centre plus offset, then reveals the text.
        /// </summary>
        public void ShowText(Collider anchor, string text, Vector3 offset)
        {
            annotation.transform.position = anchor.bounds.center + offset;
            annotation.SetActive(true, text);
        }

        public void HideText()
        {
            annotation.SetActive(false);
        }
    }
}

using UnityEngine;

namespace Cyletix.Extensions
{
    public static class TransformExtensions
    {
        public static void SetLocalScaleY(this Transform transform, float y)
        {
            var scale = transform.localScale;
            scale.y = y;
            transform.localScale = scale;
        }

        public static void SetLocalPositionY(this Transform transform, float y)
        {
            var position = transform.localPosition;
            position.y = y;
            transform.localPosition = position;
        }

        public static void SetLocalPositionZ(this Transform transform, float z)
        {
            var position = transform.localPosition;
            position.z = z;
            transform.localPosition = position;
        }

        /// <summary>
        /// Sets, not adds: the transform takes its rest pose (local position zero, no local
        /// rotation) turned by angle degrees about axis through localPivot, all in the parent's
        /// space. Calling it again with another angle replaces the previous turn.
        /// </summary>
        public static void SetLocalRotateAround(this Transform transform, Vector3 localPivot, Vector3 axis, float angle)
        {
            var rotation = Quaternion.AngleAxis(angle, axis);
            transform.localRotation = rotation;
            transform.localPosition = localPivot + rotation * -localPivot;
        }
    }

    public static class RectTransformExtensions
    {
        public static RectTransform RectTransform(this Component component)
        {
            return component.transform as RectTransform;
        }

        public static void SetSizeDeltaX(this RectTransform rectTransform, float x)
        {
            rectTransform.sizeDelta = new Vector2(x, rectTransform.sizeDelta.y);
        }

        public static void SetSizeDeltaY(this RectTransform rectTransform, float y)
        {
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, y);
        }

        /// <summary>
        /// Distance of the left edge from the left anchor, as the inspector's Left field.
        /// </summary>
        public static void SetLeft(this RectTransform rectTransform, float left)
        {
            rectTransform.offsetMin = new Vector2(left, rectTransform.offsetMin.y);
        }

        /// <summary>
        /// Distance of the right edge from the right anchor, as the inspector's Right field
        /// (positive moves the edge inward).
        /// </summary>
        public static void SetRight(this RectTransform rectTransform, float right)
        {
            rectTransform.offsetMax = new Vector2(-right, rectTransform.offsetMax.y);
        }

        public static void SetAnchoredPositionY(this RectTransform rectTransform, float y)
        {
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
        }

        public static void SetPivotY(this RectTransform rectTransform, float y)
        {
            rectTransform.pivot = new Vector2(rectTransform.pivot.x, y);
        }
    }
}

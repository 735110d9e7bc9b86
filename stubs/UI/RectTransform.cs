// Stand-in for UnityEngine.RectTransform, Canvas, CanvasGroup and RectTransformUtility: rects from anchors, pivot and
// sizeDelta; anchoredPosition is the pivot's offset from the anchor reference point (kept when a parent's rect changes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);

        Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var a = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
                return pr.min + Vector2.Scale(pr.size, a);
            }
        }
        public Rect rect
        {
            get
            {
                var size = Vector2.Scale(ParentRect.size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
        public Vector2 anchoredPosition
        {
            get { var lp = localPosition; return new Vector2(lp.x, lp.y) - AnchorReference; }
            set { var r = AnchorReference; localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); var lp = localPosition; localPosition = new Vector3(lp.x, lp.y, value.z); }
        }
        public Vector2 sizeDelta { get => m_SizeDelta; set => Keep(() => m_SizeDelta = value); }
        public Vector2 pivot { get => m_Pivot; set => Keep(() => m_Pivot = value); }
        public Vector2 anchorMin { get => m_AnchorMin; set => Keep(() => m_AnchorMin = value); }
        public Vector2 anchorMax { get => m_AnchorMax; set => Keep(() => m_AnchorMax = value); }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, m_Pivot); }
        }

        // Corners in world space: bottom-left, top-left, top-right, bottom-right.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // A null array, or one shorter than four, throws here; Unity logs an error and returns
            // instead.
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }

        // A change of this rect keeps this and every descendant's anchoredPosition, as Unity does.
        void Keep(Action change)
        {
            var saved = new List<(RectTransform, Vector2)> { (this, anchoredPosition) };
            Collect(this, saved);
            change();
            foreach (var (rt, pos) in saved) rt.anchoredPosition = pos;
        }
        static void Collect(Transform t, List<(RectTransform, Vector2)> saved)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                var c = t.GetChild(i);
                if (c is RectTransform rt) saved.Add((rt, rt.anchoredPosition));
                Collect(c, saved);
            }
        }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    // A screen-space overlay root canvas covers the screen in pixels: centred on the screen, size = screen size.
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] Camera m_Camera;
        [SerializeField] int m_SortingOrder;
        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas { get { var c = this; for (var t = transform.parent; t != null; t = t.parent) { var p = t.GetComponent<Canvas>(); if (p != null) c = p; } return c; } }
        internal void FitScreen()
        {
            // Only a screen-space overlay root is fitted; a ScreenSpaceCamera root keeps its own
            // rect, whereas Unity also sizes it to the camera's view.
            if (!isRootCanvas || renderMode != RenderMode.ScreenSpaceOverlay || !(transform is RectTransform rt)) return;
            var size = new Vector2(Screen.width, Screen.height);
            if (rt.anchorMin != Vector2.zero || rt.anchorMax != Vector2.zero || rt.pivot != new Vector2(0.5f, 0.5f) || rt.sizeDelta != size)
            { rt.anchorMin = rt.anchorMax = Vector2.zero; rt.pivot = new Vector2(0.5f, 0.5f); rt.sizeDelta = size; }
            rt.position = new Vector3(size.x / 2f, size.y / 2f, 0);
            rt.rotation = Quaternion.identity;
            rt.localScale = Vector3.one;
        }
        static Canvas() { PlayerLoop.BeforeUpdate += FitAll; }
        internal static void FitAll() { foreach (var c in FindObjectsOfType<Canvas>()) c.FitScreen(); }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
    }

    public static class RectTransformUtility
    {
        // Overlay canvases (no camera) are in pixels already.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            var p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }
}

// Stand-in for UnityEngine.UI: graphics keep their values (color, sprite, texture, text), Button.onClick fires on a
// pointer click, ScrollRect reports its normalized position when the content moves; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] bool m_PreserveAspect;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        /// <summary>
        /// Every CanvasGroup above counts here, even past one with ignoreParentGroups set, where
        /// Unity would stop looking; this stub also returns false for a disabled or inactive
        /// selectable.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable || !isActiveAndEnabled) return false;
            foreach (var g in GetComponentsInParent<CanvasGroup>()) if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        public float minValue { get => m_MinValue; set { m_MinValue = value; m_Value = Clamp(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; m_Value = Clamp(m_Value); } }
        /// <summary>
        /// Setting the value only clamps and stores it: this stub has no onValueChanged event,
        /// unlike Unity's Slider.
        /// </summary>
        public virtual float value { get => m_Value; set => m_Value = Clamp(value); }
        float Clamp(float v) => Mathf.Clamp(v, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
    }

    // No dragging or inertia: the content moves only when code moves it; onValueChanged fires in LateUpdate after it moved.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] RectTransform m_Content, m_Viewport;
        [SerializeField] bool m_Horizontal = true, m_Vertical = true;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] Vector2? prevPosition, prevContentSize, prevViewSize;
        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        RectTransform View => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        /// <summary>
        /// Read-only in this stub, unlike Unity, where setting the normalized position moves the
        /// content.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get
            {
                if (m_Content == null) return Vector2.zero;
                var view = View; var vr = view.rect;
                var corners = new Vector3[4];
                m_Content.GetWorldCorners(corners);
                Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
                foreach (var c in corners) { var l = view.InverseTransformPoint(c); min = Vector2.Min(min, l); max = Vector2.Max(max, l); }
                return new Vector2(Axis(vr.xMin, vr.width, min.x, max.x - min.x), Axis(vr.yMin, vr.height, min.y, max.y - min.y));
            }
        }
        public float verticalNormalizedPosition => normalizedPosition.y;
        public float horizontalNormalizedPosition => normalizedPosition.x;
        static float Axis(float viewMin, float viewSize, float contentMin, float contentSize)
        {
            if (contentSize <= viewSize + 1e-4f) return viewMin > contentMin + 1e-4f ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            Vector2 pos = m_Content.anchoredPosition, cs = m_Content.rect.size, vs = View.rect.size;
            if (pos == prevPosition && cs == prevContentSize && vs == prevViewSize) return;
            prevPosition = pos; prevContentSize = cs; prevViewSize = vs;
            m_OnValueChanged.Invoke(normalizedPosition);
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        Canvas Canvas => GetComponent<Canvas>();
        public override Camera eventCamera => Canvas == null || Canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : Canvas.worldCamera != null ? Canvas.worldCamera : Camera.main;

        // Every raycast-target graphic of this canvas under the point, last drawn (topmost) first.
        public override void Raycast(PointerEventData eventData, System.Collections.Generic.List<RaycastResult> resultAppendList)
        {
            var canvas = Canvas;
            if (canvas == null) return;
            canvas.FitScreen();
            var cam = eventCamera;
            var graphics = canvas.GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                var g = graphics[i];
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null || g.canvas != canvas && g.canvas.GetComponent<GraphicRaycaster>() != null) continue;
                if (BlockedByGroup(g)) continue;
                if (!GraphicHit.Test(g.rectTransform, eventData.position, cam, out var world, out var distance)) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject, module = this, distance = distance, depth = i, sortingOrder = canvas.sortingOrder,
                    screenPosition = eventData.position, worldPosition = world, worldNormal = -g.transform.forward,
                });
            }
        }
        /// <summary>
        /// Unity stops this search at a CanvasGroup with ignoreParentGroups set; this stub checks
        /// every group up to the root.
        /// </summary>
        static bool BlockedByGroup(Graphic g)
        {
            foreach (var group in g.GetComponentsInParent<CanvasGroup>()) if (group.enabled && !group.blocksRaycasts) return true;
            return false;
        }
    }

    public class LayoutRebuilder
    {
        /// <summary>
        /// Both bodies are empty: no layout group or fitter runs, so rect sizes stay as code sets
        /// them, unlike Unity, which recalculates the layout.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

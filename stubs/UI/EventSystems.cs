// Stand-in for UnityEngine.EventSystems: EventSystem.RaycastAll over the enabled GraphicRaycasters (rect hit tests,
// topmost first), pointer event data, click handlers, and UIInput, the host's way to click a UI element.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual bool used => m_Used;
        public virtual void Use() => m_Used = true;
        public virtual void Reset() => m_Used = false;
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerClick { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance, index;
        public int depth, sortingLayer, sortingOrder;
        public Vector3 worldPosition, worldNormal;
        public Vector2 screenPosition;
        public bool isValid => module != null && gameObject != null;
        public void Clear() => this = default;
        public override string ToString() => $"Name: {gameObject}\nmodule: {module}\ndistance: {distance}\ndepth: {depth}";
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        public static EventSystem current
        {
            get { if (s_Current == null || !s_Current.isActiveAndEnabled) s_Current = FindObjectOfType<EventSystem>(); return s_Current; }
            set => s_Current = value;
        }

        // Overlay canvases come first (higher sortingOrder first), then camera canvases by distance; in a canvas the
        // last drawn graphic comes first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            raycastResults.AddRange(UIInput.Raycast(eventData));
        }
        public bool IsPointerOverGameObject() => UIInput.Raycast(new PointerEventData(this) { position = Input.mousePosition }).Count > 0;
    }

    // Rect hit test of a RectTransform at a screen point: overlay (no camera) in pixels, otherwise along the camera ray.
    internal static class GraphicHit
    {
        public static bool Test(RectTransform rt, Vector2 screen, Camera cam, out Vector3 world, out float distance)
        {
            var origin = cam == null ? new Vector3(screen.x, screen.y, -100000f) : cam.ScreenPointToRay(screen).origin;
            var dir = cam == null ? Vector3.forward : cam.ScreenPointToRay(screen).direction;
            var normal = rt.forward;
            float denom = Vector3.Dot(normal, dir);
            world = default; distance = 0;
            if (Mathf.Abs(denom) < 1e-8f) return false;
            float d = Vector3.Dot(normal, rt.position - origin) / denom;
            if (d < 0) return false;
            world = origin + dir * d;
            var local = rt.InverseTransformPoint(world);
            var r = rt.rect;
            if (local.x < r.xMin || local.x > r.xMax || local.y < r.yMin || local.y > r.yMax) return false;
            distance = cam == null ? 0 : d;
            return true;
        }
    }

    // Host-facing: raycasts and clicks on UI elements as a mouse click would deliver them.
    public static class UIInput
    {
        public static List<RaycastResult> Raycast(PointerEventData eventData)
        {
            var hits = new List<(RaycastResult r, bool overlay)>();
            foreach (var raycaster in Object.FindObjectsOfType<BaseRaycaster>())
            {
                if (!raycaster.isActiveAndEnabled) continue;
                var list = new List<RaycastResult>();
                raycaster.Raycast(eventData, list);
                hits.AddRange(list.Select(r => (r, raycaster.eventCamera == null)));
            }
            return hits.OrderBy(h => h.overlay ? 0 : 1).ThenByDescending(h => h.r.sortingOrder).ThenBy(h => h.r.distance)
                .ThenByDescending(h => h.r.depth).Select((h, i) => { var r = h.r; r.index = i; return r; }).ToList();
        }

        // Screen position of a UI element's rect centre (through its canvas camera unless the canvas is an overlay).
        public static Vector2 ScreenPosition(GameObject go)
        {
            var rt = go.transform as RectTransform;
            var world = rt != null ? rt.TransformPoint(rt.rect.center) : go.transform.position;
            var canvas = go.GetComponentInParent<Canvas>();
            var raycaster = canvas != null ? canvas.rootCanvas.GetComponent<BaseRaycaster>() ?? canvas.GetComponent<BaseRaycaster>() : null;
            var cam = canvas == null || canvas.rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : raycaster != null ? raycaster.eventCamera : canvas.rootCanvas.worldCamera;
            return RectTransformUtility.WorldToScreenPoint(cam, world);
        }

        // Sends a left click to the first object from go up its parents that has a click handler (a Button clicks
        // only while interactable). Returns false when nothing took the click.
        public static bool Click(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.GetComponents<IPointerClickHandler>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0) continue;
                var data = new PointerEventData(EventSystem.current)
                {
                    position = ScreenPosition(go), button = PointerEventData.InputButton.Left, clickCount = 1, clickTime = Time.unscaledTime,
                    pointerPress = t.gameObject, pointerClick = t.gameObject, pointerEnter = go,
                };
                foreach (var h in handlers) h.OnPointerClick(data);
                return true;
            }
            return false;
        }

        // Clicks the topmost raycast-target UI element under a screen point; false when there is none.
        public static bool ClickAt(Vector2 screenPosition)
        {
            var hits = Raycast(new PointerEventData(EventSystem.current) { position = screenPosition });
            return hits.Count > 0 && Click(hits[0].gameObject);
        }
    }
}

using UnityEngine;

namespace Cyletix
{
    /// <summary>
    /// The game's own cursor. The visible cursor sits where the pointer was last moved (clamped to
    /// the screen) and stays put while hidden; the invisible position follows the pointer even
    /// then, for cameras that steer by it. Rays go through the main camera unless asked for the
    /// focus camera, which draws the focused layer.
    /// </summary>
    public class BaseCursorManager : MonoSingleton<BaseCursorManager>
    {
        [SerializeField] protected Camera focusCamera;
        [SerializeField] protected Camera cursorCamera;
        [SerializeField] protected Transform cursorTrans;
        [SerializeField] protected float hoverScale = 1.2f;

        public static Vector2 screenPosition;
        public static Vector2 invisibleScreenPosition;

        protected bool isVisible = true;
        protected bool isHoveringThisFrame;
        protected Vector3 lastPointerPosition;

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                cursorTrans.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// True while something reported hovering this frame.
        /// </summary>
        public virtual bool IsHovering => isHoveringThisFrame;

        protected virtual void Awake()
        {
            lastPointerPosition = Input.mousePosition;
            invisibleScreenPosition = screenPosition = Clamp(lastPointerPosition);
        }

        protected virtual void Update()
        {
            var pointer = Input.mousePosition;
            invisibleScreenPosition = Clamp(pointer);
            // A position set by ResetScreenPosition holds until the pointer moves again.
            if (isVisible && pointer != lastPointerPosition)
                screenPosition = invisibleScreenPosition;
            lastPointerPosition = pointer;

            var depth = cursorCamera.WorldToScreenPoint(cursorTrans.position).z;
            cursorTrans.position = cursorCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, depth));
        }

        protected virtual void LateUpdate()
        {
            cursorTrans.localScale = Vector3.one * (IsHovering ? hoverScale : 1);
            isHoveringThisFrame = false;
        }

        protected static Vector2 Clamp(Vector3 p) => new Vector2(Mathf.Clamp(p.x, 0, Screen.width), Mathf.Clamp(p.y, 0, Screen.height));

        public static Ray GetPerspectiveRay(Camera camera) => camera.ScreenPointToRay(screenPosition);

        /// <summary>
        /// The cursor's point deltaZ in front of the main camera.
        /// </summary>
        public Vector3 GetPerspectiveWorldPosition(float deltaZ) =>
            Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, deltaZ));

        /// <summary>
        /// Nearest hit of the cursor ray (a sphere cast when radius is above 0) in layerMask.
        /// </summary>
        public bool Raycast(out RaycastHit hit, int layerMask, float radius = 0, bool throughFocusCamera = false)
        {
            var ray = GetPerspectiveRay(throughFocusCamera ? focusCamera : Camera.main);
            return radius > 0
                ? Physics.SphereCast(ray, radius, out hit, Mathf.Infinity, layerMask)
                : Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask);
        }

        /// <summary>
        /// Whether the nearest thing under the cursor, looking through every layer but ignoreLayers,
        /// is target, its rigidbody, or (with includeChildren) one of its children.
        /// </summary>
        public bool CheckIsHovering(GameObject target, bool includeChildren = true, int ignoreLayers = 0)
        {
            if (!Raycast(out var hit, Physics.DefaultRaycastLayers & ~ignoreLayers))
                return false;
            var t = hit.collider.transform;
            return t == target.transform || includeChildren && t.IsChildOf(target.transform) ||
                   hit.rigidbody && hit.rigidbody.gameObject == target;
        }

        public bool CheckIsHovering(Component target, bool includeChildren = true, int ignoreLayers = 0) =>
            CheckIsHovering(target.gameObject, includeChildren, ignoreLayers);

        public void ResetScreenPosition(Vector3 screenPos)
        {
            screenPosition = Clamp(screenPos);
        }

        public void SetHoveringThisFrame()
        {
            isHoveringThisFrame = true;
        }
    }
}

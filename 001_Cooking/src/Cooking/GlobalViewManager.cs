/*
 * Scrolls the global view's camera along a Cinemachine dolly path, either from a key axis or by
 * pushing the cursor past a central no-scroll band on the screen. Update runs only while the view
 * is active. Each frame the cart position is clamped to the path, and the speed actually achieved
 * is stored in ScrollSpeed. On activation the cart resumes at the previous view's nearest track
 * position.
 */
using System.Linq;
using Cinemachine;
using Cooking.Phone;
using Cooking.Seasoning;
using Cooking.Tutorial;
using Cyletix;
using UnityEngine;
using Watch = Cyletix.Watch;

namespace Cooking
{
    public class GlobalViewManager : BaseView
    {
        [SerializeField] protected FoodMovingManager foodMovingManager;
        [SerializeField] protected SeasoningBoxManager seasoningBoxManager;
        [SerializeField] protected WorldClickManager worldClickManager;
        [SerializeField] protected FoodPlacerMovingManager foodPlacerMovingManager;

        [SerializeField] protected float scrollScreenSidePaddingMinPx = 40;
        /// <summary>
        /// Width of the central no-scroll band, as a multiple of screen height.
        /// </summary>
        [SerializeField] protected float scrollScreenNoScrollAreaPerHeight = 1.1f;
        /// <summary>
        /// Keys use its upper bound directly; cursor scrolling maps the overshoot through
        /// EvaluateClamped.
        /// </summary>
        [SerializeField] protected Range scrollingSpeedRange = new Range(0.1f, 0.5f);
        [SerializeField] protected CMDollyCart cmDollyCart;
        [SerializeField] protected float tiltAgnle = 10;
        [SerializeField] protected Transform dollyTiltTrans;
        [SerializeField] protected bool enableMouseScroll;
        
        public float ScrollSpeed { get; private set; }
        protected float prevDollyPos;
        
        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        protected override void OnSetActive(bool toActive)
        {
            // A stored position of 0 or less is ignored, so the cart stays where it was.
            if (toActive && ViewsManager.Instance.PreviousView.nearestGlobalCamTrackPos > 0)
                cmDollyCart.m_Position = ViewsManager.Instance.PreviousView.nearestGlobalCamTrackPos;
        }

        private void Update()
        {
            if (!isActivated) return;

            UpdateCameraScroll();
        }

        protected void UpdateCameraScroll()
        {
            // No scrolling while the cursor is hidden, unless the phone is being watched.
            if (!BaseCursorManager.Instance.IsVisible && !PhoneController.Instance.IsWatching) return;

            var noScrollRange = GetNoScrollRange();

            // Input
            bool useKey = !enableMouseScroll || CookInput.Player.GetCurrentInputSources(13).Count > 0;

            // Keys are used when mouse scrolling is off or when action 13 has a live input source;
            // the cursor x falls back to its invisible-screen position.
            float moveSpeed = 0;
            if (useKey)
            {
                moveSpeed = CookInput.Player.GetAxis(13) * scrollingSpeedRange.to;
            }
            else
            {
                float cursorX = BaseCursorManager.Instance.IsVisible
                    ? BaseCursorManager.screenPosition.x
                    : BaseCursorManager.invisibleScreenPosition.x;
                // The pixel overshoot past a band edge is divided by the padding, e.g. padding 40
                // and a cursor 20 px left of the band give 0.5, with a negative speed that scrolls
                // left.
                float toLeft = noScrollRange.from - cursorX;
                float toRight = cursorX - noScrollRange.to;
                
                if (toLeft > 0)
                    moveSpeed = -scrollingSpeedRange.EvaluateClamped(toLeft / scrollScreenSidePaddingMinPx);
                else if (toRight > 0)
                    moveSpeed = scrollingSpeedRange.EvaluateClamped(toRight / scrollScreenSidePaddingMinPx);
            }
            
            // Movement
            cmDollyCart.m_Position = Mathf.Clamp(moveSpeed * Time.deltaTime + 
                cmDollyCart.m_Position, 0, cmDollyCart.m_Path.PathLength);
            // record obtained dolly speed
            ScrollSpeed = (cmDollyCart.m_Position - prevDollyPos) / Time.deltaTime;
            prevDollyPos = cmDollyCart.m_Position;
            this.Watch("DollySpeed", ScrollSpeed);
        }

        private Range GetNoScrollRange()
        {
            // x is left-bottom
            int screenW = Screen.width;
            float noScrollW = Screen.height * scrollScreenNoScrollAreaPerHeight;
            
            float leftX = scrollScreenSidePaddingMinPx; // original position
            // E.g. 1920x1080 with factor 1.1 gives a 1188 px band and leftX 366, so the range is
            // 366..1554. If the spare width is 80 px or less (twice the padding), leftX stays at
            // the 40 px padding.
            if (screenW - noScrollW > 2 * scrollScreenSidePaddingMinPx)
            {
                leftX = (screenW - noScrollW) / 2;
            }

            return new Range(leftX, screenW - leftX);
        }
    }
}

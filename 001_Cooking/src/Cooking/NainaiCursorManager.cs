using Cyletix;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// The kitchen's cursor: runs the cursor UI (buttons, rings, hints) and keeps hovering on while
    /// any requester holds it.
    /// </summary>
    public class NainaiCursorManager : BaseCursorManager
    {
        [SerializeField] protected CursorUIController cursorUI;
        protected Blocker<object> hoveringRequesters = new Blocker<object>();

        public static NainaiCursorManager I => (NainaiCursorManager)Instance;

        public override bool IsHovering => base.IsHovering || hoveringRequesters.IsBlocked;

        protected override void Awake()
        {
            base.Awake();
            cursorUI.Initialize();
        }

        protected override void Update()
        {
            base.Update();
            cursorUI.Update();
        }

        protected override void LateUpdate()
        {
            cursorUI.LateUpdate();
            base.LateUpdate();
        }

        public void SetHovering(object requester, bool isHovering)
        {
            hoveringRequesters.Toggle(requester, isHovering);
        }
    }
}

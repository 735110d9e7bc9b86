using Cooking.Classes;
using Cyletix;
using DG.Tweening;
using UnityEngine;

namespace Cooking.Tutorial
{
    /// <summary>
    /// Moves whole food placers (plates, bowls) with the food on them: the placer under the cursor
    /// is highlighted, a click picks it up, it follows the cursor on the drag planes and a click on
    /// the put-down hint leaves it there.
    /// </summary>
    public class FoodPlacerMovingManager : MonoBehaviour
    {
        [SerializeField] protected bool isActivated = true;
        [SerializeField] protected LayerMask placerRayMask;
        [SerializeField] protected DraggingHelper draggingHelper;
        [SerializeField] protected InteractableData placerInteractable;
        [SerializeField] protected InteractableData placerPutDownInteractable;

        protected CachedValue<FoodPlacer> currHighlighting = new CachedValue<FoodPlacer>();
        protected FoodPlacer dragging;
        protected Vector3 beforeDragPosition;

        public bool IsDragging => dragging;

        private void OnEnable()
        {
            currHighlighting.onChange += HandleHighlightingChange;
        }

        private void OnDisable()
        {
            currHighlighting.onChange -= HandleHighlightingChange;
        }

        /// <summary>
        /// Repeated calls with the same value do nothing. Deactivating mid-drag sends the placer
        /// back to where it was picked up.
        /// </summary>
        public void SetActive(bool toActive)
        {
            if (isActivated == toActive)
                return;
            isActivated = toActive;
            if (dragging)
                dragging.transform.DOMove(beforeDragPosition, 0.3f);
            EndDrag();
        }

        private void Update()
        {
            if (!isActivated) return;

            if (dragging)
            {
                if (draggingHelper.GetDragPosition(out var pos))
                    dragging.transform.position = pos;
                if (CursorUIController.Instance.IsInteractingThisFrame(placerPutDownInteractable))
                    EndDrag();
                return;
            }

            FoodPlacer toPlacer = null;
            if (BaseCursorManager.Instance.Raycast(out var hit, placerRayMask) &&
                hit.collider.TryGetComponent(out PlacerOutline outline))
                toPlacer = outline.linkedPlacer;
            currHighlighting.Change(toPlacer);

            if (toPlacer && CursorUIController.Instance.IsInteractingThisFrame(placerInteractable))
            {
                dragging = toPlacer;
                beforeDragPosition = toPlacer.transform.position;
                CursorUIController.Instance.EnterInteractable(placerPutDownInteractable);
            }
        }

        /// <summary>
        /// Clearing the highlight lets the placer still under the cursor be picked up again.
        /// </summary>
        private void EndDrag()
        {
            CursorUIController.Instance.ExitInteractable(placerPutDownInteractable);
            dragging = null;
            currHighlighting.Change(null);
        }

        void HandleHighlightingChange(FoodPlacer curr, FoodPlacer prev)
        {
            if (prev)
            {
                prev.SetHighlight(false);
                CursorUIController.Instance.ExitInteractable(placerInteractable);
            }

            if (curr)
            {
                curr.SetHighlight(true);
                CursorUIController.Instance.EnterInteractable(placerInteractable);
            }
        }
    }
}

/*
 * Interfaces linking draggable foods to the places that accept them. A draggable reports its
 * position, starts and ends dragging, and on release may be given an IFoodPlacer. That placer
 * exposes the foods it holds, whether it can take more, and hooks for placing and removing a food.
 * Fridge foods move between hand slots, back to their place, or to the plate.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Cooking
{
    public interface IDraggable : IHighlightable
    {
        public Vector3 Position { get; }

        void OnStartDragging();
        /// <summary>
        /// The placer is marked CanBeNull, so an implementation must handle a drop onto no placer;
        /// rayHitPos is optional.
        /// </summary>
        void OnEndDragging([CanBeNull] IFoodPlacer placer, Vector3? rayHitPos = null);

        void SetBottomPosition(Vector3 pos);

        void SetContainer(Transform container);
        void ChangeView(FoodViewState state);
    }

    public interface IOutliner
    {
        void ToggleOutline(bool enable);
    }

    public interface IHighlightable
    {
        void SetHighlight(bool enable);
    }

    public interface IFoodPlacer : IHighlightable
    {
        System.Collections.Generic.List<IDraggable> CurrentFoodGroups { get; }

        bool CanPlaceFood();

        void OnPlaceItem(IDraggable food, Vector3? rayHitPos);

        /// <summary>
        /// changeParent defaults to true, so callers pass false only to keep the food under its
        /// current parent.
        /// </summary>
        void OnRemoveFood(IDraggable food, bool changeParent = true);
    }

    public interface INoCursorController
    {
        void OnFocus();
        void OnUnfocus();
    }

    public interface IRefrigeratorFood : IHighlightable
    {
        FoodConfig GetFoodConfig();
        Transform GetTransform();
        Collider GetCollider();
        HandSlot GetCurrentSlot();
        SlotType GetSlotType();
        Vector3 GetAnnotationOffset();

        void MoveToSlot(HandSlot slot);
        void MoveBack();
        void MoveToPlate();
    }
}

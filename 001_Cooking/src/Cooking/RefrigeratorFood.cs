/*
 * Two kinds of fridge item sit behind IRefrigeratorFood: a single food and a group moved as one.
 * MoveToSlot saves the item's fridge pose and parent and mounts it on a hand slot, and MoveBack
 * restores that pose and frees the slot. MoveToPlate instantiates the targetFood prefab onto the
 * slot's target placer, one clone per member for a group. Only single items link their plate clone
 * back to themselves. Highlighting shows an outline and gives the model a random tilt.
 */
using System;
using WelnoLio.ObjectSlicer;
using DG.Tweening;
using Cyletix.Extensions;
using UnityEngine;

namespace Cooking
{
    [SelectionBase]
    public class RefrigeratorFood : MonoBehaviour, IRefrigeratorFood, IHighlightable
    {
        /// <summary>
        /// Prefab cloned onto the plate; its foodConfig also supplies the name and sounds.
        /// </summary>
        [SerializeField] public FoodController targetFood;

        [SerializeField] protected Transform model;
        [SerializeField] protected Behaviour outline;

        protected Collider col;

        [SerializeField] protected SlotType slotType;

        /// <summary>
        /// Null while the item is in the fridge; MoveToPlate leaves it set.
        /// </summary>
        [SerializeReference] protected HandSlot currentSlot;

        [SerializeField] protected Vector3 rotationRange;

        [SerializeField] protected Vector3 annotationOffset;


        protected Vector3 inRefrigeratorPosition;
        protected Quaternion inRefrigeratorRotation;
        protected Transform inRefrigeratorParent;

        void Awake()
        {
            col = GetComponent<Collider>();
        }

        public HandSlot GetCurrentSlot()
        {
            return currentSlot;
        }

        public SlotType GetSlotType()
        {
            return slotType;
        }

        public FoodConfig GetFoodConfig()
        {
            return targetFood.foodConfig;
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public Collider GetCollider()
        {
            return col;
        }

        public Vector3 GetAnnotationOffset()
        {
            return annotationOffset;
        }

        public void SetHighlight(bool enable)
        {
            outline.enabled = enable;
            if (enable)
            {
                // Each axis of insideUnitSphere times 1.5 lies in -1.5..1.5 and is scaled by
                // rotationRange. So (10, 0, 10) gives up to 15 degrees about x and z and none
                // about y, drawn anew on each highlight.
                model.localRotation = Quaternion.Euler(Vector3.Scale(UnityEngine.Random.insideUnitSphere * 1.5f, rotationRange));
            }
            else
            {
                model.localRotation = Quaternion.identity;
            }
        }

        public void MoveToSlot(HandSlot slot)
        {
            // Must only run while the item is out of a slot, or the saved fridge pose becomes the
            // hand pose.
            inRefrigeratorPosition = transform.position;
            inRefrigeratorRotation = transform.rotation;
            inRefrigeratorParent = transform.parent;
            
            currentSlot = slot;
            currentSlot.isUsed = true;
            // Passing false keeps the local values, which the next lines overwrite with the slot's
            // pose and unit scale.
            transform.SetParent(slot.parent, false);
            transform.localPosition = currentSlot.localPosition;
            transform.localRotation = currentSlot.localRotation;
            transform.localScale = Vector3.one;
            // From() makes the model start 0.1 up in local y and drop back to its current height
            // over 0.15 seconds.
            model.DOLocalMoveY(0.1f, 0.15f).From();
        }

        public void MoveBack()
        {
            // Needs a slot; the controller calls this only when GetCurrentSlot is non-null.
            currentSlot.isUsed = false;
            currentSlot = null;
            // The parent is restored first, so the world position and rotation set next land
            // exactly where the item was taken from.
            transform.SetParent(inRefrigeratorParent, false);
            transform.position = inRefrigeratorPosition;
            transform.rotation = inRefrigeratorRotation;
            model.localRotation  = Quaternion.identity;
            model.DOLocalMoveY(0.1f, 0.15f).From();
            // A small punch rotation starts 0.05 seconds later, while the drop is still running.
            model.DOPunchRotation(new Vector3(5f, 0f, 5f), 0.3f, 10, 0.4f).SetDelay(0.05f);
        }

        public void MoveToPlate()
        {
            FoodPlacer targetPlacer = currentSlot.targetFoodPlacer;
            // The slot's plate point lifted by 0.2, in the space of the placer's food container.
            var localTargetPos = currentSlot.targetLocalPosition.GetAddY(0.2f);
            var clone = Instantiate(targetFood);
            var worldTargetPos = targetPlacer.foodContainer.TransformPoint(localTargetPos);
            // AddToPlacer receives the world version of that point. The local pose set afterwards
            // uses the same point and the slot rotation.
            clone.AddToPlacer(targetPlacer, worldTargetPos);
            clone.transform.localPosition = localTargetPos;
            clone.transform.localRotation = currentSlot.targetLocalRotation;
            // This link lets the controller find the plated copy, restore this item and destroy
            // the copy.
            clone.originRefrigeratorFood = this;
        }
    }

    public class RefrigeratorFoodGroup : MonoBehaviour, IRefrigeratorFood, IHighlightable
    {
        /// <summary>
        /// Group members whose targetFood prefabs are cloned onto the plate. The first member
        /// supplies the config, so the array must not be empty.
        /// </summary>
        [SerializeField] protected RefrigeratorFood[] foods;

        [SerializeField] protected Transform model;

        protected Collider col;

        [SerializeField] protected SlotType slotType;

        protected HandSlot currentSlot;

        [SerializeField] protected Vector3 rotationRange;

        [SerializeField] protected Vector3 annotationOffset;


        protected Vector3 inRefrigeratorPosition;
        protected Quaternion inRefrigeratorRotation;
        protected Transform inRefrigeratorParent;

        void Awake()
        {
            col = GetComponent<Collider>();
        }

        public FoodConfig GetFoodConfig()
        {
            return foods[0].GetFoodConfig();
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public Collider GetCollider()
        {
            return col;
        }

        public Vector3 GetAnnotationOffset()
        {
            return annotationOffset;
        }

        /// <summary>
        /// Each member shows its own outline and tilt; the group model itself is not turned.
        /// </summary>
        public void SetHighlight(bool enable)
        {
            foreach (var food in foods)
            {
                food.SetHighlight(enable);
            }
        }

        public HandSlot GetCurrentSlot()
        {
            return currentSlot;
        }

        public SlotType GetSlotType()
        {
            return slotType;
        }

        public void MoveToSlot(HandSlot slot)
        {
            currentSlot = slot;
            inRefrigeratorPosition = transform.position;
            inRefrigeratorRotation = transform.rotation;
            inRefrigeratorParent = transform.parent;

            currentSlot = slot;
            currentSlot.isUsed = true;
            transform.SetParent(slot.parent, false);
            transform.localPosition = currentSlot.localPosition;
            transform.localRotation = currentSlot.localRotation;
            transform.localScale = Vector3.one;
            model.DOLocalMoveY(0.1f, 0.15f).From();
        }

        public void MoveBack()
        {
            currentSlot.isUsed = false;
            currentSlot = null;
            transform.SetParent(inRefrigeratorParent, false);
            transform.position = inRefrigeratorPosition;
            transform.rotation = inRefrigeratorRotation;
            model.localRotation = Quaternion.identity;
            model.DOLocalMoveY(0.1f, 0.15f).From();
            model.DOPunchRotation(new Vector3(5f, 0f, 5f), 0.3f, 10, 0.4f).SetDelay(0.05f);
        }

        public void MoveToPlate()
        {
            foreach (var food in foods)
            {
                var targetPlacer = currentSlot.targetFoodPlacer;

                var foodTransform = food.transform;


                // Each item's local offset inside the group, turned with the target, is added to the
                // target, lifted 0.1. No originRefrigeratorFood is set, so MoveBackToFridge skips
                // these clones.
                var clone = Instantiate(food.targetFood);
                // Zero is passed as the world point; the local pose written next decides where the
                // clone sits.
                clone.AddToPlacer(targetPlacer, default);
                // For example, a member at local (0.1, 0, 0) with a 90 degree y target rotation
                // lands at the target point plus (0, 0.1, -0.1).
                clone.transform.localPosition = currentSlot.targetLocalPosition.GetAddY(0.1f) + currentSlot.targetLocalRotation * foodTransform.localPosition;
                // Composing with the member's own rotation keeps its orientation within the
                // arrangement.
                clone.transform.localRotation = currentSlot.targetLocalRotation * foodTransform.localRotation;
            }
        }
    }
}

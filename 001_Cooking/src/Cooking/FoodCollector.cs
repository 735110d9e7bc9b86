/*
 * Tracks which food-layer objects are inside this object's trigger collider and raises onAddFood
 * and onRemoveFood as they come and go. An entry is registered at once. An exit is queued with its
 * frame and confirmed in Update only a few frames later, once a physics overlap test shows the
 * collider has really left. A re-entry while the exit is still queued cancels it, so a flickering
 * contact does not drop the food and add it back. AddInitialFood and CleanFood change the tracked
 * lists directly and fire neither callback.
 */
using System;
using System.Collections.Generic;
using Cyletix;
using Cyletix.Extensions;
using Rewired.Utils;
using UnityEngine;

namespace Cooking
{
    public class FoodCollector : MonoBehaviour
    {
        /// <summary>
        /// Parallel to foodColliders: index i of each list refers to the same food, so every add
        /// and remove must touch both lists.
        /// </summary>
        public readonly List<FoodController> foods = new List<FoodController>();
        protected readonly List<Collider> foodColliders = new List<Collider>();
        protected Collider col;
        /// <summary>
        /// Pending exits, kept parallel to happenedFrame and appended in frame order, so the oldest
        /// pending exits are at the front.
        /// </summary>
        protected List<Collider> exitingColliders = new List<Collider>();
        protected List<int> happenedFrame = new List<int>();
        /// <summary>
        /// An exit is confirmed only after more than this many frames; an exit in frame 100 is
        /// first checked in frame 104.
        /// </summary>
        protected const int triggerDelayFrames = 3;
        public Action<FoodController> onAddFood;
        public Action<FoodController> onRemoveFood;

        private void Awake( )
        {
            col = GetComponent<Collider>();
        }

        private void Update( )
        {
            var currentFrame = Time.frameCount;
            int removeSize = 0;
            // Frames in the queue ascend, so the first entry that is still too recent means every
            // later one is too; the loop stops there and only the processed prefix is removed.
            for (int i = 0; i < exitingColliders.Count; i++)
            {
                if (currentFrame - happenedFrame[i] <= triggerDelayFrames)
                {
                    break;
                }

                var other = exitingColliders[i];
                // A collider destroyed while its exit is pending is dropped from the queue without
                // calling RealTriggerExit.
                if (other)
                {
                    Transform otherTransform = other.transform;
                    // Tests the real overlap of the two colliders at their current poses; if they
                    // still overlap, the pending exit is discarded and the food stays registered.
                    if (!Physics.ComputePenetration(
                            col, transform.position, transform.rotation,
                            other, otherTransform.position, otherTransform.rotation, 
                            out _, out _))
                    {
                        RealTriggerExit(other);
                    } else
                    {
                        Debug.LogWarning(other.attachedRigidbody.name + " is not really exit");
                    }
                    
                }

                removeSize++;
            }

            // Both queues drop the same count so their indices stay aligned.
            exitingColliders.RemoveRange(0, removeSize);
            happenedFrame.RemoveRange(0, removeSize);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == Layer.FOOD)
            {
                // A pending exit for this collider means it left and came back within the delay
                // window; the exit is cancelled, and the food, still registered, is neither added
                // again nor reported.
                int i = exitingColliders.IndexOf(other);
                if (i >= 0)
                {
                    Debug.LogWarning("Detect ReEntered " + other.attachedRigidbody.name);
                    exitingColliders.RemoveAt(i);
                    happenedFrame.RemoveAt(i);
                    return;
                }

                transform.position.DrawMarkLine(0.1f, Color.yellow, 0.5f);
                // The FoodController is looked up on the collider's attached rigidbody, not on the
                // collider's own GameObject.
                var food = other.attachedRigidbody.GetComponent<FoodController>();
                foods.Add(food);
                foodColliders.Add(other);
                onAddFood?.Invoke(food);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.layer == Layer.FOOD)
            {
                exitingColliders.Add(other);
                happenedFrame.Add(Time.frameCount);
            }
        }

        private void RealTriggerExit(Collider other)
        {
            // A collider that is not in foodColliders, such as one already taken out by CleanFood,
            // is ignored and fires no callback.
            int i = foodColliders.IndexOf(other);
            if (i >= 0)
            {
                transform.position.DrawMarkLine(0.1f, Color.cyan, 0.5f);
                var food = foods[i];
                foodColliders.RemoveAt(i);
                foods.RemoveAt(i);
                onRemoveFood?.Invoke(food);
            }
        }

        /// <summary>
        /// Registers a food that is already inside at setup without firing onAddFood; the food's
        /// col field becomes its tracked collider, so a later exit of that collider removes it.
        /// </summary>
        public void AddInitialFood(FoodController food)
        {
            foods.Add(food);
            foodColliders.Add(food.col);
        }

        /// <summary>
        /// Stops tracking a food without firing onRemoveFood; a food that is not tracked is
        /// ignored.
        /// </summary>
        public void CleanFood(FoodController food)
        {
            int i = foods.IndexOf(food);

            if (i >= 0)
            {
                foodColliders.RemoveAt(i);
                foods.RemoveAt(i);
            }
            
        }
    }
}

/*
 * Describes the places food takes in the hand and later on a plate. A HandSlot holds a hand pose,
 * a plate target and an isUsed flag. A HandSlotTemplate is a set of slots searched by type with a
 * fallback chain, and RefrigeratorHandHelper picks one template at random. Cloning resets isUsed,
 * so a fresh copy starts with every slot free.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Cyletix.Clone;
using Cyletix.Extensions;
using UnityEngine;

namespace Cooking
{
    [Serializable]
    public class HandSlot : IClone<HandSlot>
    {
        // fro ui placement
        public Vector3 localPosition;
        public Quaternion localRotation;

        public SlotType type;
        public Transform parent;

        // for placing in plate
        public FoodPlacer targetFoodPlacer;
        public Vector3 targetLocalPosition;
        public Quaternion targetLocalRotation;
        
        public bool isUsed;
        
        /// <summary>
        /// Transform and FoodPlacer fields are copied by reference, so clones share the same hand
        /// parent and plate placer.
        /// </summary>
        public HandSlot Clone()
        {
            return new HandSlot()
            {
                localPosition = localPosition,
                localRotation = localRotation,
                parent = parent,
                type = type,
                targetFoodPlacer = targetFoodPlacer,
                targetLocalPosition = targetLocalPosition,
                targetLocalRotation = targetLocalRotation,
                isUsed = false,
            };
        }
    }
    
    [Serializable]
    public class HandSlotTemplate : IClone<HandSlotTemplate>
    {
        public HandSlot[] slots;

        /// <summary>
        /// Every chain ends at LongFat, which has no entry: LargeSquare tries GroundPork then
        /// LongFat, and Small tries LongThin then LongFat.
        /// </summary>
        public static Dictionary<SlotType, SlotType> slotTypeFallback =
            new Dictionary<SlotType, SlotType>()
                {
                    { SlotType.LargeSquare, SlotType.GroundPork },
                    { SlotType.GroundPork, SlotType.LongFat },
                    { SlotType.Small, SlotType.LongThin },
                    { SlotType.LongThin, SlotType.LongFat }
                }
            ;
        
        /// <summary>
        /// Returns the first unused slot of the exact type in array order, then follows the
        /// fallback for that type, and returns null once the chain runs out.
        /// </summary>
        public HandSlot FindSlot(SlotType type)
        {
            foreach (var slot in slots)
            {
                if (!slot.isUsed && slot.type == type)
                {
                    return slot;
                }
            }

            if (slotTypeFallback.ContainsKey(type))
            {
                return FindSlot(slotTypeFallback[type]);
            }

            return null;
        }
        
        public HandSlotTemplate Clone()
        {
            return new HandSlotTemplate()
            {
                slots = slots.Map((s) =>
                {
                    return s.Clone();
                }),
            };
        }
    }

    [Serializable]
    public class RefrigeratorHandHelper
    {
        public List<HandSlotTemplate> handSlotsTemplates;
        public int currIndex;
        public Transform handTrans;
        public HandSlotTemplate prev;
        
        public HandSlotTemplate Choose()
        {
            // The pick is kept in prev and handed back on the next call.
            prev = RandomHelper.RandomChoose(handSlotsTemplates.ToArray(), prev);
            return prev;
        }
    }
}

/*
 * Component carrying a single SlotType value set in the Inspector.
 */
using UnityEngine;

namespace Cooking
{
    public class HandSlotComponent : MonoBehaviour
    {
        public SlotType slotType;
    }
}

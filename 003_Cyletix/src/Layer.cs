/*
 * A serializable Unity layer index with its bit mask; layer 8 gives a mask of 1 << 8 = 256.
 */
using System;
using UnityEngine;

namespace Cyletix
{
    [Serializable]
    public class Layer
    {
        [SerializeField]
        int layer;

        public const int PHONE_OBJECT = 8, WOK = 10, FOOD = 13, CUTTING_BOARD = 16, PLATE = 17, PAINTING = 24;

        /// <summary>
        /// Values outside 1 to 31 are silently ignored.
        /// </summary>
        public int Value { get => layer; set { if (0 < value && value < 32) layer = value; } }
        public int Mask => 1 << layer;

        public Layer()
        {
        }
    }
}

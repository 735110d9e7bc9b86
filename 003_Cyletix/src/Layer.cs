using System;
using UnityEngine;

namespace Cyletix
{
    [Serializable]
    public class Layer
    {
        [SerializeField]
        int layer;

        /// <summary>
        /// Values outside 1..31, including 0, are ignored and the previous layer is kept. Layer 5
        /// gives Mask 32.
        /// </summary>
        public int Value { get => layer; set { if (0 < value && value < 32) layer = value; } }
        public int Mask => 1 << layer;

        public Layer()
        {
        }
    }
}

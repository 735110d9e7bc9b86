using System.Collections.Generic;
using UnityEngine;

namespace Swarm
{
    /// <summary>
    /// Instanced floating taste lines drawn around an attractor. The lines are only kept here (one
    /// config per instance) with the values that shape them; nothing is drawn.
    /// </summary>
    public class FloatingSwarm : MonoBehaviour
    {
        [SerializeField] protected int count = 1000;

        protected readonly List<TasteLineConfig> lines = new List<TasteLineConfig>();

        public int instanceCount => count;
        public float attractorForce { get; set; }
        public float trim { get; set; }
        public float maxAlpha { get; set; }

        /// <summary>
        /// One line per config, up to instanceCount.
        /// </summary>
        public void ResetParticles(List<TasteLineConfig> configs)
        {
            lines.Clear();
            lines.AddRange(configs.GetRange(0, Mathf.Min(configs.Count, count)));
        }
    }
}

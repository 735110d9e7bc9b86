/*
 * A trigger volume: when a 2D collider tagged targetTag enters, it passes itself and the entering
 * object to onEnter.
 */
using System;
using UnityEngine;
namespace Cyletix.Runtime.Prototype
{
    public class Checkpoint:MonoBehaviour
    {
        [TagSelector]
        public string targetTag;
        public Action<Checkpoint,GameObject> onEnter;

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag(targetTag))
            {
                onEnter?.Invoke(this, other.gameObject);
            }
        }
    }
}

/*
 * Logs a message whenever particles collide with this object.
 */
using UnityEngine;

namespace Cooking
{
    public class LiquidParticleCollider: MonoBehaviour
    {
        
        void OnParticleCollision(GameObject other)
        {
            Debug.Log("particle comes");
        }
    }
}

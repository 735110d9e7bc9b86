using UnityEngine;

namespace Swarm
{
    /// <summary>
    /// Particle effect object of the tasting view; EffectController only holds a reference to it.
    /// </summary>
    public class TasteParticle : MonoBehaviour
    {
    }
}

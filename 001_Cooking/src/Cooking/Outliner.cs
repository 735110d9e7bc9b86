using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Sits on a collider and links it to the object that is outlined when the collider is
    /// hovered.
    /// </summary>
    public abstract class Outliner : MonoBehaviour
    {
    }
}

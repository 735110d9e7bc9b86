// Stand-in for More Mountains' tools: the vector rotation the game calls; MMFeedbacks only names the Feedbacks
// namespace, which the game imports without using a type from it.
namespace MoreMountains.Tools
{
    using UnityEngine;

    public static class MMVectorExtensions
    {
        /// <summary>Rotates the vector counterclockwise by `angle` degrees.</summary>
        public static Vector2 MMRotate(this Vector2 vector, float angle)
        {
            float sin = Mathf.Sin(angle * Mathf.Deg2Rad), cos = Mathf.Cos(angle * Mathf.Deg2Rad);
            return new Vector2(cos * vector.x - sin * vector.y, sin * vector.x + cos * vector.y);
        }
    }
}

namespace MoreMountains.Feedbacks
{
    public class MMFeedbacks : UnityEngine.MonoBehaviour { }
}

using UnityEngine;

namespace Cameras
{
    /// <summary>
    /// Full-screen blur image effect on the camera; it keeps the blur amount set on it and draws
    /// nothing.
    /// </summary>
    public class MobileBlur : MonoBehaviour
    {
        public float BlurAmount;
    }
}

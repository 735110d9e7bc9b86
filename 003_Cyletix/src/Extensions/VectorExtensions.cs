/*
 * Extension helpers that return new vectors with one component offset or replaced, and clamp a
 * rotation per Euler axis after mapping each angle from Unity's 0..360 range into -180..180.
 */
using UnityEngine;

namespace Cyletix.Extensions
{
    public static class VectorExtensions
    {
        public static Vector3 GetAddY(this Vector3 v, float y)
        {
            return new Vector3(v.x, v.y + y, v.z);
        }

        public static Vector3 GetAddZ(this Vector3 v, float z)
        {
            return new Vector3(v.x, v.y, v.z + z);
        }

        public static Vector3 GetSetY(this Vector3 v, float y)
        {
            return new Vector3(v.x, y, v.z);
        }

        /// <summary>
        /// Clamps each Euler angle, read in -180..180, between minEuler and maxEuler.
        /// </summary>
        public static Quaternion ClampRotation(this Quaternion rotation, Vector3 minEuler, Vector3 maxEuler)
        {
            var euler = rotation.eulerAngles;
            // Example: an x of 350 becomes -10 through Signed, which a -30..30 range keeps; an x
            // of 200 becomes -160 and clamps to -30.
            euler.x = Mathf.Clamp(Signed(euler.x), minEuler.x, maxEuler.x);
            euler.y = Mathf.Clamp(Signed(euler.y), minEuler.y, maxEuler.y);
            euler.z = Mathf.Clamp(Signed(euler.z), minEuler.z, maxEuler.z);
            return Quaternion.Euler(euler);
        }

        static float Signed(float angle)
        {
            // The remainder keeps the sign of its input, so a negative angle stays within -360..0
            // before the checks below.
            angle %= 360;
            if (angle > 180)
                return angle - 360;
            if (angle < -180)
                return angle + 360;
            return angle;
        }
    }
}

/*
 * Eases a Vector3 that the caller holds toward a target using Vector3.SmoothDamp, keeping the
 * velocity between calls; the caller passes the current value in and stores the result.
 */
using UnityEngine;

namespace Cyletix
{
    public class SmoothDamper3D
    {
        private Vector3 speed;
        public Vector3 target;

        /// <summary>
        /// デフォルトは設定した時間にかかわらずすぐ目標値に到達してしまうので、任意で設定してください。
        /// </summary>
        public float smoothTime = 1f;
        public bool paused;

        public SmoothDamper3D(float smoothTime)
        {
            this.smoothTime = smoothTime;
        }

        public Vector3 Update(Vector3 value)
        {
            // When paused, the value is returned unchanged and the stored speed is kept for when
            // smoothing resumes.
            return paused ? value : Vector3.SmoothDamp(value, target, ref speed, smoothTime);
        }

        public void SetTarget(Vector3 target, float duration)
        {
            this.target = target;
            this.smoothTime = duration;
        }
    }
}

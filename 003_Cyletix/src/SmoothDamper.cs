using UnityEngine;

namespace Cyletix
{
    /// <summary>
    /// Scalar wrapper around Mathf.SmoothDamp. It snaps to the target once within
    /// approximatelyThreshold and then reports IsCompleted.
    /// </summary>
    public class SmoothDamper
    {
        private float speed;
        protected float value;
        protected float target;
        public float Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
                speed = 0;
                // Setting Value directly counts as a reset; IsReseted stays true until the next
                // damped step.
                IsReseted = true;
                IsCompleted = false;
            }
        }

        public float Target
        {
            get
            {
                return target;
            }
            set
            {
                target = value;
                IsCompleted = false;
            }
        }

        /// <summary>
        /// デフォルトは設定した時間にかかわらずすぐ目標値に到達してしまうので、任意で設定してください。
        /// </summary>
        public float smoothTime = 1f;
        public float approximatelyThreshold = 0.05f;

        public bool IsCompleted { get; private set; } = true;
        public bool IsReseted { get; private set; }

        public SmoothDamper(float smoothTime = 1f)
        {
            this.smoothTime = smoothTime;
        }


        public void Reset(float start, float target, float duration)
        {
            value = start;
            this.target = target;
            smoothTime = duration;
            speed = 0;
            // The threshold scales with the distance to cover: 0 to 200 gives 10. A start equal to
            // the target gives 0, which the comparison in Update meets at once.
            this.approximatelyThreshold = Mathf.Abs(target - start) * 0.05f; // 移動量の5％の誤差
            IsCompleted = false;
            IsReseted = true;
        }

        public float Update()
        {
            if (Mathf.Abs(target - value) <= approximatelyThreshold)
            {
                value = target;
                IsCompleted = true;
            }
            else
            {
                // speed carries over between calls and is cleared by Reset and the Value
                // setter, so a new run starts at rest.
                value = Mathf.SmoothDamp(value, target, ref speed, smoothTime);
                IsReseted = false;
            }
            return value;
        }
    }
}

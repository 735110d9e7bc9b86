/*
 * Counts time down and reports true once per elapsed interval, for callers that feed it frame
 * time.
 */
using UnityEngine;

namespace Cyletix.Prototype
{
	[System.Serializable]
	public class IntervalChecker
	{
		public bool skipNext;
		public float RemainTime
        {
            get { return remainTime; }
        }

        protected float remainTime = 0.0f;
		public float interval = 0.1f;

        public IntervalChecker() { }

        public IntervalChecker(float interval)
        {
            this.interval = interval;
        }

        /// <summary>
        /// Leftover time carries over. For example, interval 0.1, remain 0.02 and delta 0.05 give
        /// -0.03, then 0.07 and true. A large delta still yields one true per call, and skipNext
        /// swallows one firing.
        /// </summary>
        public bool Check (float deltaTime)
        {
            this.remainTime -= deltaTime;
            if (this.remainTime < 0)
            {
                this.remainTime += this.interval;
                if (skipNext)
                {
                    skipNext = false;
                    return false;
                }
                return true;
            }
            return false;
        }
        public void Reset()
        {
            this.remainTime = this.interval;
        }


        public void Reset(float newInterval)
        {
            this.interval = newInterval;
            this.remainTime = this.interval;
        }
    }
}

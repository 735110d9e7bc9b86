/*
 * A one-shot countdown. After Reset, Check subtracts frame time and returns true only on the call
 * where the remainder reaches zero. It then stays timed out until the next Reset.
 */
using UnityEngine;

namespace Cyletix.Prototype
{
	[System.Serializable]
	public class TimeoutChecker
	{
		protected bool timeouted = false;
		public float RemainTime

		{
			get { return remainTime; }
		}

		public bool Timeouted => timeouted;
		public bool IsRunning => !timeouted;

		public float timeout = 0.1f;
		/// <summary>
		/// Starts at -1, so without a Reset the first check times out at once.
		/// </summary>
		protected float remainTime = -1f;
		[SerializeField]
		protected string name = "NoName";
		[SerializeField]
		protected bool debug;
		public TimeoutChecker() { }

		public TimeoutChecker(float timeout)
		{
			this.timeout = timeout;
		}

		public bool Check(float deltaTime)
		{
			return CheckForOnce(deltaTime);
		}
		public bool CheckForOnce(float deltaTime)
        {
			if (debug)
				VariableWatcher.Watch(name, timeouted?"timeout-ed": RemainTime.ToString());
			if (timeouted)
				return false;

			this.remainTime -= deltaTime;

			if (this.remainTime <= 0.0f)
			{
				timeouted = true;
				remainTime = 0;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Unlike Check, this returns true on every call after the timeout, not only the first.
		/// </summary>
		public bool CheckForTimeouted(float deltaTime)
        {
			CheckForOnce(deltaTime);
			return timeouted;
        }
		public void Reset()
		{
			this.remainTime = this.timeout;
			timeouted = false;
		}


		public void Reset(float newTimeout)
		{
			this.timeout = newTimeout;
			this.Reset();
		}
	}
}

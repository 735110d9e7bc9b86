/*
 * A float interval with lerp, inverse lerp, clamp and containment helpers, plus static remapping
 * between intervals.
 */
using UnityEngine;

namespace Cyletix
{
	[System.Serializable]
	public class Range
	{
		public float from;
		public float to = 1;


		public Range() { }

		public Range(float from, float to)
		{
			this.from = from;
			this.to = to;
		}

		/// <summary>
		/// Symmetric about zero: Range(2) spans -2 to 2.
		/// </summary>
		public Range(float to)
		{
			this.from = -to;
			this.to = to;
		}

		public float Clamp(float value)
		{
			return Mathf.Clamp(value, from, to);
		}


		public float Center => (from + to) / 2;

		/*
		 * Lerp
		 */
		public float Evaluate(float position)
		{
			// Unclamped, so positions outside 0..1 extrapolate. For example, 1..3 at position 0.5
			// gives 2.
			return from + (to - from) * position;
		}

		public float LerpUnclamped(float position)
		{
			return Mathf.LerpUnclamped(from, to, position);
		}

		public float InverseLerp(float value)
		{
			return Mathf.InverseLerp(from, to, value);
		}

		public float EvaluateClamped(float position)
		{
			return this.Evaluate(Mathf.Clamp01(position));
		}

		public bool IsCloseInside(float value)
		{
			return value <= to && value >= from;
		}

		public bool IsOpenInside(float value)
		{
			return value < to && value > from;
		}

		/// <summary>
		/// An open test widened by tolerance at both ends. For 0..1 with tolerance 0.1, the value
		/// 1.05 counts as inside.
		/// </summary>
		public bool IsInside(float value, float tolerance = 0)
		{
			return value < this.to + tolerance && value > this.from - tolerance;
		}

		public static float Map(float value, Range from, Range to)
		{
			// Finds the value's clamped 0..1 position in the source range, then lerps into the
			// target range. For example, 5 in 0..10 maps to 50 in 0..100.
			return Mathf.Lerp(to.from, to.to, Mathf.InverseLerp(from.from, from.to, value));
		}

		public static float Map(float value, float from0, float from1, float to0, float to1)
		{
			return Mathf.Lerp(to0, to1, Mathf.InverseLerp(from0, from1, value));
		}

	
	}
}

using UnityEngine;
namespace Cyletix
{
	/// <summary>
	/// Maintains a buffer of Vector3 data to smooth out fluctuations.
	///
	/// You call Add to push new Vector3 data to the buffer, which
	/// overrides older data if already full.
	/// You call Get to retrieve the average of all the Vector3 data.
	///
	/// </summary>
	public class Smoother3D
	{

		/// <summary>
		/// Stores the actual Vector3 data.
		/// </summary>
		protected Vector3[] buffer;

		/// <summary>
		/// The current index where new Vector3 data is stored.
		/// </summary>
		protected int index = 0;

		/// <summary>
		/// Goes "true" once all spaces in the buffer are filled with Vector3 data.
		/// </summary>
		protected bool allFilled = false;

		/// <summary>
		/// The number of Vector3 samples to keep track of and average over.
		/// </summary>
		protected int bufferLength = 10;


		/// <summary>
		/// Smoother3D constructor.
		/// </summary>
		/// <param name="bufferLength">The number of Vector3 samples to keep track of and average over.</param>
		public Smoother3D(int bufferLength = 10)
		{
			// bufferLength must be positive. With 0, the first Add writes past the end of the
			// array.
			this.bufferLength = bufferLength;
			buffer = new Vector3[bufferLength];
		}

		/// <summary>
		/// Replace the lastest value from Get()
		/// equals to Add(newValue); Get();
		/// </summary>
		/// <param name="newValue">A new Vector3 value.</param>
		/// <returns>An averaged Vector3 value over the samples in the buffer.</returns>
		public Vector3 Get(Vector3 newValue)
		{
			Add(newValue);
			return Get();
		}

		/// <summary>
		/// Calculates the average of all the Vector3 values in the buffer.
		/// </summary>
		/// <returns>An averaged Vector3 value over the samples in the buffer.</returns>
		public Vector3 Get()
		{
			Vector3 result = Vector3.zero;

			// Until the buffer first wraps, only the first index slots hold samples. Averaging the
			// empty ones would pull the result toward zero.
			int length = allFilled ? bufferLength : index;

			// No samples yet, so zero is returned instead of dividing by zero.
			if(length == 0) return result;

			for (int i = 0; i < length; i++)
			{
				result+= buffer[i];
			}

			return result/length;
		}

		/// <summary>
		/// Adds a new Vector3 value to the buffer, overriding
		/// old ones as needed.
		/// </summary>
		/// <param name="newValue">A new Vector3 value.</param>
		public void Add(Vector3 newValue)
		{
			// Ring buffer: once full, each Add overwrites the oldest sample. With bufferLength 3,
			// the fourth Add writes slot 0.
			buffer[index++] = newValue;

			if(index >= bufferLength)
			{
				index = 0;

				allFilled = true;
			}
		}
	}
}

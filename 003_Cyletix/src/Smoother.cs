/*
 * Averages the most recent inputs in a fixed-size ring buffer.
 */
using UnityEngine;

namespace Cyletix
{
    /// <summary>
    /// 入力を滑らかにかえす（？）
    /// </summary>
    public class Smoother
    {
        protected float[] buffer;
        protected int index;

        protected bool allFilled = false;
        protected int bufferLength = 10;

        public Smoother(int bufferLength = 10)
        {
            this.bufferLength = bufferLength;
            buffer = new float[bufferLength];
        }
        public float Get(float newValue)
        {
            Add(newValue);
            return Get();
        }

        public float Get()
        {
            float result = 0;
            // Before the buffer first wraps, only the filled slots count: after 3 adds to a
            // 10-slot buffer, the sum of those 3 values is divided by 3.
            int length = allFilled ? bufferLength : index;
            if (length == 0)
                return 0;
            for (int i = 0; i < length; i++)
            {
                result += buffer[i];
            }
            return result / length;
        }

        public void Add(float newValue)
        {
            // Once the buffer is full, each add overwrites the oldest slot, and index wraps back
            // to 0.
            buffer[index++] = newValue;
            if (index >= bufferLength)
            {
                index = 0;
                allFilled = true;
            }
        }
    }
}

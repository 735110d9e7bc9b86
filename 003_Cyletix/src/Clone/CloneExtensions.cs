using System.Collections.Generic;

namespace Cyletix.Clone
{
    public static class CloneExtensions
    {
        /// <summary>
        /// A new array holding a Clone of each element; null elements stay null.
        /// </summary>
        public static T[] DeepClone<T>(this T[] array) where T : IClone<T>
        {
            if (array == null)
                return null;
            var copy = new T[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                copy[i] = array[i] == null ? default : array[i].Clone();
            }
            return copy;
        }

        /// <summary>
        /// A new list; elements that implement IClone are cloned, others (strings, values) are
        /// copied as they are.
        /// </summary>
        public static List<T> DeepClone<T>(this List<T> list)
        {
            if (list == null)
                return null;
            var copy = new List<T>(list.Count);
            foreach (var item in list)
            {
                copy.Add(item is IClone<T> cloneable ? cloneable.Clone() : item);
            }
            return copy;
        }
    }
}

using System;
using System.Collections.Generic;

namespace Cyletix.Extensions
{
    public static class ArrayExtensions
    {
        public static R[] Map<T, R>(this T[] array, Func<T, R> func)
        {
            var result = new R[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                result[i] = func(array[i]);
            }
            return result;
        }

        /// <summary>
        /// Same as Map, with the element's index as second argument.
        /// </summary>
        public static R[] Map<T, R>(this T[] array, Func<T, int, R> func)
        {
            var result = new R[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                result[i] = func(array[i], i);
            }
            return result;
        }

        /// <summary>
        /// The element at index, or default when the array is null or the index is out of range.
        /// </summary>
        public static T TryGet<T>(this T[] array, int index)
        {
            if (array == null || index < 0 || index >= array.Length)
                return default;
            return array[index];
        }

        /// <summary>
        /// The element after current, or default when current is the last one or not in the array.
        /// </summary>
        public static T Next<T>(this T[] array, T current)
        {
            int index = Array.IndexOf(array, current);
            return index < 0 ? default : array.TryGet(index + 1);
        }

        /// <summary>
        /// The element before current, or default when current is the first one or not in the array.
        /// </summary>
        public static T Prev<T>(this T[] array, T current)
        {
            int index = Array.IndexOf(array, current);
            return index < 0 ? default : array.TryGet(index - 1);
        }

        public static bool Contains<T>(this T[] array, T item)
        {
            return Array.IndexOf(array, item) >= 0;
        }

        /// <summary>
        /// True when predicate holds for at least one element.
        /// </summary>
        public static bool Some<T>(this T[] array, Func<T, bool> predicate)
        {
            foreach (var item in array)
            {
                if (predicate(item))
                    return true;
            }
            return false;
        }

        public static string Join<T>(this IEnumerable<T> enumerable, string separator)
        {
            return string.Join(separator, enumerable);
        }
    }
}

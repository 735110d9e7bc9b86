/*
 * Filters an array lazily: each item is tested by the predicate only as the returned sequence is
 * enumerated.
 */
using System;
using System.Collections.Generic;

namespace Cyletix
{
    public static class CollectionHelper
    {
        public static IEnumerable<T> Filter<T>(this T[] array, Func<T, bool> predicate)
        {
            foreach (var item in array)
            {
                if (predicate(item))
                    yield return item;
            }
        }
    }
}

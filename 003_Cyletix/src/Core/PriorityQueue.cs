using System;
using System.Collections.Generic;

namespace Cyletix.Core
{
    /// <summary>
    /// The head (index 0) is the item that compares greatest. Items of equal priority keep their
    /// arrival order.
    /// </summary>
    public class PriorityQueue<T> where T : IComparable
    {
        protected List<T> items = new List<T>();

        public int Count => items.Count;

        public T Peek()
        {
            if (items.Count == 0)
                throw new InvalidOperationException("PriorityQueue is empty");
            return items[0];
        }

        public T Pop()
        {
            var head = Peek();
            items.RemoveAt(0);
            return head;
        }

        /// <summary>
        /// Inserts item behind every item of higher or equal priority and returns its index, 0
        /// meaning it is the new head. With keepHead the current head stays in place even when item
        /// outranks it, so item lands at index 1 or later.
        /// </summary>
        public int Push(T item, bool keepHead)
        {
            int index = keepHead && items.Count > 0 ? 1 : 0;
            while (index < items.Count && items[index].CompareTo(item) >= 0)
            {
                index++;
            }
            items.Insert(index, item);
            return index;
        }

        public bool Remove(T item)
        {
            return items.Remove(item);
        }

        public void Clear()
        {
            items.Clear();
        }
    }
}

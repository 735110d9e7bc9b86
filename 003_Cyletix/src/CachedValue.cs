/*
 * Tracks a value together with its previous value, so callers can react to changes either through
 * a callback or by polling a flag that clears when it is read. Blocker builds on it. It keeps a
 * set of blocker keys and feeds whether that set is non-empty into a CachedValue<bool>, so its
 * OnChange fires only when the blocked state flips, not on every Set or Unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cyletix.Extensions;

namespace Cyletix
{
    [Serializable]
    public class Blocker<T>
    {
        protected HashSet<T> blockers = new HashSet<T>();
        protected CachedValue<bool> isBlocked = new CachedValue<bool>();

        public bool IsBlocked => isBlocked.Value;
        /// <summary>
        /// Reading this property clears the pending flag, so only the first reader after a flip
        /// sees true.
        /// </summary>
        public bool HasUnhandledChangeThenHandleIt => isBlocked.HasUnhandledChangeThenHandleIt;
        public Action<bool, bool> OnChange { get => isBlocked.onChange; set => isBlocked.onChange = value; }

        public void Set(T blocker)
        {
            this.blockers.Add(blocker);
            // Adding a blocker that is already in the set leaves the count unchanged, so Change
            // returns false and OnChange does not fire.
            isBlocked.Change(blockers.Count > 0);
        }

        public void Unset(T blocker)
        {
            blockers.Remove(blocker);
            isBlocked.Change(blockers.Count > 0);
        }
        public void Toggle(T blocker, bool toSet)
        {
            if (toSet)
                blockers.Add(blocker);
            else
                blockers.Remove(blocker);
            isBlocked.Change(blockers.Count > 0);
        }

        public bool IsBlockBy(T blocker)
        {
            return blockers.Contains(blocker);
        }

        public bool HasOtherBlocker(T me)
        {
            // With me among three blockers the test is 3 > 1, which is true; with me as the only
            // blocker it is 1 > 1, which is false.
            return blockers.Count > (blockers.Contains(me) ? 1 : 0);
        }

        public string GetBlockersNames()
        {
            List<T> enumerable = new List<T>();
            foreach (var blocker in blockers)
            {
                enumerable.Add(blocker);
            }
            return enumerable.Join(", ");
        }
    }

    [Serializable]
    public class CachedValue<T>
    {
        protected T curr;
        protected T prev;

        public T Curr => curr;
        public T Value => curr;
        public T Prev => prev;


        protected bool hasUnhandledChange;
        public bool HasUnhandledChangeThenHandleIt
        {
            get
            {
                if (hasUnhandledChange)
                {
                    hasUnhandledChange = false;
                    return true;
                }
                return false;
            }
        }

        public Action<T, T> onChange;

        public CachedValue()
        {
        }
        public CachedValue(T v = default)
        {
            this.curr = v;
            this.prev = v;
        }

        /// <summary>
        /// Returns True if the curr is different from the previous value and actually changed.
        /// </summary>
        public bool Change(T v)
        {
            // object.Equals also handles null and boxed values, so an equal value causes no
            // update, no flag and no callback.
            if (!object.Equals(v, curr))
            {
                this.prev = this.curr;
                this.curr = v;
                hasUnhandledChange = true;
                onChange?.Invoke(curr, prev);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shifts curr into prev even when v equals it, and sets neither the pending flag nor the
        /// callback.
        /// </summary>
        public T SilentChange(T v)
        {
            this.prev = this.curr;
            this.curr = v;
            return this.curr;
        }

        public void TriggerOnChange()
        {
            this.hasUnhandledChange = true;
            onChange?.Invoke(this.curr, this.prev);

        }
    }
}

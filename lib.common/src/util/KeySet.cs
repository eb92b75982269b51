/*
 * Counts how many times each key has been added, as a serializable multiset guarded by a lock on
 * the instance.
 */
namespace lib.util
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class KeySet
    {
        private IDictionary data = new Hashtable();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addOneKey(object a_key)
        {
            lock (this)
            {
                if (!this.data.Contains(a_key))
                {
                    // The first add stores 1; each later add raises the count by one.
                    this.data[a_key] = 1;
                }
                else
                {
                    int count = (int)this.data[a_key];
                    this.data[a_key] = count + 1;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDictionary getAllKeys()
        {
            lock (this)
            {
                // Returns a copy, so callers may read or change it without holding the lock; keys
                // counted down to zero remain in it.
                return new Hashtable(this.data);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int getKeyCount(object a_key)
        {
            lock (this)
            {
                if (!this.data.Contains(a_key))
                {
                    // Keys never added report 0, the same as keys counted back down.
                    return 0;
                }
                return (int)this.data[a_key];
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void removeAllKeys()
        {
            lock (this)
            {
                this.data.Clear();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void removeOneKey(object a_key)
        {
            lock (this)
            {
                if (this.data.Contains(a_key))
                {
                    int count = (int)this.data[a_key];
                    // Counts floor at zero and the key stays stored: adding twice gives 2, and
                    // three removals give 1, 0, then 0 again.
                    this.data[a_key] = (count > 0) ? (count - 1) : 0;
                }
            }
        }
    }
}

/*
 * Keeps one lazily created instance of TKValue per key, all guarded by a lock on the backing
 * dictionary.
 */
namespace lib.util
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class KeyObjectFactory<TKey, TKValue>
    {
        private IDictionary<TKey, TKValue> data = new Dictionary<TKey, TKValue>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TKValue createObject(TKey a_key)
        {
            lock (this.data)
            {
                if (this.data.ContainsKey(a_key))
                {
                    return this.data[a_key];
                }
                // Builds the value through its public parameterless constructor; concurrent first
                // calls for one key still get the same instance, since check and insert share the
                // lock.
                TKValue local = (TKValue)Activator.CreateInstance(typeof(TKValue));
                this.data[a_key] = local;
                return local;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void clear()
        {
            lock (this.data)
            {
                this.data.Clear();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDictionary<TKey, TKValue> getAllObjects()
        {
            IDictionary<TKey, TKValue> dictionary;
            lock (this.data)
            {
                // Returns a copy of the table, so later creates or clear do not change it, though
                // the values are the same objects.
                dictionary = new Dictionary<TKey, TKValue>(this.data);
            }
            return dictionary;
        }
    }
}

/*
 * Keeps a list of non-null objects and hands them out either in rotation or at random, returning
 * null when the list is empty. Neither method removes anything from the list.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace lib.util
{
    /// <summary>
    /// A collection of objects. Object can be retrived in order or randomly.
    /// </summary>
    public class ObjectPool
    {
        private IList pool = new ArrayList();
        private int nextObjIndex = 0;
        private Random random = null;

        public Int32 getSize() { return pool.Count; }

        public IList getObjects()
        {
            // Returns the live list, so changes made through it change the pool directly.
            return pool;
        }

        public void clearAll()
        {
            pool.Clear();
        }

        public void addObject(Object a_obj)
        {
            if (a_obj != null)
            {
                pool.Add(a_obj);
            }
        }

        public Object getNextObjectWithoutWait()
        {
            Int32 size = pool.Count;
            if (size > 0)
            {
                // Wrapping here, before the read, also resets the index after the pool has shrunk.
                // With three objects, successive calls return indices 0, 1, 2, 0.
                if (nextObjIndex >= size)
                {
                    nextObjIndex = 0;
                }
                return pool[nextObjIndex++];
            }
            return null;
        }

        public Object getRandomObjectWithoutWait()
        {
            Int32 size = pool.Count;
            if (size > 0)
            {
                if (random == null)
                {
                    // The generator is created on first use, seeded from the clock ticks cast to
                    // Int32.
                    random = new Random((Int32)DateTime.Now.Ticks);
                }
                Int32 index = random.Next(size);
                return pool[index];
            }
            return null;
        }
    }
}

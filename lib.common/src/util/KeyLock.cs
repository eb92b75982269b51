/*
 * Provides one mutual-exclusion lock per string key, built from a monitor on a per-key KeyWaits
 * object held in a shared table. lockKey registers the caller in the key's count and then enters
 * that object's monitor, waiting up to 15 seconds. removeLock exits the monitor and drops the
 * entry when its count reaches zero. Calls must be paired on the same thread, since Monitor.Exit
 * requires the caller to own the monitor.
 */
namespace lib.util
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Threading;

    public class KeyLock
    {
        /// <summary>
        /// Compound steps below lock this table explicitly, because the synchronized wrapper only
        /// guards single calls.
        /// </summary>
        private IDictionary lockTable = Hashtable.Synchronized(new Hashtable());

        [MethodImpl(MethodImplOptions.NoInlining)]
        private KeyWaits createKeyWaits(string a_key)
        {
            KeyWaits waits = null;
            if (a_key != null)
            {
                lock (this.lockTable)
                {
                    waits = this.lockTable[a_key] as KeyWaits;
                    if (waits == null)
                    {
                        waits = new KeyWaits();
                        this.lockTable[a_key] = waits;
                    }
                    // Counts holders and waiters, raised before the wait so the entry is not
                    // removed under a waiting thread.
                    waits.waits++;
                }
            }
            return waits;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void lockKey(string a_key)
        {
            // A null key is ignored here and in removeLock, so it locks nothing.
            if (a_key != null)
            {
                KeyWaits waits = null;
                waits = this.createKeyWaits(a_key);
                // Monitors are reentrant, so one thread locking the same key twice counts 2 and
                // needs two removeLock calls.
                if ((waits != null) && !Monitor.TryEnter(waits, 15000))
                {
                    lock (this.lockTable)
                    {
                        waits.waits--;
                        // The identity check keeps a timed-out caller from removing a newer
                        // KeyWaits that replaced this one.
                        if ((waits.waits <= 0) && (this.lockTable[a_key] == waits))
                        {
                            this.lockTable.Remove(a_key);
                        }
                    }
                    throw new Exception("Lock Request Timeout, Fail to lock key " + a_key);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void removeLock(string a_key)
        {
            if (a_key != null)
            {
                lock (this.lockTable)
                {
                    KeyWaits waits = this.lockTable[a_key] as KeyWaits;
                    if (waits != null)
                    {
                        Monitor.Exit(waits);
                        waits.waits--;
                        // Three threads on one key count 3, 2, 1, 0 as each releases; only the
                        // last removes the entry.
                        if (waits.waits <= 0)
                        {
                            this.lockTable.Remove(a_key);
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void test()
        {
            KeyLock l = new KeyLock();
            for (int i = 0; i < 10; i++)
            {
                // Ten threads contend for one key and hold it one second each, so they print one
                // at a time.
                new Thread(new ThreadStart(new KeyLockTest(l, i.ToString()).testFunc)).Start();
            }
        }

        public class KeyLockTest
        {
            private KeyLock keyLock;
            private string state;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public KeyLockTest(KeyLock a_lock, string a_state)
            {
                this.keyLock = a_lock;
                this.state = a_state;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void testFunc()
            {
                try
                {
                    try
                    {
                        this.keyLock.lockKey("testkey");
                        Console.WriteLine(DateTime.Now + ":test start for " + this.state + " on thread " + Thread.CurrentThread.GetHashCode());
                        Thread.Sleep(0x3e8);
                        Console.WriteLine(DateTime.Now + ":test completed for " + this.state + " on thread " + Thread.CurrentThread.GetHashCode());
                    }
                    catch (Exception exception)
                    {
                        Library.errHandle(this, exception);
                    }
                }
                finally
                {
                    this.keyLock.removeLock("testkey");
                }
            }
        }

        public class KeyWaits
        {
            public int waits;
        }
    }
}

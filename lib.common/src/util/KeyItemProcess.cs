/*
 * Runs a background worker that batches items by key and passes each to a callback. addKeyItem
 * stores an item in a pending table and wakes the worker when that table is created. The worker
 * swaps the whole table out under the instance lock and calls the callback on each value outside
 * it. A later add for a key still pending overwrites the earlier item, so each batch holds only
 * the latest item per key.
 */
namespace lib.util
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Threading;

    public class KeyItemProcess
    {
        /// <summary>
        /// Starts true so isStarted reports false until start runs.
        /// </summary>
        private bool quit = true;
        private AutoResetEvent ready = new AutoResetEvent(false);
        private WaitCallback func;
        private int interval;
        private string name;
        private IDictionary pendingItem;
        /// <summary>
        /// run exits once this no longer refers to its own thread.
        /// </summary>
        private volatile Thread worker;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyItemProcess(string a_name, WaitCallback a_func, bool a_auto_start)
        {
            this.name = a_name;
            this.func = a_func;
            if (a_auto_start)
            {
                this.start();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addKeyItem(object a_key, object a_item)
        {
            lock (this)
            {
                bool isFirst = false;
                if (this.pendingItem == null)
                {
                    this.pendingItem = new Hashtable();
                    isFirst = true;
                }
                // Adding A then B under one key before a drain passes only B to the callback.
                this.pendingItem[a_key] = a_item;
                // Only the add that creates the table signals; later adds join the batch already
                // announced.
                if (isFirst)
                {
                    this.requestRun();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, this.name + ":" + a_msg, a_param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void endProcess()
        {
            this.quit = true;
            this.ready.Set();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object getKeyItem(object a_key)
        {
            lock (this)
            {
                // Sees only items the worker has not yet taken.
                return ((this.pendingItem == null) ? null : this.pendingItem[a_key]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int getPendingItemCount()
        {
            lock (this)
            {
                if (this.pendingItem != null)
                {
                    return this.pendingItem.Count;
                }
                return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool isStarted()
        {
            return !this.quit;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void requestRun()
        {
            this.ready.Set();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IDictionary requestPendingItems()
        {
            IDictionary pendingItem;
            lock (this)
            {
                // Resetting in the same lock that takes the table means any later add builds a
                // fresh table and sets the event again, so no wakeup is lost.
                this.ready.Reset();
                pendingItem = this.pendingItem;
                this.pendingItem = null;
            }
            return pendingItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void run()
        {
            while (!this.quit && (this.worker == Thread.CurrentThread))
            {
                try
                {
                    IDictionary dictionary = this.requestPendingItems();
                    if (dictionary == null)
                    {
                        // Waits until signalled or 30 seconds pass, then checks quit and the table
                        // again.
                        this.ready.WaitOne(0x7530, true);
                    }
                    else
                    {
                        // If endProcess ran meanwhile, the drained batch is dropped unprocessed.
                        if (!this.quit)
                        {
                            DateTime now = DateTime.Now;
                            foreach (object item in dictionary.Values)
                            {
                                try
                                {
                                    this.func(item);
                                }
                                catch (Exception itemException)
                                {
                                    // A failing item is reported and the rest of the batch still
                                    // runs.
                                    Library.errHandle(this, itemException);
                                }
                            }
                            double elapsed = (DateTime.Now - now).TotalMilliseconds;
                            // Batches over 500 ms are logged with their size and time.
                            if (elapsed > 500.0)
                            {
                                this.debugOut("process KeyItem count = " + dictionary.Values.Count + ",t=" + elapsed);
                            }
                        }
                        // Pausing after each batch lets items added meanwhile collect into the
                        // next one.
                        if (this.interval > 0)
                        {
                            Thread.Sleep(this.interval);
                        }
                    }
                }
                catch (Exception exception)
                {
                    Library.errHandle(this, exception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setRunningInterval(int a_msec)
        {
            this.interval = a_msec;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void start()
        {
            // After endProcess, this starts a fresh thread, and an older one still looping exits
            // because worker no longer names it.
            if (!this.isStarted())
            {
                this.quit = false;
                this.worker = new Thread(new ThreadStart(this.run));
                this.worker.Start();
            }
            else
            {
                this.debugOut("key item process already started");
            }
        }
    }
}

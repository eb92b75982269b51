/*
 * Runs queued callbacks on a bounded, growing set of worker threads, and runs callbacks that share
 * a sort key one at a time in queue order. A dispatcher thread started by the constructor takes
 * messages from the shared message queue and idle workers from the thread queue. markItemWorking
 * either lets a message run or parks it behind the running message of its key. The worker that
 * finished a keyed message asks freeSortKey for the next parked message of that key and runs it on
 * the same thread before returning to the idle queue. Setting isRunning false, as Dispose does,
 * stops the dispatcher and the workers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;

namespace lib.util {
  public class SequenceThreadPool : System.ComponentModel.Component {
    public event EventHandler MessageQueueSizeChanged;
    public event EventHandler AvailableThreadSizeChanged;

    private System.ComponentModel.Container components;
    /// <summary>
    /// Maps each sort key that is currently running to its queue of deferred messages; a key with
    /// no entry is idle.
    /// </summary>
    private IDictionary processingSortKeys = Hashtable.Synchronized(new Hashtable());
    private AutoResetEvent runReady = new AutoResetEvent(false);
    // thread pool
    private Queue threads = Queue.Synchronized(new Queue());
    // key order
    private Queue messages = Queue.Synchronized(new Queue());
    private int p_maxThread = 5;
    /// <summary>
    /// Counts workers created by waitForReady and is compared against maxThread to cap growth.
    /// </summary>
    private int numThread = 0;
    public bool isSTAThreadApartmentMode = false;
    public bool isRunning = true;

    public SequenceThreadPool(System.ComponentModel.IContainer container) {
      container.Add(this);
      InitializeComponent();
      init();
    }
    public SequenceThreadPool(int a_max_thread) {
      InitializeComponent();
      init();
      maxThread = a_max_thread;
    }
    public SequenceThreadPool() {
      InitializeComponent();
      init();
    }
    private void InitializeComponent() {
      components=new System.ComponentModel.Container();
    }
    protected virtual void onMessageQueueSizeChanged(EventArgs e) {
      if (MessageQueueSizeChanged != null) {
        MessageQueueSizeChanged(this, e);
      }
    }
    protected virtual void onAvailableThreadSizeChanged(EventArgs e) {
      if (AvailableThreadSizeChanged != null) {
        AvailableThreadSizeChanged(this, e);
      }
    }

    public int availableThreadSize {
      get {
        return threads.Count;
      }
    }
    public int messageQueueSize {
      get {
        return messages.Count;
      }
    }
    public int totalThreadCount {
      get {
        return numThread;
      }
    }
    [DefaultValue(5)]
    public int maxThread {
      get {
        return p_maxThread;
      }
      set {
        p_maxThread = value;
      }
    }
    protected override void Dispose(bool disposing) {
      isRunning = false;
      // Each idle worker is handed a null message; with isRunning already false, its wait loop
      // ends and its thread exits.
      while (threads.Count > 0) {
        WorkerThreadRunnable wtr = (WorkerThreadRunnable)threads.Dequeue();
        onAvailableThreadSizeChanged(EventArgs.Empty);
        wtr.run(null);
      }
      messages.Clear();
      // Wakes the dispatcher so it sees isRunning false instead of waiting out its timeout.
      runReady.Set();
      base.Dispose(disposing);
    }
    private void init() {
      Thread d=new Thread(new ThreadStart(processWorkItem));
      d.Start();
    }
    // package level function for WorkerThreadRunnable.
    public void QueueWorkerThread(WorkerThreadRunnable a_runnable) {
      threads.Enqueue(a_runnable);
      onAvailableThreadSizeChanged(EventArgs.Empty);

      runReady.Set();
    }

    public bool QueueUserWorkItem(WaitCallback a_func, object a_state) {
      return QueueUserWorkItem(a_func, a_state, null);
    }
    /**
     * @param sortkey null means run this without order.
     */
    public bool QueueUserWorkItem(WaitCallback a_func, object a_state, object a_sortkey) {
      SeqMessage sm = new SeqMessage();
      sm.callback = a_func;
      sm.data = a_state;
      sm.sortkey = a_sortkey;

      messages.Enqueue(sm);
      onMessageQueueSizeChanged(EventArgs.Empty);
      runReady.Set();
      return true;
    }
    private void debugOut(object a_msg, params object[] a_param) {
    }
    private void waitForReady() {
      // Returns only when both an idle worker and a message are waiting, or when the pool is
      // stopping.
      while (isRunning && (threads.Count == 0 || messages.Count == 0)) {
        // A new worker is created only when messages wait, none is idle and the cap allows, and it
        // is enqueued as idle at once; with maxThread 5 and five busy workers, the loop waits
        // until a worker requeues itself.
        if (threads.Count == 0 && messages.Count > 0 && numThread < maxThread) {
          numThread++;
          QueueWorkerThread(new WorkerThreadRunnable(this));
        } else {
          // Woken by new messages or returning workers; the 30 second timeout rechecks isRunning.
          runReady.WaitOne(30000, true);
        }
      }
    }
    private void processWorkItem() {
      while (isRunning) {
        waitForReady();
        if (isRunning) {
          // get a waiting message.
          SeqMessage sm;
          lock (messages.SyncRoot) {
            if (messages.Count == 0) continue;
            sm = (SeqMessage)messages.Dequeue();
          }
          onMessageQueueSizeChanged(EventArgs.Empty);

          // A keyed message whose key is already running is parked and needs no thread now,
          // because the worker of that key runs it later.
          if (markItemWorking(sm)) {
            // get a waiting thread.
            WorkerThreadRunnable wtr;
            lock (threads.SyncRoot) {
              if (threads.Count == 0) continue;
              wtr = (WorkerThreadRunnable)threads.Dequeue();
            }
            onAvailableThreadSizeChanged(EventArgs.Empty);
            wtr.run(sm);
          }
          // release unused object.
          sm = null;
        }
      }
    }
    /// <summary>
    /// Counts only parked messages, so a key that is idle, or running with nothing waiting, gives
    /// 0.
    /// </summary>
    public int getSortKeyMessageQueueSize(object a_sortkey) {
      Queue q = (Queue)processingSortKeys[a_sortkey];
      if (q != null) {
        return q.Count;
      }
      return 0;
    }
    /// <summary>
    /// Example with key A: the first A message finds no entry, stores the shared empty marker and
    /// runs; a second A message finds an empty queue, replaces the marker with a new queue so the
    /// shared one is never filled, and is parked there.
    /// </summary>
    private bool markItemWorking(SeqMessage a_msg) {
      if (a_msg.sortkey == null) return true;
      lock (processingSortKeys) {
        Queue que = (Queue)processingSortKeys[a_msg.sortkey];
        if (que == null) {
          processingSortKeys[a_msg.sortkey] = EmptyList;
          return true;
        }
        if (que.Count == 0) {
          que = new Queue();
          processingSortKeys[a_msg.sortkey] = que;
        }
        que.Enqueue(a_msg);
        return false;
      }
    }

    /// <summary>
    /// Drops every deferred message of the key and marks it idle; a message that is already running
    /// is not stopped.
    /// </summary>
    public void freeAllSortKey(object a_sortkey) {
      debugOut("all items in sort key " + a_sortkey + " will be removed.");
      if (a_sortkey == null) return;
      lock (processingSortKeys) {
        Queue que = (Queue)processingSortKeys[a_sortkey];
        if (que != null) {
          que.Clear();
          processingSortKeys.Remove(a_sortkey);
        }
      }
    }
    /// <summary>
    /// Shared marker meaning the key is running with nothing deferred; markItemWorking replaces it
    /// before enqueueing.
    /// </summary>
    private static readonly Queue EmptyList = new Queue();
    /// <summary>
    /// Called by a worker after each keyed message; it returns the next deferred message of that
    /// key or, when none waits, removes the key so a later message runs at once. Continuing the
    /// example, after A1 it returns A2, and after A2 the queue is empty, so the key is removed and
    /// null is returned.
    /// </summary>
    public SeqMessage freeSortKey(object a_sortkey) {
      if (a_sortkey == null) return null; // sortkey is null, process at random order.
      lock (processingSortKeys) {
        Queue que = (Queue)processingSortKeys[a_sortkey];
        if (que != null) {
          if (que.Count == 0) {
            processingSortKeys.Remove(a_sortkey);
          } else {
            SeqMessage sm = (SeqMessage)que.Dequeue();
            return sm;
          }
        }
      }
      return null;
    }
  }
  /// <summary>
  /// Wraps one pool thread that sleeps until the dispatcher assigns a message, runs that message
  /// and any same-key messages freeSortKey releases, then puts itself back in the idle queue of the
  /// pool.
  /// </summary>
  public class WorkerThreadRunnable {
    private SeqMessage seqMsg;
    private SequenceThreadPool pool;
    private Thread runningThread;
    private AutoResetEvent readyForRun = new AutoResetEvent(false);
    public WorkerThreadRunnable(SequenceThreadPool a_pool) {
      pool = a_pool;
      runningThread = new Thread(new ThreadStart(run));
      if (pool.isSTAThreadApartmentMode) {
        runningThread.SetApartmentState(ApartmentState.STA);
      }
      runningThread.Start();
    }

    private void debugOut(object a_msg, params object[] a_param) {
      Library.debugOut(this, a_msg, a_param);
    }

    private void run() {
      while (pool.isRunning) {
        waitForReady();
        if (pool.isRunning) {
          SeqMessage sm = seqMsg;
          try {
            while (sm != null) {
              try {
                sm.callback(sm.data);
              } catch (Exception e) {
                Library.errHandle(this, e);
              } finally {
                // Kept in finally so an exception in the callback still releases the key and
                // chains to its next message.
                sm = pool.freeSortKey(sm.sortkey);
              }
            }
          } finally {
            seqMsg = null;
            // Requeueing in finally returns the worker to the idle queue even if a key release
            // throws, and wakes the dispatcher.
            pool.QueueWorkerThread(this);
          }
        }
      }
    }
    private void waitForReady() {
      while (pool.isRunning && seqMsg == null) {
        readyForRun.WaitOne(30000, true);
      }
    }
    /// <summary>
    /// Called by the dispatcher, or with null by Dispose; the event wakes the thread blocked in
    /// waitForReady.
    /// </summary>
    public void run(SeqMessage a_msg) {
      seqMsg = a_msg;
      readyForRun.Set();
    }
  }

  public class SeqMessage {
    public WaitCallback callback;
    public object data;
    public object sortkey;
  }
}

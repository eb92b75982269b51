/*
 * Collects items from any thread into a pending batch and hands each batch to one background
 * thread. That thread passes the whole list to the list callback when one is given, or else passes
 * each item in turn to the item callback. addItem and requestPendingItems swap the shared pending
 * list under a lock, so every item lands in exactly one batch, and the auto-reset event wakes the
 * worker only when a new batch begins. Items are processed only after start runs, either directly
 * or through the auto-start flag; endProcess stops the loop.
 */
using System;
using System.Threading;
using System.Collections;

namespace lib.util{
	public class SequenceItemProcess{
    private WaitCallback itemFunc;
    private WaitCallback listFunc;
		/// <summary>
		/// Null whenever no batch is waiting; a non-null list always holds at least one item
		/// because it is created and filled in the same locked step.
		/// </summary>
		private IList pendingItem=null;
		private AutoResetEvent ready=new AutoResetEvent(false);
		/// <summary>
		/// Starts true so isStarted reports false until start runs.
		/// </summary>
		private bool quit=true;
		private volatile Thread worker;
    private int interval=0;
    public bool isSTAThreadApartmentMode = false;

		public SequenceItemProcess(WaitCallback a_itemFunc, bool a_auto_start)
		:this(a_itemFunc, null, a_auto_start){
		}
		public SequenceItemProcess(WaitCallback a_itemFunc, WaitCallback a_listFunc, bool a_auto_start){
      itemFunc = a_itemFunc;
      listFunc = a_listFunc;
			if (a_auto_start){
				start();
			}
		}
		public bool isStarted(){
			return !quit;
		}
		public void endProcess(){
			quit=true;
			ready.Set();
		}
		private void debugOut(object a_msg, params object[] a_param){
			Library.debugOut(this, a_msg, a_param);
		}
    public void setRunningInterval(int a_msec) {
      interval=a_msec;
    }
		public void addItem(object a_item){
			lock(this){
				bool isFirst=false;
				if (pendingItem==null){
					pendingItem=new ArrayList();
					isFirst=true;
				}
				pendingItem.Add(a_item);
				// Only the add that creates a new batch signals the worker; later adds join the
				// same list, which the worker takes whole.
				if (isFirst){
					requestRun();
				}
			}
		}
    public int getPendingItemCount() {
      IList p = pendingItem;
      if (p != null) {
        return p.Count;
      }
      return 0;
    }
		private IList requestPendingItems(){
			IList rt;
			lock(this){
				// Resetting inside the lock drops a signal left by items now being taken, while
				// any add after this point finds a null list and signals again.
				ready.Reset();
				rt=pendingItem;
				pendingItem=null;
			}
			return rt;
		}
		public void start(){
			if (!isStarted()){
				quit=false;
				Thread t=new Thread(new ThreadStart(run));
				worker=t;
        if (isSTAThreadApartmentMode) {
          t.SetApartmentState(ApartmentState.STA);
        }
				t.Start();
			}else{
				debugOut("key item process already started");
			}
		}

		public void requestRun(){
			ready.Set();
		}
		private void run(){
      // Comparing with worker lets an older thread exit once endProcess and a later start have
      // replaced it.
      while (!quit && worker==Thread.CurrentThread) {
        try {
          IList list = requestPendingItems();
          if (list == null) {
            // With no batch, the thread sleeps until signalled, rechecking quit at least every 30
            // seconds.
            ready.WaitOne(30000, true);
          } else {
            if (!quit) {
              DateTime t1 = DateTime.Now;
              if (listFunc != null) {
                listFunc(list);
              } else {
                foreach (object item in list) {
                  try {
                    itemFunc(item);
                  } catch (Exception itemException) {
                    Library.errHandle(this, itemException);
                  }
                }
              }
              double ts = (DateTime.Now - t1).TotalMilliseconds;
              if (ts > 500) {
                debugOut("process SeqItem count = " + list.Count + ",t=" + ts);
              }
            }
            // Pausing after each batch lets further items gather, so the next batch is larger.
            if (interval > 0) {
              Thread.Sleep(interval);
            }
          }
        } catch (Exception e) {
          Library.errHandle(this, e);
        }
      }
		}
	}
}

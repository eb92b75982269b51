/*
 * Calls run on the supplied ITimerProcess from a background thread after each wait, with the wait
 * length re-read from getInterval before every cycle. requestRun cuts a wait short and endProcess
 * stops the loop, while runFunc calls run on the caller's thread instead.
 */
using System;
using System.Threading;

namespace lib.util{
	public class TimerProcess{
		private ITimerProcess func;
		private AutoResetEvent ready=new AutoResetEvent(false);
		private volatile bool quit=true;
		private volatile Thread worker;
		public TimerProcess(ITimerProcess a_func){
			func=a_func;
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
		public void start(){
			if (!isStarted()){
				quit=false;
				Thread t=new Thread(new ThreadStart(run));
				worker=t;
        t.Start();
			}else{
				debugOut("timer already started");
			}
		}

    public void runFunc(){
      func.run();
    }
    public void requestRun(){
      ready.Set();
    }
    private void run(){
      while (!quit && worker==Thread.CurrentThread) {
        try {
          int d = func.getInterval();
          // A negative interval waits with no timeout, so runs happen only on requestRun.
          if (d >= 0) {
            ready.WaitOne(d, true);
          } else {
            ready.WaitOne();
          }
          // Checked again after waking, so that endProcess, which also signals, does not trigger
          // one last run.
          if (!quit && worker==Thread.CurrentThread) {
            func.run();
          }
        } catch (Exception e) {
          Library.errHandle(this, e);
        }
      }
    }
  }
}

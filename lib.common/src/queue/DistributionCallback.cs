/*
 * Wraps a WaitCallback so that QueueDistributor can hand it to the queue broker in native callback
 * mode.
 */
using System.Threading;
using System.Runtime.CompilerServices;

namespace lib.queue {
	public class DistributionCallback {
		public WaitCallback callback;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DistributionCallback(WaitCallback a_callback) {
			callback = a_callback;
		}
	}
}

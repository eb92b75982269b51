/*
 * Keeps a fixed set of equal-sized byte arrays in a Queue so that callers can reuse them instead
 * of allocating new ones. For example, (4, 1024) creates four 1024-byte buffers. A fifth checkout
 * with no checkin in between throws, because the pool never allocates more.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

using lib.util;

namespace lib.streaming {
	public class SocketReaderBufferPool {
		private Queue m_FreeBuffers;
		private int BUFFER_SIZE = 1024;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SocketReaderBufferPool(int a_pool_size, int a_buffer_size) {
			BUFFER_SIZE = a_buffer_size;
			m_FreeBuffers = new Queue(a_pool_size);
			for(int i = 0; i < a_pool_size; i++) {
				m_FreeBuffers.Enqueue(new byte[BUFFER_SIZE]);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] checkout() {
			// The count check outside the lock is only a fast path. It is repeated under the lock
			// because another thread may take the last buffer in between.
			if(m_FreeBuffers.Count > 0) {
				lock(m_FreeBuffers) {
					if(m_FreeBuffers.Count > 0) {
						return (byte[])m_FreeBuffers.Dequeue();
					}
				}
			}
			throw new Exception("No Buffer In Buffer Pool, Please Increase The SocketReaderBufferPool Size");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void checkin(byte[] buffer) {
			lock(m_FreeBuffers) {
				m_FreeBuffers.Enqueue(buffer);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int getSize() {
			// Counts free buffers without taking the lock, so the value may be stale while other
			// threads check buffers in or out.
			return m_FreeBuffers.Count;
		}
	} ;
}

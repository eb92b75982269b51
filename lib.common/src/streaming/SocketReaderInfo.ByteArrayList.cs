/*
 * Holds per-connection read state: a socket, a buffer, handler state, an id and allReadBytes,
 * which collects received chunks in arrival order. Each chunk is a ByteArrayItem with a valid
 * length and a read cursor. ByteArrayList stores items in a Queue or an ArrayList, chosen once at
 * construction. Write appends, Read drains from the front across chunk boundaries, and tag
 * searching works only in list mode.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using lib.util;

namespace lib.streaming {
	public class SocketReaderInfo {
		/// <summary>
		/// Wraps a caller's array without copying it. Bytes between index and len are unread, and
		/// index only moves forward.
		/// </summary>
		public class ByteArrayItem {
			int index;
			int len;
			byte[] data;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ByteArrayItem(byte[] a_data, int a_len) {
				this.data = a_data;
				this.len = a_len;
			}

			public int availByteCount {
				[MethodImpl(MethodImplOptions.NoInlining)]
				get {
					return len - index;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public int copyBytes(byte[] a_dest, int a_index, int a_len) {
				// Copies as much as remains. For example, with len 10 and index 7, a request for 5
				// copies 3 bytes and leaves index at 10.
				int c = Math.Min(a_len, availByteCount);
				Array.Copy(data, index, a_dest, a_index, c);
				index += c;
				return c;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public int findTag(byte a_tag) {
				// Returns the tag's offset from the cursor, not from the array start. With index 2
				// and the tag at position 5 it returns 3; with no match it returns -1.
				int i = Array.IndexOf<byte>(data, a_tag, index, availByteCount);
				if(i >= 0) {
					return i - index;
				} else {
					return i;
				}
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////

		public class ByteArrayList {
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ByteArrayList(bool a_queue_storage) {
				this.queueStorageMode = a_queue_storage;
			}

			/// <summary>
			/// The constructor runs after this initializer, so the constructor argument always
			/// decides the mode.
			/// </summary>
			bool queueStorageMode = true;

			// ArrayList and Queue are not thread safe. use lock(this)
			ArrayList dataList = new ArrayList();
			Queue dataQueue = new Queue();

			int _dataLength = 0;

			public int Length {
				[MethodImpl(MethodImplOptions.NoInlining)]
				get {
					lock(this) {
						return _dataLength;
					}
				}
			}

			public int ItemCount {
				[MethodImpl(MethodImplOptions.NoInlining)]
				get {
					if(queueStorageMode) {
						return dataQueue.Count;
					} else {
						return dataList.Count;
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] ReadBytesUntilTag(byte a_tag) {
				// In queue mode findTag throws, so this method works only in list mode. It returns
				// null when the tag is not buffered yet and consumes nothing in that case.
				int len = findTag(a_tag);
				if(len < 0) {
					return null;
				}

				byte[] dataArray = new byte[len];

				Read(dataArray, 0, len);

				byte[] tag = new byte[1];
				// Consumes the tag byte itself so that the next call starts just after it; the tag
				// is not part of the returned array.
				Read(tag, 0, 1);

				return dataArray;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public int findTag(byte a_tag) {
				if(queueStorageMode) {
					throw new Exception("Queue Storage Mode does support this function");
				}

				int ret = 0;

				// Sums the unread bytes of each item before the one holding the tag. For example,
				// if item 1 has 2 unread bytes with no tag and item 2 has the tag at offset 1, the
				// result is 3.
				for(int j = 0; j < dataList.Count; j++) {
					ByteArrayItem as_item = (ByteArrayItem)dataList[j];
					int i = as_item.findTag(a_tag);
					if(i < 0) {
						ret += as_item.availByteCount;
					} else {
						return ret + i;
					}
				}
				return -1;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public int Read(byte[] a_array, int a_offset, int a_count) {
				int count = a_count;
				int offset = a_offset;
				// The caller must not ask for more than Length. When the store runs empty, Peek or
				// the index into dataList throws. The method returns a_count because it loops
				// until every requested byte is copied.
				while(count > 0) {
					ByteArrayItem as_item;
					if(queueStorageMode) {
						as_item = (ByteArrayItem)dataQueue.Peek();
					} else {
						as_item = (ByteArrayItem)dataList[0];
					}
					int copylen = as_item.copyBytes(a_array, offset, count);

					lock(this) {
						offset += copylen;
						count -= copylen;
						_dataLength -= copylen;

						// A drained item is removed only when its cursor reaches len, so a partly
						// read item stays at the front for the next Read.
						if(as_item.availByteCount == 0) {
							if(queueStorageMode) {
								dataQueue.Dequeue();
							} else {
								dataList.RemoveAt(0);
							}
						}
					}
				}

				return a_count;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Write(byte[] a_data) {
				Write(a_data, a_data.Length);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Write(byte[] a_data, int a_length) {
				lock(this) {
					if(queueStorageMode) {
						// Stores a reference to a_data, so the caller must not overwrite that
						// array until its bytes have been read.
						dataQueue.Enqueue(new ByteArrayItem(a_data, a_length));
					} else {
						dataList.Add(new ByteArrayItem(a_data, a_length));
					}
					_dataLength += a_length;
				}
			}
		}

		public ByteArrayList allReadBytes;

		public byte[] buffer;
		public Socket socket;
		public object handlerState;
		public string id = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SocketReaderInfo(bool a_queue_storage_mode) {
			allReadBytes = new ByteArrayList(a_queue_storage_mode);
		}
	}
}

using System;
using System.ComponentModel;
using System.Net.Sockets;
using lib.util;


namespace lib.streaming
{
	/// <summary>
	/// TCP byte message receiver
	/// </summary>
	public class SocketReader : Component
	{
		int _readBufferSize =  1024;
		int _bufferPoolSize = 0;
		bool _heavyLoadingMode = false;
		protected bool dataQueueStorageMode = true;

		private SocketReaderBufferPool bufferPool;
		private System.ComponentModel.Container components = null;
		private KeyItemProcess triggerEventProcess;

		public bool debugMode;
		int maxItemCount;
		int maxItemDataLength;

		/// heavy loading mode
		//////////////////////////////////////////////////////////////
		///

		/// <summary>
		/// A flag indicating heavy loading mode
		/// If the value is true, processMessage() and triggerEvent() of the socketReader is 
		/// executed by a thread pool
		/// </summary>

		/// read buffer size in byte
		/// <summary>
		/// A byte size of data which is read at a time.
		/// Because A message isn't a fixed size when read it, the size is not related with a message 
		/// size
		/// </summary>

		/// buffer pool size
		/// <summary>
		/// If the number of the read buffer aren't enough to main stability , more memory is allocated automatically.
		/// This parameter indicate a fixed size of the buffer count
		/// </summary>

		/// available buffer count
		/// <summary>
		/// the number of the buffer still exist now
		/// </summary>
		//////////////////////////////////////////////////////////////


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public SocketReader(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
			init();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public SocketReader()
		{
			///
			/// This call is required by the Windows.Forms Designer.
			///
			InitializeComponent();

			init();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void Dispose(bool disposing)
		{
			debugOut("dispose thread pool");
			triggerEventProcess.endProcess();

			base.Dispose(disposing);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void init()
		{
			triggerEventProcess = new KeyItemProcess("SocketReaderTriggerEvent",
				new System.Threading.WaitCallback(triggerEvent),
				false);
		}


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public string getMaxItemCountStatistics()
		{
			string msg = maxItemCount + "/" + maxItemDataLength;
			maxItemDataLength = 0;
			maxItemCount = 0;

			return msg;
		}

		/// <summary>
		/// This method is for thread pool
		/// </summary>
		/// <param name="state"></param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void triggerEvent(object state)
		{
			try
			{
			SocketReaderInfo info = (SocketReaderInfo)state;
			int itemCount = info.allReadBytes.ItemCount;
			if (itemCount > maxItemCount)
			{
				maxItemCount = itemCount;
				maxItemDataLength = info.allReadBytes.Length;
			}
			if (debugMode)
			{
				debugOut("trigger processMessage len = " + info.allReadBytes.Length);
			}
			processMessage(info);
			}
			catch (Exception e)
			{
				Library.errHandle(this, e);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void startRead(Socket a_socket, string a_id)
		{
			SocketReaderInfo info = new SocketReaderInfo(this.dataQueueStorageMode);
			info.socket = a_socket;
			info.id = a_id;
			startRead(info);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void startRead(Socket a_socket)
		{
			startRead(a_socket, null);
		}



		/////////////////////////////////////////////////////////////
		//Property Methods
		///////////////////////////////////////////////////////////
		[System.ComponentModel.DefaultValue(false)]
		public bool heavyLoadingMode
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return _heavyLoadingMode; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
set
			{
				_heavyLoadingMode = value;
				if (value == true)
				{
					triggerEventProcess.start();
				}
			}
		}

		[System.ComponentModel.DefaultValue(1024)]
		public int readBufferSize
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return _readBufferSize; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
set
			{
				_readBufferSize = value;
			}
		}

		[System.ComponentModel.DefaultValue(0)]
		public int bufferPoolSize
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return _bufferPoolSize; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
set
			{
				_bufferPoolSize = value;
			}
		}

		[System.ComponentModel.DefaultValue(-1)]
		public int availBufferCount
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get
			{
				if (bufferPool != null)
				{
					return bufferPool.getSize();
				}
				else
				{
					return -1;
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
byte[] getReadBuffer()
		{
			if (this.bufferPoolSize == 0)
			{
				return new byte[this.readBufferSize];
			}
			else
			{
				//new connection can be created without buffer pool
				//This guarantees the stability of the thread which is handled by ThreadPool.
				lock(this)
				{
					if (this.bufferPool == null)
					{
						this.bufferPool =
							new SocketReaderBufferPool(this.bufferPoolSize, this.readBufferSize);
					}
				}
				return this.bufferPool.checkout();
			}
		}


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void startRead(SocketReaderInfo a_info)
		{
			if (a_info.buffer == null)
			{
				a_info.buffer = getReadBuffer();
			}
			//asynchronous read
			a_info.socket.BeginReceive(a_info.buffer,
				0, a_info.buffer.Length,
				SocketFlags.None,
				new AsyncCallback(startReadBack),
				a_info
				);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void startReadBack(IAsyncResult a_result)
		{
			try
			{
			if (debugMode)
			{
				debugOut("start read callback");
			}
			SocketReaderInfo result = a_result.AsyncState as SocketReaderInfo;
			if (result != null)
			{
				try
				{
					int readBytes = result.socket.EndReceive(a_result);
					if (debugMode)
					{
						debugOut("startReadBack byte count = " + readBytes);
					}

					if (readBytes > 0)
					{
						//input buffer shorter than data
						Byte[] readData = new Byte[readBytes];
						Array.Copy(result.buffer, 0, readData, 0, readBytes);
						result.allReadBytes.Write(readData, readBytes);

						if (heavyLoadingMode == true)
						{
							triggerEventProcess.addKeyItem(result, result);
						}
						else
						{
							try
							{
								processMessage(result);
							}
							catch (Exception e)
							{
								Library.errHandle(this, e);
							}
						}

						if (debugMode)
						{
							debugOut("re-start read callback");
						}
						//Set up to read again.
						this.startRead(result);
					}
					else if (readBytes == 0)
					{
						notifySocketDisconnect(result);
						result.socket.Close();
					}
				}
				catch (Exception e)
				{
					debugOut("socket disconnected : " + e.Message);
					notifySocketDisconnect(result);
					result.socket.Close();
				}
			}
			else
			{
				if (a_result.AsyncState == null)
				{
					throw new Exception("Unexpected Read Data Type : null");
				}
				throw new Exception("Unexpected Read Data Type : " +
					a_result.AsyncState.GetType());
			}
			}
			catch (Exception e)
			{
				Library.errHandle(this, e);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected virtual void processMessage(SocketReaderInfo a_info)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void notifySocketDisconnect(SocketReaderInfo a_info)
		{
			try
			{
				socketDisconnected(a_info);
			}
			catch (Exception e)
			{
				Library.errHandle(this, e);
			}
			if (bufferPool != null)
			{
				this.bufferPool.checkin(a_info.buffer);
			}
			a_info.buffer = null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected virtual void socketDisconnected(SocketReaderInfo a_info)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}
	}
}

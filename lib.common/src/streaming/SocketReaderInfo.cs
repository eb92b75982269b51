/*
 * Per-connection state for SocketReader: socket, optional id, receive buffer, the queue of
 * received bytes, and handlerState, where subclass readers keep parsing progress between receives.
 */
using System.Net.Sockets;

namespace lib.streaming
{
	/// <summary>
	/// client information
	/// </summary>
	public class SocketReaderInfo
	{
		public Socket socket;
		public string id;
		public byte[] buffer;
		public FileStorageQueue allReadBytes;

		public object handlerState;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public SocketReaderInfo(bool dataQueueStorageMode)
		{
			allReadBytes = new FileStorageQueue(dataQueueStorageMode);
		}
	}
}

/*
 * Event data copying the connection's socket and id from SocketReaderInfo; message is left null
 * here and filled by the reader before raising.
 */
using System;
using System.Net.Sockets;

namespace lib.streaming
{
	/// <summary>
	/// event argument for socketReader events
	/// </summary>
	public class SocketReaderEventArgs : EventArgs
	{
		public Socket socket;
		public string id;
		public byte[] message;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public SocketReaderEventArgs(SocketReaderInfo a_info)
		{
			this.socket = a_info.socket;
			this.id = a_info.id;
		}
	}
}

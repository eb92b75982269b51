/*
 * Per-message parse state for HeaderMessageSocketReader, also passed to its handlers: status
 * tracks progress, header holds the fixed-size prefix, and messageSize stays -1 until a handler or
 * header decoding sets it.
 */
namespace lib.streaming
{
	/// <summary>
	/// event argument for HeaderMessageSocketReader events
	/// </summary>
	public class HeaderMessageSocketReaderEventArgs : SocketReaderEventArgs
	{
		public byte[] header;
		public Status status;
		public int messageSize = -1;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public HeaderMessageSocketReaderEventArgs(SocketReaderInfo a_info)
			: base(a_info)
		{
		}

		/// <summary>
		/// Process Status
		/// </summary>
		public enum Status : int
		{
			Start,
			HeaderReceived,
			DataReceived,
			SocketClosed
		}
	}
}

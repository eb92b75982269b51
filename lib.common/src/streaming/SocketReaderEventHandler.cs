namespace lib.streaming
{
	/// <summary>
	/// delegate type for SocketReader events
	/// </summary>
	public delegate void SocketReaderEventHandler(object a_sender, SocketReaderEventArgs a_arg);
}

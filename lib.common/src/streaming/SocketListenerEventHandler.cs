namespace lib.streaming
{
	/// <summary>
	/// delegate type for SocketListener events
	/// </summary>
	public delegate void SocketListenerEventHandler(object a_sender, SocketListenerEventArgs a_arg);
}

namespace lib.streaming
{
	/// <summary>
	/// delegate type for StreamingSocketConnector events
	/// </summary>
	public delegate void StreamingSocketConnectorEventHandler(object a_sender, StreamingSocketConnectorEventArgs a_arg);
}

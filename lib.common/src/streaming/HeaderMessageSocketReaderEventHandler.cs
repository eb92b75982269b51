namespace lib.streaming
{
	/// <summary>
	/// delegate type for HeaderMessageSocketReader events
	/// </summary>
	public delegate void HeaderMessageSocketReaderEventHandler(object a_sender, HeaderMessageSocketReaderEventArgs a_arg);
}

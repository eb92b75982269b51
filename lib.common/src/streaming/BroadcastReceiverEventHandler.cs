namespace lib.streaming
{
	/// <summary>
	/// delegate type for BroadcastReceiver events
	/// </summary>
	public delegate void BroadcastReceiverEventHandler(object a_sender, BroadcastReceiverEventArgs a_arg);
}

/*
 * Delegate type for events whose data is a StateEventArgs state.
 */
namespace lib.events
{
	public delegate void StateEventHandler(object a_sender, StateEventArgs a_arg);
}

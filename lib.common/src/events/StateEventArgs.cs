using System;

namespace lib.events
{
	/// <summary>
	/// event data carrying a state object (e.g. the new DataRow before the add dialog opens)
	/// </summary>
	public class StateEventArgs : EventArgs
	{
		public object state;

		public StateEventArgs(object a_state)
		{
			state = a_state;
		}
	}
}

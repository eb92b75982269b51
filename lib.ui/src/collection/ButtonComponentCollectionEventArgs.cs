/*
 * Event data holding the ButtonComponent that a ButtonComponentCollection has just added or
 * removed.
 */
using System;

namespace lib.ui.collection
{
	/// <summary>
	/// Summary description for ButtonComponentCollectionEventArgs.
	/// </summary>
	public class ButtonComponentCollectionEventArgs : System.EventArgs{
		public ButtonComponent component;

		public ButtonComponentCollectionEventArgs(ButtonComponent a_component){
			component = a_component;
		}
	}
}

/*
 * Event data holding one ControlComponent, which the constructor sets in a public field.
 */
using System;

namespace lib.ui.collection
{
	/// <summary>
	/// Summary description for ControlComponentCollectionEventArgs.
	/// </summary>
	public class ControlComponentCollectionEventArgs : System.EventArgs{
		public ControlComponent component;

		public ControlComponentCollectionEventArgs(ControlComponent a_component){
			component = a_component;
		}
	}
}

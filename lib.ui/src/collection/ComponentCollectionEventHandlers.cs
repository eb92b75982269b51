/*
 * Handler delegate types for collection events of buttons, controls, menu items and toolbar
 * buttons, each pairing the sender with its own argument type.
 */
using System;

namespace lib.ui.collection
{
	public delegate void ButtonComponentCollectionEventHandler(object sender, ButtonComponentCollectionEventArgs e);
	public delegate void ControlComponentCollectionEventHandler(object sender, ControlComponentCollectionEventArgs e);
	public delegate void MenuItemComponentCollectionEventHandler(object sender, MenuItemComponentCollectionEventArgs e);
	public delegate void ToolBarButtonComponentCollectionEventHandler(object sender, ToolBarButtonComponentCollectionEventArgs e);
}

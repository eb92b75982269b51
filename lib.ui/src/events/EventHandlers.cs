/*
 * Handler delegates for lookup value changing and changed events and grid cell events.
 */
using System;

namespace lib.ui.events
{
	public delegate void LookupValueChangedEventHandler(object sender, LookupValueChangedEventArgs e);
	public delegate void LookupValueChangingEventHandler(object sender, LookupValueChangingEventArgs e);
	public delegate void UIGridCellEventHandler(object sender, UIGridCellEventArgs e);
}

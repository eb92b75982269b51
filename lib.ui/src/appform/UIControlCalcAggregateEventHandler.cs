/*
 * Delegate type for handlers that receive a sender and UIControlCalcAggregateEventArgs.
 */
using System;

namespace lib.ui.appform
{
	public delegate void UIControlCalcAggregateEventHandler(object sender, UIControlCalcAggregateEventArgs e);
}

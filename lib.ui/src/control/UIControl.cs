using System;

namespace lib.ui.control
{
	/// <summary>
	/// Every UI control of this library; containers call initializeUI on their children once the
	/// control is placed.
	/// </summary>
	public interface UIControl
	{
		void initializeUI();
	}
}

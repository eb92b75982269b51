using System;

namespace lib.ui.design
{
	/// <summary>
	/// A control the designer view can drag; initDraggingItem hooks its mouse handling.
	/// </summary>
	public interface UIDesignerItem
	{
		void initDraggingItem();
	}
}

using System;

namespace lib.ui.control
{
	/// <summary>
	/// The caption-bar control menu of a form: the controls it shows.
	/// </summary>
	public interface IUIFormCaptionControlMenu
	{
		UIFormCaptionControlCollection Items { get; }
	}
}

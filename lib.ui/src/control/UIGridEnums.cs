using System;

namespace lib.ui.control
{
	// Unknown is Default: UIGrid applies the edit style only when it is not Unknown, so plain columns
	// keep the date and number editors chosen from their data type.
	public enum UIGridColumnEditStyle { Default = 0, Unknown = Default, CheckBox, DropDownCombo, Image, LinkLabel, Lookup, NoSelect, TextBoxButton }

	public enum UIGridCellSelectionMode { SingleCell = 0, EntireRow }

	public enum UIGridRowSelectionMode { SingleSelection, MultipleSelection }

	public enum UIGridEnterKeyBehavior { NextCell = 0, None }

	public enum UIGridIncrementalSearchMode { AllCharacters = 0, FirstCharacter, None }
}

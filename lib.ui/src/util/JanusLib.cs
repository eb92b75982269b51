/*
 * Maps the UI grid settings onto the Janus grid, and lays out a lookup table in a grid or a
 * grid drop-down: the lookup's display and value fields first, captions from the messages.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using Janus.Windows.GridEX;
using lib.info;
using lib.ui.control;
using lib.util;

namespace lib.ui.util
{
	/// <summary>
	/// Stateless converters from the library's grid enums to GridEX settings, plus the column
	/// layout of lookup grids.
	/// </summary>
	public static class JanusLib
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static InheritableBoolean toInheritableBoolean(bool a_value)
		{
			return a_value ? InheritableBoolean.True : InheritableBoolean.False;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static EnterKeyBehavior toEnterKeyBehavior(UIGridEnterKeyBehavior a_value)
		{
			// Any value other than NextCell maps to no Enter key action.
			return a_value == UIGridEnterKeyBehavior.NextCell ? EnterKeyBehavior.NextCell : EnterKeyBehavior.None;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CellSelectionMode toCellSelectionMode(UIGridCellSelectionMode a_value)
		{
			// Any value other than EntireRow falls back to single-cell selection.
			return a_value == UIGridCellSelectionMode.EntireRow ? CellSelectionMode.EntireRow : CellSelectionMode.SingleCell;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SelectionMode toSelectionMode(UIGridRowSelectionMode a_value)
		{
			return a_value == UIGridRowSelectionMode.MultipleSelection ? SelectionMode.MultipleSelection : SelectionMode.SingleSelection;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IncrementalSearchMode toIncrementalSearchMode(UIGridIncrementalSearchMode a_value)
		{
			switch (a_value)
			{
				case UIGridIncrementalSearchMode.FirstCharacter: return IncrementalSearchMode.FirstCharacter;
				case UIGridIncrementalSearchMode.None: return IncrementalSearchMode.None;
				// AllCharacters and any value outside the enum both map to searching on all
				// characters.
				default: return IncrementalSearchMode.AllCharacters;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static EditType toEditType(UIGridColumnEditStyle a_value)
		{
			switch (a_value)
			{
				case UIGridColumnEditStyle.CheckBox: return EditType.CheckBox;
				// The combo style becomes a multi-column drop-down, not a simple combo.
				case UIGridColumnEditStyle.DropDownCombo: return EditType.MultiColumnDropDown;
				case UIGridColumnEditStyle.Image:
				case UIGridColumnEditStyle.LinkLabel:
				// Image, LinkLabel and NoSelect share one case: all three become non-editable
				// columns.
				case UIGridColumnEditStyle.NoSelect: return EditType.NoEdit;
				// Default (also Unknown), Lookup and TextBoxButton fall through to a plain text
				// box.
				default: return EditType.TextBox;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void setColumnsSelectable(GridEX a_grid, bool a_selectable)
		{
			// Only root-table columns change; child tables of a hierarchical grid keep their
			// setting.
			foreach (GridEXColumn col in a_grid.RootTable.Columns)
			{
				col.Selectable = a_selectable;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void setLookupLayout(GridEX a_grid, string a_lookup_key, DataTable a_table)
		{
			a_grid.DataSource = a_table;
			// RetrieveStructure rebuilds the columns from the new source, so it must come before
			// the reordering, which would otherwise act on the previous columns.
			a_grid.RetrieveStructure();
			setLookupColumns(a_grid.RootTable.Columns, a_lookup_key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void setLookupLayout(GridEXDropDown a_dropdown, string a_lookup_key, DataTable a_table)
		{
			a_dropdown.DataSource = a_table;
			a_dropdown.RetrieveStructure();
			setLookupColumns(a_dropdown.Columns, a_lookup_key);
		}

		// The display field comes first, then the value field, then the other columns; every
		// caption is the column name's message.
		private static void setLookupColumns(GridEXColumnCollection a_columns, string a_lookup_key)
		{
			// Lookup definition row for the key; its disp_field and val_field name the columns to
			// put first.
			DataRow lookup = ClientInfo.lookup(a_lookup_key);
			string disp_field = lookup["disp_field"].ToString();
			string val_field = lookup["val_field"].ToString();
			int position = 0;
			// A field the table lacks is skipped without advancing position, so the next placed
			// column still gets 0; e.g. disp_field absent, val_field present gives val_field
			// position 0.
			if (a_columns[disp_field] != null)
			{
				a_columns[disp_field].Position = position++;
			}
			// When display and value field are the same column it is placed once; e.g. both "code"
			// puts code at 0 and nothing at 1.
			if (val_field != disp_field && a_columns[val_field] != null)
			{
				a_columns[val_field].Position = position++;
			}
			foreach (GridEXColumn col in a_columns)
			{
				// DataMember is the bound column name and serves as the message key for the
				// caption.
				col.Caption = ClientInfo.msg(col.DataMember);
			}
		}
	}
}

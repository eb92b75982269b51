// Stand-in for the vendor grid's cell editors, built on DataGridView cells: a check box that shows
// the column's own true/false values (e.g. "Y"/"N"; Mono's DataGridViewCheckBoxCell ignores TrueValue),
// a text cell with an ellipsis button, and a drop-down cell. (Mono edits every text-box cell with its own
// text box whatever the cell's EditType, so date cells are text cells whose text is parsed as a date.)
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
	/// <summary>Paints a check box checked when the value equals the column's CheckBoxTrueValue; GridEX toggles it.</summary>
	internal class CheckCell : DataGridViewTextBoxCell
	{
		internal GridEXColumn column;

		public override object Clone()
		{
			CheckCell c = (CheckCell)base.Clone();
			c.column = column;
			return c;
		}

		protected override void Paint(Graphics g, Rectangle clip, Rectangle bounds, int rowIndex, DataGridViewElementStates state,
			object value, object formattedValue, string errorText, DataGridViewCellStyle style,
			DataGridViewAdvancedBorderStyle border, DataGridViewPaintParts parts)
		{
			base.Paint(g, clip, bounds, rowIndex, state, value, "", errorText, style, border, parts);
			if (column == null) return;
			// toggling writes the record, and a column added before the data was merged keeps no cell value
			value = GridEX.recordValue(DataGridView, rowIndex, column.DataMember, value);
			Rectangle r = new Rectangle(bounds.X + (bounds.Width - 13) / 2, bounds.Y + (bounds.Height - 13) / 2, 13, 13);
			ControlPaint.DrawCheckBox(g, r, GridEX.sameValue(value, column.CheckBoxTrueValue) ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
		}
	}

	/// <summary>A text cell with a "..." button at its right edge; GridEX raises ColumnButtonClick on it.</summary>
	internal class EllipsisCell : DataGridViewTextBoxCell
	{
		internal const int buttonWidth = 18;

		protected override void Paint(Graphics g, Rectangle clip, Rectangle bounds, int rowIndex, DataGridViewElementStates state,
			object value, object formattedValue, string errorText, DataGridViewCellStyle style,
			DataGridViewAdvancedBorderStyle border, DataGridViewPaintParts parts)
		{
			base.Paint(g, clip, bounds, rowIndex, state, value, formattedValue, errorText, style, border, parts);
			Rectangle r = new Rectangle(bounds.Right - buttonWidth - 1, bounds.Y + 1, buttonWidth, bounds.Height - 3);
			ControlPaint.DrawButton(g, r, ButtonState.Normal);
			TextRenderer.DrawText(g, "...", style.Font, r, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}

		internal static bool onButton(int a_cellWidth, int a_x)
		{
			return a_x >= a_cellWidth - buttonWidth - 1;
		}
	}

	/// <summary>Mono gives a combo cell's paint no value until its items are loaded, so the cell paints the display text of the bound value itself.</summary>
	internal class DropDownCell : DataGridViewComboBoxCell
	{
		internal GridEXDropDown dropDown;

		public override object Clone()
		{
			DropDownCell c = (DropDownCell)base.Clone();
			c.dropDown = dropDown;
			return c;
		}

		protected override void Paint(Graphics g, Rectangle clip, Rectangle bounds, int rowIndex, DataGridViewElementStates state,
			object value, object formattedValue, string errorText, DataGridViewCellStyle style,
			DataGridViewAdvancedBorderStyle border, DataGridViewPaintParts parts)
		{
			base.Paint(g, clip, bounds, rowIndex, state, value, "", errorText, style, border, parts);
			value = GridEX.recordValue(DataGridView, rowIndex, OwningColumn.DataPropertyName, value);
			if (dropDown == null || value == null || value == DBNull.Value) return;
			Rectangle r = new Rectangle(bounds.X + 2, bounds.Y, bounds.Width - 20, bounds.Height);
			Color fore = (state & DataGridViewElementStates.Selected) != 0 ? style.SelectionForeColor : style.ForeColor;
			TextRenderer.DrawText(g, dropDown.displayOf(value), style.Font, r, fore, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
		}
	}
}

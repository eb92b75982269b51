// Stand-in for the vendor's MultiColumnCombo edit control, built on WinForms' ComboBox: its list is the
// DropDownList's DataTable (drawn with all the list's columns), Value is the chosen row's value member,
// typed text that matches no row is NotInList, and no rows visible (VisibleRows = 0) makes it read-only.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.EditControls
{
	using Janus.Windows.GridEX;

	public class MultiColumnCombo : ComboBox
	{
		private const int WM_LBUTTONDOWN = 0x201, WM_LBUTTONDBLCLK = 0x203;
		private const int columnWidth = 100;
		private readonly GridEXDropDown dropDownList = new GridEXDropDown();
		private readonly EditorsControlStyle controlStyle = new EditorsControlStyle();
		private ComboStyle comboStyle = ComboStyle.Combo;
		private object value = DBNull.Value;
		private bool settingValue;

		public event EventHandler ValueChanged;

		public MultiColumnCombo()
		{
			DrawMode = DrawMode.OwnerDrawFixed;
			dropDownList.changed += delegate { setList(); };
		}

		public GridEXDropDown DropDownList { get { return dropDownList; } }
		/// <summary>
		/// Only stored: nothing in this stub reads DesignTimeLayout, so the drop-down's columns
		/// come from DropDownList alone, whereas the library's control builds its columns and
		/// settings from this layout.
		/// </summary>
		public GridEXLayout DesignTimeLayout { get; set; }
		public EditorsControlStyle ControlStyle { get { return controlStyle; } }
		public ImageVerticalAlignment ImageVerticalAlignment { get; set; }
		/// <summary>The vendor's inner text box; this stand-in edits in the ComboBox itself.</summary>
		public TextBox TextBox { get { return null; } }

		public ComboStyle ComboStyle
		{
			get { return comboStyle; }
			set { comboStyle = value; DropDownStyle = value == ComboStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
		}

		private bool readOnlyList { get { return dropDownList.locked; } }

		private void setList()
		{
			dropDownList.DisplayMember = DisplayMember;
			dropDownList.ValueMember = ValueMember;
			DataView v = dropDownList.view;
			settingValue = true;
			try
			{
				DataSource = v;
				if (v != null)
				{
					if (!string.IsNullOrEmpty(DisplayMember)) base.DisplayMember = DisplayMember;
					if (!string.IsNullOrEmpty(ValueMember)) base.ValueMember = ValueMember;
				}
			}
			finally
			{
				settingValue = false;
			}
			DropDownWidth = Math.Max(Width, columnWidth * Math.Max(1, visibleColumns().Count));
			showValue();
		}

		/// <summary>The table behind the list (set through DropDownList.DataSource).</summary>
		public new object DataSource
		{
			get { return dropDownList.DataSource; }
			set
			{
				if (value == dropDownList.view || value == dropDownList.DataSource) base.DataSource = dropDownList.view;
				else dropDownList.DataSource = value;
			}
		}

		/// <summary>The value member of the chosen row; DBNull when empty; the text when it is in no row.</summary>
		public object Value
		{
			get
			{
				if (Text.Length == 0) return DBNull.Value;
				if (NotInList) return Text;
				return value;
			}
			set
			{
				this.value = value ?? DBNull.Value;
				showValue();
			}
		}

		private void showValue()
		{
			settingValue = true;
			try
			{
				int i = dropDownList.indexOf(value);
				dropDownList.currentValue = value;
				SelectedIndex = i;
				if (i < 0) Text = value == DBNull.Value ? "" : value.ToString();
			}
			finally
			{
				settingValue = false;
			}
		}

		/// <summary>True when there is text and no row shows it.</summary>
		public bool NotInList
		{
			get
			{
				if (Text.Length == 0) return false;
				return findText(Text) < 0;
			}
		}

		private int findText(string a_text)
		{
			for (int i = 0; i < Items.Count; i++)
				if (string.Equals(GetItemText(Items[i]), a_text, StringComparison.OrdinalIgnoreCase)) return i;
			return -1;
		}

		private void userChanged()
		{
			if (settingValue) return;
			int i = SelectedIndex >= 0 && GetItemText(SelectedItem) == Text ? SelectedIndex : findText(Text);
			object v = i >= 0 && !string.IsNullOrEmpty(ValueMember) ? ((DataRowView)Items[i])[ValueMember] : (Text.Length == 0 ? (object)DBNull.Value : Text);
			if (GridEX.sameValue(v, value) && v.GetType() == value.GetType()) return;
			value = v;
			dropDownList.currentValue = v;
			if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			userChanged();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			userChanged();
		}

		private ArrayList visibleColumns()
		{
			SortedList sorted = new SortedList();
			foreach (GridEXColumn c in dropDownList.Columns)
				if (c.Visible) sorted[c.Position * 1000 + sorted.Count] = c;
			return new ArrayList(sorted.Values);
		}

		/// <summary>The list shows every visible column of the drop-down; the edit part shows the display member.</summary>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0 || e.Index >= Items.Count) return;
			DataRowView row = Items[e.Index] as DataRowView;
			ArrayList cols = visibleColumns();
			Color fore = (e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : ForeColor;
			if (row == null || (e.State & DrawItemState.ComboBoxEdit) != 0 || cols.Count == 0)
			{
				TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, e.Bounds, fore, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
				return;
			}
			int x = e.Bounds.X;
			foreach (GridEXColumn c in cols)
			{
				Rectangle r = new Rectangle(x, e.Bounds.Y, columnWidth, e.Bounds.Height);
				object v = row.Row.Table.Columns.Contains(c.DataMember) ? row[c.DataMember] : null;
				TextRenderer.DrawText(e.Graphics, v == null ? "" : v.ToString(), Font, r, fore, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				x += columnWidth;
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (readOnlyList && e.KeyCode != Keys.Tab) e.SuppressKeyPress = e.Handled = true;
			base.OnKeyDown(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (readOnlyList) e.Handled = true;
			base.OnKeyPress(e);
		}

		protected override void WndProc(ref Message m)
		{
			if (readOnlyList && (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONDBLCLK))
			{
				Focus();
				return;
			}
			base.WndProc(ref m);
		}

		public void BeginInit() { }
		public void EndInit() { }
	}
}

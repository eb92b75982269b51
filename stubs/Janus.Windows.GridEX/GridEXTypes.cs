// Stand-in for the vendor's GridEX object model (tables, columns, rows, cells, drop-downs, enums):
// only the members lib.ui touches. Column changes are pushed to the owning GridEX.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Once a table is attached to a grid, column and sort-key changes are pushed to that GridEX
	/// through applyColumn, placeColumn, columnAdded, columnsCleared and applySort. Rows and cells
	/// hold no values of their own. They read and write the bound DataRowView under the column's
	/// data member, falling back to the key when no column matches. Drop-downs map values to
	/// display text by a linear search of their DataTable's default view.
	/// </summary>
	public class GridEXFormatStyle
	{
		private Color backColor = Color.Empty;
		private Color foreColor = Color.Empty;
		internal event EventHandler changed;
		public Color BackColor { get { return backColor; } set { backColor = value; if (changed != null) changed(this, EventArgs.Empty); } }
		public Color ForeColor { get { return foreColor; } set { foreColor = value; if (changed != null) changed(this, EventArgs.Empty); } }
	}

	public class EditorsControlStyle
	{
		public ButtonAppearance ButtonAppearance { get; set; }
	}

	public class GridEXTable
	{
		internal GridEX grid;
		private readonly GridEXColumnCollection columns;
		private readonly GridEXSortKeyCollection sortKeys;
		private readonly GridEXColumnSetCollection columnSets = new GridEXColumnSetCollection();

		public GridEXTable() : this(null) { }

		internal GridEXTable(GridEX a_grid)
		{
			grid = a_grid;
			columns = new GridEXColumnCollection(this);
			sortKeys = new GridEXSortKeyCollection(this);
		}

		public string Key { get; set; }
		public string Caption { get; set; }
		public GridEXColumnCollection Columns { get { return columns; } }
		// column sets are not laid out by the stand-in: always UseColumns with no sets
		public GridEXColumnSetCollection ColumnSets { get { return columnSets; } }
		public GridEXSortKeyCollection SortKeys { get { return sortKeys; } }
		public CellLayoutMode CellLayoutMode { get { return CellLayoutMode.UseColumns; } set { } }
		public int ColumnSetRowCount { get; set; }
	}

	public class GridEXColumnCollection : IEnumerable
	{
		private readonly ArrayList list = new ArrayList();
		internal readonly GridEXTable table;

		internal GridEXColumnCollection(GridEXTable a_table) { table = a_table; }

		public int Count { get { return list.Count; } }
		public GridEXColumn this[int i] { get { return (GridEXColumn)list[i]; } }

		// null when no column has that key (or data member), compared without case
		public GridEXColumn this[string k]
		{
			get
			{
				foreach (GridEXColumn c in list)
					if (string.Equals(c.Key, k, StringComparison.OrdinalIgnoreCase)) return c;
				foreach (GridEXColumn c in list)
					if (string.Equals(c.DataMember, k, StringComparison.OrdinalIgnoreCase)) return c;
				return null;
			}
		}

		public void Add(GridEXColumn c) { Insert(list.Count, c); }

		public void Insert(int i, GridEXColumn c)
		{
			list.Insert(i, c);
			c.table = table;
			if (c.position < 0) c.position = i;
			if (table != null && table.grid != null) table.grid.columnAdded(c, i);
		}

		public void Clear()
		{
			foreach (GridEXColumn c in list) c.table = null;
			list.Clear();
			if (table != null && table.grid != null) table.grid.columnsCleared();
		}

		public IEnumerator GetEnumerator() { return ((ArrayList)list.Clone()).GetEnumerator(); }
	}

	public class GridEXColumnSetCollection : IEnumerable
	{
		private readonly ArrayList list = new ArrayList();
		public int Count { get { return list.Count; } }
		public GridEXColumnSet this[string k]
		{
			get
			{
				foreach (GridEXColumnSet s in list) if (s.Key == k) return s;
				return null;
			}
		}
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class GridEXSortKeyCollection : IEnumerable
	{
		private readonly ArrayList list = new ArrayList();
		private readonly GridEXTable table;
		internal GridEXSortKeyCollection(GridEXTable a_table) { table = a_table; }
		public int Count { get { return list.Count; } }
		public GridEXSortKey this[int i] { get { return (GridEXSortKey)list[i]; } }
		public int Add(GridEXSortKey k)
		{
			int i = list.Add(k);
			if (table.grid != null) table.grid.applySort();
			return i;
		}
		public void Clear()
		{
			list.Clear();
			if (table.grid != null) table.grid.applySort();
		}
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class GridEXSortKey
	{
		public GridEXSortKey(GridEXColumn a_column, SortOrder a_order) { Column = a_column; SortOrder = a_order; }
		public GridEXColumn Column { get; private set; }
		public SortOrder SortOrder { get; private set; }
	}

	public class GridEXColumn
	{
		internal GridEXTable table;
		internal DataGridViewColumn dgvColumn;
		internal int position = -1;
		private string key, dataMember, caption, formatString, nullText;
		private bool visible = true, allowSize = true, selectable = true;
		internal int width = 100;
		private EditType editType = EditType.TextBox;
		private ColumnType columnType = ColumnType.Text;
		private ButtonStyle buttonStyle = ButtonStyle.NoButton;
		private GridEXDropDown dropDown;
		private object trueValue = true, falseValue = false;

		private void changed()
		{
			if (table != null && table.grid != null) table.grid.applyColumn(this);
		}

		public string Key { get { return key ?? dataMember ?? ""; } set { key = value; } }
		public string DataMember { get { return dataMember ?? key; } set { dataMember = value; changed(); } }
		public string Caption { get { return caption ?? Key; } set { caption = value; changed(); } }
		public bool Visible { get { return visible; } set { visible = value; changed(); } }
		// the shown order and width once the column is on a grid (other columns move when one is placed)
		public int Position
		{
			get { return dgvColumn != null && dgvColumn.DataGridView != null ? dgvColumn.Index : Math.Max(position, 0); }
			set { position = value; if (table != null && table.grid != null) table.grid.placeColumn(this); }
		}
		public int Width
		{
			get { return dgvColumn != null && dgvColumn.DataGridView != null ? dgvColumn.Width : width; }
			set { width = value; changed(); }
		}
		public bool AllowSize { get { return allowSize; } set { allowSize = value; changed(); } }
		public bool Selectable { get { return selectable; } set { selectable = value; changed(); } }
		public EditType EditType { get { return editType; } set { editType = value; changed(); } }
		public ColumnType ColumnType { get { return columnType; } set { columnType = value; changed(); } }
		public FilterEditType FilterEditType { get; set; }
		public ButtonStyle ButtonStyle { get { return buttonStyle; } set { buttonStyle = value; changed(); } }
		public object CheckBoxTrueValue { get { return trueValue; } set { trueValue = value; changed(); } }
		public object CheckBoxFalseValue { get { return falseValue; } set { falseValue = value; changed(); } }
		public string FormatString { get { return formatString; } set { formatString = value; changed(); } }
		public string TotalFormatString { get; set; }
		public string InputMask { get; set; }
		public string NullText { get { return nullText; } set { nullText = value; changed(); } }
		public CharacterCasing CharacterCasing { get; set; }
		public object DefaultValue { get; set; }
		public GridEXDropDown DropDown { get { return dropDown; } set { dropDown = value; changed(); } }

		internal bool isCheckBox { get { return columnType == ColumnType.CheckBox || editType == EditType.CheckBox; } }
	}

	public class GridEXColumnSet
	{
		public string Key { get; set; }
		public bool Visible { get; set; }
		public int Position { get; set; }
		public int Width { get; set; }
		/// <summary>
		/// In this stub a column set always reports no columns and gives null for any cell
		/// position, unlike GridEX, where a set holds the columns laid out in it.
		/// </summary>
		public int ColumnCount { get { return 0; } }
		public GridEXColumn this[int a_row, int a_col] { get { return null; } }
	}

	public class GridEXRow
	{
		private readonly GridEX grid;
		private readonly DataRowView rowView;
		private readonly int position;

		internal GridEXRow(GridEX a_grid, int a_position, DataRowView a_rowView)
		{
			grid = a_grid;
			position = a_position;
			rowView = a_rowView;
		}

		/// <summary>The bound DataRowView (null on the new-row line).</summary>
		public object DataRow { get { return rowView; } }
		public int Position { get { return position; } }
		public RowType RowType { get { return rowView == null ? RowType.NewRecord : RowType.Record; } }
		public bool IsVisible
		{
			get
			{
				if (grid == null || position < 0 || position >= grid.Rows.Count) return true;
				return grid.Rows[position].Visible;
			}
		}
		public GridEXCellCollection Cells { get { return new GridEXCellCollection(this); } }

		public void BeginEdit() { if (rowView != null) rowView.BeginEdit(); }

		public void EndEdit()
		{
			if (grid != null && grid.IsCurrentCellInEditMode) grid.EndEdit();
			if (rowView != null) rowView.EndEdit();
		}

		internal string dataMemberOf(string a_key)
		{
			GridEXColumn col = grid == null ? null : grid.RootTable.Columns[a_key];
			return col != null ? col.DataMember : a_key;
		}

		internal object getValue(string a_key)
		{
			return rowView == null ? null : rowView[dataMemberOf(a_key)];
		}

		internal void setValue(string a_key, object a_value)
		{
			if (rowView == null) return;
			rowView[dataMemberOf(a_key)] = a_value ?? DBNull.Value;
			if (grid != null) grid.refreshValues();
		}
	}

	public class GridEXCellCollection
	{
		private readonly GridEXRow row;
		internal GridEXCellCollection(GridEXRow a_row) { row = a_row; }
		public GridEXCell this[string k] { get { return new GridEXCell(row, k); } }
	}

	public class GridEXCell
	{
		private readonly GridEXRow row;
		private readonly string key;
		internal GridEXCell(GridEXRow a_row, string a_key) { row = a_row; key = a_key; }
		public object Value { get { return row.getValue(key); } set { row.setValue(key, value); } }
	}

	public class GridEXSelectedItem
	{
		private readonly GridEXRow row;
		internal GridEXSelectedItem(GridEXRow a_row) { row = a_row; }
		public RowType RowType { get { return row.RowType; } }
		public int Position { get { return row.Position; } }
		public GridEXRow GetRow() { return row; }
	}

	/// <summary>The selected records of a grid when it was asked; Add(position) selects one more.</summary>
	public class GridEXSelectedItemCollection : IEnumerable
	{
		private readonly GridEX grid;
		private readonly ArrayList list = new ArrayList();

		internal GridEXSelectedItemCollection(GridEX a_grid, IEnumerable a_rows)
		{
			grid = a_grid;
			foreach (GridEXRow r in a_rows) list.Add(new GridEXSelectedItem(r));
		}

		public int Count { get { return list.Count; } }
		public GridEXSelectedItem this[int i] { get { return (GridEXSelectedItem)list[i]; } }
		public void Add(int a_position) { grid.selectRow(a_position); }
		public void Clear() { grid.ClearSelection(); list.Clear(); }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class GridEXDropDownCollection : IEnumerable
	{
		private readonly ArrayList list = new ArrayList();
		public int Count { get { return list.Count; } }
		public GridEXDropDown this[int i] { get { return (GridEXDropDown)list[i]; } }
		public GridEXDropDown this[string k]
		{
			get
			{
				foreach (GridEXDropDown d in list) if (d.Key == k) return d;
				return null;
			}
		}
		public GridEXDropDown Add(string a_key)
		{
			GridEXDropDown d = new GridEXDropDown();
			d.Key = a_key;
			list.Add(d);
			return d;
		}
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	/// <summary>
	/// A list of lookup rows for a drop-down column (or a MultiColumnCombo's list): a DataTable,
	/// its display and value members, and the value last chosen (GetRow()).
	/// </summary>
	public class GridEXDropDown
	{
		private object dataSource;
		private readonly GridEXColumnCollection columns = new GridEXColumnCollection(null);
		internal object currentValue;
		internal event EventHandler changed;

		public string Key { get; set; }
		public string DisplayMember { get; set; }
		public string ValueMember { get; set; }
		private int visibleRows = 8;
		internal bool locked;

		/// <summary>Rows shown when dropped; 0 while there are rows locks the list (a read-only combo).</summary>
		public int VisibleRows
		{
			get { return visibleRows; }
			set { visibleRows = value; locked = value == 0 && RecordCount > 0; }
		}
		public GridEXColumnCollection Columns { get { return columns; } }

		public object DataSource
		{
			get { return dataSource; }
			set { dataSource = value; if (changed != null) changed(this, EventArgs.Empty); }
		}

		internal DataView view
		{
			get
			{
				DataTable t = dataSource as DataTable;
				if (t != null) return t.DefaultView;
				return dataSource as DataView;
			}
		}

		public int RowCount { get { return view == null ? 0 : view.Count; } }
		public int RecordCount { get { return RowCount; } }

		public void RetrieveStructure()
		{
			columns.Clear();
			if (view == null) return;
			foreach (DataColumn dc in view.Table.Columns)
			{
				GridEXColumn c = new GridEXColumn();
				c.Key = dc.ColumnName;
				c.DataMember = dc.ColumnName;
				columns.Add(c);
			}
		}

		public GridEXRow GetRow(int i)
		{
			if (view == null || i < 0 || i >= view.Count) return null;
			return new GridEXRow(null, i, view[i]);
		}

		/// <summary>The row whose value member equals the value last chosen.</summary>
		public GridEXRow GetRow() { return GetRow(indexOf(currentValue)); }

		internal int indexOf(object a_value)
		{
			if (view == null || a_value == null || a_value == DBNull.Value || string.IsNullOrEmpty(ValueMember)) return -1;
			for (int i = 0; i < view.Count; i++)
				if (GridEX.sameValue(view[i][ValueMember], a_value)) return i;
			return -1;
		}

		internal string displayOf(object a_value)
		{
			int i = indexOf(a_value);
			if (i < 0 || string.IsNullOrEmpty(DisplayMember)) return a_value == null ? "" : a_value.ToString();
			return view[i][DisplayMember].ToString();
		}

		internal object valueOfDisplay(string a_text)
		{
			if (view == null || string.IsNullOrEmpty(a_text)) return DBNull.Value;
			for (int i = 0; i < view.Count; i++)
				if (string.Equals(view[i][DisplayMember].ToString(), a_text, StringComparison.OrdinalIgnoreCase))
					return view[i][ValueMember];
			return a_text;
		}
	}

	public class ColumnActionEventArgs : EventArgs
	{
		public ColumnActionEventArgs(GridEXColumn a_column) { Column = a_column; }
		public GridEXColumn Column { get; private set; }
	}

	public class EditingCellEventArgs : CancelEventArgs
	{
		public EditingCellEventArgs(GridEXColumn a_column, object a_value) { Column = a_column; Value = a_value; }
		public GridEXColumn Column { get; private set; }
		public object Value { get; private set; }
	}

	public class UpdatingCellEventArgs : CancelEventArgs
	{
		public UpdatingCellEventArgs(GridEXColumn a_column, object a_initial, object a_value)
		{
			Column = a_column;
			InitialValue = a_initial;
			Value = a_value;
		}
		public GridEXColumn Column { get; private set; }
		public object InitialValue { get; private set; }
		public object Value { get; set; }
	}

	public enum InheritableBoolean { Default, True, False }
	public enum EditType { NoEdit, TextBox, CalendarCombo, CheckBox, Combo, DropDownList, MultiColumnCombo, MultiColumnDropDown }
	public enum FilterEditType { TextBox, Combo }
	public enum FilterMode { None, Automatic }
	public enum GridArea { Nothing, Cell, Record, Image, ColumnHeader }
	public enum RowType { Record, NewRecord }
	public enum CellLayoutMode { UseColumns, UseColumnSets }
	public enum ColumnType { Text, CheckBox, Image, Link }
	public enum ButtonStyle { NoButton, EllipsisButton }
	public enum CellSelectionMode { SingleCell, EntireRow, CheckBox }
	public enum SelectionMode { SingleSelection, MultipleSelection }
	public enum EnterKeyBehavior { None, NextCell }
	public enum IncrementalSearchMode { None, FirstCharacter, AllCharacters }
	public enum SortOrder { Ascending, Descending }
	public enum View { TableView, SingleCard }
	public enum NewRowPosition { TopRow, BottomRow }
	public enum ButtonAppearance { Regular, Flat }
	public enum ComboStyle { Combo, DropDownList }
	public enum ImageVerticalAlignment { Top, Center, Bottom }
	public enum NumericEditFormatMask { General, Double }
	public enum NumericEditNullBehavior { AllowDBNull, ZeroValue }
}

// Stand-in for the vendor's GridEX grid control, built on WinForms' DataGridView: binds a DataTable
// (or a DataSet and a member) through the form's CurrencyManager, takes its columns from a LayoutString
// or from the data, raises the vendor's editing, record and button events, and shows a single record
// as a caption/value card (View.SingleCard).
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
	public class GridEX : DataGridView
	{
		/// <summary>The vendor's filter-row position; the stand-in has no filter row, so Row ignores it.</summary>
		public static int filterRowPosition = -2;

		private object dataSource;
		private string dataMember;
		private GridEXTable rootTable;
		private GridEXLayout layout;
		private readonly GridEXFormatStyle alternatingStyle = new GridEXFormatStyle();
		private readonly EditorsControlStyle editorsStyle = new EditorsControlStyle();
		private readonly GridEXDropDownCollection dropDowns = new GridEXDropDownCollection();
		private InheritableBoolean allowAddNew = InheritableBoolean.False, allowDelete = InheritableBoolean.False;
		private InheritableBoolean allowEdit = InheritableBoolean.True, rowHeaders = InheritableBoolean.True;
		private CellSelectionMode cellSelectionMode;
		private SelectionMode selectionMode;
		private bool alternatingColors, columnAutoResize, automaticSort = true;
		private View view;
		private DataGridView card;
		private CurrencyManager hookedManager;
		private IBindingList hookedList;
		private bool onFilterRow;
		private DataRowView newRecord, changedRecord;
		private bool newTouched;

		public event CancelEventHandler DeletingRecords;
		public event EventHandler RecordsDeleted;
		public event CancelEventHandler UpdatingRecord;
		public event CancelEventHandler AddingRecord;

		public GridEX()
		{
			AutoGenerateColumns = false;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			MultiSelect = false;
			BackgroundColor = SystemColors.Window;
			base.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
			EnterKeyBehavior = EnterKeyBehavior.NextCell;
			rootTable = new GridEXTable(this);
			alternatingStyle.changed += delegate { applyStyles(); };
			new CellEditor(this, this, false);
		}

		#region data and layout

		public new object DataSource
		{
			get { return dataSource; }
			set { dataSource = value; bind(); }
		}

		public new string DataMember
		{
			get { return dataMember; }
			set { dataMember = value; bind(); }
		}

		public GridEXLayout DesignTimeLayout
		{
			get { return layout; }
			set
			{
				layout = value;
				rootTable.Columns.Clear();
				if (layout != null) layout.apply(rootTable, this);
				orderColumns();
				ensureStructure();
			}
		}

		public GridEXTable RootTable
		{
			get { ensureStructure(); return rootTable; }
			set
			{
				rootTable.grid = null;
				rootTable = value ?? new GridEXTable();
				rootTable.grid = this;
				base.Columns.Clear();
				ArrayList cols = new ArrayList();
				foreach (GridEXColumn c in rootTable.Columns) { c.dgvColumn = null; cols.Add(c); }
				for (int i = 0; i < cols.Count; i++) columnAdded((GridEXColumn)cols[i], i);
				orderColumns();
			}
		}

		/// <summary>Builds the columns again from the bound data's schema.</summary>
		public void RetrieveStructure()
		{
			rootTable.Columns.Clear();
			DataTable t = table();
			if (t != null)
			{
				foreach (DataColumn dc in t.Columns)
				{
					GridEXColumn c = new GridEXColumn();
					c.Key = dc.ColumnName;
					c.DataMember = dc.ColumnName;
					rootTable.Columns.Add(c);
				}
			}
			if (card != null) fillCard();
		}

		private void ensureStructure()
		{
			if (rootTable.Columns.Count == 0 && dataSource != null) RetrieveStructure();
		}

		/// <summary>The bound table: a DataTable, a DataView's table, or a DataSet's member table.</summary>
		private DataTable table()
		{
			if (dataSource is DataTable) return (DataTable)dataSource;
			if (dataSource is DataView) return ((DataView)dataSource).Table;
			DataSet ds = dataSource as DataSet;
			return ds != null && !string.IsNullOrEmpty(dataMember) && ds.Tables.Contains(dataMember) ? ds.Tables[dataMember] : null;
		}

		internal Type dataType(GridEXColumn a_column)
		{
			DataTable t = table();
			return t != null && t.Columns.Contains(a_column.DataMember) ? t.Columns[a_column.DataMember].DataType : typeof(string);
		}

		private void bind()
		{
			try
			{
				base.DataSource = null;
				base.DataMember = dataMember ?? "";
				base.DataSource = dataSource;
			}
			catch (Exception)
			{
				// a DataSet member that does not exist yet: bound again when the binding context changes
			}
			ensureStructure();
			hookManager();
		}

		protected override void OnBindingContextChanged(EventArgs e)
		{
			base.OnBindingContextChanged(e);
			if (dataSource != null && base.DataSource == null) bind();
			ensureStructure();
			hookManager();
		}

		private CurrencyManager manager
		{
			get
			{
				try
				{
					return dataSource == null || BindingContext == null ? null : BindingContext[dataSource, dataMember ?? ""] as CurrencyManager;
				}
				catch (Exception)
				{
					return null;
				}
			}
		}

		private void hookManager()
		{
			CurrencyManager m = manager;
			if (m == hookedManager) return;
			if (hookedManager != null) hookedManager.CurrentChanged -= managerChanged;
			if (hookedList != null) hookedList.ListChanged -= listChanged;
			hookedManager = m;
			hookedList = m == null ? null : m.List as IBindingList;
			if (hookedManager != null) hookedManager.CurrentChanged += managerChanged;
			if (hookedList != null) hookedList.ListChanged += listChanged;
		}

		private void managerChanged(object sender, EventArgs e) { if (card != null) refreshCard(); }
		private void listChanged(object sender, ListChangedEventArgs e)
		{
			if (card != null) refreshCard();
			if (newRecord != null && !newRecord.IsNew && IsHandleCreated)
			{
				// Mono's grid shows a committed new record twice until the list is read again;
				// a new record committed without a change is dropped
				DataRowView v = newRecord;
				bool touched = newTouched;
				newRecord = null;
				BeginInvoke((MethodInvoker)delegate
				{
					if (!touched && v.Row.RowState == DataRowState.Added) v.Row.Delete();
					CurrencyManager m = manager;
					if (m != null) m.Refresh();
				});
			}
		}

		/// <summary>
		/// Starts a new record at the end and puts the first editable cell of it in edit (Down on the last record,
		/// Insert, or a click below the records). Mono's own new-row line loses its cells with a bound table, so it is off.
		/// </summary>
		internal void addNew()
		{
			CurrencyManager m = manager;
			if (m == null || card != null || allowAddNew != InheritableBoolean.True || newRecord != null && newRecord.IsNew) return;
			if (IsCurrentCellInEditMode && !EndEdit()) return;
			m.AddNew();
			newRecord = m.Current as DataRowView;
			newTouched = false;
			if (newRecord != null)
			{
				foreach (GridEXColumn c in rootTable.Columns)
				{
					if (c.DefaultValue == null || c.DefaultValue is string && ((string)c.DefaultValue).Length == 0) continue;
					try
					{
						if (newRecord.Row.Table.Columns.Contains(c.DataMember)) newRecord[c.DataMember] = c.DefaultValue;
					}
					catch (Exception)
					{
						// a default that does not fit the column is left out
					}
				}
			}
			foreach (DataGridViewColumn d in base.Columns)
			{
				GridEXColumn c = d.Tag as GridEXColumn;
				if (d.Visible && c != null && canEdit(c) && Rows.Count > 0)
				{
					CurrentCell = Rows[Rows.Count - 1].Cells[d.Index];
					break;
				}
			}
		}

		internal DataRowView currentRowView()
		{
			if (card == null) return CurrentRow == null ? null : CurrentRow.DataBoundItem as DataRowView;
			CurrencyManager m = manager;
			return m == null || m.Position < 0 || m.Position >= m.Count ? null : m.Current as DataRowView;
		}

		#endregion

		#region columns

		internal GridEXColumn columnAt(int a_index)
		{
			return a_index < 0 || a_index >= base.Columns.Count ? null : base.Columns[a_index].Tag as GridEXColumn;
		}

		internal void columnAdded(GridEXColumn a_column, int a_index)
		{
			a_column.dgvColumn = null;
			applyColumn(a_column);
		}

		internal void columnsCleared()
		{
			base.Columns.Clear();
			if (card != null) fillCard();
		}

		private static Type cellType(GridEXColumn c)
		{
			if (c.isCheckBox) return typeof(CheckCell);
			if (c.DropDown != null) return typeof(DropDownCell);
			if (c.ColumnType == ColumnType.Link) return typeof(DataGridViewLinkCell);
			if (c.ButtonStyle == ButtonStyle.EllipsisButton) return typeof(EllipsisCell);
			return typeof(DataGridViewTextBoxCell);
		}

		internal static DataGridViewCell createCell(GridEXColumn c)
		{
			Type t = cellType(c);
			if (t == typeof(CheckCell))
			{
				CheckCell check = new CheckCell();
				check.column = c;
				return check;
			}
			if (t == typeof(DropDownCell))
			{
				DropDownCell drop = new DropDownCell();
				drop.dropDown = c.DropDown;
				drop.DataSource = c.DropDown.view;
				drop.DisplayMember = c.DropDown.DisplayMember;
				drop.ValueMember = c.DropDown.ValueMember;
				return drop;
			}
			return (DataGridViewCell)Activator.CreateInstance(t);
		}

		internal bool canEdit(GridEXColumn c)
		{
			return allowEdit != InheritableBoolean.False && c.EditType != EditType.NoEdit && c.Selectable
				&& c.ColumnType != ColumnType.Link && c.ColumnType != ColumnType.Image;
		}

		/// <summary>Makes (or remakes, when the cell kind changed) the DataGridView column of a GridEX column.</summary>
		internal void applyColumn(GridEXColumn c)
		{
			if (c.table != rootTable) return;
			DataGridViewColumn d = c.dgvColumn;
			if (d == null || d.CellTemplate == null || d.CellTemplate.GetType() != cellType(c) || c.DropDown != null)
			{
				DataGridViewColumn n = new DataGridViewColumn(createCell(c));
				n.Tag = c;
				int index = d != null && d.DataGridView == this ? d.Index : Math.Min(indexOf(c), base.Columns.Count);
				int row = leaveCurrentCell();
				if (d != null && d.DataGridView == this) base.Columns.Remove(d);
				n.DisplayIndex = index;
				base.Columns.Insert(index, n);
				backToRow(row);
				c.dgvColumn = d = n;
			}
			d.Name = c.Key;
			d.DataPropertyName = c.DataMember;
			d.HeaderText = c.Caption;
			d.Width = Math.Max(c.width, 5);
			d.FillWeight = Math.Max(c.width, 1);
			d.Visible = c.Visible;
			d.Resizable = c.AllowSize ? DataGridViewTriState.True : DataGridViewTriState.False;
			d.ReadOnly = !canEdit(c) || c.isCheckBox;
			d.SortMode = automaticSort && !c.isCheckBox ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
			d.DefaultCellStyle.Format = c.FormatString ?? "";
			if (c.NullText != null) d.DefaultCellStyle.NullValue = c.NullText;
			if (card != null) fillCard();
		}

		private int indexOf(GridEXColumn c)
		{
			for (int i = 0; i < rootTable.Columns.Count; i++) if (rootTable.Columns[i] == c) return i;
			return rootTable.Columns.Count;
		}

		internal void placeColumn(GridEXColumn c)
		{
			if (c.dgvColumn != null && c.dgvColumn.DataGridView == this) moveColumn(c.dgvColumn, c.position);
			if (card != null) fillCard();
		}

		/// <summary>Shows the columns in the order of the positions they were given (layout, data).</summary>
		private void orderColumns()
		{
			ArrayList cols = new ArrayList();
			foreach (GridEXColumn c in rootTable.Columns) if (c.dgvColumn != null) cols.Add(c);
			GridEXColumn[] sorted = (GridEXColumn[])cols.ToArray(typeof(GridEXColumn));
			int[] keys = new int[sorted.Length];
			for (int i = 0; i < sorted.Length; i++) keys[i] = sorted[i].position * 1000 + i;
			Array.Sort(keys, sorted);
			for (int i = 0; i < sorted.Length; i++) moveColumn(sorted[i].dgvColumn, i);
		}

		// Mono's DataGridView shifts display indexes wrongly when one is set on a shown column, so a column
		// is moved by taking it out, giving it its display index, and putting it back
		private void moveColumn(DataGridViewColumn d, int a_index)
		{
			a_index = Math.Max(0, Math.Min(a_index, base.Columns.Count - 1));
			if (d.Index == a_index && d.DisplayIndex == a_index) return;
			int row = leaveCurrentCell();
			base.Columns.Remove(d);
			d.DisplayIndex = a_index;
			base.Columns.Insert(a_index, d);
			backToRow(row);
		}

		// Mono keeps a stale current-cell column index when columns are taken out, so the grid leaves
		// the current cell before a column is moved or replaced and comes back to the row afterwards
		private int leaveCurrentCell()
		{
			if (CurrentCell == null) return -1;
			int row = CurrentCell.RowIndex;
			CurrentCell = null;
			return row;
		}

		private void backToRow(int a_row)
		{
			int col = firstVisibleColumn();
			if (a_row >= 0 && a_row < Rows.Count && col >= 0) CurrentCell = Rows[a_row].Cells[col];
		}

		internal void applySort()
		{
			if (rootTable.SortKeys.Count == 0) return;
			GridEXSortKey k = rootTable.SortKeys[0];
			if (k.Column == null || k.Column.dgvColumn == null || base.DataSource == null) return;
			try
			{
				Sort(k.Column.dgvColumn, k.SortOrder == Janus.Windows.GridEX.SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
			}
			catch (InvalidOperationException)
			{
				// not bound yet
			}
		}

		private void applyStyles()
		{
			AlternatingRowsDefaultCellStyle.BackColor = alternatingColors ? alternatingStyle.BackColor : Color.Empty;
		}

		private void applyAllColumns()
		{
			foreach (GridEXColumn c in rootTable.Columns) applyColumn(c);
		}

		#endregion

		#region behaviour flags

		public GridEXFormatStyle AlternatingRowFormatStyle { get { return alternatingStyle; } }
		/// <summary>
		/// The stub only hands this object out and never applies it to the cell editors, unlike the
		/// Janus grid, where it sets how the editing controls look.
		/// </summary>
		public EditorsControlStyle EditorsControlStyle { get { return editorsStyle; } }
		public GridEXDropDownCollection DropDowns { get { return dropDowns; } }

		public InheritableBoolean AllowAddNew
		{
			get { return allowAddNew; }
			set { allowAddNew = value; }
		}

		public InheritableBoolean AllowDelete { get { return allowDelete; } set { allowDelete = value; } }

		public InheritableBoolean AllowEdit
		{
			get { return allowEdit; }
			set { allowEdit = value; applyAllColumns(); }
		}

		public InheritableBoolean RowHeaders
		{
			get { return rowHeaders; }
			set { rowHeaders = value; RowHeadersVisible = value != InheritableBoolean.False; }
		}

		public CellSelectionMode CellSelectionMode
		{
			get { return cellSelectionMode; }
			set
			{
				cellSelectionMode = value;
				base.SelectionMode = value == CellSelectionMode.SingleCell ? DataGridViewSelectionMode.RowHeaderSelect : DataGridViewSelectionMode.FullRowSelect;
			}
		}

		public new SelectionMode SelectionMode
		{
			get { return selectionMode; }
			set { selectionMode = value; MultiSelect = value == SelectionMode.MultipleSelection; }
		}

		public bool AlternatingColors { get { return alternatingColors; } set { alternatingColors = value; applyStyles(); } }

		public bool ColumnAutoResize
		{
			get { return columnAutoResize; }
			set { columnAutoResize = value; AutoSizeColumnsMode = value ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None; }
		}

		public bool AutomaticSort { get { return automaticSort; } set { automaticSort = value; applyAllColumns(); } }

		public EnterKeyBehavior EnterKeyBehavior { get; set; }
		/// <summary>
		/// The grid itself never reads these properties from IncrementalSearchMode through
		/// ExpandableCards, apart from CardCaptionPrefix, so setting them has no effect here. The
		/// Janus grid, by contrast, shows a record navigator and a group-by box, searches as the
		/// user types, places its new-record line, shows a filter row and child tables, and lays
		/// out its cards according to them.
		/// </summary>
		public IncrementalSearchMode IncrementalSearchMode { get; set; }
		public bool RecordNavigator { get; set; }
		public string RecordNavigatorText { get; set; }
		public bool GroupByBoxVisible { get; set; }
		public NewRowPosition NewRowPosition { get; set; }
		public bool AcceptsEscape { get; set; }
		public bool Hierarchical { get; set; }
		public FilterMode FilterMode { get; set; }
		public GridEXColumn SearchColumn { get; set; }
		public string CardCaptionPrefix { get; set; }
		public bool CenterSingleCard { get; set; }
		public bool ExpandableCards { get; set; }

		public View View
		{
			get { return view; }
			set
			{
				view = value;
				if (value == View.SingleCard && card == null) createCard();
				else if (value != View.SingleCard && card != null)
				{
					Controls.Remove(card);
					card.Dispose();
					card = null;
				}
			}
		}

		#endregion

		#region rows and position

		/// <summary>Records shown, without the new-record line.</summary>
		public new int RowCount { get { return Rows.Count - (NewRowIndex >= 0 ? 1 : 0); } }

		public int Row
		{
			get
			{
				if (card != null) { CurrencyManager m = manager; return m == null ? -1 : m.Position; }
				return CurrentCell == null ? -1 : CurrentCell.RowIndex;
			}
			set
			{
				onFilterRow = value == filterRowPosition;
				if (value < 0 || value >= Rows.Count) return;
				if (card != null) { CurrencyManager m = manager; if (m != null) m.Position = value; return; }
				int col = CurrentCell != null ? CurrentCell.ColumnIndex : firstVisibleColumn();
				if (col >= 0) CurrentCell = Rows[value].Cells[col];
			}
		}

		private int firstVisibleColumn()
		{
			DataGridViewColumn c = base.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
			return c == null ? -1 : c.Index;
		}

		public int FirstRow
		{
			get { return FirstDisplayedScrollingRowIndex; }
			set
			{
				try
				{
					if (value >= 0 && value < Rows.Count) FirstDisplayedScrollingRowIndex = value;
				}
				catch (InvalidOperationException)
				{
					// row not displayable (e.g. hidden)
				}
			}
		}

		public GridEXColumn CurrentColumn
		{
			get
			{
				if (card != null) return card.CurrentRow == null ? null : card.CurrentRow.Tag as GridEXColumn;
				return CurrentCell == null ? null : columnAt(CurrentCell.ColumnIndex);
			}
			set
			{
				if (value == null) return;
				if (card != null)
				{
					foreach (DataGridViewRow r in card.Rows)
						if (r.Tag == value) card.CurrentCell = r.Cells[1];
					return;
				}
				if (value.dgvColumn == null || !value.dgvColumn.Visible || Rows.Count == 0) return;
				CurrentCell = Rows[CurrentCell != null ? CurrentCell.RowIndex : 0].Cells[value.dgvColumn.Index];
			}
		}

		private GridEXRow rowAt(int i)
		{
			return new GridEXRow(this, i, Rows[i].DataBoundItem as DataRowView);
		}

		public GridEXRow GetRow()
		{
			if (card != null)
			{
				DataRowView v = currentRowView();
				return v == null ? null : new GridEXRow(this, Row, v);
			}
			return CurrentRow == null ? null : rowAt(CurrentRow.Index);
		}

		public GridEXRow GetRow(int a_position)
		{
			return a_position < 0 || a_position >= Rows.Count ? null : rowAt(a_position);
		}

		public GridEXRow[] GetRows()
		{
			GridEXRow[] rows = new GridEXRow[RowCount];
			for (int i = 0; i < rows.Length; i++) rows[i] = rowAt(i);
			return rows;
		}

		/// <summary>The selected records (whole rows, or rows of selected cells, or else the current row).</summary>
		public GridEXSelectedItemCollection SelectedItems
		{
			get
			{
				SortedList positions = new SortedList();
				if (card == null)
				{
					foreach (DataGridViewRow r in SelectedRows) positions[r.Index] = r;
					foreach (DataGridViewCell c in SelectedCells) positions[c.RowIndex] = c;
				}
				if (positions.Count == 0 && Row >= 0) positions[Row] = null;
				ArrayList rows = new ArrayList();
				foreach (int i in positions.Keys)
				{
					GridEXRow r = card != null ? GetRow() : rowAt(i);
					if (r != null && r.DataRow != null) rows.Add(r);
				}
				return new GridEXSelectedItemCollection(this, rows);
			}
		}

		internal void selectRow(int a_position)
		{
			if (a_position >= 0 && a_position < Rows.Count) Rows[a_position].Selected = true;
		}

		/// <summary>Ends the cell edit and commits the current record to the data source.</summary>
		public bool UpdateData()
		{
			if (card != null && card.IsCurrentCellInEditMode) card.EndEdit();
			if (IsCurrentCellInEditMode) EndEdit();
			CurrencyManager m = manager;
			if (m != null) m.EndCurrentEdit();
			// This gives true whatever EndEdit and EndCurrentEdit did, whereas Janus's UpdateData
			// gives false when the record cannot be updated.
			return true;
		}

		/// <summary>Sets a field of the current record (nothing on the filter row, which the stand-in does not have).</summary>
		public bool SetValue(string a_column, object a_value)
		{
			if (card != null && card.IsCurrentCellInEditMode) card.EndEdit();
			if (IsCurrentCellInEditMode) EndEdit();
			GridEXRow r = GetRow();
			if (onFilterRow || r == null || r.DataRow == null) return false;
			r.setValue(a_column, a_value);
			return true;
		}

		internal void refreshValues()
		{
			if (card != null) refreshCard();
			Invalidate();
		}

		/// <summary>Deletes the selected records after DeletingRecords, then raises RecordsDeleted.</summary>
		public void Delete()
		{
			if (allowDelete == InheritableBoolean.False) return;
			ArrayList views = new ArrayList();
			foreach (GridEXSelectedItem item in SelectedItems) views.Add(item.GetRow().DataRow);
			if (views.Count == 0) return;
			CancelEventArgs e = new CancelEventArgs();
			OnDeletingRecords(e);
			if (e.Cancel) return;
			if (IsCurrentCellInEditMode) CancelEdit();
			changedRecord = null;
			int row = leaveCurrentCell();
			foreach (DataRowView v in views)
			{
				if (v.IsNew) v.CancelEdit();
				else v.Row.Delete();
			}
			backToRow(Math.Min(row, RowCount - 1));
			if (RecordsDeleted != null) RecordsDeleted(this, EventArgs.Empty);
		}

		#endregion

		#region hit testing

		private GridArea areaOf(HitTestInfo h)
		{
			switch (h.Type)
			{
				case DataGridViewHitTestType.Cell:
					GridEXColumn c = columnAt(h.ColumnIndex);
					return c != null && c.ColumnType == ColumnType.Image ? GridArea.Image : GridArea.Cell;
				case DataGridViewHitTestType.RowHeader: return GridArea.Record;
				case DataGridViewHitTestType.ColumnHeader: return GridArea.ColumnHeader;
				default: return GridArea.Nothing;
			}
		}

		/// <summary>The area under the mouse.</summary>
		public GridArea HitTest()
		{
			Point p = PointToClient(MousePosition);
			if (card != null) return card.HitTest(p.X, p.Y).Type == DataGridViewHitTestType.Cell ? GridArea.Cell : GridArea.Nothing;
			return areaOf(HitTest(p.X, p.Y));
		}

		public int RowPositionFromPoint(int x, int y)
		{
			HitTestInfo h = HitTest(x, y);
			return h.Type == DataGridViewHitTestType.Cell || h.Type == DataGridViewHitTestType.RowHeader ? h.RowIndex : -1;
		}

		public GridEXColumn ColumnFromPoint(int x, int y)
		{
			HitTestInfo h = HitTest(x, y);
			return h.Type == DataGridViewHitTestType.Cell || h.Type == DataGridViewHitTestType.ColumnHeader ? columnAt(h.ColumnIndex) : null;
		}

		#endregion

		#region events

		protected virtual void OnDeletingRecords(CancelEventArgs e)
		{
			if (DeletingRecords != null) DeletingRecords(this, e);
		}

		/// <summary>Before a cell is edited; Cancel keeps it read-only.</summary>
		protected virtual void OnEditingCell(EditingCellEventArgs e) { }

		/// <summary>Before an edited value is stored; Value may be replaced, Cancel restores the old value.</summary>
		protected virtual void OnUpdatingCell(UpdatingCellEventArgs e) { }

		/// <summary>After an edited value is stored.</summary>
		protected virtual void OnCellUpdated(ColumnActionEventArgs e) { }

		/// <summary>While a cell is being edited (its value first changes, or a check box is clicked).</summary>
		protected virtual void OnCellValueChanged(ColumnActionEventArgs e) { }

		/// <summary>
		/// This body is empty, as are those of the four editing hooks above and of OnLinkClicked
		/// below, so only an override in a subclass reacts to them. The Janus grid raises a
		/// matching public event from each of them: EditingCell, UpdatingCell, CellUpdated,
		/// CellValueChanged, ColumnButtonClick and LinkClicked.
		/// </summary>
		protected virtual void OnColumnButtonClick(ColumnActionEventArgs e) { }

		protected virtual void OnLinkClicked(ColumnActionEventArgs e) { }

		// A new record left without a change is dropped (Mono's current-cell move must finish first).
		protected override void OnCurrentCellChanged(EventArgs e)
		{
			base.OnCurrentCellChanged(e);
			DataRowView v = newRecord;
			if (v == null || newTouched || !v.IsNew || CurrentRow != null && CurrentRow.DataBoundItem == v || !IsHandleCreated) return;
			newRecord = null;
			BeginInvoke((MethodInvoker)delegate { if (v.IsNew) v.CancelEdit(); });
		}

		private static readonly MethodInfo keyPreview = typeof(Control).GetMethod("ProcessKeyPreview", BindingFlags.NonPublic | BindingFlags.Instance);

		/// <summary>
		/// Mono's DataGridView keeps the keys of a cell in edit from its parents; they go on to the parents' key
		/// preview, as under .NET, so the window's keys (KeyPreview) act while a cell is in edit.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			if (base.ProcessKeyPreview(ref m)) return true;
			if (Parent == null) return false;
			object[] a = { m };
			bool r = (bool)keyPreview.Invoke(Parent, a);
			m = (Message)a[0];
			return r;
		}

		/// <summary>With EnterKeyBehavior None, Enter outside a cell edit only raises KeyDown and stays on the row.</summary>
		protected override bool ProcessDataGridViewKey(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return && EnterKeyBehavior == EnterKeyBehavior.None && !IsCurrentCellInEditMode) return true;
			return base.ProcessDataGridViewKey(e);
		}

		// Mono raises no RowValidating, so the record events come when a row whose cells were changed is left;
		// a cancelled one is not stored (its edit is cancelled).
		protected override void OnRowLeave(DataGridViewCellEventArgs e)
		{
			DataRowView v = e.RowIndex >= 0 && e.RowIndex < Rows.Count ? Rows[e.RowIndex].DataBoundItem as DataRowView : null;
			if (v != null && v == changedRecord)
			{
				changedRecord = null;
				CancelEventArgs a = new CancelEventArgs();
				CancelEventHandler h = v.IsNew ? AddingRecord : UpdatingRecord;
				if (h != null) h(this, a);
				if (a.Cancel) v.CancelEdit();
			}
			base.OnRowLeave(e);
		}

		// Losing the focus (a toolbar action validates the active control first) ends the record being edited
		// as leaving its row does, and commits it to the data source.
		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);
			if (e.Cancel || CurrentRow == null) return;
			OnRowLeave(new DataGridViewCellEventArgs(CurrentCell == null ? 0 : CurrentCell.ColumnIndex, CurrentRow.Index));
			UpdateData();
		}

		protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
		{
			e.ThrowException = false;
			base.OnDataError(false, e);
		}

		/// <summary>Toggles a check-box cell between the column's true and false values.</summary>
		private void toggle(GridEXColumn c, DataRowView v)
		{
			if (v == null || !canEdit(c)) return;
			object old = v[c.DataMember];
			EditingCellEventArgs ea = new EditingCellEventArgs(c, old);
			OnEditingCell(ea);
			if (ea.Cancel) return;
			OnCellValueChanged(new ColumnActionEventArgs(c));
			UpdatingCellEventArgs ua = new UpdatingCellEventArgs(c, old, sameValue(old, c.CheckBoxTrueValue) ? c.CheckBoxFalseValue : c.CheckBoxTrueValue);
			OnUpdatingCell(ua);
			if (ua.Cancel) return;
			v[c.DataMember] = ua.Value ?? DBNull.Value;
			if (card == null) changedRecord = v;
			if (v == newRecord) newTouched = true;
			refreshValues();
			OnCellUpdated(new ColumnActionEventArgs(c));
		}

		internal static bool sameValue(object a, object b)
		{
			bool na = a == null || a == DBNull.Value, nb = b == null || b == DBNull.Value;
			if (na || nb) return na && nb;
			return a.Equals(b) || a.ToString() == b.ToString();
		}

		// the value of a_member in the record bound to row r of dgv (the cells paint it: Mono leaves some cell values empty);
		// value when the row has no such record or field
		internal static object recordValue(DataGridView dgv, int r, string a_member, object value)
		{
			DataRowView v = r >= 0 && dgv != null ? dgv.Rows[r].DataBoundItem as DataRowView : null;
			return v != null && v.Row.Table.Columns.Contains(a_member) ? v[a_member] : value;
		}

		internal static bool parse(GridEXColumn c, object a_formatted, Type t, out object a_value)
		{
			a_value = DBNull.Value;
			string s = a_formatted as string;
			if (a_formatted == null || a_formatted == DBNull.Value) return true;
			if (s == null) { a_value = a_formatted; return true; }
			if (c.DropDown != null) { a_value = c.DropDown.valueOfDisplay(s); return true; }
			if (s.Trim().Length == 0 || s == c.NullText) return true;
			t = Nullable.GetUnderlyingType(t) ?? t;
			try
			{
				if (t == typeof(string) || t == typeof(object))
					a_value = c.CharacterCasing == CharacterCasing.Upper ? s.ToUpper() : c.CharacterCasing == CharacterCasing.Lower ? s.ToLower() : s;
				else if (t == typeof(DateTime)) a_value = DateTime.Parse(s, CultureInfo.CurrentCulture);
				else if (t.IsPrimitive || t == typeof(decimal))
					a_value = Convert.ChangeType(decimal.Parse(s, NumberStyles.Any, CultureInfo.CurrentCulture), t, CultureInfo.CurrentCulture);
				else a_value = TypeDescriptor.GetConverter(t).ConvertFromString(null, CultureInfo.CurrentCulture, s);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion

		#region single card

		private void createCard()
		{
			card = new DataGridView();
			card.Bounds = ClientRectangle;
			card.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			card.AllowUserToAddRows = false;
			card.AllowUserToDeleteRows = false;
			card.AllowUserToResizeRows = false;
			card.RowHeadersVisible = false;
			card.MultiSelect = false;
			card.EditMode = DataGridViewEditMode.EditOnEnter;
			card.BackgroundColor = SystemColors.Window;
			card.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			card.Font = Font;
			DataGridViewColumn caption = new DataGridViewTextBoxColumn();
			caption.ReadOnly = true;
			caption.FillWeight = 40;
			caption.SortMode = DataGridViewColumnSortMode.NotSortable;
			caption.DefaultCellStyle.BackColor = SystemColors.Control;
			DataGridViewColumn value = new DataGridViewTextBoxColumn();
			value.FillWeight = 60;
			value.SortMode = DataGridViewColumnSortMode.NotSortable;
			card.Columns.Add(caption);
			card.Columns.Add(value);
			new CellEditor(this, card, true);
			Controls.Add(card);
			card.BringToFront();
			fillCard();
		}

		// Mono's cell styles keep the font the grid had when it was made
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			DefaultCellStyle.Font = Font;
			ColumnHeadersDefaultCellStyle.Font = Font;
			ColumnHeadersHeight = Font.Height + 9;
			RowTemplate.Height = Font.Height + 9;
			foreach (DataGridViewRow r in Rows) r.Height = RowTemplate.Height;
			if (card != null) card.Font = Font;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (card != null) card.Bounds = ClientRectangle;
		}

		/// <summary>One card line per visible column, in position order: caption | editor.</summary>
		private void fillCard()
		{
			if (card.IsCurrentCellInEditMode) card.CancelEdit();
			card.Rows.Clear();
			card.Columns[0].HeaderText = CardCaptionPrefix;
			SortedList ordered = new SortedList();
			foreach (GridEXColumn c in rootTable.Columns)
				if (c.Visible) ordered[c.Position * 1000 + ordered.Count] = c;
			foreach (GridEXColumn c in ordered.Values)
			{
				DataGridViewRow r = new DataGridViewRow();
				r.Cells.Add(new DataGridViewTextBoxCell());
				r.Cells.Add(createCell(c));
				r.Cells[0].Value = c.Caption;
				r.Cells[1].Style.Format = c.FormatString ?? "";
				if (c.NullText != null) r.Cells[1].Style.NullValue = c.NullText;
				r.Tag = c;
				card.Rows.Add(r);
				r.Cells[1].ReadOnly = !canEdit(c) || c.isCheckBox;
			}
			refreshCard();
		}

		private void refreshCard()
		{
			DataRowView v = currentRowView();
			foreach (DataGridViewRow r in card.Rows)
			{
				if (card.IsCurrentCellInEditMode && card.CurrentCell.RowIndex == r.Index) continue;
				GridEXColumn c = (GridEXColumn)r.Tag;
				object value = null;
				if (v != null && v.Row.Table.Columns.Contains(c.DataMember)) value = v[c.DataMember];
				r.Cells[1].Value = value == DBNull.Value ? null : value;
			}
		}

		#endregion

		#region field chooser

		private class ColumnItem
		{
			internal GridEXColumn column;
			public override string ToString() { return column.Caption; }
		}

		/// <summary>A small tool window listing the columns; checking one shows it.</summary>
		public void ShowFieldChooser(Form a_owner, string a_caption)
		{
			Form f = new Form();
			f.Text = a_caption;
			f.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			f.ShowInTaskbar = false;
			f.StartPosition = FormStartPosition.Manual;
			f.Size = new Size(200, 300);
			f.Location = PointToScreen(new Point(Math.Max(0, Width - 200), 0));
			CheckedListBox list = new CheckedListBox();
			list.Dock = DockStyle.Fill;
			list.CheckOnClick = true;
			foreach (GridEXColumn c in rootTable.Columns)
			{
				ColumnItem item = new ColumnItem();
				item.column = c;
				list.Items.Add(item, c.Visible);
			}
			list.ItemCheck += delegate(object sender, ItemCheckEventArgs e)
			{
				((ColumnItem)list.Items[e.Index]).column.Visible = e.NewValue == CheckState.Checked;
			};
			f.Controls.Add(list);
			if (a_owner != null) f.Show(a_owner);
			else f.Show();
		}

		#endregion

		/// <summary>
		/// The editing pipeline shared by the table view (the grid itself) and the card:
		/// CellBeginEdit → EditingCell; CellValidating → UpdatingCell (value replaceable, cancel restores);
		/// CellParsing stores it; CellEndEdit → CellUpdated; dirty → CellValueChanged;
		/// clicks → check-box toggle, ColumnButtonClick, LinkClicked.
		/// </summary>
		private class CellEditor
		{
			private readonly GridEX grid;
			private readonly DataGridView dgv;
			private readonly bool isCard;
			private object pending;
			private bool pendingSet, busy, changeRaised;

			internal CellEditor(GridEX a_grid, DataGridView a_dgv, bool a_card)
			{
				grid = a_grid;
				dgv = a_dgv;
				isCard = a_card;
				dgv.CellBeginEdit += beginEdit;
				dgv.CellValidating += validating;
				dgv.CellParsing += parsing;
				dgv.CellEndEdit += endEdit;
				dgv.CurrentCellDirtyStateChanged += dirty;
				dgv.EditingControlShowing += delegate(object s, DataGridViewEditingControlShowingEventArgs e)
				{
					e.Control.TextChanged -= dirty;
					e.Control.TextChanged += dirty;
				};
				dgv.CellMouseClick += mouseClick;
				dgv.CellContentClick += contentClick;
				dgv.KeyDown += keyDown;
				if (!isCard) dgv.MouseDown += delegate(object s, MouseEventArgs e)
				{
					if (e.Button == MouseButtons.Left && dgv.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.None
						&& (dgv.Rows.Count == 0 || below(dgv.GetRowDisplayRectangle(dgv.Rows.Count - 1, false), e.Y))) grid.addNew();
				};
				dgv.CellFormatting += formatting;
				if (isCard) dgv.DataError += delegate(object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
			}

			private GridEXColumn column(int r, int c)
			{
				if (!isCard) return grid.columnAt(c);
				return c == 1 && r >= 0 && r < dgv.Rows.Count ? dgv.Rows[r].Tag as GridEXColumn : null;
			}

			private DataRowView rowView(int r)
			{
				if (isCard) return grid.currentRowView();
				return r >= 0 && r < dgv.Rows.Count ? dgv.Rows[r].DataBoundItem as DataRowView : null;
			}

			private void beginEdit(object sender, DataGridViewCellCancelEventArgs e)
			{
				GridEXColumn c = column(e.RowIndex, e.ColumnIndex);
				if (c == null) { e.Cancel = isCard; return; }
				if (!grid.canEdit(c) || (isCard && rowView(e.RowIndex) == null)) { e.Cancel = true; return; }
				EditingCellEventArgs a = new EditingCellEventArgs(c, dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
				grid.OnEditingCell(a);
				e.Cancel = a.Cancel;
				changeRaised = false;
			}

			private void validating(object sender, DataGridViewCellValidatingEventArgs e)
			{
				GridEXColumn c = column(e.RowIndex, e.ColumnIndex);
				if (c == null || busy || !dgv.IsCurrentCellInEditMode) return;
				DataGridViewCell cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
				// Mono hands over the text already converted to the cell's type (an emptied date as DateTime.MinValue)
				object typed = dgv.EditingControl is TextBox ? dgv.EditingControl.Text : e.FormattedValue;
				if (!dgv.IsCurrentCellDirty && !changeRaised && object.Equals(typed, cell.FormattedValue)) return;
				DataRowView v = rowView(e.RowIndex);
				object initial = v != null && v.Row.Table.Columns.Contains(c.DataMember) ? v[c.DataMember] : cell.Value;
				object value;
				if (!parse(c, typed, grid.dataType(c), out value))
				{
					e.Cancel = true;
					return;
				}
				if (sameValue(initial, value) && value.GetType() == (initial ?? DBNull.Value).GetType()) return;
				if (c.DropDown != null) c.DropDown.currentValue = value;
				UpdatingCellEventArgs a = new UpdatingCellEventArgs(c, initial, value);
				busy = true;
				try
				{
					grid.OnUpdatingCell(a);
				}
				finally
				{
					busy = false;
				}
				pending = a.Cancel ? initial : a.Value;
				pendingSet = true;
			}

			private void parsing(object sender, DataGridViewCellParsingEventArgs e)
			{
				if (!pendingSet) return;
				e.Value = pending ?? DBNull.Value;
				e.ParsingApplied = true;
			}

			private void endEdit(object sender, DataGridViewCellEventArgs e)
			{
				if (!pendingSet) return;
				pendingSet = false;
				GridEXColumn c = column(e.RowIndex, e.ColumnIndex);
				DataRowView v = rowView(e.RowIndex);
				if (c == null) return;
				if (v != null && (isCard || !sameValue(v[c.DataMember], pending)))
				{
					v[c.DataMember] = pending ?? DBNull.Value;
					grid.refreshValues();
				}
				if (!isCard) grid.changedRecord = v;
				if (v != null && v == grid.newRecord) grid.newTouched = true;
				grid.OnCellUpdated(new ColumnActionEventArgs(c));
			}

			// Mono's cells ignore the style's NullValue and show no text for a drop-down value they have not loaded:
			// show the column's NullText for an empty value and the drop-down's display text for a value
			private void formatting(object sender, DataGridViewCellFormattingEventArgs e)
			{
				GridEXColumn c = column(e.RowIndex, e.ColumnIndex);
				if (c == null) return;
				if (c.NullText != null && (e.Value == null || e.Value == DBNull.Value))
				{
					e.Value = c.NullText;
					e.FormattingApplied = true;
				}
				else if (c.DropDown != null && e.Value != null && e.Value != DBNull.Value)
				{
					e.Value = c.DropDown.displayOf(e.Value);
					e.FormattingApplied = true;
				}
			}

			private void dirty(object sender, EventArgs e)
			{
				if (changeRaised || dgv.CurrentCell == null || !dgv.IsCurrentCellInEditMode) return;
				GridEXColumn c = column(dgv.CurrentCell.RowIndex, dgv.CurrentCell.ColumnIndex);
				if (c == null) return;
				changeRaised = true;
				grid.OnCellValueChanged(new ColumnActionEventArgs(c));
			}

			private void mouseClick(object sender, DataGridViewCellMouseEventArgs e)
			{
				GridEXColumn c = column(e.RowIndex, e.ColumnIndex);
				if (c == null || e.Button != MouseButtons.Left) return;
				if (c.isCheckBox) grid.toggle(c, rowView(e.RowIndex));
				else if (c.ButtonStyle == ButtonStyle.EllipsisButton && grid.canEdit(c)
					&& EllipsisCell.onButton(dgv.Columns[e.ColumnIndex].Width, e.X) && rowView(e.RowIndex) != null)
				{
					EditingCellEventArgs a = new EditingCellEventArgs(c, dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
					grid.OnEditingCell(a);
					if (!a.Cancel) grid.OnColumnButtonClick(new ColumnActionEventArgs(c));
				}
			}

			private void contentClick(object sender, DataGridViewCellEventArgs e)
			{
				GridEXColumn c = column(e.RowIndex, e.ColumnIndex);
				if (c != null && c.ColumnType == ColumnType.Link) grid.OnLinkClicked(new ColumnActionEventArgs(c));
			}

			private static bool below(Rectangle a_lastRow, int y) { return a_lastRow.Height > 0 && y > a_lastRow.Bottom; }

			private void keyDown(object sender, KeyEventArgs e)
			{
					if (!isCard && !dgv.IsCurrentCellInEditMode && (e.KeyCode == Keys.Insert
					|| e.KeyCode == Keys.Down && (dgv.CurrentCell == null || dgv.CurrentCell.RowIndex == dgv.Rows.Count - 1)))
				{
					grid.addNew();
					e.Handled = true;
					return;
				}
				if (e.KeyCode != Keys.Space || dgv.CurrentCell == null || dgv.IsCurrentCellInEditMode) return;
				GridEXColumn c = column(dgv.CurrentCell.RowIndex, dgv.CurrentCell.ColumnIndex);
				if (c == null || !c.isCheckBox) return;
				grid.toggle(c, rowView(dgv.CurrentCell.RowIndex));
				e.Handled = true;
			}
		}
	}
}

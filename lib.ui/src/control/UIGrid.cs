/*
 * Extends the GridEX grid so it can be driven by the application's UIControl framework. A
 * UIGridAttribute holds per-column styles, protected columns and a delete warning. initializeUI
 * applies that attribute through setJanusGrid and setGridColumnStyles, and the overridden GridEX
 * hooks then look up each column's UIGridColumnStyle by key to forward editing, link, button,
 * value-change and update events to it, cancelling the grid operation when the style's handler
 * asks. Helpers convert grid rows to DataRow or UIGridRow objects, and a comma-separated
 * "key=width" string saves and restores visible columns or column sets through getColumnSettings
 * and populateColumnSettings. Mouse handlers record the scroll position and the last mouse-down
 * event, which the no-scroll option and the hide-column menu item use.
 */
namespace lib.ui.control
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Data;
    using System.Collections;
    using Janus.Windows.GridEX;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Drawing;
    using lib.data;
    using lib.ui.events;
    using lib.ui.util;
    using lib.info;
    using System.Drawing.Design;
    using lib.util;

    /// <summary>
    /// Reuses the base grid's toolbox icon for this control.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(GridEX))]
    public class UIGrid : GridEX, UIControl
    {
        /// <summary>
        /// Most recent mouse-down arguments, replaced on every mouse down; menuHideCol_Click uses
        /// its X and Y to find the column the user pressed on before opening the menu, and reports
        /// an error while it is still null.
        /// </summary>
        private MouseEventArgs lastColumnClickMouseEvent;
        /// <summary>
        /// When true, a row click puts FirstRow back to the value saved at mouse down, so clicking
        /// a partly visible row does not scroll the grid.
        /// </summary>
        private bool _noScrollWhenRowClick = false;
        
        /// <summary>
        /// Starts as an empty attribute, so the event overrides can read its column styles even
        /// before the designer or caller assigns one.
        /// </summary>
        private UIGridAttribute _gridAttribute = new UIGridAttribute();
        /// <summary>
        /// FirstRow captured at the start of each mouse down; -1 until the first click, and both
        /// mouse handlers only restore it while it is inside 0..RowCount-1.
        /// </summary>
        protected int _lastRowClickFirstRow = -1;

        /// <summary>
        /// Raised from OnMouseDown only when the hit test lands on a cell, record or image area
        /// that has a current row behind it.
        /// </summary>
        public event MouseEventHandler RowClick;
        /// <summary>
        /// Raised by Delete after any confirmation; a handler sets Cancel to true to stop the base
        /// deletion.
        /// </summary>
        public event CancelEventHandler BeforeDeletingRecords;
        
        /// <summary>
        /// The new-row position set here matches the DefaultValue on the NewRowPosition override,
        /// so the designer does not write it out; alternate rows are shaded lavender.
        /// </summary>
        public UIGrid()
            : base()
        {
            NewRowPosition = Janus.Windows.GridEX.NewRowPosition.BottomRow;
            AlternatingRowFormatStyle.BackColor = Color.Lavender;
        }

        /// <summary>
        /// With true, every position 0..RowCount-1 is added to SelectedItems without clearing it
        /// first; with false the selection is cleared and the loop adds nothing. Refresh repaints
        /// the new selection.
        /// </summary>
        public void setAllRowsSelected(bool a_value)
        {
            if (!a_value) SelectedItems.Clear();
            for (int i = 0; i < RowCount; i++)
            {
                if (a_value) SelectedItems.Add(i);
            }
            this.Refresh();
        }

        /// <summary>
        /// Finishes the edit on the current row through its UIGridRow wrapper, then UpdateData
        /// commits pending grid edits to the bound data source.
        /// </summary>
        public void postData()
        {
            UIGridRow row = getSelectedGridRow();
            if (row != null) row.endEdit();
            UpdateData();
        }

        /// <summary>
        /// public method to initialize UIGrid for point selection.
        /// </summary>
        public void initSelectionCriteria(string a_card_caption)
        {
            // RetrieveStructure builds the columns from the current data source, so the grid must
            // be bound first; the grid then shows one record at a time as a single fixed card
            // labelled with the given caption prefix.
            RetrieveStructure();
            CardCaptionPrefix = a_card_caption;
            CenterSingleCard = false;
            ExpandableCards = false;
            View = Janus.Windows.GridEX.View.SingleCard;
        }

        /// <summary>
        /// Redeclared with new only to attach a DefaultValue equal to the constructor's setting;
        /// reads and writes go straight to the base property.
        /// </summary>
        [DefaultValue(Janus.Windows.GridEX.NewRowPosition.BottomRow)]
        public new Janus.Windows.GridEX.NewRowPosition NewRowPosition
        {
            get
            {
                return base.NewRowPosition;
            }
            set
            {
                base.NewRowPosition = value;
            }
        }

        [DefaultValue(false)]
        public bool noScrollWhenRowClick
        {
            get
            {
                return this._noScrollWhenRowClick;
            }
            set
            {
                this._noScrollWhenRowClick = value;
            }
        }

        /// <summary>
        /// Content serialization makes the designer write the attribute's own properties into the
        /// form's generated code instead of assigning a new object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UIGridAttribute gridAttribute
        {
            get
            {
                return _gridAttribute;
            }
            set
            {
                _gridAttribute = value;
            }
        }

        protected override void OnDeletingRecords(CancelEventArgs e)
        {
            base.OnDeletingRecords(e);
        }

        /// <summary>
        /// Goes through the confirming Delete below rather than the base grid's Delete.
        /// </summary>
        public void deleteSelectedRows()
        {
            Delete();
        }

        /// <summary>
        /// Hides the base Delete with new, not override, so only calls made through a UIGrid
        /// reference get the confirmation and the BeforeDeletingRecords event; a call through a
        /// GridEX-typed reference runs the base deletion directly. Any exception is reported
        /// through ClientLib.errHandle instead of propagating.
        /// </summary>
        public new void Delete()
        {
            try
            {
                // An empty warning message skips the confirmation; otherwise the localized message
                // is shown and any answer other than Yes leaves the rows untouched.
                if (!Library.isEmpty(gridAttribute.deleteRowWarningMessage)
                    && ClientLib.showConfirm(this, ClientLib.getLocalizedString(gridAttribute.deleteRowWarningMessage), MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }
                    
                // A fresh CancelEventArgs starts with Cancel false, so with no subscribers the
                // deletion proceeds.
                CancelEventArgs eventArgs = new CancelEventArgs();
                if (this.BeforeDeletingRecords != null)
                {
                    this.BeforeDeletingRecords(this, eventArgs);
                }

                if (!eventArgs.Cancel)
                {
                    base.Delete();
                }
            }
            catch (Exception ex)
            {
                ClientLib.errHandle(this, ex);
            }
        }

        public int getRowPosition()
        {
            // Row is the grid's current row position, which can be the new-row or filter-row
            // position rather than a data index.
            return Row;
        }

        /// <summary>
        /// 특정 row의 index에 해당하는 row를 반환한다.
        /// </summary>
        public UIGridRow getGridRow(int a_index)
        {
            // Wraps whatever GetRow returns for that position in a new UIGridRow on every call.
            return new UIGridRow(GetRow(a_index));
        }

        public String getSelectedColumnName()
        {
            // Returns the key of the column that has focus, or null when no column is current.
            if (this.CurrentColumn != null) return CurrentColumn.Key;
            return null;
        }

        public UIGridRow getSelectedGridRow()
        {
            // Always returns a new wrapper, built around the grid's current row.
            return new UIGridRow(GetRow());
        }

        /// <summary>
        /// Returns the DataRow property of every row from GetRows as is, which for a DataTable
        /// source are DataRowView objects rather than DataRow; getSelectedRows and getSelectedRow
        /// unwrap to DataRow instead.
        /// </summary>
        public IList getRows()
        {
            IList retval = new ArrayList();
            foreach (GridEXRow row in base.GetRows())
            {
                retval.Add(row.DataRow);
            }
            return retval;
        }

        public IList getFilteredRows()
        {
            IList retval = new ArrayList();
            foreach (GridEXRow aRow in base.GetRows())
            {
                // Rows hidden by the current filter are skipped, so the list holds only what the
                // user can see.
                if (aRow.IsVisible)
                {
                    retval.Add(aRow.DataRow);
                }
            }
            return retval;
        }

        public IList getGridRows()
        {
            IList retval = new ArrayList();
            foreach (GridEXRow row in base.GetRows())
            {
                retval.Add(new UIGridRow(row));
            }
            return retval;
        }

        /// <summary>
        /// Only selected items of RowType.Record are wrapped; group headers, totals and other row
        /// types in the selection are left out.
        /// </summary>
        public IList getSelectedGridRows()
        {
            IList retval = new ArrayList();
            foreach (GridEXSelectedItem item in SelectedItems)
            {
                if (item.RowType == RowType.Record)
                {
                    retval.Add(new UIGridRow(item.GetRow()));
                }
            }
            return retval;
        }
        
        /// <summary>
        /// Returns the DataRow behind the current row by unwrapping its DataRowView, or null when
        /// there is no current row or it has no bound item.
        /// </summary>
        public DataRow getSelectedRow()
        {
            if (this.GetRow() == null 
                || this.GetRow().DataRow == null) return null;
            
            DataRowView rowView = this.GetRow().DataRow as DataRowView;
            return rowView.Row;
        }

        /// <summary>
        /// Unlike getSelectedGridRows this does not filter by row type; items whose DataRow is null
        /// are skipped, and every other item is cast directly to DataRowView.
        /// </summary>
        public IList getSelectedRows()
        {
            IList retval = new ArrayList();
            DataRowView rowView;
            foreach (GridEXSelectedItem item in SelectedItems)
            {
                rowView = (DataRowView)item.GetRow().DataRow;
                if (rowView != null)
                {
                    retval.Add(rowView.Row);
                }
            }
            return retval;
        }
        
        /// <summary>
        /// The hit test only decides whether the pointer is over a cell, record or image; the row
        /// returned is the current row, so the result matches the clicked row only after the base
        /// mouse-down handling has moved the current row, as happens in OnMouseDown.
        /// </summary>
        public DataRow getRowFromHitTest()
        {
            GridArea griArea = HitTest();
            if (griArea == GridArea.Cell || griArea == GridArea.Record || griArea == GridArea.Image)
            {
                if (GetRow() == null) return null;
                return ((DataRowView)GetRow().DataRow).Row;
            }
            return null;
        }

        public DataRow getRowFromPoint(int x, int y)
        {
            // A negative position means the point is not over any row, and null is returned.
            int rowPos = RowPositionFromPoint(x, y);
            if (rowPos >= 0)
            {
                if (GetRow(rowPos) == null) return null;
                return ((DataRowView)GetRow(rowPos).DataRow).Row;
            }
            return null;
        }
        
        public String getColumnNameFromPoint(int x, int y)
        {
            // Returns null when the point is not over a column.
            GridEXColumn col = ColumnFromPoint(x, y);
            if (col != null)
                return col.Key;
            return null;
        }
        
        /// <summary>
        /// Builds "key=width" pairs for visible columns, or visible column sets in column-set
        /// layout, ordered by Position. For example Id at position 0 with width 60 and Name at
        /// position 1 with width 120 give "Id=60,Name=120". Any other layout mode yields an empty
        /// string. Visible items must have distinct positions, because SortedList.Add throws on a
        /// duplicate key.
        /// </summary>
        public String getColumnSettings()
        {
            String retval = "";

            SortedList sortList = new SortedList();

            if (RootTable.CellLayoutMode == CellLayoutMode.UseColumns)
            {
                foreach (GridEXColumn col in RootTable.Columns)
                {
                    if (col.Visible)
                    {
                        sortList.Add(col.Position, col.Key + "=" + col.Width);
                    }
                }
            }
            else if (RootTable.CellLayoutMode == CellLayoutMode.UseColumnSets)
            {
                foreach (GridEXColumnSet colset in RootTable.ColumnSets)
                {
                    if (colset.Visible)
                    {
                        sortList.Add(colset.Position, colset.Key + "=" + colset.Width);
                    }
                }
            }

            // SortedList iterates by ascending key, so the pairs come out in on-screen position
            // order, separated by commas.
            for (int i = 0; i < sortList.Count; i++)
            {
                if (retval.Length > 0) retval += ",";
                retval += sortList.GetByIndex(i);
            }
            return retval;
        }

        public void setAllColumnsSelectable(bool a_select)
        {
            lib.ui.util.JanusLib.setColumnsSelectable(this, a_select);
        }

        public void setColumnsResize(bool a_resize)
        {
            // Applies the resize flag to every root-table column; column sets are not touched.
            foreach (GridEXColumn col in RootTable.Columns)
            {
                col.AllowSize = a_resize;
            }
        }

        public String getFontSetting()
        {
            // Stored as a string produced by Library.convertFontToString, the form setFontSetting
            // reads back.
            if (this.Font != null)
            {
                return Library.convertFontToString(Font);
            }
            return null;
        }

        public void setFontSetting(String a_font)
        {
            // An empty string leaves the font unchanged; a string that fails to convert is
            // reported through Library.errHandle and the current font is kept.
            if (!Library.isEmpty(a_font))
            {
                try
                {
                    this.Font = Library.convertStringToFont(a_font);
                }
                catch (Exception ex)
                {
                    Library.errHandle(this, ex);
                }
            }
        }

        /// <summary>
        /// Puts the grid into checkbox selection: adding and deleting are turned off, editing stays
        /// on only so the checkbox can be toggled, and every existing column is made read-only and
        /// unselectable before a new checkbox column is inserted at index 0, bound to the given
        /// data member and storing "Y" or "N" with a width of 40.
        /// </summary>
        public void enableRowCheckBoxSelectMode(String a_check_box_column)
        {
            AllowAddNew = InheritableBoolean.False;
            AllowDelete = InheritableBoolean.False;
            AllowEdit = InheritableBoolean.True;
			// Rows are selected by their check boxes rather than by clicking cells.
			base.CellSelectionMode = Janus.Windows.GridEX.CellSelectionMode.CheckBox;
            foreach (GridEXColumn aCol in RootTable.Columns)
            {
                aCol.EditType = EditType.NoEdit;
                aCol.Selectable = false;
            }
            // 편집 방지

            GridEXColumn gridForCheck = new GridEXColumn();
            gridForCheck.Key = a_check_box_column;
            gridForCheck.DataMember = a_check_box_column;
            gridForCheck.EditType = Janus.Windows.GridEX.EditType.CheckBox;
            gridForCheck.ColumnType = Janus.Windows.GridEX.ColumnType.CheckBox;
            gridForCheck.CheckBoxFalseValue = "N";
            gridForCheck.CheckBoxTrueValue = "Y";
            gridForCheck.Width = 40;
            // Inserted after the loop so the NoEdit setting above is not applied to the new
            // checkbox column.
            RootTable.Columns.Insert(0, gridForCheck);

            // 체크박스 추가
        }

        /// <summary>
        /// Replaces all existing sort keys with a single key on the named column; the column is
        /// looked up through the Columns key indexer.
        /// </summary>
        public void sortColumn(String a_column_name, Boolean a_isAscending)
        {
            RootTable.SortKeys.Clear();
            if (a_isAscending)
            {
                RootTable.SortKeys.Add(new GridEXSortKey(RootTable.Columns[a_column_name], Janus.Windows.GridEX.SortOrder.Ascending));
            }
            else
            {
                RootTable.SortKeys.Add(new GridEXSortKey(RootTable.Columns[a_column_name], Janus.Windows.GridEX.SortOrder.Descending));
            }
        }

        /// <summary>
        /// Flips between no filter and the automatic filter row, and sets every column's
        /// selectability to match: selectable while filtering, not selectable otherwise.
        /// </summary>
        public void toggleFilterOrderRow()
        {
            if (FilterMode == Janus.Windows.GridEX.FilterMode.None)
            {
                FilterMode = Janus.Windows.GridEX.FilterMode.Automatic;
                setAllColumnsSelectable(true);
            }
            else
            {
                FilterMode = Janus.Windows.GridEX.FilterMode.None;
                setAllColumnsSelectable(false);
            }
            
        }

        /// <summary>
        /// Moves the current row to the filter row, writes the value into the given column there
        /// and commits it with UpdateData so the filter applies, then tries to return to the
        /// original row.
        /// </summary>
        public void setFilterRowValue(String a_column, Object a_value)
        {
            Int32 orgRow = Row;
            Row = GridEX.filterRowPosition;
            SetValue(a_column, a_value);
            UpdateData();
            // The filter can shrink RowCount, so the old position is restored only if it still
            // exists; for example an original row 5 with 3 rows left leaves the current row where
            // the filter put it.
            if (orgRow >= 0 && orgRow < RowCount) Row = orgRow;
        }

        /// <summary>
        /// Each entry is "column-A" for ascending or "column-D" for descending, applied in array
        /// order as primary, secondary and further keys; for example {"name-A","date-D"} sorts by
        /// name, then by date descending. Entries that do not split into exactly two parts, have an
        /// empty column name or another suffix are skipped, so a column key containing '-' cannot
        /// be used here.
        /// </summary>
        public void setSortOrder(String[] a_sort_columns)
        {
            String[] sortArr;
            RootTable.SortKeys.Clear();
            foreach (String item in a_sort_columns)
            {
                sortArr = item.Split('-');
                if (sortArr.Length == 2 && !Library.isEmpty(sortArr[0]))
                {
                    if (sortArr[1] == "A")
                    {
                        RootTable.SortKeys.Add(new GridEXSortKey(RootTable.Columns[sortArr[0]], Janus.Windows.GridEX.SortOrder.Ascending));
                    }
                    else if (sortArr[1] == "D")
                    {
                        RootTable.SortKeys.Add(new GridEXSortKey(RootTable.Columns[sortArr[0]], Janus.Windows.GridEX.SortOrder.Descending));
                    }
                }
            }
        }

        /// <summary>
        /// Hides every column (or column set in column-set layout), then shows each trimmed name in
        /// the comma-separated list. With a_sort true each shown item's Position is set to its
        /// index in the list; a null or empty list leaves everything hidden, which
        /// populateColumnSettings relies on. Other layout modes are left unchanged.
        /// </summary>
        public void setColumnsVisible(String a_columns, Boolean a_sort)
        {
            Int32 pos;
            if (RootTable.CellLayoutMode == CellLayoutMode.UseColumns)
            {
                foreach (GridEXColumn col in RootTable.Columns)
                {
                    col.Visible = false;
                }
                if (!Library.isEmpty(a_columns))
                {

                    pos = 0;
                    GridEXColumn gridEXCol;
                    foreach (String colName in a_columns.Split(','))
                    {
                        string columnName = colName.Trim();
                        // The name is looked up directly through the key indexer with no guard,
                        // unlike populateColumnSettings, which goes through findRootTableColumn.
                        gridEXCol = RootTable.Columns[columnName];
                        gridEXCol.Visible = true;
                        if (a_sort) gridEXCol.Position = pos;
                        pos++;
                    }
                }
            }
            else if (RootTable.CellLayoutMode == CellLayoutMode.UseColumnSets)
            {
                foreach (GridEXColumnSet colset in RootTable.ColumnSets)
                {
                    colset.Visible = false;
                }
                if (!Library.isEmpty(a_columns))
                {
                    pos = 0;
                    GridEXColumnSet gridEXColSet;
                    foreach (String colsetName in a_columns.Split(','))
                    {
                        string columnSetName = colsetName.Trim();
                        gridEXColSet = RootTable.ColumnSets[columnSetName];
                        gridEXColSet.Visible = true;
                        if (a_sort) gridEXColSet.Position = pos;
                        pos++;
                    }
                }
            }
        }

        /// <summary>
        /// Any exception from the key indexer is turned into null, so populateColumnSettings can
        /// skip keys that no longer exist.
        /// </summary>
        private GridEXColumn findRootTableColumn(String a_col)
        {
            try
            {
                return RootTable.Columns[a_col];
            }
            catch (Exception)
            {
                return null; //ignore
            }
        }

        private GridEXColumnSet findRootTableColumnSet(String a_col)
        {
            try
            {
                return RootTable.ColumnSets[a_col];
            }
            catch (Exception)
            {
                return null;//ignore
            }
        }

        /// <summary>
        /// Reverses getColumnSettings: hides everything, then for each "key=width" item shows the
        /// matching column or set, sets its width and sets its Position to the item's index.
        /// "Id=60,Name=120" puts Id at position 0 with width 60 and Name at position 1 with width
        /// 120 and hides the rest. An empty string changes nothing.
        /// </summary>
        public void populateColumnSettings(String a_setting)
        {
            if (!Library.isEmpty(a_setting))
            {
                setColumnsVisible(null, false); // hide all
                String[] columnArr = a_setting.Split(',');
                for (int i = 0; i < columnArr.Length; i++)
                {
                    // An item with no '=' makes kMap[1] throw IndexOutOfRangeException, and a
                    // width outside the Int16 range throws OverflowException; neither is caught
                    // here.
                    String[] kMap = columnArr[i].Split('=');
                    String colKey = kMap[0].Trim();

                    if (this.RootTable.CellLayoutMode == CellLayoutMode.UseColumns)
                    {
                        // Unknown keys are skipped but still use up their index i, so later items
                        // keep the positions they had in the saved string.
                        GridEXColumn aCol = findRootTableColumn(colKey);
                        if (aCol != null)
                        {
                            aCol.Visible = true;
                            aCol.Width = Convert.ToInt16(kMap[1]);
                            aCol.Position = i;
                        }
                    }
                    else if (this.RootTable.CellLayoutMode == CellLayoutMode.UseColumnSets)
                    {
                        GridEXColumnSet aColSet = findRootTableColumnSet(colKey);
                        if (aColSet != null)
                        {
                            aColSet.Visible = true;
                            aColSet.Width = Convert.ToInt16(kMap[1]);
                            aColSet.Position = i;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing in the designer. At run time it sets the record-navigator text from the
        /// localized "Record" message, lets the attribute configure the grid, then applies the
        /// column styles to the columns that already exist.
        /// </summary>
        public void initializeUI()
        {
            if (!ClientLib.isDesignMode(this))
            {
                base.RecordNavigatorText = ClientInfo.msg("Record") + "|/";
                
                gridAttribute.setJanusGrid(this);
                setGridColumnStyles();
            }
        }

        /// <summary>
        /// For each visible column set, compares the column in the top-left cell [0,0] with the
        /// column in the bottom-right cell [ColumnSetRowCount-1, ColumnCount-1]; they are the same
        /// object only when one column occupies both corners. Returns false at the first set where
        /// they differ, and true when every visible set passes or none is visible.
        /// </summary>
        public bool isSingleColumnSetVisibleRow()
        {
            foreach (GridEXColumnSet colset in this.RootTable.ColumnSets)
            {
                if (colset.Visible)
                {
                    if (colset[0, 0] != colset[this.RootTable.ColumnSetRowCount - 1, colset.ColumnCount - 1])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the attribute's column styles to the root-table columns, matching each column by
        /// its lower-cased key; columns without a style keep their settings, and a grid without a
        /// root table is left alone.
        /// </summary>
        private void setGridColumnStyles()
        {
            if (RootTable == null) return;
            IDictionary allStyle = gridAttribute.columnStyles.getAllStyles();
            UIGridColumnStyle columnStyle;
            foreach (GridEXColumn aCol in RootTable.Columns)
            {
                columnStyle = allStyle[aCol.Key.ToLower()] as UIGridColumnStyle;
                if (columnStyle != null)
                {
                    // Date columns get a calendar combo, use the standard short-date format "d"
                    // unless the style gives a format, and a combo in the filter row.
                    if (columnStyle.dataType == DataType.Date)
                    {
                        aCol.EditType = EditType.CalendarCombo;
                        aCol.FormatString = (Library.isEmpty(columnStyle.formatString) ? "d" : columnStyle.formatString);
                        aCol.FilterEditType = FilterEditType.Combo;
                    }
                    else if (columnStyle.dataType == DataType.Number)
                    {
                        // A decimalPlaces of 2 gives input mask "Number2" and format "n2". A
                        // negative value gives mask "Number10" and a format with group separators
                        // and up to ten optional decimals. An explicit formatString overrides the
                        // display and total formats but not the mask.
                        String decimalPlaces = (columnStyle.decimalPlaces >= 0 ? columnStyle.decimalPlaces.ToString() : "10");
                        String numberFormat = (columnStyle.decimalPlaces >= 0 ? "n" + decimalPlaces : "###,###,###,##0.##########");
                        aCol.InputMask = "Number" + decimalPlaces;
                        aCol.FormatString = (Library.isEmpty(columnStyle.formatString) ? numberFormat : columnStyle.formatString);
                        aCol.TotalFormatString = (Library.isEmpty(columnStyle.formatString) ? numberFormat : columnStyle.formatString);
                        aCol.EditType = EditType.TextBox;
                        aCol.FilterEditType = FilterEditType.TextBox;
                    }
                    else
                    {
                        aCol.FormatString = columnStyle.formatString;
                        aCol.EditType = EditType.TextBox;
                        aCol.FilterEditType = FilterEditType.Combo;
                    }
                    // Caption, casing and default value are copied even when empty; NullText only
                    // when the style supplies one.
                    aCol.Caption = columnStyle.headerText;
                    aCol.CharacterCasing = columnStyle.characterCasing;
                    aCol.DefaultValue = columnStyle.defaultValue;

                    if (!Library.isEmpty(columnStyle.nullText)) aCol.NullText = columnStyle.nullText;
                    
                    // A known edit style overrides the edit type chosen from the data type above.
                    if (columnStyle.editStyle != UIGridColumnEditStyle.Unknown)
                    {
                        aCol.EditType = JanusLib.toEditType(columnStyle.editStyle);
                    }
                    switch (columnStyle.editStyle)
                    {
                        case UIGridColumnEditStyle.NoSelect :
                            {
                                aCol.Selectable = false;
                                break;
                            }
                        case UIGridColumnEditStyle.CheckBox :
                            {
                                aCol.ColumnType = Janus.Windows.GridEX.ColumnType.CheckBox;
                                aCol.CheckBoxFalseValue = "N";
                                aCol.CheckBoxTrueValue = "Y";
                                break;
                            }
                        case UIGridColumnEditStyle.DropDownCombo :
                            {
                                // Creates the dropdown for this lookup key if it does not exist
                                // yet, then binds the column to it by key.
                                initDropDown(columnStyle.lookupKey, null, columnStyle.lookupCondition);
                                aCol.DropDown = DropDowns[columnStyle.lookupKey];
                                break;
                            }
                        case UIGridColumnEditStyle.Lookup :
                            {
                                // Lookup and TextBoxButton both show an ellipsis button;
                                // OnColumnButtonClick tells them apart by edit style.
                                aCol.ButtonStyle = Janus.Windows.GridEX.ButtonStyle.EllipsisButton;
                                break;
                            }
                        case UIGridColumnEditStyle.TextBoxButton:
                            {
                                aCol.ButtonStyle = Janus.Windows.GridEX.ButtonStyle.EllipsisButton;
                                break;
                            }
                        case UIGridColumnEditStyle.LinkLabel:
                            {
                                // Link clicks on this column reach the style through
                                // OnLinkClicked.
                                aCol.ColumnType = Janus.Windows.GridEX.ColumnType.Link;
                                break;
                            }
                        case UIGridColumnEditStyle.Image:
                            {
                                aCol.ColumnType = Janus.Windows.GridEX.ColumnType.Image;
                                break;
                            }
                    }
                }

            }

        }

        /// <summary>
        /// Creates at most one dropdown per lookup key, so columns sharing a key share the
        /// dropdown; a null key does nothing. The lookup definition row supplies the names of the
        /// display and value fields, the condition string becomes a SqlParameterRow, and the
        /// fetched table is handed to JanusLib.setLookupLayout.
        /// </summary>
        private void initDropDown(String a_lookup_key, ParameterRow a_lookup_param, string a_lookup_cond)
        {
            if (a_lookup_key != null)
            {
                Boolean exist = false;
                for (Int32 z = 0; z < DropDowns.Count && !exist; z++)
                {
                    if (DropDowns[z].Key == a_lookup_key) exist = true;
                }

                if (!exist)
                {
                    GridEXDropDown aDrop = DropDowns.Add(a_lookup_key);
                    DataRow drow = ClientInfo.lookup(a_lookup_key);

                    aDrop.DisplayMember = drow["disp_field"].ToString();
                    aDrop.ValueMember = drow["val_field"].ToString();

                    SqlParameterRow row = Library.lookupCondSqlParameterRow(a_lookup_cond);

                    DataTable dtbl = ClientInfo.lookupTable(a_lookup_key, a_lookup_param, row);
                    JanusLib.setLookupLayout(aDrop, a_lookup_key, dtbl);
                }
            }
        }

        private void debugOut(object a_msg, params Object[] a_param)
        {
            // The message is used as a string.Format pattern, so literal braces in it need
            // escaping.
            Library.debugOut(this, string.Format(a_msg.ToString(), a_param));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Any AllowDelete other than False lets the Delete key run the confirming Delete; the
            // key is marked handled, but the base handler still runs.
            if (e.KeyData == Keys.Delete && AllowDelete != InheritableBoolean.False)
            {
                Delete();
                e.Handled = true;
            } 
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Cells in rows already stored in the table (Unchanged or Modified) cannot be edited in
        /// protected columns; newly added rows can still fill them. If editing is not already
        /// cancelled, the column style's cell-editing handler gets the last say through its Cancel
        /// flag.
        /// </summary>
        protected override void OnEditingCell(EditingCellEventArgs e)
        {
            DataRowView row = GetRow().DataRow as DataRowView;
            if (row != null)
            {
                if (row.Row.RowState == DataRowState.Unchanged || row.Row.RowState == DataRowState.Modified)
                {
                    if (gridAttribute.isProtectedColumn(e.Column.Key))
                    {
                        e.Cancel = true;
                    }
                }
            }

            if (!e.Cancel)
            {
                UIGridColumnStyle gridStyle = gridAttribute.columnStyles.getAllStyles()[e.Column.Key] as UIGridColumnStyle;
                if (gridStyle != null)
                {
                    UIGridCellEventArgs gridEventArgs = new UIGridCellEventArgs(gridStyle);
                    gridStyle.fireCellEditing(gridEventArgs);
                    e.Cancel = gridEventArgs.Cancel;
                }
            }
            base.OnEditingCell(e);
        }

        /// <summary>
        /// Only columns styled as LinkLabel raise the style's link event; exceptions, including a
        /// failed cast of the style entry, are reported and the base handler still runs.
        /// </summary>
        protected override void OnLinkClicked(ColumnActionEventArgs e)
        {
            try
            {
                IDictionary allStyle = gridAttribute.columnStyles.getAllStyles();
                UIGridColumnStyle cs = (UIGridColumnStyle) allStyle[e.Column.Key];

                if (cs != null && cs.editStyle == UIGridColumnEditStyle.LinkLabel)
                {
                    cs.fireLinkClicked(new UIGridCellEventArgs(cs));
                }
                
            }
            catch (Exception ex)
            {
                ClientLib.errHandle(this, ex);
            }
            base.OnLinkClicked(e);
        }


        /// <summary>
        /// For a Lookup column, opens the lookup dialog filtered by the style's condition and
        /// writes the chosen row's value-field entry into the clicked column; closing the dialog
        /// without a choice or an empty value field changes nothing. For a TextBoxButton column,
        /// runs the style's action under a wait cursor, reports any exception and always restores
        /// the cursor.
        /// </summary>
        protected override void OnColumnButtonClick(ColumnActionEventArgs e)
        {
            IDictionary allStyle = gridAttribute.columnStyles.getAllStyles();
            UIGridColumnStyle cs = (UIGridColumnStyle)allStyle[e.Column.Key];
            if (cs != null)
            {

                if (cs.editStyle == UIGridColumnEditStyle.Lookup)
                {
                    DataRow lrow = ClientInfo.lookup(cs.lookupKey);
                    String valueMember = lrow["val_field"].ToString();
                    SqlParameterRow condRow = Library.lookupCondSqlParameterRow(cs.lookupCondition);
                    DataRow result = lib.ui.appform.UIViewLookup.showLookup(this, cs.lookupKey, null, condRow);
                    if (result != null && !Library.isEmpty(valueMember))
                    {
                        SetValue(e.Column.Key, result[valueMember]);
                    }
                }
                else if (cs.editStyle == UIGridColumnEditStyle.TextBoxButton)
                {
                    if (cs.buttonTaskAction != null)
                    {
                        try
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            cs.buttonTaskAction.onActionPerformed(EventArgs.Empty);

                        }
                        catch (Exception ex)
                        {
                            ClientLib.errHandle(this, ex);
                        }
                        finally
                        {
                            Cursor.Current = Cursors.Default;
                        }
                    }
                } 
            }
            base.OnColumnButtonClick(e);
        }

        protected override void OnCellValueChanged(ColumnActionEventArgs e)
        {
            IDictionary allStyle = gridAttribute.columnStyles.getAllStyles();
            UIGridColumnStyle cs = (UIGridColumnStyle)allStyle[e.Column.Key];
            // The argument object is built even without a style, but the event is fired only when
            // a style exists.
            UIGridCellEventArgs evt = new UIGridCellEventArgs(cs);
            if (cs != null)
            {
                cs.fireCellValueChanged(evt);
            }
            base.OnCellValueChanged(e);
        }

        protected override void OnCellUpdated(ColumnActionEventArgs e)
        {
            IDictionary allStyle = gridAttribute.columnStyles.getAllStyles();
            UIGridColumnStyle cs = (UIGridColumnStyle)allStyle[e.Column.Key];
            if (cs != null)
            {
                UIGridCellEventArgs evt = new UIGridCellEventArgs(cs);
                cs.fireCellValueUpdated(evt);
            }
            base.OnCellUpdated(e);
        }

        public int lastRowClickFirstRow
        {
            get
            {
                return _lastRowClickFirstRow;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Undoes any scrolling the base mouse-up handling did by putting back the first visible
        /// row recorded at mouse down.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (noScrollWhenRowClick && lastRowClickFirstRow >= 0 && lastRowClickFirstRow < RowCount)
            {
                FirstRow = lastRowClickFirstRow;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Captured before the base handler so the scroll position from before the click is
            // kept.
            _lastRowClickFirstRow = FirstRow;
            base.OnMouseDown(e);
            try
            {
                if (noScrollWhenRowClick && lastRowClickFirstRow >= 0 && lastRowClickFirstRow < RowCount)
                {
                    FirstRow = lastRowClickFirstRow;
                }
                // Stored for the hide-column menu item, which runs after this mouse down opens the
                // context menu.
                lastColumnClickMouseEvent = e;
                DataRow hitTestRow = getRowFromHitTest();
                if (hitTestRow != null)
                {
                    // The wait cursor is shown while RowClick handlers run and is reset in
                    // finally, and handler exceptions are reported rather than thrown.
                    Cursor.Current = Cursors.WaitCursor;
                    if (this.RowClick != null)
                    {
                        this.RowClick(this, e);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLib.errHandle(this, ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs before a typed value is committed, and only for styled columns with a lookup key, a
        /// non-empty new value and a value that differs from the initial one. Lookup columns
        /// resolve the typed text against the lookup table; dropdown columns report the dropdown's
        /// current row; both then notify the style with the chosen row.
        /// </summary>
        protected override void OnUpdatingCell(UpdatingCellEventArgs e)
        {
            DataRow lookupDataRow = null;
            IDictionary allStyle = gridAttribute.columnStyles.getAllStyles();
            UIGridColumnStyle cs = (UIGridColumnStyle)allStyle[e.Column.Key];
            
            if (cs != null && !Library.isEmpty(cs.lookupKey) && !Library.isEmpty(e.Value)
                    && !object.Equals(e.InitialValue, e.Value))
            {
                if (cs.editStyle == UIGridColumnEditStyle.Lookup && cs.valueInLookup)
                {
                    DataRow lrow = ClientInfo.lookup(cs.lookupKey);
                    String dispField = lrow["disp_field"].ToString();
                    String valField = lrow["val_field"].ToString();
                    SqlParameterRow condRow = Library.lookupCondSqlParameterRow(cs.lookupCondition);
                    if (condRow == null) condRow = new SqlParameterRow();
                    // Conditions are combined in Or mode, and the typed text is passed as a
                    // parameter on the display field.
                    condRow.lookupGenerateMode = SqlParameterRow.LookupGenerateMode.Or;

                    ParameterRow parameter = new ParameterRow();
                    parameter.addParameter(dispField, (String)e.Value);

                    DataTable val = ClientInfo.lookupTable(cs.lookupKey, parameter, condRow);

                    // No match shows an error and cancels the update, but a blank new row still
                    // flows into the step below, so the value member column is set from that blank
                    // row and the style is still notified with it.
                    if (val.Rows.Count == 0)
                    {
                        ClientLib.showError(this, ClientInfo.msg("Error.NoRecordFound"));
                        e.Cancel = true;
                        lookupDataRow = val.NewRow();
                    }
                    else if (val.Rows.Count == 1)
                    {
                        lookupDataRow = val.Rows[0];
                    }
                    else
                    { // more than one row, show selection window. 
                        debugOut("more than one row show lookup");
                        // Several matches open the lookup dialog over the rows already fetched;
                        // closing it without a choice cancels the update.
                        lookupDataRow = lib.ui.appform.UIViewLookup.showLookup(this, cs.lookupKey, null, null, val);
                        if (lookupDataRow == null)
                        {
                            e.Cancel = true;
                        }
                    }

                    if (lookupDataRow != null)
                    {
                        if (!Library.isEmpty(dispField))
                        {
                            e.Value = lookupDataRow[dispField];
                        }
                        if (!Library.isEmpty(valField) && !Library.isEmpty(cs.lookupValueMemberColumnName))
                        {
                            // The cell keeps the display text while the value field is written
                            // into a separate column of the current row named by the style.
                            GetRow().Cells[cs.lookupValueMemberColumnName].Value = lookupDataRow[valField];
                        }
                        cs.fireLookupValueUpdated(new LookupValueChangedEventArgs(lookupDataRow));
                    }

                }
                else if (cs.editStyle == UIGridColumnEditStyle.DropDownCombo && cs.valueInLookup)
                {
                    debugOut("grid updating cell");
                    Janus.Windows.GridEX.GridEXDropDown dropDown = DropDowns[cs.lookupKey];
                    if (dropDown != null)
                    {
                        debugOut("grid updating cell lookup not null");
                        GridEXRow row = dropDown.GetRow();
                        if (row != null)
                        {
                            debugOut("grid updating cell row not null");
                            DataRowView drv = row.DataRow as DataRowView;
                            Library.displayAllValues(drv.Row);
                            cs.fireLookupValueUpdated(new LookupValueChangedEventArgs(drv.Row));
                        }
                    }
                }
            } // end null check

            // The style's validating handler runs only if nothing above cancelled, and its Cancel
            // flag becomes the result.
            if (!e.Cancel)
            {
                UIGridCellEventArgs gridEventArgs = new UIGridCellEventArgs(cs);
                if (cs != null) cs.fireCellValueValidating(gridEventArgs);
                e.Cancel = gridEventArgs.Cancel;
            }
            base.OnUpdatingCell(e);
        }

		/// <summary>
		/// this method create default pop up menu for grid.
		/// </summary>
        public ContextMenu createDefaultContextMenu()
        {
            ContextMenu result = new ContextMenu();

            MenuItem item;

            item = new MenuItem();
            
            result.MenuItems.Add(item);
            item.Text = ClientInfo.msg("UIGrid.AddCol");
            item.Click += new EventHandler(menuAddCol_Click);
            
            item = new MenuItem();
            result.MenuItems.Add(item);
            item.Text = ClientInfo.msg("UIGrid.HideCol");
            item.Click += new EventHandler(menuHideCol_Click);

            item = new MenuItem();
            result.MenuItems.Add(item);
            item.Text = "-";

            item = new MenuItem();
            result.MenuItems.Add(item);
            item.Text = ClientInfo.msg("UIGrid.ChooseFont");
            item.Click += new EventHandler(menuChooseFont_Click);

            this.ContextMenu = result;
            
            return result;
        }

        private void colChooser_Resize(Object sender, EventArgs e)
        {
            Form aForm = sender as Form;
            if (aForm != null)
            {
                // Repaints the whole chooser window so the docked list redraws at the new size.
                aForm.Invalidate();
            }
        }

        private void menuHideCol_Click(Object sender, EventArgs e)
        {
            try
            {
                if (lastColumnClickMouseEvent != null)
                {
                    // Hides the column under the last mouse-down point; a point that is not over a
                    // column does nothing, while no recorded mouse down is reported as an error.
                    GridEXColumn col = ColumnFromPoint(lastColumnClickMouseEvent.X, lastColumnClickMouseEvent.Y);
                    if (col != null)
                    {
                        col.Visible = false;
                    }
                }
                else
                {
                    throw new Exception("No Column Found");
                }
            }
            catch (Exception ex)
            {
                ClientLib.errHandle(this, ex);
            }
        }

        private void menuAddCol_Click(Object sender, EventArgs e)
        {
            try
            {
                Form aForm = ClientLib.findForm(this);

                // The chooser is shown with the containing form as owner, which lets the loop
                // below find it among that form's owned forms.
                this.ShowFieldChooser(ClientLib.findForm(this), ClientInfo.msg("UIGrid.ColChooserTitle"));

                foreach (Form f in aForm.OwnedForms)
                {
                    // Windows and controls are recognised by the grid library's internal
                    // namespace; matching controls are docked to fill the window, and the window
                    // is made resizable and repainted on resize.
                    if (f.GetType().FullName.StartsWith("Janus.Windows.GridEX.Internal"))
                    {
                        foreach (Control item in f.Controls)
                        {
                            if (item.GetType().FullName.StartsWith("Janus.Windows.GridEX.Internal"))
                            {
                                item.Dock = DockStyle.Fill;
                            }
                        }
                        f.FormBorderStyle = FormBorderStyle.Sizable;
                        f.Resize += new EventHandler(this.colChooser_Resize);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLib.errHandle(this, ex);
            }
        }

        private void menuChooseFont_Click(Object sender, EventArgs e)
        {
            try
            {
                FontDialog dlg = new FontDialog();
                // Starts from the current font; only OK applies the choice.
                dlg.Font = this.Font;

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    this.Font = dlg.Font;
                }
            }
            catch (Exception ex)
            {
                ClientLib.errHandle(this, ex);
            }
        }

        
		/// <summary>
		/// Designer for UIGrid
		/// Note. This class MUST be internal class.
		/// VS.NET doesn't call this class if this is not an internal class(declared as public).
		/// </summary>
        internal class UIGridDesigner : ControlDesigner
        {
            private DesignerVerbCollection verbs;

            /// <summary>
            /// Temporarily binds a two-column string table with no data member, rebuilds the grid
            /// structure from it, then puts the original data source and member back before showing
            /// a confirmation box.
            /// </summary>
            private void OnVerbRetrieveColumnsFromAttribute(Object sender, EventArgs e)
            {
                UIGrid aGrid = (UIGrid)Control;
                
                Object dataSource = aGrid.DataSource;
                String dataMember = aGrid.DataMember;

                DataTable tmpTable = new DataTable();
                tmpTable.Columns.Add("A", typeof(String));
                tmpTable.Columns.Add("B", typeof(String));
                aGrid.DataSource = tmpTable;
                aGrid.DataMember = null;
                aGrid.RetrieveStructure();
                aGrid.DataSource = dataSource;
                aGrid.DataMember = dataMember;
                
                MessageBox.Show("Retrieve Column Clicked");
            }

            public override DesignerVerbCollection Verbs
            {
                get
                {
                    // The verb list is built once on first access and reused afterwards.
                    if (verbs == null)
                    {
                        verbs = new DesignerVerbCollection();
                        verbs.Add(new DesignerVerb("RetrieveColumnFromAttribute",
                            new EventHandler(OnVerbRetrieveColumnsFromAttribute)));
                    }
                    return verbs;
                }
            }


        }//End_Of_Designer

    }
}

/*
 * Holds grid behaviour settings and a list of column styles, and copies the settings onto a GridEX
 * grid when setJanusGrid is called. The property setters only store values. A change made after
 * setJanusGrid therefore reaches the grid only if setJanusGrid runs again, so readOnly in
 * particular must be set before that call. initSelectionCriteria turns rows of parameter metadata
 * into column styles, and getDataTable then builds an empty DataTable whose columns mirror those
 * styles. protectOldRowColumns parses a comma-separated key list into a set that isProtectedColumn
 * looks up.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using lib.info;
using lib.util;
using lib.ui.util;
using lib.ui.control;
namespace lib.ui.control
{
	/// <summary>
	/// ExpandableObjectConverter lets a property grid show this object as a nested, expandable
	/// group of its own properties.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class UIGridAttribute : object
	{
		private bool _allowAddNew = true;
		private bool _allowDelete = true;
		private bool _allowEdit = true;
		private bool _showGroupByBox;
		private bool _showRecordNavigator = true;
		private bool _showRowHeaders = true;
		private bool _showAlternatingColors = true;
		private bool _columnAutoResize = true;
		private UIGridCellSelectionMode _cellSelectionMode;
		private UIGridEnterKeyBehavior _enterKeyBehavior;
		private UIGridRowSelectionMode _rowSelectionMode = UIGridRowSelectionMode.MultipleSelection;
		private UIGridIncrementalSearchMode _incrementalSearchMode;
		private GridEX janusGrid;
        private string _deleteRowWarningMessage = "=Msg.AskDeleteRow";
		/// <summary>
		/// Created once and never replaced: the designer and initSelectionCriteria both add to this
		/// same instance.
		/// </summary>
		private UIGridColumnStyleCollection _columnStyles = new UIGridColumnStyleCollection();
		/// <summary>
		/// Parsed form of _protectOldRowColumns, rebuilt from scratch each time that property is
		/// set.
		/// </summary>
		private StringCollection protectedColumns = new StringCollection();
		private string _protectOldRowColumns;
		private System.ComponentModel.Container components;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UIGridAttribute()
		{
			this.InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void setJanusGrid(GridEX a_grid)
		{
			// Keeps the grid reference, then copies each setting in turn; the JanusLib calls
			// translate this library's enums and bools into the grid's own types.
			this.janusGrid = a_grid;
			this.janusGrid.AllowAddNew = JanusLib.toInheritableBoolean(this.allowAddNew);
			this.janusGrid.AllowDelete = JanusLib.toInheritableBoolean(this.allowDelete);
			this.janusGrid.AllowEdit = JanusLib.toInheritableBoolean(this.allowEdit);
			this.janusGrid.EnterKeyBehavior = JanusLib.toEnterKeyBehavior(this.enterKeyBehavior);
			this.janusGrid.CellSelectionMode = JanusLib.toCellSelectionMode(this.cellSelectionMode);
			// Only the EntireRow mode also turns off column selection; every other mode leaves
			// column selectability as the grid already had it.
			if (this.cellSelectionMode == UIGridCellSelectionMode.EntireRow)
			{
				JanusLib.setColumnsSelectable(this.janusGrid, false);
			}

			this.janusGrid.SelectionMode = JanusLib.toSelectionMode(this.rowSelectionMode);
			this.janusGrid.IncrementalSearchMode = JanusLib.toIncrementalSearchMode(this.incrementalSearchMode);
			this.janusGrid.RecordNavigator = this.showRecordNavigator;
			this.janusGrid.ColumnAutoResize = this.columnAutoResize;
			this.janusGrid.GroupByBoxVisible = this.showGroupByBox;
			this.janusGrid.AlternatingColors = this.showAlternatingColors;
			this.janusGrid.RowHeaders = JanusLib.toInheritableBoolean(this.showRowHeaders);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool shouldUpdateControl(Control a_control)
		{
			// True only for a non-null control that is not in design mode.
			return (a_control != null) && (!ClientLib.isDesignMode(a_control));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void debugOut(object a_msg, params object[] a_param)
        {
            // With no extra arguments the message is logged as is rather than passed through
            // string.Format, so braces inside a logged value such as a default cannot raise a
            // FormatException.
            lib.util.Library.debugOut(this, (a_param == null || a_param.Length == 0) ? a_msg.ToString() : string.Format(a_msg.ToString(), a_param));
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataTable getDataTable()
		{ 
			// Builds a fresh table on each call, with one column per style in collection order,
			// named by key and typed from dataType. Two styles with the same key make Columns.Add
			// throw a DuplicateNameException.
			DataTable result = new DataTable();
			foreach (UIGridColumnStyle columnStyle in this.columnStyles)
            {
                DataColumn dCol = result.Columns.Add(columnStyle.key, lib.util.Library.toDataType(columnStyle.dataType));
				dCol.Caption = columnStyle.headerText;
				if (columnStyle.defaultValue != null) 
				{
                    debugOut("default value for col " +
                            columnStyle.key + "=" +
                            columnStyle.defaultValue.GetType() + "," +
                            columnStyle.defaultValue);
				}

                // Only a non-empty default is parsed into the column's type and assigned;
                // otherwise the column keeps DataColumn's own default of DBNull.
                if (!lib.util.Library.isEmpty(columnStyle.defaultValue))
				{
                    dCol.DefaultValue = lib.util.Library.parseObject(columnStyle.defaultValue, columnStyle.dataType);
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
public void initSelectionCriteria(IEnumerable a_params)
		{
			// A null sequence adds nothing. Each element is cast to DataRow, and that row's table
			// must have data_type, col_name, caption, lookup_key, in_list, default and where_cond
			// columns or the indexer throws; lookup_con is optional. Styles are appended to the
			// existing collection, so calling this twice duplicates every key and a later
			// getDataTable fails.
			if (a_params != null)
			{
				foreach (DataRow r in a_params)
				{
					string dataType = r["data_type"].ToString();
					string colName = r["col_name"].ToString();
					string caption = ClientLib.getLocalizedString(r["caption"].ToString());
					string lkey = r["lookup_key"].ToString();
					string valueInList = r["in_list"].ToString();
					UIGridColumnStyle cs = new UIGridColumnStyle();
					// Type codes: "N" gives a number column with decimalPlaces -1, "D" a date, "T"
					// a date shown with the "G" format (date plus long time). Any other code,
					// including an empty one, gives a string.
					if (dataType == "N")
					{
						cs.dataType = DataType.Number;
						cs.decimalPlaces = -1;
					}
					else if ((dataType == "D") || (dataType == "T"))
					{
						cs.dataType = DataType.DateTime;
						if (dataType == "T") 
						{
							cs.formatString = "G";
						}
					}
					else
					{
						cs.dataType = DataType.String;
					}

					cs.key = colName;
					// A caption "Amount" becomes the header "Amount : ".
					cs.headerText = caption + " : ";
					string defaultValue = r["default"].ToString();
					// The default is resolved only when a lookup processor is registered; without
					// one the style gets no default at all.
					if ((!lib.util.Library.isEmpty(defaultValue)) && (ClientInfo.LookupProcesser != null))
					{
						cs.defaultValue = ClientInfo.LookupProcesser.getLookupParamDefaultString(dataType, defaultValue);
					}

                    // A non-empty where_cond makes an empty cell display the localized "(All)"
                    // text.
                    if (!lib.util.Library.isEmpty(r["where_cond"]))
					{
						cs.nullText = ClientInfo.msg("(All)");
					}

					if (!lib.util.Library.isEmpty(lkey))
					{
						cs.lookupKey = lkey;
						if (r.Table.Columns["lookup_con"] != null) 
						{
							cs.lookupCondition = r["lookup_con"].ToString();
						}

						cs.editStyle = UIGridColumnEditStyle.Lookup;
						// Only exactly "Y" counts, so "y" or "N" give false; styles without a
						// lookup key keep valueInLookup at its default of true.
						cs.valueInLookup = valueInList == "Y";
					}

					this.columnStyles.Add(cs);
				}

			}
		}

		[DefaultValue(true)]
public bool allowAddNew 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._allowAddNew; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._allowAddNew = value; }
		}

		[DefaultValue(true)]
public bool allowDelete 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._allowDelete; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._allowDelete = value; }
		}

		[DefaultValue(true)]
public bool allowEdit 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._allowEdit; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._allowEdit = value; }
		}

		[DefaultValue(UIGridEnterKeyBehavior.NextCell)]
public UIGridEnterKeyBehavior enterKeyBehavior 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._enterKeyBehavior; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._enterKeyBehavior = value; }
		}

		[DefaultValue(UIGridCellSelectionMode.SingleCell)]
public UIGridCellSelectionMode cellSelectionMode 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._cellSelectionMode; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._cellSelectionMode = value; }
		}

		[DefaultValue(UIGridRowSelectionMode.MultipleSelection)]
public UIGridRowSelectionMode rowSelectionMode 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._rowSelectionMode; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._rowSelectionMode = value; }
		}

		[DefaultValue(UIGridIncrementalSearchMode.AllCharacters)]
public UIGridIncrementalSearchMode incrementalSearchMode 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._incrementalSearchMode; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._incrementalSearchMode = value; }
		}

		[DefaultValue(true)]
public bool showRecordNavigator 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._showRecordNavigator; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._showRecordNavigator = value; }
		}

		[DefaultValue(true)]
public bool columnAutoResize 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._columnAutoResize; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._columnAutoResize = value; }
		}

		[DefaultValue(false)]
public bool showGroupByBox 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._showGroupByBox; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._showGroupByBox = value; }
		}

		[DefaultValue(true)]
public bool showAlternatingColors 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._showAlternatingColors; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._showAlternatingColors = value; }
		}

		[DefaultValue(true)]
public bool showRowHeaders 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._showRowHeaders; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._showRowHeaders = value; }
		}

		[DefaultValue(false)]
public bool readOnly 
 		{ 
			// Always reads false, whatever was last assigned.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return false; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Setting true overwrites the five settings below. Setting false changes nothing
				// and does not restore the earlier values.
				if (value)
				{
					this.allowAddNew = false;
					this.allowDelete = false;
					this.allowEdit = false;
					this.cellSelectionMode = UIGridCellSelectionMode.EntireRow;
					this.rowSelectionMode = UIGridRowSelectionMode.MultipleSelection;
				}
			}
		}

		[DefaultValue("=Msg.AskDeleteRow")]
public string deleteRowWarningMessage 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._deleteRowWarningMessage; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this._deleteRowWarningMessage = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
public bool isProtectedColumn(string a_key)
		{
			// Exact, case-sensitive match against the trimmed keys, so "Code" does not match a
			// stored "code".
			return this.protectedColumns.Contains(a_key);
		}

		[DefaultValue(null)]
public string protectOldRowColumns 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._protectOldRowColumns; } 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Clearing first makes each assignment replace the previous set rather than add to
				// it.
				this._protectOldRowColumns = Library.toNonZeroLengthString(value);
				this.protectedColumns.Clear();
                if (!lib.util.Library.isEmpty(this.protectOldRowColumns))
                {
                    // For "a, b,,c" the set becomes "a", "b", "c": empty pieces are skipped and
                    // the rest are trimmed.
                    foreach (string keyName in this.protectOldRowColumns.Split(','))
                    {
                        if (!lib.util.Library.isEmpty(keyName))
                        {
                            this.protectedColumns.Add(keyName.Trim());
                        }

                    }

                }

            }
		}

		/// <summary>
		/// Content serialization makes the designer write out the items of this read-only
		/// collection instead of assigning a new collection.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
public UIGridColumnStyleCollection columnStyles 
 		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this._columnStyles; } 
		}
	}
}

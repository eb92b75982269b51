/*
 * A lookup dialog view that lets the user pick one or several rows from a table identified by a
 * lookup key. It has an optional criteria grid bound to a one-row parameter table, and a result
 * grid. The static entry points build the view, show it modally through UIForm.createDialog and,
 * on OK, return the selected row or rows. Set-up runs initLookupParam first, which creates the
 * criteria columns and moves the caller's matching values into them, then loads the schema, sets
 * the title and saves the key and parameters for doSearch. exit only sets DialogResult.OK once a
 * selection exists.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using lib.data;
using lib.exception;
using lib.info;
using lib.ui;
using lib.ui.control;
using lib.ui.form;
using lib.ui.util;
using lib.util;

namespace lib.ui.appform
{
	public class UIViewLookup : UIView
	{
		private System.ComponentModel.Container components = null;
		private UIButton btnOk;
		private UIButton btnCancel;
		public UIGrid gridLookup;
		private UIButton btnSearch;
		/// <summary>
		/// Criteria editor bound to tableParam, which always holds the single row added by init;
		/// dataSet is the container that initLookupParam merges the criteria columns into.
		/// </summary>
		private UIGrid gridParam;
		private DataSet dataSet;
		private DataTable tableParam;
		/// <summary>
		/// Saved by initLookupTable so that doSearch, and with it the Search button and F1, can
		/// repeat the lookup with the same caller parameters.
		/// </summary>
		private String lookupKey;
		private UILabel lblMsg;
		private ParameterRow lookupParameter;
		private SqlParameterRow lookupSqlParameter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UIViewLookup()
		{
			// InitializeComponent must run first: it creates tableParam, which init then fills.
			InitializeComponent();
			init();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
		{
			this.gridLookup = new lib.ui.control.UIGrid();
			this.btnOk = new lib.ui.control.UIButton();
			this.btnCancel = new lib.ui.control.UIButton();
			this.gridParam = new lib.ui.control.UIGrid();
			this.tableParam = new System.Data.DataTable();
			this.btnSearch = new lib.ui.control.UIButton();
			this.dataSet = new System.Data.DataSet();
			this.lblMsg = new lib.ui.control.UILabel();
			((System.ComponentModel.ISupportInitialize)(this.gridLookup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridParam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableParam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// gridLookup
			// 
			this.gridLookup.AcceptsEscape = false;
			this.gridLookup.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gridLookup.gridAttribute.allowAddNew = false;
			this.gridLookup.gridAttribute.allowDelete = false;
			this.gridLookup.gridAttribute.allowEdit = false;
			this.gridLookup.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.gridLookup.gridAttribute.enterKeyBehavior = lib.ui.control.UIGridEnterKeyBehavior.None;
			this.gridLookup.Location = new System.Drawing.Point(8, 196);
			this.gridLookup.Name = "gridLookup";
			this.gridLookup.Size = new System.Drawing.Size(734, 241);
			this.gridLookup.TabIndex = 0;
			this.gridLookup.DoubleClick += new System.EventHandler(this.gridLookup_DoubleClick);
			this.gridLookup.KeyDown += new KeyEventHandler(this.gridLookup_KeyDown);
			// 
			// btnOk
			// 
			this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOk.imageSize = new System.Drawing.Size(24, 24);
			this.btnOk.Location = new System.Drawing.Point(582, 445);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "=Btn.OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.imageSize = new System.Drawing.Size(24, 24);
			this.btnCancel.Location = new System.Drawing.Point(662, 445);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "=Btn.Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// gridParam
			// 
			this.gridParam.AcceptsEscape = false;
			this.gridParam.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridParam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gridParam.DataSource = this.tableParam;
			this.gridParam.gridAttribute.allowAddNew = false;
			this.gridParam.gridAttribute.allowDelete = false;
			this.gridParam.gridAttribute.showRecordNavigator = false;
			this.gridParam.Location = new System.Drawing.Point(8, 8);
			this.gridParam.Name = "gridParam";
			this.gridParam.Size = new System.Drawing.Size(734, 153);
			this.gridParam.TabIndex = 3;
			// 
			// tableParam
			// 
			this.tableParam.TableName = "param";
			// 
			// btnSearch
			// 
			this.btnSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnSearch.imageSize = new System.Drawing.Size(24, 24);
			this.btnSearch.Location = new System.Drawing.Point(614, 167);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(128, 23);
			this.btnSearch.TabIndex = 4;
			this.btnSearch.Text = "=UIViewLookup.Search";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
                                                                         this.tableParam});
			// 
			// lblMsg
			// 
			this.lblMsg.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lblMsg.Location = new System.Drawing.Point(8, 445);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(574, 23);
			this.lblMsg.TabIndex = 5;
			this.lblMsg.Text = "";
			this.lblMsg.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// UIViewLookup
			// 
			this.Controls.Add(this.lblMsg);
			this.Controls.Add(this.btnSearch);
			this.Controls.Add(this.gridParam);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.gridLookup);
			this.Name = "UIViewLookup";
			this.Size = new System.Drawing.Size(750, 477);
			this.FormKeyDown += new KeyEventHandler(this.UIViewLookup_FormKeyDown);
			this.Load += new System.EventHandler(this.UIViewLookup_Load);
			((System.ComponentModel.ISupportInitialize)(this.gridLookup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridParam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableParam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);

        }
		#endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void init()
		{
			// Adds the one row that getParameterDataRow and searchTable read as Rows[0];
			// AcceptChanges leaves it Unchanged before any criteria columns exist.
			tableParam.Rows.Add(tableParam.NewRow());
			tableParam.AcceptChanges();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataRow getParameterDataRow()
		{
			// Commits any value still being edited in the criteria grid, so the returned row holds
			// what the user typed.
			BindingContext[tableParam].EndCurrentEdit();
			return tableParam.Rows[0];
		}
		
        /// <return> table setup is successful
        /// </return>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool initLookupParam(String a_key, ParameterRow a_param)
		{
			// The lookup's criteria columns come from ClientInfo.lookupParam; a null or empty list
			// means the lookup has no criteria and the method returns false.
			IList param_col_list = ClientInfo.lookupParam(a_key);
			if (param_col_list != null && param_col_list.Count > 0)
			{
				gridParam.gridAttribute.initSelectionCriteria(param_col_list);
				DataTable dt = gridParam.gridAttribute.getDataTable();
				// Renamed to the name of tableParam so that dataSet.Merge matches the two tables
				// and adds the criteria columns to the existing one-row table.
				dt.TableName = tableParam.TableName;
				dataSet.Merge(dt);
				gridParam.initSelectionCriteria(ClientInfo.msg("UIViewLookup.Criteria"));
				// The binding's current item is the single criteria row.
				DataRowView data_row_view = BindingContext[tableParam].Current as DataRowView;
				if (a_param != null && a_param.getParameterCount() > 0)
				{
					Object value_obj;
					// Each non-empty caller value whose key matches a criteria column is moved
					// into the criteria row and removed from the caller's ParameterRow. The
					// caller's object is changed, and searchTable later reads that value from the
					// criteria row.
					foreach (DataColumn dc in data_row_view.Row.Table.Columns)
					{
						value_obj = a_param[dc.ColumnName];
						if (!Library.isEmpty(value_obj))
						{
							a_param.removeParameter(dc.ColumnName);
							data_row_view[dc.ColumnName] = value_obj;
						}
					}
					data_row_view.EndEdit();
				}
				return true;
			}
			else
			{
				// With no criteria the grid and Search button are hidden and the result grid takes
				// their space.
				hideSelectionCriteria();
				return false;
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void hideSelectionCriteria()
		{
			gridParam.Visible = false;
			// With the designer layout the result grid sits at Y=196, so yadj is 188. The grid
			// moves up to Y=8 and its height grows from 241 to 429, keeping the bottom edge in
			// place.
			int yadj = gridLookup.Location.Y - 8;
			gridLookup.Location = new Point(gridLookup.Location.X, gridLookup.Location.Y - yadj);
			gridLookup.Size = new Size(gridLookup.Size.Width, gridLookup.Size.Height + yadj);
			btnSearch.Visible = false;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void initTitle(String a_lookup_key, bool a_single)
		{
			// The lookup definition's "title" entry is a message key. Its text is then wrapped in
			// the SelectSingle or SelectMulti message.
			String sTitle1 = ClientInfo.msg(ClientInfo.lookup(a_lookup_key)["title"].ToString());
			String sTitle = a_single ? ClientInfo.msg("SelectSingle", sTitle1): ClientInfo.msg("SelectMulti", sTitle1);
			this.Text = sTitle;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void initLookupTable(String a_key, ParameterRow a_param, SqlParameterRow a_sql_param, DataTable a_table)
		{
			lookupKey = a_key;
			lookupParameter = a_param;
			lookupSqlParameter = a_sql_param;
			// The grid layout comes from the key and the table's schema. SearchColumn uses
			// RootTable.Columns[0], so the layout must produce at least one column.
			JanusLib.setLookupLayout(gridLookup, a_key, a_table);
			gridLookup.SearchColumn = gridLookup.RootTable.Columns[0];
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void debugOut(Object a_msg, params Object[] a_param)
		{
			Library.debugOut("UIViewLookup", a_msg, a_param);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnOk_Click(System.Object sender, System.EventArgs e)
		{
			exit();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exit()
		{
			// && binds tighter than ||. Single-selection mode needs a current row, and any other
			// mode needs a non-empty list; getSelectedRows returns null for an empty list. Without
			// a selection a message is shown and the dialog stays open.
			if (gridLookup.gridAttribute.rowSelectionMode == UIGridRowSelectionMode.SingleSelection
					&& getSelectedRow() == null
					|| gridLookup.gridAttribute.rowSelectionMode != UIGridRowSelectionMode.SingleSelection
					&& getSelectedRows() == null)
			{
				ClientLib.showMessage(this, ClientInfo.msg("Error.NoRowSelected"));
			}
			else
			{
				// Setting DialogResult on the hosting form closes the modal dialog, and the static
				// callers then read the selection.
				this.FindForm().DialogResult = DialogResult.OK;
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataRow getSelectedRow()
		{
			return gridLookup.getSelectedRow();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IList getSelectedRows()
		{
			IList list = gridLookup.getSelectedRows();
			// An empty selection is turned into null, so exit and callers test only for null.
			return list.Count == 0 ? null : list;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnCancel_Click(System.Object sender, System.EventArgs e)
		{
			this.FindForm().DialogResult = DialogResult.Cancel;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UIViewLookup_Load(object sender, System.EventArgs e)
		{
			// When hosted in a form, Enter there triggers OK and Escape triggers Cancel.
			if (this.FindForm() != null)
			{
				this.FindForm().AcceptButton = btnOk;
				this.FindForm().CancelButton = btnCancel;
			}
			// Focus goes to the results when rows are already loaded, for example after
			// auto-search or when there are no criteria. Otherwise it goes to the first criteria
			// column.
			if (gridLookup.RowCount > 0)
			{
				ClientLib.setFocus(this, gridLookup);
			}
			else
			{
				if (gridParam.Visible && gridParam.RootTable != null)
					gridParam.CurrentColumn = gridParam.RootTable.Columns[0];
				ClientLib.setFocus(this, gridParam);
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void focusGrid(Object a_control)
        {
            // Objects that are not Controls are ignored.
            Control ctrl = a_control as Control;
            if (ctrl != null)
            {
                ctrl.Focus();
            }
        }

        #region 静态方法：showLookup系列方法 -- lookup单选窗口

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow showLookup(Object a_control, String a_lookup_key)
		{
			// Each shorter overload passes null for the next argument, ending at the six-argument
			// overload with auto-search off.
			return showLookup(a_control, a_lookup_key, (ParameterRow) null);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow showLookup(Object a_control, String a_lookup_key, ParameterRow a_param)
		{
			return showLookup(a_control, a_lookup_key, a_param, (SqlParameterRow) null);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow showLookup(Object a_control, String a_lookup_key, ParameterRow a_param, SqlParameterRow a_sql_param)
		{
			return showLookup(a_control, a_lookup_key, a_param, a_sql_param, (DataTable) null);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow showLookup(Object a_control, String a_lookup_key, ParameterRow a_param, SqlParameterRow a_sql_param, DataTable a_table)
		{
			return showLookup(a_control, a_lookup_key, a_param, a_sql_param, a_table, false);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow showLookup(Object a_control, String a_key, ParameterRow a_param, SqlParameterRow a_sql_param, DataTable a_table, bool a_auto_search)
		{
			// With a_auto_search the results are loaded before the dialog opens, so Load can focus
			// the result grid. The selected row is returned only on OK; Cancel returns null. The
			// form is disposed by the using block.
			UIViewLookup view = createViewLookup(a_key, a_param, a_sql_param, a_table);
			if (a_auto_search)
				view.doSearch();
			using (UIForm form = UIForm.createDialog(view))
			{
				if (form.ShowDialog(ClientLib.findForm(a_control)) == DialogResult.OK)
				{
					return view.getSelectedRow();
				}
			}
			return null;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void initViewLookup(String a_key, ParameterRow a_param, SqlParameterRow a_sql_param, DataTable a_table)
		{
			UIViewLookup view_lookup = this;
			DataTable dataTable = a_table;
			// Must run before any search, because it creates the criteria columns and moves the
			// caller's values into them.
			bool has_lookup_param = view_lookup.initLookupParam(a_key, a_param);
			if (dataTable == null)
			{
				// With no table given, only the schema is fetched, which is enough to lay out the
				// result grid before any data exists.
				dataTable = view_lookup.searchTableSchema(a_key, a_sql_param);
			}
			view_lookup.initTitle(a_key, true);
			view_lookup.initLookupTable(a_key, a_param, a_sql_param, dataTable);
			// A lookup without criteria gives the user nothing to enter, so its rows are loaded
			// immediately.
			if (!has_lookup_param)
			{
				view_lookup.gridLookup.DataSource = view_lookup.searchTable(a_key, a_param, a_sql_param);
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UIViewLookup createViewLookup(String a_key, ParameterRow a_param, SqlParameterRow a_sql_param)
		{
			return createViewLookup(a_key, a_param, a_sql_param, (DataTable) null);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UIViewLookup createViewLookup(String a_key, ParameterRow a_param, SqlParameterRow a_sql_param, DataTable a_table)
		{
			UIViewLookup view_lookup = new UIViewLookup();
			view_lookup.initViewLookup(a_key, a_param, a_sql_param, a_table);
			// Single selection is set after initialisation, overriding whatever the grid defaulted
			// to.
			view_lookup.gridLookup.gridAttribute.rowSelectionMode = UIGridRowSelectionMode.SingleSelection;
			view_lookup.gridLookup.gridAttribute.enterKeyBehavior = UIGridEnterKeyBehavior.None;
			return view_lookup;
		}

        #endregion
		
        #region 静态方法：showLookupi多选 -- lookup复选窗口
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow[] selectDataRow(Object a_control, String a_key, ParameterRow a_param,  SqlParameterRow a_sql_param, DataTable a_dest_table, String a_key_col, String a_data_cols)
		{
			// Multi-select into a destination table: the full lookup table is loaded, filtered
			// against a_dest_table on a_key_col, and shown without criteria.
			DataRow[] result = null;
			UIViewLookup view = new UIViewLookup();
			
			//prefetch and flush data cache
			ClientInfo.setLookupStationCache(a_key, a_param, a_sql_param);
			
			DataTable data_table_src = ClientInfo.lookupTable(a_key, a_param, a_sql_param);
			//filter
			Library.removeDataRow(data_table_src, a_dest_table, a_key_col);
			// Commits the row changes made by the filter before the table is bound to the grid.
			data_table_src.AcceptChanges();
			
            view.hideSelectionCriteria();
			view.initTitle(a_key, false);
			view.initLookupTable(a_key, a_param, a_sql_param, data_table_src);			
			view.gridLookup.gridAttribute.rowSelectionMode = UIGridRowSelectionMode.MultipleSelection;
			view.gridLookup.gridAttribute.enterKeyBehavior = UIGridEnterKeyBehavior.None;
			UIForm form = UIForm.createDialog(view);
			if (form.ShowDialog(ClientLib.findForm(a_control)) == DialogResult.OK)
			{
				// exit guarantees a non-empty selection before OK. With three rows chosen, three
				// new rows are built from a_data_cols and added to a_dest_table. The returned
				// array holds these new rows, not the lookup rows, and stays null on Cancel.
				result = new  DataRow[view.getSelectedRows().Count];
				int k = 0;
				DataRow lookup_dr;
				foreach (DataRow dr in view.getSelectedRows())
				{
					lookup_dr = a_dest_table.NewRow();
					Library.copyDataRow(dr, lookup_dr, a_data_cols);
					a_dest_table.Rows.Add(lookup_dr);
					result[k++] = lookup_dr;
				}
				
			}
			// Disposed explicitly here rather than with using.
			form.Dispose();
			return result;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow[] selectDataRow(Object a_control, String a_key, ParameterRow a_param, DataTable a_dest_table, String a_key_col, String a_data_cols)
		{
			return selectDataRow(a_control, a_key, a_param, (SqlParameterRow)null, a_dest_table, a_key_col, a_data_cols);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IList showLookupMultiSelect(Object a_control, String a_key)
		{
			return showLookupMultiSelect(a_control, a_key, (ParameterRow)null);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IList showLookupMultiSelect(Object a_control, String a_key, ParameterRow a_param)
		{
			return showLookupMultiSelect(a_control, a_key, a_param, (SqlParameterRow)null);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IList showLookupMultiSelect(Object a_control, String a_key, ParameterRow a_param, SqlParameterRow a_sql_param)
		{
			return showLookupMultiSelect(a_control, a_key, a_param, a_sql_param, (DataTable)null);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IList showLookupMultiSelect(Object a_control, String a_key, ParameterRow a_param,  SqlParameterRow a_sql_param, DataTable a_table)
		{
			// Same set-up as initViewLookup, but with the multi-select title and selection mode.
			// On OK it returns the list of selected lookup rows; otherwise it returns null.
			UIViewLookup view_lookup = new UIViewLookup();
			DataTable dataTable = a_table;
			bool has_lookup_param = view_lookup.initLookupParam(a_key, a_param);
            if (dataTable == null)
            {
                dataTable = view_lookup.searchTableSchema(a_key, a_sql_param);
            }
			view_lookup.initTitle(a_key, false);
			view_lookup.initLookupTable(a_key, a_param, a_sql_param, dataTable);
            if (!has_lookup_param)
            {
                view_lookup.gridLookup.DataSource = view_lookup.searchTable(a_key, a_param, a_sql_param);
            }
			view_lookup.gridLookup.gridAttribute.rowSelectionMode = UIGridRowSelectionMode.MultipleSelection;
			view_lookup.gridLookup.gridAttribute.enterKeyBehavior = UIGridEnterKeyBehavior.None;
            using (UIForm form = UIForm.createDialog(view_lookup))
            {
                if (form.ShowDialog(ClientLib.findForm(a_control)) == DialogResult.OK)
                {
                    return view_lookup.getSelectedRows();
                }
            }
            return null;
		}

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void doSearch()
		{
			// Uses the key and parameters saved by initLookupTable, together with the current
			// criteria row.
			DataTable data_table = searchTable(lookupKey, lookupParameter, lookupSqlParameter);
			int rows_count = data_table.Rows.Count;
			// A row count equal to ClientInfo.CurrentFeature.MaxLookupRecords picks the
			// Msg.FirstNRecFound message, and any other count picks Msg.RecFound. For example,
			// with a limit of 500, exactly 500 rows give the first message with 500.
			if (rows_count == ClientInfo.CurrentFeature.MaxLookupRecords)
			{
				this.lblMsg.Text = ClientInfo.msg("Msg.FirstNRecFound", data_table.Rows.Count.ToString());
			}
			else
			{
				this.lblMsg.Text = ClientInfo.msg("Msg.RecFound", data_table.Rows.Count.ToString());
			}
			gridLookup.DataSource = data_table;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnSearch_Click(System.Object sender, System.EventArgs e)
		{
			doSearch();
			// doSearch has just bound a DataTable, so the cast holds.
			DataTable data_table = (DataTable) gridLookup.DataSource;
			if (data_table.Rows.Count > 0)
			{
				ClientLib.setFocus(this, gridLookup);
			}
			// With no rows the grid and label are already updated when the AppException is thrown.
			if (data_table.Rows.Count == 0)
			{
				throw new AppException("Error.NoRecordFound");
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable searchTable(String a_key, ParameterRow a_param, SqlParameterRow a_sql_param)
		{
			BindingContext[tableParam].EndCurrentEdit();
			//提交当前单元格的编辑

			ParameterRow param = new ParameterRow();
			// The caller's parameters and then the criteria row's values are gathered into a new
			// ParameterRow, so a_param itself is not changed here.
			param.addParameter(a_param);
			param.addParameter(ParameterRow.createParameterRow(tableParam.Rows[0]));

			// The cache is set with the same key and parameters just before the table is fetched,
			// as in selectDataRow.
			ClientInfo.setLookupStationCache(a_key, param, a_sql_param);
			return ClientInfo.lookupTable(a_key, param, a_sql_param);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable searchTableSchema(String a_key)
		{
			return searchTableSchema(a_key, (SqlParameterRow)null);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void handFormKeyDown(Object sender, KeyEventArgs e)
		{
			// F1 acts as the Search button and Escape as Cancel, by running their click handlers.
			if (e.KeyCode == Keys.F1)
			{
				btnSearch.PerformClick();
			}
			else if (e.KeyCode == Keys.Escape)
			{
				btnCancel.PerformClick();
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UIViewLookup_FormKeyDown(object sender, KeyEventArgs e)
		{
			handFormKeyDown(sender, e);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool isFocusNextKey(Keys keyData)
		{
			// Enter is not used to move focus, so it reaches the result grid's KeyDown and the
			// form's AcceptButton.
			if (keyData == Keys.Return)
			{
				return false;
			}
			else
			{
				return base.isFocusNextKey(keyData);
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void gridLookup_KeyDown(Object sender, KeyEventArgs e)
		{
			// Enter in the result grid confirms through exit, which checks the selection first.
			if (e.KeyCode == Keys.Return)
			{
				exit();
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void gridLookup_DoubleClick(Object sender, EventArgs e)
		{
			// Closes only in single-selection mode and only when the double-click hits a row, not
			// the header or the empty area.
			if (gridLookup.gridAttribute.rowSelectionMode == UIGridRowSelectionMode.SingleSelection && gridLookup.getRowFromHitTest() != null)
			{
				exit();
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable searchTableSchema(String a_key, SqlParameterRow a_sql_param)
		{
			// Returns the lookup table's structure only, which is used to lay out the result grid
			// before any search.
			return ClientInfo.lookupTableSchema(a_key, a_sql_param);			
			
		}
	}
}

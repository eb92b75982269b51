/*
 * Collects report parameters in a one-row table bound to a grid, with a sort-by combo and buttons
 * to preview or export. `initializeUI` calls `initReportKey`, which builds the grid columns and
 * sort items from `ClientInfo` metadata for the report key. It then adds the single editable row
 * and hides the columns flagged `hide`. Each button click first commits grid edits through
 * `endContext`. `createReportParam` then checks the row against the same metadata and builds a
 * `ReportParam`, which goes to preview or to Excel export. In setting mode the report button only
 * closes the host form with OK, and `getSettingDataSet` packs the non-default values and the
 * chosen sort.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using lib.util;
using lib.info;
using lib.client;
using lib.exception;
using lib.ui;
using lib.ui.form;
using lib.ui.control;
using Janus.Windows.GridEX;


using GemBox.Spreadsheet;
using GB = GemBox.Spreadsheet;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIViewReport.
	/// </summary>
	public class UIViewReport : UIFunctionFormView
	{
		private System.Windows.Forms.ToolBarButton toolBarButton1;

		IList exportFileFormats = new ArrayList();
		
        /// <summary>
        /// Holds the single parameter row inside `dataSetParam` under the name "param" and is the
        /// grid's data source; it is protected so subclass designer code can call
        /// `BeginInit`/`EndInit` on it.
        /// </summary>
        protected System.Data.DataTable tableParam;
        protected System.Data.DataSet dataSetParam;
        private lib.ui.control.UIGrid gridParam;
		protected lib.ui.control.UIButton btnReport;
		private lib.ui.control.UIButton btnExit;
        private System.Windows.Forms.ComboBox comboSort;
        private lib.ui.control.UILabel uiLabel1;
		/// <summary>
		/// Key used to look up parameter and sort metadata through `ClientInfo.reportParam` and
		/// `ClientInfo.reportSort`; it is set by the constructor and again by `initReportKey`.
		/// </summary>
		private string reportKey;                                         
        /// <summary>
        /// Stored with the key only; `createReportParam` takes the report class name from the
        /// function's action instead.
        /// </summary>
        private string reportCls;
		protected lib.ui.control.UIButton btnExcelExport;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;

        /// <summary>
        /// Once set by `setSettingModeEnabled`, the report button stops previewing and closes the
        /// host form with `DialogResult.OK`.
        /// </summary>
        private bool isSettingMode = false;

		#region Constructor/Dispose
        public UIViewReport() : this(null)
        {
        }
        
		public UIViewReport(string a_report_key) : this(a_report_key, null)
		{
		}

		/// <summary>
		/// Only the key and class are stored here; no metadata is loaded until `initializeUI` calls
		/// `initReportKey`.
		/// </summary>
		public UIViewReport(string a_report_key, string a_report_cls)
		{
			InitializeComponent();
            reportKey = a_report_key;
            reportCls = a_report_cls;
		}


        /// <summary>
        /// Report Key 를 변경할때 호출하는걸로 ...
        /// </summary>
        /// <param name="a_report_key"></param>
        public void initReportKey(string a_report_key, string a_report_cls)
        {
            reportKey = a_report_key;
            reportCls = a_report_cls;
            // Create Parameter Grid
			gridParam.gridAttribute.initSelectionCriteria(ClientInfo.reportParam(a_report_key));
            // Create Sort-By combo box
            comboSort.Items.Clear();
		    // A null result hides every control tagged "SORT", which here means the combo and its
		    // label.
		    IEnumerable sort = ClientInfo.reportSort(a_report_key);
		    if (sort == null)
		    {
                Library.setControlsVisible(this, "SORT", false);
		    }
            else
		    {
                foreach (DataRow row in sort)
                {
                    // Visibility and selection are set again on every pass, so the end result is
                    // visible sort controls with the first item selected; an empty, non-null sort
                    // list leaves their visibility as it was.
                    Library.setControlsVisible(this, "SORT", true);
                    comboSort.Items.Add(new ReportSortItem(row["name"].ToString(), row["caption"].ToString()));
                    this.comboSort.SelectedIndex = 0;
                }
		    }

            // Create Parameter DataTable
            DataTable paramTable = gridParam.gridAttribute.getDataTable();
            // `DataSet.Merge` matches tables by name, so renaming the grid's table to "param"
            // makes the merge add its columns to `tableParam` instead of creating a second table.
            paramTable.TableName = tableParam.TableName;

            this.dataSetParam.Merge(paramTable);

           gridParam.initSelectionCriteria(ClientInfo.msg("UIViewReport.Criteria")); 
        }
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.dataSetParam = new System.Data.DataSet();
            this.tableParam = new System.Data.DataTable();
            this.gridParam = new lib.ui.control.UIGrid();
            this.btnReport = new lib.ui.control.UIButton();
            this.btnExit = new lib.ui.control.UIButton();
            this.comboSort = new System.Windows.Forms.ComboBox();
            this.uiLabel1 = new lib.ui.control.UILabel();
            this.btnExcelExport = new lib.ui.control.UIButton();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetParam)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableParam)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridParam)).BeginInit();
            this.SuspendLayout();
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Name = "toolBarButton1";
            // 
            // dataSetParam
            // 
            this.dataSetParam.DataSetName = "VFPData";
            this.dataSetParam.Locale = new System.Globalization.CultureInfo("en-US");
            this.dataSetParam.Tables.AddRange(new System.Data.DataTable[] {
            this.tableParam});
            // 
            // tableParam
            // 
            this.tableParam.TableName = "param";
            // 
            // gridParam
            // 
            this.gridParam.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridParam.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.gridParam.DataSource = this.tableParam;
            gridEXLayout1.LayoutString = "<GridEXLayoutData><RootTable><Caption>param</Caption><GroupCondition ID=\"\" /><Key" +
                ">param</Key></RootTable></GridEXLayoutData>";
            this.gridParam.DesignTimeLayout = gridEXLayout1;
            this.gridParam.gridAttribute.allowAddNew = false;
            this.gridParam.gridAttribute.allowDelete = false;
            this.gridParam.gridAttribute.showRecordNavigator = false;
            this.gridParam.Location = new System.Drawing.Point(8, 8);
            this.gridParam.Name = "gridParam";
            this.gridParam.Size = new System.Drawing.Size(380, 329);
            this.gridParam.TabIndex = 0;
            // 
            // btnReport
            // 
            this.btnReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReport.imageSize = new System.Drawing.Size(24, 24);
            this.btnReport.Location = new System.Drawing.Point(233, 343);
            this.btnReport.Name = "btnReport";
            this.btnReport.Size = new System.Drawing.Size(75, 28);
            this.btnReport.TabIndex = 1;
            this.btnReport.Text = "=Btn.Report";
            this.btnReport.Click += new System.EventHandler(this.tbPreview_ActionPerformed);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.imageSize = new System.Drawing.Size(24, 24);
            this.btnExit.Location = new System.Drawing.Point(313, 343);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 28);
            this.btnExit.TabIndex = 2;
            this.btnExit.Text = "=Btn.Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // comboSort
            // 
            this.comboSort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSort.Location = new System.Drawing.Point(61, 343);
            this.comboSort.Name = "comboSort";
            this.comboSort.Size = new System.Drawing.Size(168, 20);
            this.comboSort.TabIndex = 3;
            this.comboSort.Tag = "SORT";
            // 
            // uiLabel1
            // 
            this.uiLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiLabel1.Location = new System.Drawing.Point(5, 343);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(52, 23);
            this.uiLabel1.TabIndex = 4;
            this.uiLabel1.Tag = "SORT";
            this.uiLabel1.Text = "=SortBy";
            // 
            // btnExcelExport
            // 
            this.btnExcelExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExcelExport.imageSize = new System.Drawing.Size(24, 24);
            this.btnExcelExport.Location = new System.Drawing.Point(232, 343);
            this.btnExcelExport.Name = "btnExcelExport";
            this.btnExcelExport.Size = new System.Drawing.Size(75, 28);
            this.btnExcelExport.TabIndex = 5;
            this.btnExcelExport.Text = "=Btn.Export";
            this.btnExcelExport.Visible = false;
            this.btnExcelExport.Click += new System.EventHandler(this.btnExcelExport_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "xls";
            this.saveFileDialog.Filter = "*.xls|*.xls";
            // 
            // UIViewReport
            // 
            this.autoCreateToolBar = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.uiLabel1);
            this.Controls.Add(this.comboSort);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnReport);
            this.Controls.Add(this.gridParam);
            this.Controls.Add(this.btnExcelExport);
            this.Name = "UIViewReport";
            this.Size = new System.Drawing.Size(396, 384);
            this.Load += new System.EventHandler(this.UIViewReport_Load);
            this.Controls.SetChildIndex(this.btnExcelExport, 0);
            this.Controls.SetChildIndex(this.gridParam, 0);
            this.Controls.SetChildIndex(this.btnReport, 0);
            this.Controls.SetChildIndex(this.btnExit, 0);
            this.Controls.SetChildIndex(this.comboSort, 0);
            this.Controls.SetChildIndex(this.uiLabel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataSetParam)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableParam)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridParam)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Events
		/// <summary>
		/// Binding manager for `tableParam` in this control's binding context; `endContext` uses it
		/// to commit an edit still open in the grid.
		/// </summary>
		BindingManagerBase currentBindingContext
		{
			get
			{
				return this.BindingContext[tableParam];
			}
		}

        /// <summary>
        /// report param, sortName을 세팅한다.
        /// </summary>
        /// <param name="a_param_row"></param>
        /// <param name="a_sort_name"></param>
        public void setSettingModeEnabled(DataRow a_param_row, string a_sort_name)
        {
            this.btnReport.Text = ClientInfo.msg("Btn.OK");

            isSettingMode = true;

            // Commits any pending grid edit before the row is overwritten, so that edit cannot
            // later land on top of the copied values.
            endContext();

            // Relies on `initializeUI` having already added row 0; without it this index throws.
            DataRow row = this.tableParam.Rows[0];
            if (a_param_row != null)
            {
                Library.copyDataRow(a_param_row, row);
            }

            //Param중 SYSDATE이면 서버 시간으로 설정.
            IEnumerable rows = ClientInfo.reportParam(reportKey);

            if (rows != null)
            {
                DateTime today = ClientLib.getServerSysDate();
                foreach (DataRow r in rows)
                {
                    // For example, a parameter with `data_type` "D" and `default` "SYSDATE" gets
                    // the server date and its column becomes read-only.
                    if (r["data_type"].ToString() == "D" && r["default"].ToString() == "SYSDATE")
                    {
                        row[r["col_name"].ToString()] = today;

                        //1건 조회 파라미터 기본값 변경불가 처리
                        this.gridParam.RootTable.Columns[r["col_name"].ToString()].EditType = EditType.NoEdit;
                    }
                }
            }

            // Makes the copied and defaulted values the unchanged baseline of the row.
            this.tableParam.AcceptChanges();

            // Items are matched by `name`; when nothing matches, the current selection stays as it
            // is.
            foreach (ReportSortItem item in this.comboSort.Items)
            {
                if (item != null && item.name == a_sort_name)
                {
                    this.comboSort.SelectedItem = item;
                }
            }
        }   
           
		private void endContext()
		{
			// Pushes the value of the cell being edited into the row, then marks the whole set
			// unchanged.
			this.currentBindingContext.EndCurrentEdit();
			this.dataSetParam.AcceptChanges();
		}

        /// <summary>
        /// create report param 
        /// </summary>
        /// <param name="a_func_id"></param>
        /// <param name="a_param_table"></param>
        /// <returns></returns>
        public static ReportParam createReportParam(string a_func_id, DataTable a_param_table)
        {
            // The report key and class come from the function's action init parameters, not from
            // any form instance, so this static method works for any function id.
            UIMainForm.activeMainForm.checkFunctionAccess(a_func_id);
            UIMainFormTaskAction action = UIMainForm.activeMainForm.getFunctionAccessAction(a_func_id);
            string report_key = action.func_class_init_param;
            string report_cls = action.func_class_init_param_2;
            // Only the first row of `a_param_table` is read; the table must contain at least one
            // row.
            lib.data.ParameterRow parameter = lib.data.ParameterRow.createParameterRow(a_param_table.Rows[0]);

            // For each metadata row: an empty value marked OPTIONAL is added as a null parameter.
            // An empty value with no `where_cond` raises `Error.NullValue` with the localized
            // caption. An empty value that has a `where_cond` passes unchanged. A non-empty TIME
            // value must parse as HH:mm:ss.
            IEnumerable rows = ClientInfo.reportParam(report_key);
      
            if (rows != null)
            {
                foreach (DataRow r in rows)
                {
                    string caption = ClientLib.getLocalizedString(r["caption"].ToString());
                    string name = r["col_name"].ToString();
                    object value = a_param_table.Rows[0][name];
                    
                    if (Library.isEmpty(value))
                    {
                        if (r["chk_value"].ToString() == "OPTIONAL")
                        {
                            string type = r["data_type"].ToString();
                            parameter.addNullParameter(name);
                        }
                        //valueset에서 값을 참조하는 값.
                        else if (Library.isEmpty(r["where_cond"]))
                        { 
                            throw new lib.exception.AppException("Error.NullValue", caption);
                        }
                    }
                    else if (r["chk_value"].ToString() == "TIME" && !Library.isValidDateTimeFormat(value, "HH:mm:ss"))
                    {
                        throw new lib.exception.AppException("Error.InvalidValue", caption + " (HH:mm:ss)");
                    }
                }
            }

            //Add Server side current user
            parameter.addParameter("sys_current_user", ClientInfo.CurrentLogonUser);

            ReportParam rp = new ReportParam();
            rp.reportKey = report_key;
            rp.funcCode = a_func_id;
            rp.reportClassName = report_cls;
            rp.reportParam = parameter;
            // For example, `eng_name` "Daily Sales" with `text` "X" gives "Daily Sales (X)", but
            // only "Daily Sales" when the current language is "eng".
            rp.reportTitle = action.eng_name + (ClientInfo.CurrentLanguage == "eng" ? string.Empty : " (" + action.text + ")");
            rp.reportLanguage = ClientInfo.CurrentLanguage;

            IEnumerable sorts = ClientInfo.reportSort(report_key);

            // Defaults to the first sort row; both click handlers replace it with the combo's
            // selection when one exists.
            if( sorts != null)
            {
                //첫번재것 
                foreach(DataRow sort in sorts)
                {
                    rp.reportSortName = sort["name"].ToString();
                    break;
                }
            }

            return rp;
        }

        /// <summary>
        /// Works on a copy so the bound table is untouched. With no rows, all columns are dropped.
        /// Otherwise every column whose value equals its `DefaultValue` is dropped, so only changed
        /// values are kept; an untouched cell is `DBNull`, which matches the default
        /// `DefaultValue`.
        /// </summary>
        public DataSet getSettingDataSet()
        {
            DataSet paramSet = new DataSet();
            DataTable param = this.tableParam.Copy();
            if (param.Rows.Count == 0)
            {
                // Columns are removed from the end backwards so that `RemoveAt` never shifts a
                // column not yet visited.
                for (int i = param.Columns.Count - 1; i >= 0; i--)
                {
                    param.Columns.RemoveAt(i);
                }
            }
            else
            {
                DataRow row = param.Rows[0];
                for (int i = param.Columns.Count - 1; i >= 0; i--)
                {
                    DataColumn column = param.Columns[i];
                    if (object.Equals(column.DefaultValue, row[column]))
                    {
                        param.Columns.RemoveAt(i);
                    }
                }
            }
            param.TableName = "param";
            paramSet.Tables.Add( param);

            // Builds a one-row "sort" table; its `name` stays `DBNull` when no sort item is
            // selected.
            param = new DataTable();
            param.Columns.Add("name", typeof(string));
            param.Rows.Add(param.NewRow());
            ReportSortItem item = this.comboSort.SelectedItem as ReportSortItem;
            if (item != null)
            {
                param.Rows[0]["name"] = item.name;
            }
            param.TableName = "sort";
            paramSet.Tables.Add(param);
            paramSet.AcceptChanges();

            return paramSet;
        }
        /// <summary>
        /// Combo entry whose `ToString` shows the caption while `name` is the value sent as the
        /// report sort name.
        /// </summary>
        public class ReportSortItem
        {
            public string name;
            string caption;

            public ReportSortItem(string a_name, string a_caption)
            {
                this.name = a_name;
                this.caption = a_caption;
            }

            public override string ToString()
            {
                return caption;
            }
        }
		#endregion //Events

		#region debugOut
		/// <summary>
		/// debugOut
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="param"></param>
		private void debugOut(Object msg, params object[] param)
		{
			Library.debugOut(this, msg, param);
		}

		#endregion //debugOut
		
		private void btnExit_Click(object sender, System.EventArgs e)
		{
			this.exitForm();
		}
        private void UIViewReport_Load(object sender, System.EventArgs e)
        {
            // Puts the grid cursor on the first parameter column when the grid has columns, before
            // focusing it.
            if (this.gridParam.Visible && this.gridParam.RootTable != null && this.gridParam.RootTable.Columns.Count > 0)
            {
                this.gridParam.CurrentColumn = this.gridParam.RootTable.Columns[0];

            }

            ClientLib.setFocus(this, gridParam);
        }

        public override void initializeUI()
		{
            // Must run before the row is added, so the new row gets every column merged in from
            // the parameter metadata.
            this.initReportKey(this.reportKey, this.reportCls);

            this.tableParam.Rows.Add(this.tableParam.NewRow());

            base.initializeUI();

            IEnumerable rows = ClientInfo.reportParam(reportKey);

            if (rows != null)
            {
                foreach (DataRow r in rows)
                {
                    string name = r["col_name"].ToString();
                    bool hidden = r["hide"].ToString() == "Y";
                    if (hidden)
                    {
                        // Hiding is applied after `base.initializeUI`, on the grid columns created
                        // from the merged table.
                        this.gridParam.RootTable.Columns[name].Visible = false;
                    }
                }
            }
            
		}

		/// <summary>
		///
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tbPreview_ActionPerformed(object sender, System.EventArgs e)
		{
			// Commits the cell still being edited, so its value is part of the parameters or
			// settings.
			endContext();

            if (isSettingMode)
            {
                // In setting mode, setting `DialogResult` on the host form closes it as a modal
                // dialog; the caller reads the values through `getSettingDataSet`.
                this.FindForm().DialogResult = DialogResult.OK;

                return;
            }

            try
            {
                ReportParam rp = UIViewReport.createReportParam(this.functionId, this.tableParam);

                ReportSortItem item = this.comboSort.SelectedItem as ReportSortItem;
                if (item != null)
                {
                    rp.reportSortName = item.name;
                }
                
                UIViewReportPreview.showReport(rp);
            }
            catch (Exception ex)
            {
                // A server message starting with "Report Key Cannot Be Found" is turned into one
                // naming this form's report key; any other error is rethrown with its stack
                // intact.
                if (Library.toString(ex.Message).StartsWith("Report Key Cannot Be Found"))
                {
                    throw new Exception("Report Has Not Been Enabled In Server : " + this.reportKey);
                }
                else
                {
                    throw;
                }
            }
		}
               
        private void btnExcelExport_Click(object sender, System.EventArgs e)
        {
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    ReportParam rp = UIViewReport.createReportParam(this.functionId, this.tableParam);
                    ReportSortItem item = this.comboSort.SelectedItem as ReportSortItem;
                    if (item != null)
                    {
                        rp.reportSortName = item.name;
                    }
                    // Builds the same parameters as the preview, but asks for Excel output and
                    // writes the result to the file chosen in the dialog.
                    rp.exportFormat = ReportParam.ExportFormat.EXCEL;

                    ReportData reportData = UIViewReportPreview.getReportData(rp);
                    // The report payload arrives as a serialized byte array and is turned back
                    // into a `DataSet` before it is written out.
                    DataSet dataSet = (DataSet)Library.deserializeFromByteArray(reportData.data, true, false);

                    ReportExcelFormatter formatter = new ReportExcelFormatter(reportData);

                    ExcelLib.exportToExcel(dataSet, saveFileDialog.FileName, new ExcelLib.ExcelFileFormatter(formatter.formatReportExcel));

                    this.btnExcelExport.showCompleteMessage();
                }
                catch (Exception ex)
                {
                    if (Library.toString(ex.Message).StartsWith("Report Key Cannot Be Found"))
                    {
                        throw new Exception("Report Has Not Been Enabled In Server : " + this.reportKey);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Callback passed to `ExcelLib.exportToExcel` that writes a header of title, sort name and
        /// criteria above the data on every worksheet.
        /// </summary>
        public class ReportExcelFormatter
        {
            private ReportData reportData;

            public ReportExcelFormatter(ReportData a_data)
            {
                this.reportData = a_data;
            }

            public void formatReportExcel(ExcelFile a_excel)
            {
                foreach (ExcelWorksheet sheet in a_excel.Worksheets)
                {
                    // Inserts three empty rows at the top, moving the exported data down to make
                    // room for the three header lines written below.
                    sheet.Rows[0].InsertEmpty(3);

                    sheet.Cells[0, 0].Value = reportData.reportParam.reportTitle;
                    // A weight of 700 is bold in GemBox font weights.
                    sheet.Cells[0, 0].Style.Font.Weight = 700;

                    if (!Library.isEmpty(reportData.reportParam.reportSortName))
                    {
                        sheet.Cells[1, 0].Value = ClientLib.getLocalizedString(reportData.reportParam.reportSortName);
                    }
                    sheet.Cells[2, 0].Value = reportData.reportParam.reportCriteria;
                }
            }
        }
    }
}

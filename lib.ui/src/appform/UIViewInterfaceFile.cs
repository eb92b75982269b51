/*
 * A Windows Forms view that moves interface files between local folders, the report server and the
 * database, with an import tab and an export tab that share one DataSet. Import works in two
 * steps: upload copies each checked row's files to the server's interface_file/import area and
 * records an upload time, then process runs a server script for each file and a stored procedure
 * for each row. Export runs either a SQL statement or a server script for each checked row,
 * downloads the file it produced and writes it to every configured local path. Both grids are
 * rebuilt by merging freshly retrieved status tables into the DataSet by table name, and every
 * action reads the "Y"/"N" check columns. A one-second timer can run upload-then-process and
 * export when the server clock passes the configured times, and getMiscSettings and
 * setMiscSettings save and restore those choices as XML.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using lib.ui.form;
using lib.service;
using lib.info;
using lib.data;
using lib.util;
using lib.convert;
using System.Net;
using System.ComponentModel;

namespace lib.ui.appform {

	/// <summary>
	/// Subclasses customise the view through the protected viewOnly and enableScheduler flags,
	/// which initializeUI reads, the virtual retrieve methods and before/after hooks, and the
	/// Callback delegate.
	/// </summary>
	public class UIViewInterfaceFile : UIFunctionFormView {

		/// <summary>
		/// BeforeFileUpload is raised just before the upload step and BeforeFileProcessed just
		/// before processing, so handlers can still change state. AfterFileProcessed is raised
		/// after the grid and log are refreshed, and exceptions from its handlers are reported
		/// rather than rethrown.
		/// </summary>
		public event System.EventHandler 
			BeforeFileUpload
			, BeforeFileProcessed
			, AfterFileProcessed;

		#region UI COMPONENT DECLARATION
		
		protected lib.ui.control.UIGrid gridData;
        protected lib.ui.control.UIGroupBox grpImport;
        private lib.ui.control.UIGroupBox grpExport;
        private lib.ui.control.UILabel uiLabel1;
        private SaveFileDialog saveFileDialog;
        protected lib.ui.control.UIDateTimePicker dateTradeDate;
        private lib.ui.control.UIGroupBox grpLog;
        private lib.ui.control.UIGrid gridLog;
		private lib.ui.control.UIButton btnExport;
		private lib.ui.control.UIButton btnUpload;
		private lib.ui.control.UIButton btnProcess;
		private lib.ui.control.UIGrid gridExport;
		private lib.ui.control.UICheckBox cbImportAll;
		private lib.ui.control.UICheckBox cbExportAll;
		private lib.ui.control.UITabControl uiTabControl1;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private lib.ui.control.UIButton btnUploadDirectory;
		private lib.ui.control.UITextBox txtUploadDirectory;
		private lib.ui.control.UILabel uiLabel2;
		private FolderBrowserDialog folderBrowserDialog;
		/// <summary>
		/// Server date captured in initializeUI. It is passed as the "today" parameter of the log
		/// query and becomes the default export date.
		/// </summary>
		private DateTime today;
		/// <summary>
		/// MinValue marks that the scheduler has not ticked yet, which isScheduleReached treats as
		/// a special case.
		/// </summary>
		private DateTime lastSchedulerTick = DateTime.MinValue;
		private lib.ui.control.UIDateTimePicker txtImportTime;
		private lib.ui.control.UILabel uiLabel3;
		private lib.ui.control.UICheckBox cbEnableImportScheduler;
		private lib.ui.control.UIPanel panelAutoImport;
		private lib.ui.control.UIPanel panelAutoExport;
		private lib.ui.control.UILabel uiLabel4;
		private lib.ui.control.UIDateTimePicker txtExportTime;
		private lib.ui.control.UICheckBox cbEnableExportScheduler;
		private System.Windows.Forms.Timer timer;

		#endregion

		#region ------------ Supporing Classes ------------

		/// <summary>
		/// Serialised to XML by getMiscSettings. The two selected-item strings hold comma-joined
		/// seq values of the checked import and export rows.
		/// </summary>
		public class Setting {
			public bool autoImport;
			public bool autoExport;
			public DateTime autoImportTime;
			public DateTime autoExportTime;
			public string selectedImportItems;
			public string selectedExportItems;
		}

		#endregion

		#region ------------ Const/Var ------------

		/// <summary>
		/// Shared container for all four tables. Refresh methods rely on DataSet.Merge matching
		/// incoming tables to these by TableName.
		/// </summary>
		private DataSet dataSet;

		/// <summary>
		/// tableData backs the import grid, tableLog the log grid and tableExport the export grid.
		/// Columns not declared in InitializeComponent, such as seq and upload_files, are added by
		/// the first merge.
		/// </summary>
		private DataTable 
			tableData
			, tableLog
			, tableExport;
		/// <summary>
		/// Collects the positive-sortorder result rows from every stored procedure run during one
		/// process pass. btnProcess_Click shows them if there are any.
		/// </summary>
		protected DataTable 
			tableProcessError;
		private DataColumn dataColumn1;
		private DataColumn dataColumn2;
		private DataColumn dataColumn3;
		private DataColumn dataColumn4;
		private lib.ui.control.UIGridColumnStyle gsAction;
		private lib.ui.control.UIGridColumnStyle gsName;
		private lib.ui.control.UIGridColumnStyle gsUploadTime;
		private lib.ui.control.UIGridColumnStyle gsProcessTime;
		private DataColumn dataColumn5;
		private DataColumn dataColumn6;
		private DataColumn dataColumn7;
		private lib.ui.control.UIGridColumnStyle gsLogTime;
		private lib.ui.control.UIGridColumnStyle gsLogUser;
		private lib.ui.control.UIGridColumnStyle gsLogRemark;
		private DataColumn dataColumn8;
		private DataColumn dataColumn9;
		private DataColumn dataColumn10;
		private DataColumn dataColumn11;
		private lib.ui.control.UIGridColumnStyle gsExportAction;
		private lib.ui.control.UIGridColumnStyle gsExport;
		private lib.ui.control.UIGridColumnStyle gsExportName;
		private lib.ui.control.UIGridColumnStyle gsExportTime;
		private IContainer components;
		private lib.ui.control.UIGridColumnStyle gsImport;
		/// <summary>
		/// Query key run by runUploadStoredProc, with each row's upload_program substituted for the
		/// table_name replace parameter.
		/// </summary>
		private string _sqlProcess = "UIViewInterfaceFile.PNSUpload";
		private string _sqlExport = "UIViewInterfaceFile.PNSExport";
		private DataColumn dataColumn12;
		/// <summary>
		/// Controls whether refreshExportGrid checks every export row, and sets the export-all box
		/// to match, each time the grid is rebuilt.
		/// </summary>
		private bool _exportAllOnDefault = true;
		/// <summary>
		/// Read only in initializeUI and at the top of each action handler, so it must be set
		/// before initializeUI runs.
		/// </summary>
		protected bool viewOnly;
		/// <summary>
		/// Decides whether the scheduler panels appear and whether timer_Tick does anything. The
		/// timer itself is enabled either way.
		/// </summary>
		protected bool enableScheduler;

		[DefaultValue("UIViewInterfaceFile.PNSUpload")]
		public string sqlProcess {
			get { return this._sqlProcess; }
			set { this._sqlProcess = value; }
		}

		[DefaultValue("UIViewInterfaceFile.PNSExport")]
		public string sqlExport {
			get { return this._sqlExport; }
			set { this._sqlExport = value; }
		}

		[DefaultValue(true)]
		public bool exportAllOnDefault {
			get {
				return this._exportAllOnDefault;
			}
			set {
				this._exportAllOnDefault = value;
			}
		}

		/// <summary>
		/// Runs the export script on the server for a_date, formatted yyyyMMdd, then downloads the
		/// produced file from interface_file/export under the local file's bare name and writes it
		/// to a_file. The script is therefore expected to create its output under that same name.
		/// Optional extra parameters in a_fox_param are added after the four standard ones.
		/// </summary>
		public static void runFoxExportFile(
			System.Windows.Forms.IWin32Window a_window
			, string a_file
			, string a_fox_script
			, string a_export_type
			, DateTime a_date
			, ParameterRow a_fox_param
			) {
			IReportService r = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
			ParameterRow param = new ParameterRow();
			System.IO.FileInfo f = new System.IO.FileInfo(a_file);
			param.addParameter("a_date", a_date.ToString("yyyyMMdd"));
			param.addParameter("a_export_type", a_export_type);
			param.addParameter("a_file", f.Name);
			param.addParameter("a_download_program", a_fox_script);
			if (a_fox_param != null) {
				param.addParameter(a_fox_param);
			}
			r.runFoxScript(a_fox_script, param);
			byte[] bs = r.downloadFile("interface_file/export", f.Name);
            Library.writeBinaryFile(a_file, bs);
        }

		/// <summary>
		/// Adds a_fox_param, uploads the local file if one is given, and runs the script, returning
		/// whatever the script returns.
		/// </summary>
		public static string runFoxUploadFile(
			System.Windows.Forms.IWin32Window a_window
			, string a_file
			, string a_fox_script
			, ParameterRow a_fox_param
			) {
			IReportService r = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
			ParameterRow param = new ParameterRow();
			param.addParameter(a_fox_param);
			// a_file is first added as null. When a path is given, the file is uploaded under its
			// bare name and a_file is added again with that name, so the script sees the
			// server-side name, not the local path.
			param.addNullParameter("a_file");
			if (!Library.isEmpty(a_file)) {
				System.IO.FileInfo f = new System.IO.FileInfo(a_file);
				r.uploadFile(Library.readBinaryFile(a_file), "interface_file/import", f.Name);
				param.addParameter("a_file", f.Name);
			}
			return r.runFoxScript(a_fox_script, param);
		}

		/// <summary>
		/// Runs the optional upload script, then the optional SQL keyed by a_sql_key. It returns
		/// false only when the SQL leaves rows with positive sortorder, which are shown in the
		/// result dialog; otherwise it returns true.
		/// </summary>
		public static bool uploadProcessFile(
			System.Windows.Forms.IWin32Window a_window
			, string a_file
			, string a_fox_script
			, ParameterRow a_fox_param
			, string a_sql_key
			, ParameterRow a_sql_param
			, bool a_ignore_error
			) {
			if (!Library.isEmpty(a_fox_script)) {
				runFoxUploadFile(a_window, a_file, a_fox_script, a_fox_param);
			}
			if (!Library.isEmpty(a_sql_key)) {
                ParameterRow param = new ParameterRow();
                param.addParameter(a_sql_param);
                param.addParameter("site", AppInfo.CurrentSecuritySession.site_id);
                param.addParameter("user", ClientInfo.CurrentLogonUser);
                // seq and param are sent as null here. site, user and ignore_error ("Y" or "N")
                // complete the fixed parameter set, alongside the caller's a_sql_param.
                param.addNullParameter("seq");
                param.addParameter("ignore_error", a_ignore_error ? "Y" : "N");
                param.addNullParameter("param");
				DataTable result = ClientInfo.CurrentDBEngine.retrieveTable(a_sql_key, param);
				//build return message
				StringBuilder sb = new StringBuilder();
                // Rows with sortorder below zero are dropped silently. Rows with sortorder zero
                // supply info messages and are also dropped. For example, rows -1, 0 ("loaded")
                // and 0 ("skipped") leave an empty table and show "loaded" and "skipped" on two
                // lines. A single extra row with sortorder 2 would instead open the dialog and
                // suppress those messages.
                foreach (DataRow r in result.Select()) {
                    if (Library.toDecimal(r["sortorder"]) <= 0) {
                        if (Library.toDecimal(r["sortorder"]) == 0) {
                            Library.joinString(sb, System.Environment.NewLine, r["error_msg"].ToString());
                        }
                        r.Delete();
                    }
                }
                result.AcceptChanges();
                //show result
                if (result.Select().Length > 0) {
                    // The dialog is told whether errors were ignored so it can present the
                    // remaining rows accordingly. The info messages collected above are not shown
                    // on this path.
                    UIViewInterfaceFileProcessResult f = new UIViewInterfaceFileProcessResult();
                    f.ignoreError = a_ignore_error;
                    f.ShowDialog(a_window, result);
                    return false;
                }
				if (sb.Length > 0) {
					ClientLib.showMessage(a_window, sb.ToString());
				}
			}
			return true;
		}

		#endregion

		#region ------------ Constructors ------------

		public UIViewInterfaceFile() : base() {
			InitializeComponent();
		}

		#endregion

		#region ------------ Debug ------------	

		private void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}

		#endregion

		#region ------------ Initialization ------------

        /// <summary>
        /// Builds the four named tables (data, log, export, process_error) whose TableName values
        /// the refresh methods copy onto retrieved tables before merging. It also binds grid column
        /// styles to row columns by key and starts the 1000 ms scheduler timer.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIViewInterfaceFile));
            Janus.Windows.GridEX.GridEXLayout gridEXLayout2 = new Janus.Windows.GridEX.GridEXLayout();
            Janus.Windows.GridEX.GridEXLayout gridEXLayout3 = new Janus.Windows.GridEX.GridEXLayout();
            this.gridData = new lib.ui.control.UIGrid();
            this.tableData = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.dataColumn4 = new System.Data.DataColumn();
            this.dataColumn12 = new System.Data.DataColumn();
            this.gsAction = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsName = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsUploadTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsProcessTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsImport = new lib.ui.control.UIGridColumnStyle(this.components);
            this.dataSet = new System.Data.DataSet();
            this.tableLog = new System.Data.DataTable();
            this.dataColumn5 = new System.Data.DataColumn();
            this.dataColumn6 = new System.Data.DataColumn();
            this.dataColumn7 = new System.Data.DataColumn();
            this.tableExport = new System.Data.DataTable();
            this.dataColumn8 = new System.Data.DataColumn();
            this.dataColumn9 = new System.Data.DataColumn();
            this.dataColumn10 = new System.Data.DataColumn();
            this.dataColumn11 = new System.Data.DataColumn();
            this.tableProcessError = new System.Data.DataTable();
            this.grpImport = new lib.ui.control.UIGroupBox();
            this.btnUploadDirectory = new lib.ui.control.UIButton();
            this.txtUploadDirectory = new lib.ui.control.UITextBox();
            this.uiLabel2 = new lib.ui.control.UILabel();
            this.cbImportAll = new lib.ui.control.UICheckBox();
            this.btnProcess = new lib.ui.control.UIButton();
            this.btnUpload = new lib.ui.control.UIButton();
            this.grpExport = new lib.ui.control.UIGroupBox();
            this.cbExportAll = new lib.ui.control.UICheckBox();
            this.btnExport = new lib.ui.control.UIButton();
            this.gridExport = new lib.ui.control.UIGrid();
            this.gsExportAction = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsExport = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsExportName = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsExportTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.uiLabel1 = new lib.ui.control.UILabel();
            this.dateTradeDate = new lib.ui.control.UIDateTimePicker();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.grpLog = new lib.ui.control.UIGroupBox();
            this.gridLog = new lib.ui.control.UIGrid();
            this.gsLogTime = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsLogUser = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsLogRemark = new lib.ui.control.UIGridColumnStyle(this.components);
            this.uiLabel3 = new lib.ui.control.UILabel();
            this.txtImportTime = new lib.ui.control.UIDateTimePicker();
            this.uiTabControl1 = new lib.ui.control.UITabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.cbEnableImportScheduler = new lib.ui.control.UICheckBox();
            this.panelAutoImport = new lib.ui.control.UIPanel();
            this.panelAutoExport = new lib.ui.control.UIPanel();
            this.uiLabel4 = new lib.ui.control.UILabel();
            this.txtExportTime = new lib.ui.control.UIDateTimePicker();
            this.cbEnableExportScheduler = new lib.ui.control.UICheckBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableExport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableProcessError)).BeginInit();
            this.grpImport.SuspendLayout();
            this.grpExport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridExport)).BeginInit();
            this.grpLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridLog)).BeginInit();
            this.uiTabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.panelAutoImport.SuspendLayout();
            this.panelAutoExport.SuspendLayout();
            this.SuspendLayout();
            // 
            // gridData
            // 
            this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridData.AutomaticSort = false;
            this.gridData.DataSource = this.tableData;
            gridEXLayout1.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
            this.gridData.DesignTimeLayout = gridEXLayout1;
            this.gridData.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
            this.gridData.gridAttribute.allowAddNew = false;
            this.gridData.gridAttribute.allowDelete = false;
            this.gridData.gridAttribute.columnAutoResize = false;
            this.gridData.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.gsAction,
            this.gsName,
            this.gsUploadTime,
            this.gsProcessTime,
            this.gsImport});
            this.gridData.Hierarchical = true;
            this.gridData.Location = new System.Drawing.Point(8, 16);
            this.gridData.Name = "gridData";
            this.gridData.Size = new System.Drawing.Size(596, 285);
            this.gridData.TabIndex = 21;
            // 
            // tableData
            // 
            this.tableData.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2,
            this.dataColumn3,
            this.dataColumn4,
            this.dataColumn12});
            this.tableData.TableName = "data";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "name";
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "upload_time";
            this.dataColumn2.DataType = typeof(System.DateTime);
            // 
            // dataColumn3
            // 
            this.dataColumn3.ColumnName = "process_time";
            this.dataColumn3.DataType = typeof(System.DateTime);
            // 
            // dataColumn4
            // 
            this.dataColumn4.ColumnName = "action";
            // 
            // dataColumn12
            // 
            this.dataColumn12.ColumnName = "import";
            // 
            // gsAction
            // 
            this.gsAction.editStyle = lib.ui.control.UIGridColumnEditStyle.LinkLabel;
            this.gsAction.headerText = "";
            this.gsAction.key = "action";
            this.gsAction.LinkClicked += new lib.ui.events.UIGridCellEventHandler(this.gsAction_LinkClicked);
            // 
            // gsName
            // 
            this.gsName.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsName.headerText = "=UIViewInterfaceFile.FileType";
            this.gsName.key = "name";
            // 
            // gsUploadTime
            // 
            this.gsUploadTime.dataType = lib.info.DataType.DateTimeType;
            this.gsUploadTime.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsUploadTime.formatString = "G";
            this.gsUploadTime.headerText = "=UIViewInterfaceFile.UploadTime";
            this.gsUploadTime.key = "upload_time";
            // 
            // gsProcessTime
            // 
            this.gsProcessTime.dataType = lib.info.DataType.DateTimeType;
            this.gsProcessTime.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsProcessTime.formatString = "G";
            this.gsProcessTime.headerText = "=UIViewInterfaceFile.ProcessTime";
            this.gsProcessTime.key = "process_time";
            // 
            // gsImport
            // 
            this.gsImport.editStyle = lib.ui.control.UIGridColumnEditStyle.CheckBox;
            this.gsImport.headerText = "=Btn.Import";
            this.gsImport.key = "import";
            // 
            // dataSet
            // 
            this.dataSet.DataSetName = "NewDataSet";
            this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.tableData,
            this.tableLog,
            this.tableExport,
            this.tableProcessError});
            // 
            // tableLog
            // 
            this.tableLog.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn5,
            this.dataColumn6,
            this.dataColumn7});
            this.tableLog.TableName = "log";
            // 
            // dataColumn5
            // 
            this.dataColumn5.ColumnName = "sys_updtime";
            this.dataColumn5.DataType = typeof(System.DateTime);
            // 
            // dataColumn6
            // 
            this.dataColumn6.ColumnName = "sys_user";
            // 
            // dataColumn7
            // 
            this.dataColumn7.ColumnName = "remark";
            // 
            // tableExport
            // 
            this.tableExport.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn8,
            this.dataColumn9,
            this.dataColumn10,
            this.dataColumn11});
            this.tableExport.TableName = "export";
            // 
            // dataColumn8
            // 
            this.dataColumn8.ColumnName = "name";
            // 
            // dataColumn9
            // 
            this.dataColumn9.ColumnName = "download_time";
            this.dataColumn9.DataType = typeof(System.DateTime);
            // 
            // dataColumn10
            // 
            this.dataColumn10.ColumnName = "action";
            // 
            // dataColumn11
            // 
            this.dataColumn11.ColumnName = "export";
            // 
            // tableProcessError
            // 
            this.tableProcessError.TableName = "process_error";
            // 
            // grpImport
            // 
            this.grpImport.Controls.Add(this.btnUploadDirectory);
            this.grpImport.Controls.Add(this.txtUploadDirectory);
            this.grpImport.Controls.Add(this.uiLabel2);
            this.grpImport.Controls.Add(this.cbImportAll);
            this.grpImport.Controls.Add(this.btnProcess);
            this.grpImport.Controls.Add(this.btnUpload);
            this.grpImport.Controls.Add(this.gridData);
            this.grpImport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpImport.Location = new System.Drawing.Point(0, 0);
            this.grpImport.Name = "grpImport";
            this.grpImport.Size = new System.Drawing.Size(612, 341);
            this.grpImport.TabIndex = 22;
            this.grpImport.TabStop = false;
            this.grpImport.Text = "";
            // 
            // btnUploadDirectory
            // 
            this.btnUploadDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUploadDirectory.imageSize = new System.Drawing.Size(24, 24);
            this.btnUploadDirectory.Location = new System.Drawing.Point(578, 306);
            this.btnUploadDirectory.Name = "btnUploadDirectory";
            this.btnUploadDirectory.Size = new System.Drawing.Size(26, 23);
            this.btnUploadDirectory.TabIndex = 29;
            this.btnUploadDirectory.Text = "...";
            this.btnUploadDirectory.UseVisualStyleBackColor = true;
            this.btnUploadDirectory.Click += new System.EventHandler(this.btnUploadDirectory_Click);
            // 
            // txtUploadDirectory
            // 
            this.txtUploadDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtUploadDirectory.Location = new System.Drawing.Point(448, 306);
            this.txtUploadDirectory.Name = "txtUploadDirectory";
            this.txtUploadDirectory.Size = new System.Drawing.Size(124, 22);
            this.txtUploadDirectory.TabIndex = 28;
            // 
            // uiLabel2
            // 
            this.uiLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiLabel2.Location = new System.Drawing.Point(370, 306);
            this.uiLabel2.Name = "uiLabel2";
            this.uiLabel2.Size = new System.Drawing.Size(72, 23);
            this.uiLabel2.TabIndex = 27;
            this.uiLabel2.Text = "=Directory";
            // 
            // cbImportAll
            // 
            this.cbImportAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbImportAll.dataType = lib.info.DataType.BooleanType;
            this.cbImportAll.Location = new System.Drawing.Point(8, 313);
            this.cbImportAll.Name = "cbImportAll";
            this.cbImportAll.Size = new System.Drawing.Size(173, 16);
            this.cbImportAll.TabIndex = 26;
            this.cbImportAll.Text = "=UIViewInterfaceFile.ImportAll";
            this.cbImportAll.CheckedChanged += new System.EventHandler(this.cbImportAll_CheckedChanged);
            // 
            // btnProcess
            // 
            this.btnProcess.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnProcess.imageSize = new System.Drawing.Size(24, 24);
            this.btnProcess.Location = new System.Drawing.Point(260, 305);
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.Size = new System.Drawing.Size(104, 28);
            this.btnProcess.TabIndex = 25;
            this.btnProcess.Text = "=Btn.Process";
            this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
            // 
            // btnUpload
            // 
            this.btnUpload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUpload.imageSize = new System.Drawing.Size(24, 24);
            this.btnUpload.Location = new System.Drawing.Point(152, 305);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(104, 28);
            this.btnUpload.TabIndex = 24;
            this.btnUpload.Text = "=Btn.UploadFile";
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            // 
            // grpExport
            // 
            this.grpExport.Controls.Add(this.cbExportAll);
            this.grpExport.Controls.Add(this.btnExport);
            this.grpExport.Controls.Add(this.gridExport);
            this.grpExport.Controls.Add(this.uiLabel1);
            this.grpExport.Controls.Add(this.dateTradeDate);
            this.grpExport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpExport.Location = new System.Drawing.Point(0, 0);
            this.grpExport.Name = "grpExport";
            this.grpExport.Size = new System.Drawing.Size(612, 341);
            this.grpExport.TabIndex = 23;
            this.grpExport.TabStop = false;
            this.grpExport.Text = "";
            // 
            // cbExportAll
            // 
            this.cbExportAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbExportAll.Checked = true;
            this.cbExportAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbExportAll.dataType = lib.info.DataType.BooleanType;
            this.cbExportAll.Location = new System.Drawing.Point(8, 317);
            this.cbExportAll.Name = "cbExportAll";
            this.cbExportAll.Size = new System.Drawing.Size(173, 16);
            this.cbExportAll.TabIndex = 27;
            this.cbExportAll.Text = "=UIViewInterfaceFile.ExportAll";
            this.cbExportAll.CheckedChanged += new System.EventHandler(this.cbExportAll_CheckedChanged);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnExport.imageSize = new System.Drawing.Size(24, 24);
            this.btnExport.Location = new System.Drawing.Point(324, 309);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(104, 28);
            this.btnExport.TabIndex = 23;
            this.btnExport.Text = "=Btn.Export";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // gridExport
            // 
            this.gridExport.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridExport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridExport.AutomaticSort = false;
            this.gridExport.DataSource = this.tableExport;
            gridEXLayout2.LayoutString = resources.GetString("gridEXLayout2.LayoutString");
            this.gridExport.DesignTimeLayout = gridEXLayout2;
            this.gridExport.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
            this.gridExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.gridExport.gridAttribute.allowAddNew = false;
            this.gridExport.gridAttribute.allowDelete = false;
            this.gridExport.gridAttribute.columnAutoResize = false;
            this.gridExport.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.gsExportAction,
            this.gsExport,
            this.gsExportName,
            this.gsExportTime});
            this.gridExport.Hierarchical = true;
            this.gridExport.Location = new System.Drawing.Point(8, 16);
            this.gridExport.Name = "gridExport";
            this.gridExport.Size = new System.Drawing.Size(596, 289);
            this.gridExport.TabIndex = 22;
            // 
            // gsExportAction
            // 
            this.gsExportAction.editStyle = lib.ui.control.UIGridColumnEditStyle.LinkLabel;
            this.gsExportAction.key = "action";
            this.gsExportAction.LinkClicked += new lib.ui.events.UIGridCellEventHandler(this.gsExportAction_LinkClicked);
            // 
            // gsExport
            // 
            this.gsExport.editStyle = lib.ui.control.UIGridColumnEditStyle.CheckBox;
            this.gsExport.headerText = "=Btn.Export";
            this.gsExport.key = "export";
            // 
            // gsExportName
            // 
            this.gsExportName.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsExportName.headerText = "=UIViewInterfaceFile.FileType";
            this.gsExportName.key = "name";
            // 
            // gsExportTime
            // 
            this.gsExportTime.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsExportTime.headerText = "=UIViewInterfaceFile.ExportTime";
            this.gsExportTime.key = "download_time";
            // 
            // uiLabel1
            // 
            this.uiLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uiLabel1.Location = new System.Drawing.Point(156, 313);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(56, 23);
            this.uiLabel1.TabIndex = 1;
            this.uiLabel1.Text = "=Date";
            // 
            // dateTradeDate
            // 
            this.dateTradeDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dateTradeDate.BindableValue = new System.DateTime(2004, 4, 19, 0, 0, 0, 0);
            this.dateTradeDate.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.dateTradeDate.DropDownCalendar.Name = "";
            this.dateTradeDate.DropDownCalendar.Size = new System.Drawing.Size(2, 37);
            this.dateTradeDate.DropDownCalendar.TabIndex = 0;
            this.dateTradeDate.Location = new System.Drawing.Point(216, 313);
            this.dateTradeDate.Name = "dateTradeDate";
            this.dateTradeDate.Size = new System.Drawing.Size(104, 22);
            this.dateTradeDate.TabIndex = 0;
            this.dateTradeDate.Value = new System.DateTime(2004, 4, 19, 0, 0, 0, 0);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "txt";
            this.saveFileDialog.Filter = "TXT|*.txt|CSV|*.csv";
            // 
            // grpLog
            // 
            this.grpLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpLog.Controls.Add(this.gridLog);
            this.grpLog.Location = new System.Drawing.Point(8, 380);
            this.grpLog.Name = "grpLog";
            this.grpLog.Size = new System.Drawing.Size(620, 270);
            this.grpLog.TabIndex = 24;
            this.grpLog.TabStop = false;
            this.grpLog.Text = "=Log";
            // 
            // gridLog
            // 
            this.gridLog.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridLog.DataSource = this.tableLog;
            gridEXLayout3.LayoutString = resources.GetString("gridEXLayout3.LayoutString");
            this.gridLog.DesignTimeLayout = gridEXLayout3;
            this.gridLog.gridAttribute.allowAddNew = false;
            this.gridLog.gridAttribute.allowDelete = false;
            this.gridLog.gridAttribute.allowEdit = false;
            this.gridLog.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
            this.gridLog.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.gsLogTime,
            this.gsLogUser,
            this.gsLogRemark});
            this.gridLog.Location = new System.Drawing.Point(8, 20);
            this.gridLog.Name = "gridLog";
            this.gridLog.Size = new System.Drawing.Size(604, 242);
            this.gridLog.TabIndex = 0;
            // 
            // gsLogTime
            // 
            this.gsLogTime.headerText = "=Time";
            this.gsLogTime.key = "sys_updtime";
            // 
            // gsLogUser
            // 
            this.gsLogUser.headerText = "=User";
            this.gsLogUser.key = "sys_user";
            // 
            // gsLogRemark
            // 
            this.gsLogRemark.key = "remark";
            // 
            // uiLabel3
            // 
            this.uiLabel3.AutoSize = true;
            this.uiLabel3.Location = new System.Drawing.Point(3, 11);
            this.uiLabel3.Name = "uiLabel3";
            this.uiLabel3.Size = new System.Drawing.Size(100, 12);
            this.uiLabel3.TabIndex = 30;
            this.uiLabel3.Text = "[Btn.Import] [Time]";
            // 
            // txtImportTime
            // 
            this.txtImportTime.BindableValue = new System.DateTime(2003, 6, 15, 0, 0, 0, 0);
            this.txtImportTime.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Time;
            this.txtImportTime.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.txtImportTime.DropDownCalendar.Name = "";
            this.txtImportTime.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
            this.txtImportTime.DropDownCalendar.TabIndex = 0;
            this.txtImportTime.Location = new System.Drawing.Point(109, 5);
            this.txtImportTime.Name = "txtImportTime";
            this.txtImportTime.ShowDropDown = false;
            this.txtImportTime.Size = new System.Drawing.Size(137, 22);
            this.txtImportTime.TabIndex = 26;
            this.txtImportTime.Value = new System.DateTime(2003, 6, 15, 0, 0, 0, 0);
            // 
            // uiTabControl1
            // 
            this.uiTabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uiTabControl1.Controls.Add(this.tabPage1);
            this.uiTabControl1.Controls.Add(this.tabPage2);
            this.uiTabControl1.Location = new System.Drawing.Point(8, 8);
            this.uiTabControl1.Name = "uiTabControl1";
            this.uiTabControl1.SelectedIndex = 0;
            this.uiTabControl1.Size = new System.Drawing.Size(620, 366);
            this.uiTabControl1.TabIndex = 25;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.grpImport);
            this.tabPage1.Location = new System.Drawing.Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(612, 341);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "=Btn.Import";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.grpExport);
            this.tabPage2.Location = new System.Drawing.Point(4, 21);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(612, 341);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "=Btn.Export";
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            this.folderBrowserDialog.ShowNewFolderButton = false;
            // 
            // cbEnableImportScheduler
            // 
            this.cbEnableImportScheduler.dataType = lib.info.DataType.BooleanType;
            this.cbEnableImportScheduler.Location = new System.Drawing.Point(252, 10);
            this.cbEnableImportScheduler.Name = "cbEnableImportScheduler";
            this.cbEnableImportScheduler.Size = new System.Drawing.Size(205, 16);
            this.cbEnableImportScheduler.TabIndex = 31;
            this.cbEnableImportScheduler.Text = "=UIViewInterfaceFile.EnableScheduler";
            this.cbEnableImportScheduler.UseVisualStyleBackColor = true;
            // 
            // panelAutoImport
            // 
            this.panelAutoImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAutoImport.Controls.Add(this.uiLabel3);
            this.panelAutoImport.Controls.Add(this.txtImportTime);
            this.panelAutoImport.Controls.Add(this.cbEnableImportScheduler);
            this.panelAutoImport.Location = new System.Drawing.Point(20, 378);
            this.panelAutoImport.Name = "panelAutoImport";
            this.panelAutoImport.Size = new System.Drawing.Size(604, 32);
            this.panelAutoImport.TabIndex = 32;
            this.panelAutoImport.Visible = false;
            // 
            // panelAutoExport
            // 
            this.panelAutoExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAutoExport.Controls.Add(this.uiLabel4);
            this.panelAutoExport.Controls.Add(this.txtExportTime);
            this.panelAutoExport.Controls.Add(this.cbEnableExportScheduler);
            this.panelAutoExport.Location = new System.Drawing.Point(20, 416);
            this.panelAutoExport.Name = "panelAutoExport";
            this.panelAutoExport.Size = new System.Drawing.Size(604, 32);
            this.panelAutoExport.TabIndex = 33;
            this.panelAutoExport.Visible = false;
            // 
            // uiLabel4
            // 
            this.uiLabel4.AutoSize = true;
            this.uiLabel4.Location = new System.Drawing.Point(3, 11);
            this.uiLabel4.Name = "uiLabel4";
            this.uiLabel4.Size = new System.Drawing.Size(100, 12);
            this.uiLabel4.TabIndex = 30;
            this.uiLabel4.Text = "[Btn.Export] [Time]";
            // 
            // txtExportTime
            // 
            this.txtExportTime.BindableValue = new System.DateTime(2003, 6, 15, 0, 0, 0, 0);
            this.txtExportTime.DateFormat = Janus.Windows.CalendarCombo.DateFormat.Time;
            this.txtExportTime.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.txtExportTime.DropDownCalendar.Name = "";
            this.txtExportTime.DropDownCalendar.Size = new System.Drawing.Size(164, 167);
            this.txtExportTime.DropDownCalendar.TabIndex = 0;
            this.txtExportTime.Location = new System.Drawing.Point(109, 5);
            this.txtExportTime.Name = "txtExportTime";
            this.txtExportTime.ShowDropDown = false;
            this.txtExportTime.Size = new System.Drawing.Size(137, 22);
            this.txtExportTime.TabIndex = 26;
            this.txtExportTime.Value = new System.DateTime(2003, 6, 15, 0, 0, 0, 0);
            // 
            // cbEnableExportScheduler
            // 
            this.cbEnableExportScheduler.dataType = lib.info.DataType.BooleanType;
            this.cbEnableExportScheduler.Location = new System.Drawing.Point(252, 10);
            this.cbEnableExportScheduler.Name = "cbEnableExportScheduler";
            this.cbEnableExportScheduler.Size = new System.Drawing.Size(205, 16);
            this.cbEnableExportScheduler.TabIndex = 31;
            this.cbEnableExportScheduler.Text = "=UIViewInterfaceFile.EnableScheduler";
            this.cbEnableExportScheduler.UseVisualStyleBackColor = true;
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // UIViewInterfaceFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.grpLog);
            this.Controls.Add(this.uiTabControl1);
            this.Controls.Add(this.panelAutoImport);
            this.Controls.Add(this.panelAutoExport);
            this.Name = "UIViewInterfaceFile";
            this.Size = new System.Drawing.Size(636, 653);
            this.Load += new System.EventHandler(this.UIViewInterfaceFile_Load);
            this.Controls.SetChildIndex(this.panelAutoExport, 0);
            this.Controls.SetChildIndex(this.panelAutoImport, 0);
            this.Controls.SetChildIndex(this.uiTabControl1, 0);
            this.Controls.SetChildIndex(this.grpLog, 0);
            ((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableExport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableProcessError)).EndInit();
            this.grpImport.ResumeLayout(false);
            this.grpImport.PerformLayout();
            this.grpExport.ResumeLayout(false);
            this.grpExport.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridExport)).EndInit();
            this.grpLog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridLog)).EndInit();
            this.uiTabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.panelAutoImport.ResumeLayout(false);
            this.panelAutoImport.PerformLayout();
            this.panelAutoExport.ResumeLayout(false);
            this.panelAutoExport.PerformLayout();
            this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Loads the grids and log after base initialisation. The viewOnly and enableScheduler
		/// flags must already be set by this point.
		/// </summary>
		public override void initializeUI() {
			base.initializeUI ();
			// Later refreshLog calls reuse this captured date, so the log keeps showing this day's
			// entries even if the view stays open past midnight.
			today = lib.util.ClientLib.getServerSysDate();
            this.dateTradeDate.Value = today;
			refreshUploadGrid();
			refreshExportGrid();
			refreshLog();
			// Hides the action buttons and the add-file link columns. The handlers also return
			// early on viewOnly, which covers any other way of triggering them.
			if (viewOnly) {
				this.btnExport.Visible = false;
				this.btnProcess.Visible = false;
				this.btnUpload.Visible = false;
				this.gridData.RootTable.Columns["action"].Visible = false;
				this.gridExport.RootTable.Columns["action"].Visible = false;
			}
			if (enableScheduler) {
				this.panelAutoExport.Visible = true;
				this.panelAutoImport.Visible = true;
				// Moves the log group down 70 pixels and shrinks it by 70, making room for the two
				// scheduler panels without changing its bottom edge.
				this.grpLog.Location = new System.Drawing.Point(grpLog.Location.X, grpLog.Location.Y + 70);
				this.grpLog.Size = new System.Drawing.Size(grpLog.Size.Width, grpLog.Size.Height - 70);
			}

		}

		private void UIViewInterfaceFile_Load(object sender, EventArgs e) {

		}

		/// <summary>
		/// Reloads the log for today. Rows whose success_cnt is present and zero are marked with a
		/// row error carrying the record-uploaded message with count 0, so they stand out in the
		/// grid.
		/// </summary>
		private void refreshLog() {
			ParameterRow param = new ParameterRow();
            param.addParameter("today", today);
			DataTable log = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFile.GetLog", param);
            foreach (DataRow r in log.Rows) {
                if (!r.IsNull("success_cnt") && Library.toInt(r["success_cnt"]) == 0) {
                    r.RowError = ClientInfo.msg("Msg.RecUploaded", "0");
                }
            }
            log.AcceptChanges();
			// The retrieved table is renamed so Merge fills tableLog instead of adding a new
			// table. AcceptChanges first makes the merged rows arrive unchanged.
			log.TableName = tableLog.TableName;
            tableLog.Clear();
			dataSet.Merge(log);
			tableLog.AcceptChanges();
		}

		/// <summary>
		/// Rebuilds the export grid from retrieveExportStatus. The display name, the add-file link
		/// text and the export flag are computed per row, and any previous export selection is
		/// discarded in favour of exportAllOnDefault.
		/// </summary>
		private void refreshExportGrid() {
            //retrieve data
            DataTable r = retrieveExportStatus();
            r.TableName = tableExport.TableName;
            //copy retrieved data to grid
			tableExport.Clear();
			dataSet.Merge(r);
			// Rows without download_type need no files, so they get an empty action cell and no
			// file count in their name.
			foreach(DataRow row in tableExport.Rows) {
				//get file count
				setExportName(row, UIViewInterfaceFileAdd.getFileCount(row["download_files"].ToString()));
				//set action caption
				if (Library.isEmpty(row["download_type"])) {
					row["action"] = string.Empty;
				}
				else {
					row["action"] = ClientInfo.msg("Btn.AddFile");
				}
				//set export flag
				row["export"] = exportAllOnDefault ? "Y" : "N";
			}
			this.cbExportAll.Checked = exportAllOnDefault;
			tableExport.AcceptChanges();
		}

		/// <summary>
		/// Overridable source of export rows. The code here reads seq, download_name, download_key,
		/// download_type, download_files and download_program from each row.
		/// </summary>
		protected virtual DataTable retrieveExportStatus() {
			DataTable result = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFile.GetExportStatus", null);
			return result;
		}

		/// <summary>
		/// Overridable source of import rows. The code reads seq, upload_name, upload_key,
		/// upload_type, upload_files, upload_time, process_time, upload_program and
		/// upload_program_param.
		/// </summary>
		protected virtual DataTable retrieveUploadStatus() {
			DataTable result = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFile.GetUploadStatus", null);
			return result;
		}

		/// <summary>
		/// Rebuilds the import grid while keeping the user's checks: the seq values of checked rows
		/// are remembered before the table is cleared and re-applied to rows with the same seq
		/// afterwards. Rows that are new or no longer present simply start unchecked.
		/// </summary>
		private void refreshUploadGrid() {
			//cache to keep last cehck status
			System.Collections.IDictionary c = new System.Collections.Hashtable();
			foreach(DataRow r in tableData.Select()) {
				if (r["import"].ToString() == "Y") {
					// The Hashtable is used only as a set of keys; its values are never read.
					c[r["seq"].ToString()] = null;//make a hash key
				}
			}
			//refresh grid
            {
                //retrieve data
                DataTable m = retrieveUploadStatus();
                m.TableName = tableData.TableName;
                //copy retrieved data to grid
                tableData.Clear();
                dataSet.Merge(m);
                foreach (DataRow row in tableData.Rows) {
                    setUploadName(row, UIViewInterfaceFileAdd.getFileCount(row["upload_files"].ToString()));
                    if (c.Contains(row["seq"].ToString())) {
                        row["import"] = "Y";
                    }
                    // For file-based rows the error marker is chosen as follows. An upload newer
                    // than the last process gives NotProcessedFile. A process at or after the
                    // upload but on a different calendar day gives DifferentDate, for example an
                    // upload at 17:00 processed at 09:00 the next day. An upload and process on
                    // the same day show no marker.
                    if (Library.isEmpty(row["upload_type"])) {
                        row["action"] = string.Empty;
                    }
                    else {
                        row["action"] = ClientInfo.msg("Btn.AddFile");
                        //uploaded file not processed yet
                        if (Library.toDateTime(row["upload_time"]) > Library.toDateTime(row["process_time"])) {
                            row.RowError = ClientInfo.msg("UIViewInterfaceFile.NotProcessedFile");
                        }
                        else {
                            DateTime up_datetime = Library.toDateTime(row["upload_time"]);
                            if (up_datetime.Date != Library.toDateTime(row["process_time"]).Date) {
                                row.RowError = ClientInfo.msg("UIViewInterfaceFile.DifferentDate");
                            }
                        }
                    }
                }
                tableData.AcceptChanges();
            }
		}

		/// <summary>
		/// Uses upload_name when set, otherwise the localized "UploadKey.&lt;upload_key&gt;" text,
		/// and appends a file count only for file-based rows. With two files the name reads like
		/// "&lt;name&gt; (2 &lt;File&gt;)".
		/// </summary>
		private void setUploadName(DataRow a_row, int a_file_count) {
			string nameOfGrid = a_row["upload_name"].ToString();
			nameOfGrid = Library.isEmpty(nameOfGrid) ? ClientInfo.msg("UploadKey."+a_row["upload_key"].ToString()) : nameOfGrid;
			a_row["name"] = nameOfGrid + (Library.isEmpty(a_row["upload_type"]) ? string.Empty : (" (" + a_file_count + " " + ClientInfo.msg("File") + ")"));
		}

		/// <summary>
		/// Same naming rule as setUploadName, applied to the download_name, download_key and
		/// download_type columns.
		/// </summary>
		private void setExportName(DataRow a_row, int a_file_count) {
			string nameOfGrid = a_row["download_name"].ToString();
			nameOfGrid = Library.isEmpty(nameOfGrid) ? ClientInfo.msg("DownloadKey."+a_row["download_key"].ToString()) : nameOfGrid;
			a_row["name"] = nameOfGrid + (Library.isEmpty(a_row["download_type"]) ? string.Empty : (" (" + a_file_count + " " + ClientInfo.msg("File") + ")"));
		}

		#endregion

		#region ------------ Upload/Download ------------

		/// <summary>
		/// Opens the file-list editor for the selected file-based import row. On OK it updates the
		/// row and its displayed count, then stores the new upload_files for that seq in its own
		/// transaction.
		/// </summary>
		private void gsAction_LinkClicked(object sender, lib.ui.events.UIGridCellEventArgs e) {
			if (viewOnly) return;//view only
			DataRow r = this.gridData.getSelectedRow();
            if (r != null && !Library.isEmpty(r["upload_type"])) {
                UIViewInterfaceFileAdd f = new UIViewInterfaceFileAdd();
                f.loadFiles(r["upload_files"].ToString(), null);
                if (f.ShowDialog(this) == DialogResult.OK) {
                    r["upload_files"] = f.getFiles();
                    setUploadName(r, f.getFileCount());
                    Transaction tran = new Transaction();
                    tran.addSqlStatement(
                        "UIViewInterfaceFile.SetUploadFile"
                        , ParameterRow.createParameterRow(r, "seq, upload_files", true)
                    );
                    ClientInfo.CurrentDBEngine.executeTransaction(tran);
                }
			}
		}

		/// <summary>
		/// Loads the stored key/value parameters for one export seq. The rows carry param_key and
		/// param_value, which callExport passes to the export script.
		/// </summary>
		private DataTable getExportParam(string a_seq) {
			ParameterRow param = new ParameterRow();
			param.addParameter("seq", a_seq);
			return ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFile.GetExportParams", param);
		}

		/// <summary>
		/// Like gsAction_LinkClicked, but the editor also edits this row's export parameters. The
		/// file list and every parameter row are saved together in one transaction.
		/// </summary>
		private void gsExportAction_LinkClicked(object sender, lib.ui.events.UIGridCellEventArgs e) {
			if (viewOnly) return;//view only
			DataRow r = this.gridExport.getSelectedRow();
            if (r != null && !Library.isEmpty(r["download_type"])) {
                UIViewInterfaceFileAdd f = new UIViewInterfaceFileAdd();
                // Default file-name pattern offered by the editor, for example
                // "ABC_{yyyyMMdd}.txt" for key ABC. The braces hold a date template filled in at
                // export time.
                f.writeFilePrefix = r["download_key"] + "_{yyyyMMdd}.txt";
                DataTable param = getExportParam(r["seq"].ToString());
                f.loadFiles(r["download_files"].ToString(), param);
                if (f.ShowDialog(this) == DialogResult.OK) {
                    r["download_files"] = f.getFiles();
                    setExportName(r, f.getFileCount());
                    Transaction tran = new Transaction();
                    tran.addSqlStatement(
                        "UIViewInterfaceFile.SetExportFile"
                        , ParameterRow.createParameterRow(r, "seq, download_files", true)
                    );
                    //update params
                    param = f.getParameters();
                    foreach (DataRow pr in param.Rows) {
                        tran.addSqlStatement(
                            "UIViewInterfaceFile.UpdateExportParams"
                            , ParameterRow.createParameterRow(pr, true)
                        );
                    }
                    ClientInfo.CurrentDBEngine.executeTransaction(tran);
                }
			}
		}

		/// <summary>
		/// Runs every checked export row for the date chosen in the picker, then rebuilds the grid,
		/// which also resets the checks. A row with no download_type and no download_program does
		/// nothing.
		/// </summary>
		private void callExport() {
			// Throws before any work if no checked row either has files or needs none.
			checkExportItemExist();
			IReportService svc = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
            DateTime date = this.dateTradeDate.Value;
            string date_s = date.ToString("yyyyMMdd");
			foreach(DataRow r in tableExport.Select()) {
				//is checked?
				if (r["export"].ToString() == "Y") {
                    // File-less rows run the sqlExport query with download_program substituted as
                    // a replace parameter. Only the download time is recorded; the query result
                    // itself is not used here.
                    if (Library.isEmpty(r["download_type"])) {
                        if (!Library.isEmpty(r["download_program"])) {
                            Transaction t = new Transaction();
                            ParameterRow p = new ParameterRow();
                            p.addParameter("site", AppInfo.CurrentSecuritySession.site_id);
                            p.addParameter("user", ClientInfo.CurrentLogonUser);
                            p.addParameter("tradedate", date);
                            SqlParameterRow sp = new SqlParameterRow();
                            sp.addSqlReplaceParameter("download_program", r["download_program"].ToString());
                            ClientInfo.CurrentDBEngine.retrieveTable(sqlExport, p, sp);
                            p = ParameterRow.createParameterRow(r, "seq", true);
                            p.addParameter("download_time", ClientLib.getServerSysDateTime());
                            t.addSqlStatement("UIViewInterfaceFile.SetExportTime", p);
                            ClientInfo.CurrentDBEngine.executeTransaction(t);
                        }
                    }
                    else {
                        // File-based rows with an empty file list are skipped entirely, including
                        // their download-time update.
                        DataTable param = getExportParam(r["seq"].ToString());
                        string[] files = UIViewInterfaceFileAdd.getFiles(r["download_files"].ToString());
                        if (files.Length > 0) {
                            string ext = r["download_type"].ToString();
                            // Server-side output name, for example key ABC and type csv give ABC_
                            // followed by the eight-digit date and ".csv". A file-based row
                            // without download_program is skipped.
                            string file = r["download_key"] + "_" + date_s + "." + ext;
                            if (!Library.isEmpty(r["download_program"])) {
                                ParameterRow p = new ParameterRow();
                                p.addParameter("a_date", date_s);
                                p.addParameter("a_export_type", ext);
                                p.addParameter("a_file", file);
                                p.addParameter("a_download_program", r["download_program"].ToString());
                                //--before export event
                                beforeExport(p);
                                foreach(DataRow pr in param.Rows) {
                                    p.addParameter(pr["param_key"].ToString(), pr["param_value"].ToString());
                                }
                                // The script name is read back from the parameters after
                                // beforeExport, so an override can change it. The stored param_key
                                // values are added after the hook, so the hook only sees the four
                                // standard parameters.
                                svc.runFoxScript(p["a_download_program"].ToString(), p);
                                byte[] downloaded_file = svc.downloadFile("interface_file/export", file);
                                // The same downloaded bytes are written to every configured path,
                                // each path's date template being filled with the export date.
                                foreach (string fmt in files) {
                                    string full_path = TemplateConvertor.convertTemplate(fmt, date);
                                    Library.writeBinaryFile(full_path, downloaded_file);
                                }
                                Transaction t = new Transaction();
                                p = ParameterRow.createParameterRow(r, "seq", true);
                                p.addParameter("download_time", ClientLib.getServerSysDateTime());
                                t.addSqlStatement("UIViewInterfaceFile.SetExportTime", p);
                                ClientInfo.CurrentDBEngine.executeTransaction(t);
                            }
                        }
                    }
				}
			}
			refreshExportGrid();
		}

		/// <summary>
		/// Exceptions from callExport, such as the no-item error, propagate out of this handler.
		/// The completion message appears only on success.
		/// </summary>
		private void btnExport_Click(object sender, EventArgs e) {
			if (viewOnly) return;//view only
			Cursor.Current = Cursors.WaitCursor;
			callExport();
			ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", "=Btn.Export"));
		}

		/// <summary>
		/// Hook called once per file before the import script runs. It may add or change entries in
		/// a_param, including a_upload_program, which is read back afterwards.
		/// </summary>
		protected virtual void beforeProcess(ParameterRow a_param, string a_host, int a_port) {
			
		}

		/// <summary>
		/// Hook called before the export parameters from the database are added and before the
		/// script name is read back from a_param.
		/// </summary>
		protected virtual void beforeExport(ParameterRow a_param) {
			
		}

		/// <summary>
		/// Hook called after each file's stored procedure has run for the row.
		/// </summary>
		protected virtual void afterProcess(DataRow a_row, string a_host, int a_port) {
			
		}

		/// <summary>
		/// Runs the sqlProcess query on the given server for one import row, with ignore_error
		/// fixed to "Y" and the row's upload_program substituted as table_name. Rows with positive
		/// sortorder are merged into tableProcessError.
		/// </summary>
		private void runUploadStoredProc(DataRow a_row, string a_host, int a_port) {
            ParameterRow p = new ParameterRow();
            p.addParameter("site", AppInfo.CurrentSecuritySession.site_id);
            p.addParameter("user", ClientInfo.CurrentLogonUser);
            p.addParameter("seq", a_row["seq"].ToString());
            //--fox param
            p.addParameter("upload_program_param", a_row["upload_program_param"].ToString());
            //--ignore error
            p.addParameter("ignore_error", "Y");
            //--sql replace param
            SqlParameterRow sets = new SqlParameterRow();
            sets.addSqlReplaceParameter("table_name", a_row["upload_program"].ToString());
            IDBEngine svc = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE, a_host, a_port);
            DataTable result = svc.retrieveTable(this.sqlProcess, p, sets);
            // The callback receives the full result before any rows are purged, together with the
            // row's program and name.
            if (Callback != null) {
                Callback(
                    result
                    , Library.toString(a_row["upload_program"])
                    , Library.toString(a_row["upload_name"])
                );
            }
            //purge data
            foreach(DataRow r in result.Select()) {
                // Rows with sortorder zero or below are removed here and never reach
                // tableProcessError. Unlike uploadProcessFile, no info messages are collected from
                // them.
                if (Library.toDecimal(r["sortorder"]) <= 0) {
                    r.Delete();
                }
            }
            result.AcceptChanges();
            //change table name
            result.TableName = this.tableProcessError.TableName;
            // Renaming the result makes Merge append to tableProcessError. The table is cleared
            // once per pass in goProcess, so results from several rows accumulate.
            dataSet.Merge(result);
        }

		/// <summary>
		/// Processes each checked row that has an upload_program. File-less rows run the stored
		/// procedure once. File-based rows run script, stored procedure and afterProcess once per
		/// file, so a row with three files runs its stored procedure three times.
		/// </summary>
		protected void goProcess(string a_host, int a_port) {
			checkImportItemExist();
            // Cleared here, before any row runs, so the dialog shown afterwards reflects only this
            // pass.
            tableProcessError.Clear();
            IDBEngine svc = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE, a_host, a_port);
            // Server time, not the client clock, fills the file-name date templates, so these
            // names match the ones goUpload resolved the same day.
            DateTime date = svc.getSysDateTime();
			IReportService rep_svc = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT, a_host, a_port);
			foreach(DataRow r in tableData.Select()) {
				//is checked?
				if (r["import"].ToString() == "Y" && !Library.isEmpty(r["upload_program"])) {
					//call stored procedure for no file required
					if (Library.isEmpty(r["upload_type"])) {
						runUploadStoredProc(r, a_host, a_port);
					}
					else {
						//find file
						string[] files = UIViewInterfaceFileAdd.getFiles(r["upload_files"].ToString());
						foreach(string a_file in files) {
							// Only the bare file name is passed to the script, not the local
							// directory, so the script works from the name under which goUpload
							// stored the copy.
							System.IO.FileInfo file_info = getFileInfo(TemplateConvertor.convertTemplate(a_file, date));
							//run fox script
							ParameterRow fox_p = new ParameterRow();
							fox_p.addParameter("a_file", file_info.Name);		
							fox_p.addParameter("a_upload_type", r["upload_type"].ToString());
							fox_p.addParameter("a_seq", r["seq"].ToString());
							fox_p.addParameter("a_upload_program", r["upload_program"].ToString());
							fox_p.addParameter("a_upload_program_param", r["upload_program_param"].ToString());
							//--before process event
							beforeProcess(fox_p, a_host, a_port);
							rep_svc.runFoxScript(fox_p["a_upload_program"].ToString(), fox_p);
							//call stored procedure
							runUploadStoredProc(r, a_host, a_port);
							//--after process event
							afterProcess(r, a_host, a_port);
						}//end foreach file
					}//end else
				}//end if checked
			}
		}

		/// <summary>
		/// Raises BeforeFileProcessed, processes against the remoting host and refreshes the grid
		/// and log. Exceptions from goProcess propagate to the caller; only those from
		/// AfterFileProcessed handlers are caught here.
		/// </summary>
		private void callProcess() {
			if (BeforeFileProcessed != null) {
				BeforeFileProcessed(this, EventArgs.Empty);
			}
			goProcess(AppInfo.HostRemoting, AppInfo.PortRemoting);
			//refresh grid and log
			refreshUploadGrid();
			refreshLog();
			// The wait cursor is set again because the refreshes above may have reset it. The
			// finally block restores the default cursor whether or not the handlers throw.
			try {
				Cursor.Current = Cursors.WaitCursor;
				//after processed
				if (AfterFileProcessed != null) {
					AfterFileProcessed(this, EventArgs.Empty);
				}
			}
			catch (Exception e) {
				ClientLib.errHandle(this, e);
			}
			finally {
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// On success it shows either the collected error rows or a completion message. Errors
		/// thrown by callProcess leave this handler before any message is shown.
		/// </summary>
		private void btnProcess_Click(object sender, EventArgs e) {
			if (viewOnly) return;//view only
			Cursor.Current = Cursors.WaitCursor;
			callProcess();
			//show message
			if (tableProcessError.Rows.Count > 0) {
				// This dialog call does not set ignoreError, unlike the one in uploadProcessFile.
				UIViewInterfaceFileProcessResult f = new UIViewInterfaceFileProcessResult();
				f.ShowDialog(this, this.tableProcessError);
			} else {
                ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", "=Btn.Process"));
            }
		}

		/// <summary>
		/// Passes if at least one checked row has one or more files or needs no file. Otherwise it
		/// throws NoImportItemError, which also covers the case where nothing is checked.
		/// </summary>
		private void checkImportItemExist() {
			foreach(DataRow r in tableData.Select()) {
				if (r["import"].ToString() == "Y") {
					if (UIViewInterfaceFileAdd.getFileCount(r["upload_files"].ToString()) > 0) {
						return;
					}
					else if (Library.isEmpty(r["upload_type"])) {//no file needed
						return;
					}
				}
			}
			throw new lib.exception.AppException("UIViewInterfaceFile.NoImportItemError");
		}

		/// <summary>
		/// Export counterpart of checkImportItemExist, throwing NoExportItemError under the same
		/// rules.
		/// </summary>
		private void checkExportItemExist() {
			foreach(DataRow r in tableExport.Select()) {
				if (r["export"].ToString() == "Y") {
					if (UIViewInterfaceFileAdd.getFileCount(r["download_files"].ToString()) > 0) {
						return;
					}
					else if (Library.isEmpty(r["download_type"])) {//no file needed
						return;
					}
				}
			}
			throw new lib.exception.AppException("UIViewInterfaceFile.NoExportItemError");
		}

		/// <summary>
		/// Collects the files of checked file-based rows, uploads each distinct path once to
		/// interface_file/import, then records upload_time for those rows. The upload times are
		/// written only after every upload succeeds.
		/// </summary>
		protected void goUpload(string a_host, int a_port) {
			checkImportItemExist();
			// Used as a set, so a path listed by several rows is uploaded only once.
			System.Collections.IDictionary upload_list = new System.Collections.Hashtable();
			IDBEngine db_svc = (IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE, a_host, a_port);
			DateTime date = db_svc.getSysDateTime();
			DateTime date_today = date.Date;
			Transaction t = new Transaction();
			foreach(DataRow r in tableData.Select()) {
				//is checked?
				if (r["import"].ToString() == "Y" && !Library.isEmpty(r["upload_type"])) {
					string[] files = UIViewInterfaceFileAdd.getFiles(r["upload_files"].ToString());
					if (files.Length > 0) {
						foreach (string a_file in files) {
                            // Entries starting with http:/ or https:/ in any letter case are kept
                            // as given and fetched over the web later. Other entries are treated
                            // as local.
                            if (a_file.ToLower().StartsWith("http:/") || a_file.ToLower().StartsWith("https:/")) {
                                upload_list[a_file] = null;
                            } else {
                                // The directory text is prefixed verbatim, which is why the folder
                                // picker adds a trailing backslash. With an empty box the stored
                                // entry is used as it stands.
                                upload_list[txtUploadDirectory.Text + a_file] = null;
                            }
						}
						// Rows whose file list is empty get no upload_time statement.
						ParameterRow p = ParameterRow.createParameterRow(r, "seq", true);
						p.addParameter("upload_time", date);
						t.addSqlStatement(
							"UIViewInterfaceFile.SetUploadTime"
							, p
						);
					}
				}
			}
			//process files
			IReportService rep_svc = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT, a_host, a_port);
			foreach(string f in upload_list.Keys) {
				// Date templates are filled with the server date at midnight. The http check is
				// repeated on the resolved name because the prefix check above ran on the raw
				// entry.
				string filename = TemplateConvertor.convertTemplate(f, date_today);
                if (filename.ToLower().StartsWith("http:/") || filename.ToLower().StartsWith("https:/")) {
                    // The web file keeps the last segment of its URL as its server-side name,
                    // through getFileInfo.
                    System.IO.FileInfo info = getFileInfo(filename);
                    WebClient client = new WebClient();
                    rep_svc.uploadFile(
                        client.DownloadData(filename)
                        , "interface_file/import"
                        , info.Name
                    );
                } else {
                    System.IO.FileInfo info = new System.IO.FileInfo(filename);
                    rep_svc.uploadFile(
                        Library.readBinaryFile(filename)
                        , "interface_file/import"
                        , info.Name
                    );

                }
			}
            // If any upload above threw, this transaction never runs, so upload_time is not
            // recorded for any row in this pass.
            db_svc.executeTransaction(t);
		}

        private System.IO.FileInfo getFileInfo(string a_file) {
            return new System.IO.FileInfo(a_file.Replace("http:/", string.Empty).Replace("https:/", string.Empty));
        }

		private void btnUpload_Click(object sender, EventArgs e) {
			if (viewOnly) return;//view only
			Cursor.Current = Cursors.WaitCursor;
			callUpload();
			//show message
			ClientLib.showMessage(this, ClientInfo.msg("Msg.ActionCompleted", "=Btn.Upload"));
		}

		/// <summary>
		/// Raises BeforeFileUpload, uploads against the remoting host and refreshes the import
		/// grid, keeping the checks through refreshUploadGrid. The log is not refreshed here.
		/// </summary>
		private void callUpload() {
			if (BeforeFileUpload != null) {
				BeforeFileUpload(this, EventArgs.Empty);
			}
			goUpload(AppInfo.HostRemoting, AppInfo.PortRemoting);
			//refresh grid
			refreshUploadGrid();
		}

		/// <summary>
		/// Sets every import row's flag to the box's state. Errors are reported in place rather
		/// than thrown.
		/// </summary>
		private void cbImportAll_CheckedChanged(object sender, EventArgs e) {
			try {
				foreach(DataRow r in tableData.Select()) {
					r["import"] = cbImportAll.Checked ? "Y" : "N";
				}
				// Accepting changes keeps these flag edits from showing as pending modifications
				// in the grid.
				tableData.AcceptChanges();
			}
			catch (Exception ex) {
				ClientLib.errHandle(this, ex);
			}
		}

		private void cbExportAll_CheckedChanged(object sender, EventArgs e) {
			try {
				foreach(DataRow r in tableExport.Select()) {
					r["export"] = cbExportAll.Checked ? "Y" : "N";
				}
				tableExport.AcceptChanges();
			}
			catch (Exception ex) {
				ClientLib.errHandle(this, ex);
			}
		}

		#endregion

		#region Callback

		/// <summary>
		/// Optional subclass hook called by runUploadStoredProc after each stored procedure run. It
		/// is null by default, in which case nothing is called.
		/// </summary>
		protected PostUploadStoredProc Callback {
			get {
				return this._callbackDelegate;
			}
			set {
				this._callbackDelegate = value;
			}
		}

		/// <summary>
		/// Arguments are the unpurged stored procedure result, the row's upload_program and its
		/// upload_name.
		/// </summary>
		protected delegate void PostUploadStoredProc(DataTable a_table, string a_task, string a_task_name);
        private PostUploadStoredProc _callbackDelegate = null;

		/// <summary>
		/// Puts the chosen folder in the directory box with a trailing backslash, so goUpload can
		/// append file names directly. A cancelled dialog leaves the box unchanged.
		/// </summary>
		private void btnUploadDirectory_Click(object sender, EventArgs e) {
			if (this.folderBrowserDialog.ShowDialog(this) == DialogResult.OK) {
				string path = this.folderBrowserDialog.SelectedPath;
				if (!Library.isEmpty(path)) {
					// For example, a selected path ending in "\data" becomes "\data\", and "a.txt"
					// then resolves to "\data\a.txt".
					if (path[path.Length-1] != '\\')
						path += '\\';
				}
				txtUploadDirectory.Text = path;
			}
		}

		/// <summary>
		/// Once per second, when the scheduler is enabled, it checks both configured times against
		/// the server clock. It runs upload then process, and export, each inside its own catch so
		/// a failure in one does not stop the other or the timer.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e) {
			if (enableScheduler) {
                //get time
                string now;
                DateTime serv_clock = UIMainForm.activeMainForm.serverClock.getServerTime();
                now = serv_clock.ToString("HH:mm:ss");
                DateTime last_tick = lastSchedulerTick;
                // The new tick is stored before any job runs, so the next check measures from this
                // moment however long the jobs take.
                lastSchedulerTick = serv_clock;
                //import
                if (this.cbEnableImportScheduler.Checked && isScheduleReached(last_tick, serv_clock, now, this.txtImportTime.Value)) {
                    debugOut("trigger auto import");
                    try {
                        // If the upload throws, processing is skipped for this trigger, since both
                        // calls share one try block.
                        callUpload();
                        //process file
                        callProcess();
                    }
                    catch (Exception error) {
                        ClientLib.errHandle(this, error);
                    }
                }
                //export
                if (this.cbEnableExportScheduler.Checked && isScheduleReached(last_tick, serv_clock, now, this.txtExportTime.Value)) {
                    debugOut("trigger auto export");
                    try {
                        callExport();
                    }
                    catch (Exception error) {
                        ClientLib.errHandle(this, error);
                    }
                }
			}
		}

		/// <summary>
		/// Returns true when the most recent occurrence of the configured time of day falls after
		/// the previous tick and no later than now. Each crossing therefore triggers once,
		/// including across midnight.
		/// </summary>
		private bool isScheduleReached(DateTime a_last, DateTime a_now, string a_now_s, DateTime a_time) {
			if (a_last == DateTime.MinValue) {
				// On the very first tick only an exact second match counts, so opening the view
				// after the scheduled time does not trigger a catch-up run.
				return a_now_s == a_time.ToString("HH:mm:ss");
			}
			// For example, with time 23:59:59, last 23:59:58 and now 00:00:01 the next day,
			// today's target is later than now, so it moves back to yesterday's 23:59:59. That is
			// after last, so it fires. The following tick finds the target no longer after last.
			DateTime target = a_now.Date + new TimeSpan(a_time.Hour, a_time.Minute, a_time.Second);
			if (target > a_now) {
				target = target.AddDays(-1);
			}
			return target > a_last;
		}

		/// <summary>
		/// Saves the scheduler switches, both times and the checked seq lists as comma-joined
		/// strings inside an XML-serialised Setting.
		/// </summary>
		public override string getMiscSettings() {
			Setting s = new Setting();
			s.autoImport = this.cbEnableImportScheduler.Checked;
			s.autoExport = this.cbEnableExportScheduler.Checked;
			s.autoImportTime = this.txtImportTime.Value;
			s.autoExportTime = this.txtExportTime.Value;
			StringBuilder str_seq = new StringBuilder();
			foreach(DataRow r in this.tableData.Select()) {
				if (r["import"].ToString() == "Y") {
					Library.joinString(str_seq, ",", r["seq"].ToString());
				}
			}
			s.selectedImportItems = str_seq.ToString();
			str_seq = new StringBuilder();
			foreach(DataRow r in this.tableExport.Select()) {
				if (r["export"].ToString() == "Y") {
					Library.joinString(str_seq, ",", r["seq"].ToString());
				}
			}
			s.selectedExportItems = str_seq.ToString();
			return Library.toXml(s);
		}
		
		/// <summary>
		/// Restores settings from XML and does nothing if it cannot be read. The grids must already
		/// be loaded for the saved seq values to match any rows.
		/// </summary>
		public override void setMiscSettings(string a_setting) {
			Setting s = (Setting)Library.readObjectFromXml(a_setting, typeof(Setting), null);
			if (s != null) {
				this.cbEnableImportScheduler.Checked = s.autoImport;
				this.cbEnableExportScheduler.Checked = s.autoExport;
				this.txtImportTime.Value = s.autoImportTime;
				this.txtExportTime.Value = s.autoExportTime;
				string seq = s.selectedImportItems;
				// Saved import seqs are only added to the current checks; rows checked already
				// stay checked.
				if (!Library.isEmpty(seq)) {
					foreach (string one_seq in seq.Split(',')) {
						foreach(DataRow r in this.tableData.Select()) {
							if (r["seq"].ToString() == one_seq) {
								r["import"] = "Y";
							}
						}
					}
				}
				seq = s.selectedExportItems;
				// The export list replaces the current checks: every row is first cleared, then
				// the listed seqs are checked. An empty saved list leaves the grid's default
				// checks untouched.
				if (!Library.isEmpty(seq)) {
					foreach(DataRow r in this.tableExport.Select()) {
						r["export"] = "N";
					}
					foreach (string one_seq in seq.Split(',')) {
						foreach(DataRow r in this.tableExport.Select()) {
							if (r["seq"].ToString() == one_seq) {
								r["export"] = "Y";
							}
						}
					}
				}
			}
		}

		#endregion

	}//end of class

}//end of namespace

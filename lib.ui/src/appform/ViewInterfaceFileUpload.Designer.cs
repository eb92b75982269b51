namespace lib.ui.appform
{
	partial class ViewInterfaceFileUpload
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout gridEXLayout1 = new Janus.Windows.GridEX.GridEXLayout();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewInterfaceFileUpload));
			Janus.Windows.GridEX.GridEXLayout gridEXLayout2 = new Janus.Windows.GridEX.GridEXLayout();
			this.gridData = new lib.ui.control.UIGrid();
			this.tableData = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			this.dataColumn3 = new System.Data.DataColumn();
			this.dataColumn4 = new System.Data.DataColumn();
			this.gsAction = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsName = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsUploadTime = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsProcessTime = new lib.ui.control.UIGridColumnStyle(this.components);
			this.dataSet = new System.Data.DataSet();
			this.tableLog = new System.Data.DataTable();
			this.dataColumn5 = new System.Data.DataColumn();
			this.dataColumn6 = new System.Data.DataColumn();
			this.dataColumn7 = new System.Data.DataColumn();
			this.grpImport = new lib.ui.control.UIGroupBox();
			this.grpExport = new lib.ui.control.UIGroupBox();
			this.btnExportCashMove = new lib.ui.control.UIButton();
			this.btnExportTrade = new lib.ui.control.UIButton();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.dateTradeDate = new lib.ui.control.UIDateTimePicker();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.grpLog = new lib.ui.control.UIGroupBox();
			this.gridLog = new lib.ui.control.UIGrid();
			this.gsLogTime = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsLogUser = new lib.ui.control.UIGridColumnStyle(this.components);
			this.gsLogRemark = new lib.ui.control.UIGridColumnStyle(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableLog)).BeginInit();
			this.grpImport.SuspendLayout();
			this.grpExport.SuspendLayout();
			this.grpLog.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridLog)).BeginInit();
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
			this.gridData.gridAttribute.allowEdit = false;
			this.gridData.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.gridData.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.gsAction,
            this.gsName,
            this.gsUploadTime,
            this.gsProcessTime});
			this.gridData.Hierarchical = true;
			this.gridData.Location = new System.Drawing.Point(8, 20);
			this.gridData.Name = "gridData";
			this.gridData.Size = new System.Drawing.Size(588, 148);
			this.gridData.TabIndex = 21;
			// 
			// tableData
			// 
			this.tableData.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2,
            this.dataColumn3,
            this.dataColumn4});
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
			// gsAction
			// 
			this.gsAction.editStyle = lib.ui.control.UIGridColumnEditStyle.LinkLabel;
			this.gsAction.headerText = "";
			this.gsAction.key = "action";
			this.gsAction.LinkClicked += new lib.ui.events.UIGridCellEventHandler(this.gsAction_LinkClicked);
			// 
			// gsName
			// 
			this.gsName.headerText = "=UIViewInterfaceFileUpload.FileType";
			this.gsName.key = "name";
			// 
			// gsUploadTime
			// 
			this.gsUploadTime.dataType = lib.info.DataType.Datetime;
			this.gsUploadTime.formatString = "G";
			this.gsUploadTime.headerText = "=UIViewInterfaceFileUpload.UploadTime";
			this.gsUploadTime.key = "upload_time";
			// 
			// gsProcessTime
			// 
			this.gsProcessTime.dataType = lib.info.DataType.Datetime;
			this.gsProcessTime.formatString = "G";
			this.gsProcessTime.headerText = "=UIViewInterfaceFileUpload.ProcessTime";
			this.gsProcessTime.key = "process_time";
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.tableData,
            this.tableLog});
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
			// grpImport
			// 
			this.grpImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpImport.Controls.Add(this.gridData);
			this.grpImport.Location = new System.Drawing.Point(8, 8);
			this.grpImport.Name = "grpImport";
			this.grpImport.Size = new System.Drawing.Size(604, 176);
			this.grpImport.TabIndex = 22;
			this.grpImport.TabStop = false;
			this.grpImport.Text = "=Btn.Import";
			// 
			// grpExport
			// 
			this.grpExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpExport.Controls.Add(this.btnExportCashMove);
			this.grpExport.Controls.Add(this.btnExportTrade);
			this.grpExport.Controls.Add(this.uiLabel1);
			this.grpExport.Controls.Add(this.dateTradeDate);
			this.grpExport.Location = new System.Drawing.Point(8, 188);
			this.grpExport.Name = "grpExport";
			this.grpExport.Size = new System.Drawing.Size(604, 56);
			this.grpExport.TabIndex = 23;
			this.grpExport.TabStop = false;
			this.grpExport.Text = "=Btn.Export";
			// 
			// btnExportCashMove
			// 
			this.btnExportCashMove.imageSize = new System.Drawing.Size(24, 24);
			this.btnExportCashMove.Location = new System.Drawing.Point(336, 20);
			this.btnExportCashMove.Name = "btnExportCashMove";
			this.btnExportCashMove.Size = new System.Drawing.Size(204, 28);
			this.btnExportCashMove.TabIndex = 3;
			this.btnExportCashMove.Text = "=UIViewInterfaceFileUpload.ExportCashMove";
			this.btnExportCashMove.Click += new System.EventHandler(this.btnExportCashMove_Click);
			// 
			// btnExportTrade
			// 
			this.btnExportTrade.imageSize = new System.Drawing.Size(24, 24);
			this.btnExportTrade.Location = new System.Drawing.Point(184, 20);
			this.btnExportTrade.Name = "btnExportTrade";
			this.btnExportTrade.Size = new System.Drawing.Size(148, 28);
			this.btnExportTrade.TabIndex = 2;
			this.btnExportTrade.Text = "=UIViewInterfaceFileUpload.ExportTrade";
			this.btnExportTrade.Click += new System.EventHandler(this.btnExportTrade_Click);
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(12, 24);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(56, 23);
			this.uiLabel1.TabIndex = 1;
			this.uiLabel1.Text = "=Date";
			// 
			// dateTradeDate
			// 
			this.dateTradeDate.BindableValue = new System.DateTime(2004, 4, 19, 0, 0, 0, 0);
			this.dateTradeDate.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
			this.dateTradeDate.DropDownCalendar.Name = "";
			this.dateTradeDate.DropDownCalendar.Size = new System.Drawing.Size(2, 37);
			this.dateTradeDate.DropDownCalendar.TabIndex = 0;
			this.dateTradeDate.Location = new System.Drawing.Point(72, 24);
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
			this.grpLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpLog.Controls.Add(this.gridLog);
			this.grpLog.Location = new System.Drawing.Point(8, 248);
			this.grpLog.Name = "grpLog";
			this.grpLog.Size = new System.Drawing.Size(604, 216);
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
			gridEXLayout2.LayoutString = resources.GetString("gridEXLayout2.LayoutString");
			this.gridLog.DesignTimeLayout = gridEXLayout2;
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
			this.gridLog.Size = new System.Drawing.Size(588, 188);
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
			// ViewInterfaceFileUpload
			// 
			this.Controls.Add(this.grpLog);
			this.Controls.Add(this.grpExport);
			this.Controls.Add(this.grpImport);
			this.Name = "ViewInterfaceFileUpload";
			this.Size = new System.Drawing.Size(620, 472);
			this.Load += new System.EventHandler(this.UIViewInterfaceFileUpload_Load);
			this.Controls.SetChildIndex(this.grpImport, 0);
			this.Controls.SetChildIndex(this.grpExport, 0);
			this.Controls.SetChildIndex(this.grpLog, 0);
			((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableLog)).EndInit();
			this.grpImport.ResumeLayout(false);
			this.grpExport.ResumeLayout(false);
			this.grpLog.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridLog)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private lib.ui.control.UIButton btnExportTrade;
		private System.Data.DataSet dataSet;
		private System.Data.DataTable tableData;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private System.Data.DataColumn dataColumn3;
		private System.Data.DataColumn dataColumn4;
		private lib.ui.control.UIGridColumnStyle gsAction;
		private lib.ui.control.UIGridColumnStyle gsName;
		private lib.ui.control.UIGridColumnStyle gsUploadTime;
		private lib.ui.control.UIGridColumnStyle gsProcessTime;
		private lib.ui.control.UIGrid gridData;
		private lib.ui.control.UIGroupBox grpImport;
		private lib.ui.control.UIGroupBox grpExport;
		private lib.ui.control.UILabel uiLabel1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private lib.ui.control.UIButton btnExportCashMove;
		private lib.ui.control.UIDateTimePicker dateTradeDate;
		private lib.ui.control.UIGroupBox grpLog;
		private lib.ui.control.UIGrid gridLog;
		private System.Data.DataTable tableLog;
		private System.Data.DataColumn dataColumn5;
		private System.Data.DataColumn dataColumn6;
		private System.Data.DataColumn dataColumn7;
		private lib.ui.control.UIGridColumnStyle gsLogTime;
		private lib.ui.control.UIGridColumnStyle gsLogUser;
		private lib.ui.control.UIGridColumnStyle gsLogRemark;
	}
}

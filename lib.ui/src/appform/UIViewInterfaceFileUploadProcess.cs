/*
 * Drives an interface-file import in two steps, configured by a data row that setUploadInfo must
 * supply before either button is used. Upload checks that the local file exists and that its name
 * starts with a mask expanded against the server date. It then sends the file's bytes to the
 * report service, runs the import script named in the row, and reports how many records reached
 * the target table. Process optionally asks before re-running a batch, then runs the processing
 * query. Rows with a negative sort order are flagged as errors, and the result is merged into the
 * error table that the grid shows. The shared dataSet is cleared at the start of each step so that
 * only the latest messages appear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using lib.convert;
using lib.data;
using lib.exception;
using lib.info;
using lib.service;
using lib.ui.control;
using lib.ui.form;
using lib.util;

namespace lib.ui.appform {
    /// <summary>
    /// 界面上傳處理視圖。
    /// </summary>
	public class UIViewInterfaceFileUploadProcess : UIFunctionFormView {
        /// <summary>
        /// 是否處理成功。
        /// </summary>
        public bool isProcessed = false;
        
        private OpenFileDialog openFileDialog;
        private UILabel uiLabel1;
        private UILabel uiLabel2;
        private UILabel lblFileType;
        private UICheckBox checkIgnoreError;
        private UIButton btnUpload;
        private UIButton btnProcess;
        private UIGrid uiGrid1;
        /// <summary>
        /// Named err_msg with the single column error_msg, and bound as the grid's data source, so
        /// processFile must deliver its rows under this exact table name.
        /// </summary>
        private System.Data.DataTable tableError;
        private System.Data.DataColumn dataColumn1;
        private lib.ui.control.UIGridColumnStyle gsMsg;
        /// <summary>
        /// Row set by setUploadInfo; the code reads its filename_mask, upload_key, upload_type,
        /// upload_program, seq, upload_program_param and upload_name columns, so it must be set
        /// before Upload or Process is clicked.
        /// </summary>
        private System.Data.DataRow uploadInfo;
        /// <summary>
        /// Container of tableError; Clear empties the grid, and Merge fills it.
        /// </summary>
        private System.Data.DataSet dataSet;
        private UITextBox txtFile;
        private UIButton btnBrowse;
        private UIButton btnClose;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 構建界面上傳處理視圖。
        /// </summary>
        public UIViewInterfaceFileUploadProcess() {
            InitializeComponent();
        }

        /// <summary>
        /// 資源釋放。
        /// </summary>
        /// <param name="disposing">是否清除。</param>
        protected override void Dispose(bool disposing) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer setup: the grid is read-only with whole-row selection, shows only error_msg,
        /// and defines a red error_row format style.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Janus.Windows.GridEX.GridEXLayout uiGrid1_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this.txtFile = new UITextBox();
            this.btnBrowse = new UIButton();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.btnUpload = new UIButton();
            this.uiLabel1 = new UILabel();
            this.btnProcess = new UIButton();
            this.uiGrid1 = new UIGrid();
            this.tableError = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.gsMsg = new lib.ui.control.UIGridColumnStyle(this.components);
            this.dataSet = new System.Data.DataSet();
            this.checkIgnoreError = new lib.ui.control.UICheckBox();
            this.uiLabel2 = new lib.ui.control.UILabel();
            this.btnClose = new lib.ui.control.UIButton();
            this.lblFileType = new lib.ui.control.UILabel();
            ((System.ComponentModel.ISupportInitialize)(this.uiGrid1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // txtFile
            // 
            this.txtFile.Location = new System.Drawing.Point(8, 64);
            this.txtFile.Name = "txtFile";
            this.txtFile.Size = new System.Drawing.Size(360, 20);
            this.txtFile.TabIndex = 1;
            this.txtFile.Text = "";
            // 
            // btnBrowse
            // 
            this.btnBrowse.imageSize = new System.Drawing.Size(24, 24);
            this.btnBrowse.Location = new System.Drawing.Point(372, 64);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(24, 23);
            this.btnBrowse.TabIndex = 5;
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnUpload
            // 
            this.btnUpload.imageSize = new System.Drawing.Size(24, 24);
            this.btnUpload.Location = new System.Drawing.Point(396, 64);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(80, 23);
            this.btnUpload.TabIndex = 9;
            this.btnUpload.Text = "=Btn.Upload";
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            // 
            // uiLabel1
            // 
            this.uiLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
            this.uiLabel1.Location = new System.Drawing.Point(12, 40);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(468, 23);
            this.uiLabel1.TabIndex = 10;
            this.uiLabel1.Text = "=UIViewInterfaceFileUploadProcess.Step1";
            this.uiLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnProcess
            // 
            this.btnProcess.imageSize = new System.Drawing.Size(24, 24);
            this.btnProcess.Location = new System.Drawing.Point(12, 128);
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.Size = new System.Drawing.Size(76, 23);
            this.btnProcess.TabIndex = 14;
            this.btnProcess.Text = "=Btn.Process";
            this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
            // 
            // uiGrid1
            // 
            this.uiGrid1.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.uiGrid1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.uiGrid1.DataSource = this.tableError;
            uiGrid1_DesignTimeLayout.LayoutString = "<GridEXLayoutData><RootTable><Caption>err_msg</Caption><Columns Collection=\"true" +
                "\"><Column0 ID=\"error_msg\"><Caption>error_msg</Caption><DataMember>error_msg</Data" +
                "Member><Key>error_msg</Key><Position>0</Position></Column0></Columns><GroupCondi" +
                "tion ID=\"\" /><Key>err_msg</Key></RootTable><FormatStyles Collection=\"true\"><Styl" +
                "e0 ID=\"error_row\"><ForeColor>Red</ForeColor><Key>error_row</Key></Style0></Format" +
                "Styles></GridEXLayoutData>";
            this.uiGrid1.DesignTimeLayout = uiGrid1_DesignTimeLayout;
            this.uiGrid1.gridAttribute.allowAddNew = false;
            this.uiGrid1.gridAttribute.allowDelete = false;
            this.uiGrid1.gridAttribute.allowEdit = false;
            this.uiGrid1.gridAttribute.cellSelectionMode = UIGridCellSelectionMode.EntireRow;
            this.uiGrid1.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.gsMsg});
            this.uiGrid1.Location = new System.Drawing.Point(8, 160);
            this.uiGrid1.Name = "uiGrid1";
            this.uiGrid1.Size = new System.Drawing.Size(472, 128);
            this.uiGrid1.TabIndex = 21;
            // 
            // tableError
            // 
            this.tableError.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1});
            this.tableError.TableName = "err_msg";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "error_msg";
            // 
            // gsMsg
            // 
            this.gsMsg.headerText = "=Status";
            this.gsMsg.key = "error_msg";
            // 
            // dataSet
            // 
            this.dataSet.DataSetName = "NewDataSet";
            this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.tableError});
            // 
            // checkIgnoreError
            // 
            this.checkIgnoreError.dataType = lib.info.DataType.TEXT;
            this.checkIgnoreError.Location = new System.Drawing.Point(92, 128);
            this.checkIgnoreError.Name = "checkIgnoreError";
            this.checkIgnoreError.Size = new System.Drawing.Size(388, 24);
            this.checkIgnoreError.TabIndex = 22;
            this.checkIgnoreError.Text = "=UIViewInterfaceFileUploadProcess.IgnErr";
            // 
            // uiLabel2
            // 
            this.uiLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
            this.uiLabel2.Location = new System.Drawing.Point(12, 104);
            this.uiLabel2.Name = "uiLabel2";
            this.uiLabel2.Size = new System.Drawing.Size(468, 23);
            this.uiLabel2.TabIndex = 23;
            this.uiLabel2.Text = "=UIViewInterfaceFileUploadProcess.Step2";
            this.uiLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this.btnClose.imageSize = new System.Drawing.Size(24, 24);
            this.btnClose.Location = new System.Drawing.Point(204, 292);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(76, 23);
            this.btnClose.TabIndex = 24;
            this.btnClose.Text = "=Btn.Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblFileType
            // 
            this.lblFileType.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
            this.lblFileType.ForeColor = System.Drawing.Color.Blue;
            this.lblFileType.Location = new System.Drawing.Point(12, 8);
            this.lblFileType.Name = "lblFileType";
            this.lblFileType.Size = new System.Drawing.Size(468, 23);
            this.lblFileType.TabIndex = 25;
            this.lblFileType.Text = "File Type";
            this.lblFileType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ViewInterfaceFileUploadProcess
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.lblFileType,
            this.btnClose,
            this.uiLabel2,
            this.uiGrid1,
            this.btnProcess,
            this.uiLabel1,
            this.btnUpload,
            this.btnBrowse,
            this.txtFile,
            this.checkIgnoreError});
            this.Name = "ViewInterfaceFileUploadProcess";
            this.Size = new System.Drawing.Size(488, 328);
            this.Load += new System.EventHandler(this.UIViewInterfaceFileUploadProcess_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uiGrid1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            this.ResumeLayout(false);

        }

        //------------------------------------------------------------------------------
		private void btnBrowse_Click(object sender, EventArgs e) {
            this.openFile(txtFile);
        }
        //------------------------------------------------------------------------------
        private void openFile(TextBox a_text) {
            // The dialog is owned by the hosting form; if the user cancels, the text box keeps its
            // old path.
            if(this.openFileDialog.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK) {
                a_text.Text = this.openFileDialog.FileName;
            }
        }
        //------------------------------------------------------------------------------
        private void debugOut(Object a_msg,params Object[] a_param) {
            Library.debugOut(this,a_msg,a_param);
        }
        //------------------------------------------------------------------------------
        private void uploadFile(TextBox a_text) {
            // Precondition: a non-empty path to an existing local file, otherwise Error.NoFile is
            // thrown and nothing is sent.
            if(!Library.isEmpty(a_text.Text) && System.IO.File.Exists(a_text.Text)) {
                String file_name = new System.IO.FileInfo(a_text.Text).Name;
                // The mask is expanded with the server's date rather than the local clock, so the
                // expected prefix matches the server's day.
                String file_mask = TemplateConvertor.convertTemplate(uploadInfo["filename_mask"].ToString(),ClientLib.getServerSysDate());
                // Only a prefix is checked, and an empty mask skips the check; e.g. with a mask of
                // INV, INV001.csv passes and A_INV.csv asks for confirmation.
                if(!Library.isEmpty(file_mask) && !file_name.StartsWith(file_mask)) {
                    // Button2 (No) is the default, so pressing Enter abandons the upload.
                    if(ClientLib.showConfirm(this,ClientInfo.msg("UIViewInterfaceFileUploadProcess.DifFile",file_mask),System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxDefaultButton.Button2) != DialogResult.Yes) {
                        return;
                    }
                }
                String upload_key = uploadInfo["upload_key"].ToString();
                String upload_type = uploadInfo["upload_type"].ToString();
                String upload_program = uploadInfo["upload_program"].ToString();
                String seq = uploadInfo["seq"].ToString();

                this.dataSet.Clear();
                // Lets the cleared grid repaint before the blocking server calls below.
                Application.DoEvents();
                Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                IReportService runner = (IReportService) ObjectRepository.getServerService(ServiceNames.REPORT);
                // The whole file is read into memory and stored server-side under
                // interface_file/import with its bare file name, which the import script then
                // receives as a_file.
                runner.uploadFile(Library.readBinaryFile(a_text.Text),"interface_file/import",file_name);
                ParameterRow parameter = new ParameterRow();
                parameter.addParameter("a_file",file_name);
                parameter.addParameter("a_upload_type",upload_type);
                parameter.addParameter("a_seq",seq);
                runner.runFoxScript(upload_program,parameter);

                SqlParameterRow script_param = new SqlParameterRow();
                // The same upload_program value that named the script is substituted into the
                // count query as the table name.
                script_param.addSqlReplaceParameter("table_name",uploadInfo["upload_program"].ToString());
                System.Data.DataTable countTable = countTable = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFileUploadProcess.GetUploadCount", null, script_param);
                // A count above zero is reported and the method returns; an empty result or a
                // count of 0 both throw Msg.RecUploaded with 0.
                if(countTable.Rows.Count > 0) {
                    int count = Library.toInt(countTable.Rows[0]["cnt"]);
                    if(count > 0) {
                        ClientLib.showMessage(this, file_name + " : " + ClientInfo.msg("Msg.RecUploaded", count.ToString()));
                        return;
                    }
                    else
                        throw new AppException("Msg.RecUploaded","0");
                }
                else
                    throw new AppException("Msg.RecUploaded", "0");
            }
            else
                throw new AppException("Error.NoFile");
        }
		//------------------------------------------------------------------------------
		private void btnUpload_Click(object sender, EventArgs e) {
            this.uploadFile(txtFile);
		}
        //------------------------------------------------------------------------------
        private void processFile() {
            // The already-processed check runs only when upload_type is non-empty; the
            // confirmation appears only if CheckProcessed returns rows, and No aborts before
            // anything is cleared.
            if(!Library.isEmpty(uploadInfo["upload_type"])) {
                ParameterRow check_param = new ParameterRow();
                check_param.addParameter("seq",uploadInfo["seq"].ToString());
                DataTable checkTable = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFileUploadProcess.CheckProcessed", check_param);
                if(checkTable.Rows.Count > 0 && ClientLib.showConfirm(this,ClientInfo.msg("UIViewInterfaceFileUploadProcess.Reproc"),System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.No) {
                    return;
                }
            }
            this.dataSet.Clear();
            Application.DoEvents();
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            ParameterRow proc_param = new ParameterRow();
            proc_param.addParameter("site",AppInfo.CurrentSecuritySession.site_id);
            proc_param.addParameter("user",ClientInfo.CurrentLogonUser);
            proc_param.addParameter("seq",uploadInfo["seq"].ToString());
            // The checkbox is passed as Y or N.
            proc_param.addParameter("ignore_error",checkIgnoreError.Checked?"Y":"N");
            proc_param.addParameter("upload_program_param",uploadInfo["upload_program_param"].ToString());
            debugOut(proc_param.toDataString());

           SqlParameterRow script_param = new SqlParameterRow();
           script_param.addSqlReplaceParameter("table_name",uploadInfo["upload_program"].ToString());
           System.Data.DataTable resultTable = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFile.PNSUpload", proc_param, script_param);

           foreach(DataRow row in resultTable.Rows) {
               // Rows whose sortorder is below zero get their error_msg as the DataRow's RowError;
               // e.g. -1 is flagged, while 0 and 3 are not.
               if(Library.toDecimal(row["sortorder"])<0) {
                   row.RowError = row["error_msg"].ToString();
               }
           }

            // Merge matches tables by name; without this rename the rows would go into a new table
            // in dataSet, and the grid, which is bound to tableError, would stay empty.
            resultTable.TableName = this.tableError.TableName;
            dataSet.Merge(resultTable);
            // Set after any completed run, even one that returned only error rows; it stays false
            // if the user declines or an exception is thrown.
            this.isProcessed = true;
            
        }
		//------------------------------------------------------------------------------
		private void btnProcess_Click(object sender, EventArgs e) {
            this.processFile();
        }
        //------------------------------------------------------------------------------

        private void UIViewInterfaceFileUploadProcess_Load(object sender, EventArgs e) {

        }

        private void btnClose_Click(object sender, EventArgs e) {
            // Close always reports OK; callers tell whether a run happened through isProcessed.
            this.FindForm().DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 設定上傳信息。
        /// </summary>
        /// <param name="a_info">上傳信息。</param>
        public void setUploadInfo(System.Data.DataRow a_info) {
            // When upload_name is empty, the label falls back to the message keyed UploadKey plus
            // the upload_key, e.g. UploadKey.X for key X.
            this.uploadInfo = a_info;
            String upload_name = this.uploadInfo["upload_name"].ToString();
            if(Library.isEmpty(upload_name)) {
                upload_name = ClientInfo.msg("UploadKey." + this.uploadInfo["upload_key"].ToString());
            }
            this.lblFileType.Text = ClientInfo.msg("UIViewInterfaceFileUpload.FileType") + " : " + upload_name;
        }
    }
}

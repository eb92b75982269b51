/*
 * Previews and applies a data upload. uploadFromDataTable runs one transaction that purges, stages
 * a copy of the table and processes it with errors ignored. It then reloads the staged rows into
 * the grid and counts those that carry an error message. Upload is enabled only when that count is
 * zero. processUpload reruns just the process statement with errors not ignored. uploadTableName
 * and uploadSystemId are passed into every statement as SQL replace parameters. The buttons close
 * the host form by setting its DialogResult.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Data.Common;
using lib.data;
using lib.ui.control;
using lib.ui.form;
using lib.info;
using lib.util;
using lib.exception;

namespace lib.ui.appform {
	public class UIViewUploadPreview : UIView {

        #region Property
        string _tableName;
		[DefaultValue(null)] public string uploadTableName {
			set { _tableName = value; } get { return _tableName; }
		}

		string _uploadSystemId;
		[DefaultValue(null)] public string uploadSystemId {
			set { _uploadSystemId = value; } get { return _uploadSystemId; }
        }
        #endregion

		public UIViewUploadPreview() {
			InitializeComponent();
		}

		/// <summary>
		/// The purge, the staged table and the process step share one transaction, with the staged
		/// table added in between. The table is copied, so renaming it leaves the caller's table
		/// unchanged. For example, with uploadTableName "item", the copy is sent as "upload_item".
		/// </summary>
		public void uploadFromDataTable(DataTable a_table, string a_param) {
			// header, row, command
            ParameterRow _param = new ParameterRow();
			_param.addParameter("site", AppInfo.CurrentSecuritySession.site_id);
			_param.addParameter("user", ClientInfo.CurrentLogonUser);
			_param.addNullParameter("seq");
			// "T" makes this pass a validation run whose errors are reported per row instead of
			// stopping the upload.
			_param.addParameter("ignore_error", "T");
			_param.addParameter("param", a_param);

            SqlParameterRow _sql = new SqlParameterRow();
			_sql.addSqlReplaceParameter("table_name", uploadTableName);
			_sql.addSqlReplaceParameter("system_id", uploadSystemId);

            Transaction _tran = new Transaction();
			_tran.addSqlStatement("UIViewUploadPreview.PurgeUpload", _param, _sql);
            // add data table
            DataTable _dt = a_table.Copy();
			_dt.TableName = "upload_" + uploadTableName;
			_tran.addDataTable(_dt);
            // process file
			_tran.addSqlStatement("UIViewUploadPreview.ProcessFile", _param, _sql);

			ClientInfo.CurrentDBEngine.executeTransaction(_tran);
			// Reloads the staged rows so the grid and the error count reflect what the process
			// step recorded.
			retrieveData();
		}

		/// <summary>
		/// This differs from uploadFromDataTable: it runs no purge, stages no table, sets
		/// ignore_error to "N" and does not reload the grid afterward.
		/// </summary>
		public void processUpload(string a_param) {
			// header, row, command
            ParameterRow _param = new ParameterRow();
			_param.addParameter("site", AppInfo.CurrentSecuritySession.site_id);
			_param.addParameter("user", ClientInfo.CurrentLogonUser);
			_param.addNullParameter("seq");
			_param.addParameter("ignore_error", "N");
			_param.addParameter("param", a_param);

            SqlParameterRow _sql = new SqlParameterRow();
			_sql.addSqlReplaceParameter("table_name", uploadTableName);
			_sql.addSqlReplaceParameter("system_id", uploadSystemId);

            Transaction _tran = new Transaction();
            // process file
			_tran.addSqlStatement("UIViewUploadPreview.ProcessFile", _param, _sql);

			ClientInfo.CurrentDBEngine.executeTransaction(_tran);
		}

		/// <summary>
		/// Clearing before the merge replaces the grid rows instead of adding to them. Each row
		/// with a non-empty error_msg increments the count and gets a RowError, which the grid can
		/// show. For example, 3 rows with 1 error give a count of 1, red text and a disabled Upload
		/// button. An empty result gives a count of 0 and leaves Upload enabled.
		/// </summary>
		private void retrieveData() {
			int _err = 0;
			DataTable _dt;
			ParameterRow _param = new ParameterRow();
			SqlParameterRow _sql = new SqlParameterRow();
			_sql.addSqlReplaceParameter("table_name", uploadTableName);
			_dt = ClientInfo.CurrentDBEngine.retrieveTable("UIViewUploadPreview.Get", _param, _sql);

			tableData.Clear();
			tableData.Merge(_dt);

			string _errMsg = null;
			foreach (DataRow _dr in tableData.Rows) {
				_errMsg = _dr["error_msg"].ToString();
				if (!Library.isEmpty(_errMsg)) {
					++_err;
					_dr.RowError = _errMsg;
				}
			}
			lblMessage.Text = ClientInfo.msg("Msg.ErrorFound", _err.ToString());
			if (_err > 0) {
				lblMessage.ForeColor = Color.Red;
				btnUpload.Enabled = false;
			} else {
				lblMessage.ForeColor = SystemColors.ControlText;
				btnUpload.Enabled = true;
			}
		}

		#region UI
		/// <summary>
		/// Both buttons assume this view sits in a form, and they close it only by setting that
		/// form's DialogResult.
		/// </summary>
		private void btnExit_Click(object sender, EventArgs e) {
			FindForm().DialogResult = DialogResult.Cancel;
		}

		private void btnUpload_Click(object sender, EventArgs e) {
			FindForm().DialogResult = DialogResult.OK;
		}

        #region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		private IContainer components;

		#region Designer generated code

		protected UIGrid gridData;
		protected DataSet dataSet;
		protected DataTable tableData;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.gridData = new lib.ui.control.UIGrid();
			this.dataSet = new System.Data.DataSet();
			this.tableData = new System.Data.DataTable();
			this.btnUpload = new lib.ui.control.UIButton();
			this.btnExit = new lib.ui.control.UIButton();
			this.lblMessage = new lib.ui.control.UILabel();
			((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
			this.SuspendLayout();
			// 
			// gridData
			// 
			this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gridData.DataMember = "data";
			this.gridData.DataSource = this.dataSet;
			this.gridData.gridAttribute.allowAddNew = false;
			this.gridData.gridAttribute.allowDelete = false;
			this.gridData.gridAttribute.allowEdit = false;
			this.gridData.gridAttribute.cellSelectionMode = lib.ui.control.UIGridCellSelectionMode.EntireRow;
			this.gridData.gridAttribute.columnAutoResize = false;
			this.gridData.Location = new System.Drawing.Point(21, 18);
			this.gridData.Name = "gridData";
			this.gridData.Size = new System.Drawing.Size(488, 289);
			this.gridData.TabIndex = 0;
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.tableData});
			// 
			// tableData
			// 
			this.tableData.TableName = "data";
			// 
			// btnUpload
			// 
			this.btnUpload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUpload.imageSize = new System.Drawing.Size(24, 24);
			this.btnUpload.Location = new System.Drawing.Point(297, 313);
			this.btnUpload.Name = "btnUpload";
			this.btnUpload.Size = new System.Drawing.Size(75, 28);
			this.btnUpload.TabIndex = 1;
			this.btnUpload.Text = "=Btn.Upload";
			this.btnUpload.UseVisualStyleBackColor = true;
			this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			// 
			// btnExit
			// 
			this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExit.imageSize = new System.Drawing.Size(24, 24);
			this.btnExit.Location = new System.Drawing.Point(434, 313);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(75, 28);
			this.btnExit.TabIndex = 2;
			this.btnExit.Text = "=Btn.Exit";
			this.btnExit.UseVisualStyleBackColor = true;
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// lblMessage
			// 
			this.lblMessage.AutoSize = true;
			this.lblMessage.Location = new System.Drawing.Point(19, 321);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(39, 12);
			this.lblMessage.TabIndex = 3;
			this.lblMessage.Text = "0 Error";
			// 
			// UIViewUploadPreview
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnUpload);
			this.Controls.Add(this.gridData);
			this.Name = "UIViewUploadPreview";
			this.Size = new System.Drawing.Size(527, 358);
			((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

        #endregion

        #endregion

        private UIButton btnUpload;
		private UIButton btnExit;
		private UILabel lblMessage;
        #endregion
	}
}

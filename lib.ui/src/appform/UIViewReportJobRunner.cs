/*
 * Runs a batch of stored report jobs: picking a job in the combo loads that job's items into
 * tableJobs, and the Report button works through those rows. For each row it builds report
 * parameters from the row's stored XML and the chosen date, then prints, exports to a dated
 * subfolder and emails, as the row's flags say. Each step adds a server-timestamped line to the
 * log box, and the log is saved into the export folder at the end. initializeUI sets the date to
 * the server date and fills the directory from the stored export path, and each item that succeeds
 * writes the directory back.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Janus.Windows.GridEX;
using lib.util;
using lib.ui.control;
using lib.data;
using lib.convert;
using lib.ui.form;
using System.Data.OleDb;
using GemBox.Spreadsheet;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Xml;
using lib.info;
using System.Net.Mail;

namespace lib.ui.appform
{
	public class UIViewReportJobRunner:UIFunctionFormView
	{
		private UILabel uiLabel1;
		private UIButton btnBrowse;
		private UIGrid gridReport;
		private UITextBox txtDir;
		private UITextBox txtLog;
		private UIDirectoryDialog dirDialog;
		private DataSet dataSet;
		private DataTable tableJobs;
		private DataColumn dataColumn1;
		private DataColumn dataColumn2;
		private DataColumn dataColumn3;
		private DataColumn dataColumn4;
		private UIGridColumnStyle gsJobCode;
		private UIGridColumnStyle gsName;
		private UIGridColumnStyle gsDescription;
		private UIButton btnReport;
		private UIGridColumnStyle gsPrint;
		private DataColumn dataColumn5;
		private UIGridColumnStyle gsExport;
		private UIWinCombo comboJob;
		private UILabel uiLabel2;
		private UIDateTimePicker txtDate;
		private UILabel uiLabel3;
		private UIGridColumnStyle gsEmail;
		private System.ComponentModel.IContainer components;

		public UIViewReportJobRunner()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout gridReport_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIViewReportJobRunner));
            this.gridReport = new lib.ui.control.UIGrid();
            this.tableJobs = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.dataColumn4 = new System.Data.DataColumn();
            this.dataColumn5 = new System.Data.DataColumn();
            this.gsJobCode = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsName = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsDescription = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsPrint = new lib.ui.control.UIGridColumnStyle(this.components);
            this.gsExport = new lib.ui.control.UIGridColumnStyle(this.components);
            this.uiLabel1 = new lib.ui.control.UILabel();
            this.txtDir = new lib.ui.control.UITextBox();
            this.btnBrowse = new lib.ui.control.UIButton();
            this.btnReport = new lib.ui.control.UIButton();
            this.txtLog = new lib.ui.control.UITextBox();
            this.dirDialog = new lib.ui.control.UIDirectoryDialog(this.components);
            this.dataSet = new System.Data.DataSet();
            this.comboJob = new lib.ui.control.UIWinCombo();
            this.uiLabel2 = new lib.ui.control.UILabel();
            this.txtDate = new lib.ui.control.UIDateTimePicker();
            this.uiLabel3 = new lib.ui.control.UILabel();
            this.gsEmail = new lib.ui.control.UIGridColumnStyle(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridReport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableJobs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // gridReport
            // 
            this.gridReport.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
            this.gridReport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridReport.DataSource = this.tableJobs;
            gridReport_DesignTimeLayout.LayoutString = resources.GetString("gridEXLayout1.LayoutString");
            this.gridReport.DesignTimeLayout = gridReport_DesignTimeLayout;
            this.gridReport.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
            this.gridReport.gridAttribute.allowAddNew = false;
            this.gridReport.gridAttribute.allowDelete = false;
            this.gridReport.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
            this.gsJobCode,
            this.gsName,
            this.gsDescription,
            this.gsPrint,
            this.gsExport,
            this.gsEmail});
            this.gridReport.Location = new System.Drawing.Point(8, 89);
            this.gridReport.Name = "gridReport";
            this.gridReport.Size = new System.Drawing.Size(560, 153);
            this.gridReport.TabIndex = 0;
            // 
            // tableJobs
            // 
            this.tableJobs.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2,
            this.dataColumn3,
            this.dataColumn4,
            this.dataColumn5});
            this.tableJobs.TableName = "query";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "job_item_code";
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "report_name";
            // 
            // dataColumn3
            // 
            this.dataColumn3.ColumnName = "description";
            // 
            // dataColumn4
            // 
            this.dataColumn4.ColumnName = "print_report";
            // 
            // dataColumn5
            // 
            this.dataColumn5.ColumnName = "export_report";
            // 
            // gsJobCode
            // 
            this.gsJobCode.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsJobCode.headerText = "=Code";
            this.gsJobCode.key = "job_item_code";
            // 
            // gsName
            // 
            this.gsName.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsName.headerText = "=Name";
            this.gsName.key = "report_name";
            // 
            // gsDescription
            // 
            this.gsDescription.editStyle = lib.ui.control.UIGridColumnEditStyle.NoSelect;
            this.gsDescription.headerText = "=Description";
            this.gsDescription.key = "description";
            // 
            // gsPrint
            // 
            this.gsPrint.editStyle = lib.ui.control.UIGridColumnEditStyle.CheckBox;
            this.gsPrint.headerText = "=Btn.Print";
            this.gsPrint.key = "print_report";
            // 
            // gsExport
            // 
            this.gsExport.editStyle = lib.ui.control.UIGridColumnEditStyle.CheckBox;
            this.gsExport.headerText = "=Btn.Export";
            this.gsExport.key = "export_report";
            // 
            // uiLabel1
            // 
            this.uiLabel1.Location = new System.Drawing.Point(8, 7);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(100, 21);
            this.uiLabel1.TabIndex = 1;
            this.uiLabel1.Text = "=ReportDirectory";
            // 
            // txtDir
            // 
            this.txtDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDir.Location = new System.Drawing.Point(112, 7);
            this.txtDir.Name = "txtDir";
            this.txtDir.Size = new System.Drawing.Size(308, 20);
            this.txtDir.TabIndex = 2;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.imageSize = new System.Drawing.Size(24, 24);
            this.btnBrowse.Location = new System.Drawing.Point(424, 7);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(24, 21);
            this.btnBrowse.TabIndex = 6;
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnReport
            // 
            this.btnReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReport.imageSize = new System.Drawing.Size(24, 24);
            this.btnReport.Location = new System.Drawing.Point(484, 7);
            this.btnReport.Name = "btnReport";
            this.btnReport.Size = new System.Drawing.Size(84, 31);
            this.btnReport.TabIndex = 7;
            this.btnReport.Text = "=Btn.Report";
            this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.Location = new System.Drawing.Point(8, 248);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLog.Size = new System.Drawing.Size(560, 127);
            this.txtLog.TabIndex = 8;
            // 
            // dirDialog
            // 
            this.dirDialog.Description = "";
            // 
            // dataSet
            // 
            this.dataSet.DataSetName = "NewDataSet";
            this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.tableJobs});
            // 
            // comboJob
            // 
            this.comboJob.FormattingEnabled = true;
            this.comboJob.Location = new System.Drawing.Point(112, 63);
            this.comboJob.lookupKey = "REPORT_JOB";
            this.comboJob.Name = "comboJob";
            this.comboJob.nullMsg = "[UIViewReportJobRunner.AllItems]";
            this.comboJob.showNullForDefaultInList = true;
            this.comboJob.Size = new System.Drawing.Size(308, 21);
            this.comboJob.TabIndex = 9;
            this.comboJob.SelectedIndexChanged += new System.EventHandler(this.comboJob_SelectedIndexChanged);
            // 
            // uiLabel2
            // 
            this.uiLabel2.Location = new System.Drawing.Point(6, 62);
            this.uiLabel2.Name = "uiLabel2";
            this.uiLabel2.Size = new System.Drawing.Size(100, 21);
            this.uiLabel2.TabIndex = 10;
            this.uiLabel2.Text = "=Func.SYS.ReportJob";
            // 
            // txtDate
            // 
            this.txtDate.BindableValue = new System.DateTime(2009, 5, 22, 0, 0, 0, 0);
            this.txtDate.DropDownCalendar.Location = new System.Drawing.Point(0, 0);
            this.txtDate.DropDownCalendar.Name = "";
            this.txtDate.DropDownCalendar.Size = new System.Drawing.Size(166, 171);
            this.txtDate.DropDownCalendar.TabIndex = 0;
            this.txtDate.Location = new System.Drawing.Point(112, 35);
            this.txtDate.Name = "txtDate";
            this.txtDate.Size = new System.Drawing.Size(103, 20);
            this.txtDate.TabIndex = 11;
            this.txtDate.Value = new System.DateTime(2009, 5, 22, 0, 0, 0, 0);
            // 
            // uiLabel3
            // 
            this.uiLabel3.Location = new System.Drawing.Point(8, 35);
            this.uiLabel3.Name = "uiLabel3";
            this.uiLabel3.Size = new System.Drawing.Size(100, 21);
            this.uiLabel3.TabIndex = 12;
            this.uiLabel3.Text = "=Date";
            // 
            // gsEmail
            // 
            this.gsEmail.editStyle = lib.ui.control.UIGridColumnEditStyle.CheckBox;
            this.gsEmail.headerText = "=Email";
            this.gsEmail.key = "email_report";
            // 
            // UIViewReportJobRunner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.uiLabel3);
            this.Controls.Add(this.txtDate);
            this.Controls.Add(this.uiLabel2);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.btnReport);
            this.Controls.Add(this.comboJob);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtDir);
            this.Controls.Add(this.uiLabel1);
            this.Controls.Add(this.gridReport);
            this.Name = "UIViewReportJobRunner";
            this.Size = new System.Drawing.Size(580, 382);
            this.Controls.SetChildIndex(this.gridReport, 0);
            this.Controls.SetChildIndex(this.uiLabel1, 0);
            this.Controls.SetChildIndex(this.txtDir, 0);
            this.Controls.SetChildIndex(this.btnBrowse, 0);
            this.Controls.SetChildIndex(this.comboJob, 0);
            this.Controls.SetChildIndex(this.btnReport, 0);
            this.Controls.SetChildIndex(this.txtLog, 0);
            this.Controls.SetChildIndex(this.uiLabel2, 0);
            this.Controls.SetChildIndex(this.txtDate, 0);
            this.Controls.SetChildIndex(this.uiLabel3, 0);
            ((System.ComponentModel.ISupportInitialize)(this.gridReport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableJobs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			// Only an OK result copies the chosen folder, so Cancel leaves txtDir as it was.
			if (this.dirDialog.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK)
			{
				txtDir.Text = dirDialog.FullPath;
			}
		}

		private void loadReportJobs()
		{
			ParameterRow p = new ParameterRow();
			debugOut("combo value = " + Library.toString(comboJob.SelectedValue));
			// With no combo selection, job_code is sent as a null parameter rather than an empty
			// string.
			if (Library.isEmpty(comboJob.SelectedValue))
			{
				p.addNullParameter("job_code");
			}
			else
			{
				p.addParameter("job_code", Library.toString(comboJob.SelectedValue));
			}
			DataTable dt = ClientInfo.CurrentDBEngine.retrieveTable("UIViewReportJobRunner.GetJob", p);
			foreach (DataRow row in dt.Rows)
			{
				// Replaces each raw name with its localized message, looked up under "Func." plus
				// the name, so the grid and log show translated names.
				row["report_name"] = ClientInfo.msg("Func." +  row["report_name"]);
			}
			// Accepting changes clears the modified state the renaming loop just set on every row.
			dt.AcceptChanges();
			// Renaming to tableJobs' name makes Merge fill tableJobs and not add a second table.
			// Merge also adds the extra columns the run needs, such as func_code, report_param and
			// email. Clear first drops the previous job's rows.
			dt.TableName = tableJobs.TableName;
			dataSet.Clear();
			dataSet.Merge(dt);
		}

		private void debugOut(object a_msg, params Object[] a_param) 
		{
			Library.debugOut(this,  a_msg, a_param);
		}

		private void btnReport_Click(object sender, EventArgs e)
		{
			int successCount = 0;
			int errorCount = 0;
			txtLog.Text = null;

			// now is server time and only fills time fields in custom file-name templates. date is
			// the picker value with its time removed. For example, txtDir "C:\rpt" gives dir1
			// "C:\rpt/" followed by the eight-digit date.
			DateTime now = ClientLib.getServerSysDateTime();
			DateTime date = txtDate.Value.Date;
			string d = date.ToString("yyyyMMdd");
			string dir = txtDir.Text;
			string dir1 = dir + "/" + d;
			this.addLog("report export directory = " +dir1);
			this.addLog("report job = " + (Library.isEmpty(comboJob.SelectedValue) ? "All Report Items" : Library.toString(comboJob.SelectedValue)));
			// Each row runs inside its own try, so a failure is logged and counted and the loop
			// goes on to the next row.
			foreach (DataRow row in tableJobs.Rows)
			{
				string jobItemCode = row["job_item_code"].ToString();
				string reportName = row["report_name"].ToString();
				string funcCode = row["func_code"].ToString();
				String reportTitle = "Job " + jobItemCode + " (" + reportName + ") ";
				this.addLog(reportTitle + "started");
				try
				{
					// Access is checked first, so a denied function throws before any work and
					// counts as an error.
					UIMainForm.activeMainForm.checkFunctionAccess(funcCode);
					UIMainFormTaskAction action = UIMainForm.activeMainForm.getFunctionAccessAction(funcCode);
					String paramClass = action.func_class_init_param;
					String paramClass2 = action.func_class_init_param_2;
					UIGridAttribute ga = new UIGridAttribute();
					System.Collections.IEnumerable paramDefList = lib.info.ClientInfo.reportParam(paramClass);
					ga.initSelectionCriteria(paramDefList);
					DataTable dataTable = ga.getDataTable();
					// The selection grid starts empty, so one blank row is added to hold this
					// item's parameter values.
					dataTable.Rows.Add(dataTable.NewRow());
					dataTable.AcceptChanges();
					DataRow paramValueRow = null;
					String reportParam = row["report_param"].ToString();
					String sortName = null;
					// Bad or empty XML only reaches debugOut, and the report then runs with blank
					// parameters and its default sort.
					try
					{
						DataSet ds1 = new DataSet();
						XmlReaderSettings xmlSettings = new XmlReaderSettings();
						// With DTDs prohibited and no resolver, the stored XML cannot load
						// external entities.
						xmlSettings.DtdProcessing = DtdProcessing.Prohibit;
						xmlSettings.XmlResolver = null;
						ds1.ReadXml(XmlReader.Create(new StringReader(reportParam), xmlSettings));
						// Only the first row of "param" and the "name" of the first "sort" row are
						// used; any further rows are ignored.
						if (ds1.Tables["param"] != null)
						{
							DataTable dataTable1 = ds1.Tables["param"];
							if (dataTable1.Rows.Count > 0) 
							{
								paramValueRow = dataTable1.Rows[0];
							}
						}
						if (ds1.Tables["sort"] != null)
						{
							DataTable dataTable1 = ds1.Tables["sort"];
							if (dataTable1.Rows.Count > 0) 
							{
								sortName = dataTable1.Rows[0]["name"].ToString();
							}
						}
					}
					catch (Exception ex)
					{
						debugOut("failed to load report_param : " + reportParam + Environment.NewLine + ex.Message);
					}
					if (paramValueRow != null)
					{
						Library.copyDataRow(paramValueRow, dataTable.Rows[0]);
					}
					// A date parameter ("D") whose default is SYSDATE, or whose class_name matches
					// that one class, is set to the picker date, overwriting any stored value.
					if (paramDefList != null)
					{
						foreach(DataRow paramDefRow in paramDefList)
						{
							if (paramDefRow["data_type"].ToString() == "D")
							{
								if (paramDefRow["default"].ToString() == "SYSDATE" 
									|| paramDefRow["class_name"].ToString() == "obmeno.report.RptOrderLog") 
								{
									dataTable.Rows[0][paramDefRow["col_name"].ToString()] = date;
								}
							}
						}
					}
					dataTable.AcceptChanges();
					ReportParam rp = UIViewReport.createReportParam(funcCode, dataTable);
					if (!Library.isEmpty(sortName)) 
					{
						rp.reportSortName = sortName;
					}
					// printing
					if (row["print_report"].ToString() == "Y") 
					{
						UIViewReportPreview.printReport(rp);
						this.addLog(reportTitle + "report printed");
					}
					// exporting
					if (row["export_report"].ToString() == "Y") 
					{
						String fileName = row["export_file_name"].ToString();
						// Spaces, slashes, backslashes and ampersands become underscores, so
						// "Sales A/B" becomes "Sales_A_B". reportTitle keeps the original name.
						reportName = reportName.Replace(' ', '_');
						reportName = reportName.Replace('/', '_');
						reportName = reportName.Replace('\\', '_');
						reportName = reportName.Replace('&', '_');
						// With no stored name the file is name_code_date, e.g. "Sales_A_B_J01_"
						// plus d. A stored template is filled first with code and reportname, then
						// with now.
						if (Library.isEmpty(fileName))
						{
							fileName = reportName + "_" + jobItemCode + "_" + d;
						}
						else
						{
							Hashtable ht = new Hashtable();
							ht["code"] = jobItemCode;
							ht["reportname"] = reportName;
							fileName = TemplateConvertor.convertTemplate(fileName, ht);
							fileName = TemplateConvertor.convertTemplate(fileName, now);
						}
						string fileFormat = row["export_file_format"].ToString();						
						// CreateDirectory does nothing if the folder already exists, so repeated
						// runs on one date share it.
						Directory.CreateDirectory(dir1);
						string archiveDir = dir1 + "/" + fileName + "." + fileFormat;
						UIViewReportPreview.exportReport(rp, archiveDir, fileFormat);
						this.addLog(reportTitle + "report exported to " + fileName + "." + fileFormat);

						// Email is only sent after an export and attaches the exported file. The
						// using block disposes the message and its attachment once it is sent.
						string[] emails = Library.getEmails(row["email"].ToString());
						if (emails.Length > 0)
						{
							string emailFrom = ClientInfo.systemSetting()["email_from"].ToString();
							using (MailMessage m = new MailMessage())
							{
								m.From = new MailAddress(emailFrom);
								m.Attachments.Add(new Attachment(archiveDir));
								m.Subject = reportTitle;
								foreach(string email in emails)
								{
									m.To.Add(email);
								}
								Library.sendEmail(ClientInfo.CurrentFeature.SMTP, ClientInfo.CurrentFeature.SMTPUserAndPassword, ClientInfo.CurrentFeature.SMTPSecurityMode, m);
							}
							this.addLog(reportTitle + "report emailed to " + row["email"].ToString());
						}
					}
					// Saves dir, not the dated dir1, after every successful item; loadExportPath
					// reads it on the next start.
					ParameterRow pra = new ParameterRow();
					pra.addParameter("report_export_path", dir);
					Transaction t = new Transaction();
					t.addSqlStatement("UIViewReportJobRunner.UpdateExportPath", pra);
					ClientInfo.CurrentDBEngine.executeTransaction(t);

					this.addLog(reportTitle + "completed");
					successCount ++;
				}
				catch (Exception ex) 
				{
					Library.errHandle(this, ex);
					this.addLog(reportTitle + "error : " + Library.getLocalizedExceptionMessage(ClientInfo.CurrentLanguage, ex));
					errorCount ++;
				}
				// The delay applies after every row, whether it succeeded or failed.
				System.Threading.Thread.Sleep(ClientInfo.CurrentFeature.PrintJobDelay * 1000);
			}
			this.addLog(successCount + " report(s) generated, " + errorCount + " report(s) failed due to errors");
			// The log file goes into the dated folder, named with the server time at the end of
			// the run.
			Library.writeTextFile(dir1 + "/ReportJob_" 
				+ ClientLib.getServerSysDateTime().ToString("yyyyMMdd_HHmmss") + ".log"
				, txtLog.Text);
		}

		
		public override void initializeUI()
		{
			// The date is set before base initialization, and the export path is read afterwards.
			txtDate.Value = ClientLib.getServerSysDate();
			base.initializeUI();

			this.loadExportPath();
		}

		private void loadExportPath()
		{
			DataTable dt = ClientInfo.CurrentDBEngine.retrieveTable("UIViewReportJobRunner.GetExportPath", null);
			// Only the first row is read; with no rows txtDir keeps its current text.
			if (dt.Rows.Count >0) 
			{
				this.txtDir.Text = dt.Rows[0]["report_export_path"].ToString();
			}
		}

		private void addLog(String a_msg) 
		{
			this.txtLog.Text = this.txtLog.Text + "[" + ClientLib.getServerSysDateTime() + "] "+ a_msg + Environment.NewLine;
			// DoEvents lets the log repaint during the long synchronous run, but it also lets
			// other UI events be handled mid-run.
			System.Windows.Forms.Application.DoEvents();
		}

		private void comboJob_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// The wait cursor is reset in finally even if loading fails; errors go to
				// ClientLib.errHandle instead of escaping the event.
				Cursor.Current = Cursors.WaitCursor;
				this.loadReportJobs();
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

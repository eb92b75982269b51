/*
 * A small form view for picking a saved .rpt file and opening it in a report preview panel. Browse
 * starts in the saved-report directory and fills the text box. Report passes the text box value to
 * UIViewReportPreview.showReport(string).
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using lib.data;
using lib.ui.form;
using lib.ui.control;
using lib.util;

namespace lib.ui.appform
{
	public class UIViewReportViewer : UIFunctionFormView
	{
		private lib.ui.control.UILabel uiLabel1;
		private lib.ui.control.UITextBox txtFile;
		private lib.ui.control.UIButton btnExit;
		private lib.ui.control.UIButton btnReport;
		private lib.ui.control.UIButton btnBrowse;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UIViewReportViewer()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtFile = new lib.ui.control.UITextBox();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.btnExit = new lib.ui.control.UIButton();
			this.btnReport = new lib.ui.control.UIButton();
			this.btnBrowse = new lib.ui.control.UIButton();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// txtFile
			// 
			this.txtFile.Anchor = (AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right;
			this.txtFile.Location = new System.Drawing.Point(128, 8);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(320, 20);
			this.txtFile.TabIndex = 0;
			this.txtFile.Text = "";
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(8, 8);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(120, 23);
			this.uiLabel1.TabIndex = 1;
			this.uiLabel1.Text = "=ReportFileName";
			// 
			// btnExit
			// 
			this.btnExit.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnExit.Location = new System.Drawing.Point(456, 32);
			this.btnExit.Name = "btnExit";
			this.btnExit.TabIndex = 4;
			this.btnExit.Text = "=Btn.Exit";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// btnReport
			// 
			this.btnReport.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnReport.Location = new System.Drawing.Point(376, 32);
			this.btnReport.Name = "btnReport";
			this.btnReport.TabIndex = 3;
			this.btnReport.Text = "=Btn.Report";
			this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnBrowse.Location = new System.Drawing.Point(456, 8);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.TabIndex = 5;
			this.btnBrowse.Text = "=Btn.Browse";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "rpt";
			this.openFileDialog.Filter = "*.rpt|*.rpt";
			// 
			// UIViewReportViewer
			//			
			this.autoCreateToolBar = false;
			this.Controls.AddRange(new Control[] {this.btnBrowse, this.btnExit, this.btnReport, this.uiLabel1, this.txtFile});
			this.Name = "UIViewReportViewer";
			this.Size = new System.Drawing.Size(536, 64);
			this.ResumeLayout(false);
		}
		#endregion

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			// Disposing the containing form closes this view along with it.
			this.FindForm().Dispose();
		}

		private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			debugOut("init directory = " + lib.info.AppInfo.DirectorySavedReport);
			openFileDialog.InitialDirectory = lib.info.AppInfo.DirectorySavedReport;
			if(openFileDialog.ShowDialog(ClientLib.findForm(this)) == DialogResult.OK) {
				txtFile.Text = openFileDialog.FileName;
			}
		}

		private void btnReport_Click(object sender, System.EventArgs e)
		{
			// The path is passed exactly as typed, so a manually entered path is not checked here.
			UIViewReportPreview.showReport(txtFile.Text);
		}
	}
}

/*
 * Shows server-generated report documents in an embedded report viewer and exports them to disk.
 * Static entry points fetch ReportData from the report service and load its byte payload into a
 * viewer document. They then either open a preview panel in the main form or, when PDF reporting
 * is on, write a PDF and launch it. The constructor builds the export format list and adds custom
 * toolbar buttons, the Load handler turns that list into the save-dialog filter, and toolbar
 * clicks route to the export routines. The order of exportFileFormats must match the dialog filter
 * so that FilterIndex maps back to an extension.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Text;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Toolbar;
using DataDynamics.ActiveReports.Document;
using DataDynamics.ActiveReports.Export.Pdf;
using DataDynamics.ActiveReports.Export.Rtf;

using lib.data;
using lib.ui.form;
using lib.ui.control;
using lib.util;
using lib.service;
using lib.security;
using lib.info;
using lib.exception;

namespace lib.ui.appform
{
	public class UIViewReportPreview : UIFunctionFormView
	{
		/// <summary>
		/// Set only by showReport(ReportData). The csv export and the Excel button read its
		/// datasource and reportParam, so those paths work only on a panel created that way.
		/// </summary>
		private ReportData reportData = null;         // Cache Report data, when Export operation

		/// <summary>
		/// Each entry is {extension, filter text}, and entry i answers to dialog FilterIndex i+1. A
		/// csv entry is appended after init only when the report carries a raw datasource.
		/// </summary>
		private IList exportFileFormats = new ArrayList();

		public DataDynamics.ActiveReports.Viewer.Viewer viewer;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Toolbar position of the hidden Excel button. It stays -1 when that button was not added,
		/// and the Load handler uses that to skip it.
		/// </summary>
		private int excelBtnIndex = -1;

		public UIViewReportPreview()
		{
			InitializeComponent();
			init();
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
			this.viewer = new DataDynamics.ActiveReports.Viewer.Viewer();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// viewer
			// 
			this.viewer.BackColor = System.Drawing.SystemColors.Control;
			this.viewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.viewer.Document = new DataDynamics.ActiveReports.Document.Document("ARNet Document");
			this.viewer.Location = new System.Drawing.Point(0, 0);
			this.viewer.Name = "viewer";
			this.viewer.ReportViewer.CurrentPage = 0;
			this.viewer.ReportViewer.MultiplePageCols = 3;
			this.viewer.ReportViewer.MultiplePageRows = 2;
			this.viewer.ReportViewer.RulerVisible = false;
			this.viewer.ReportViewer.ViewType = DataDynamics.ActiveReports.Viewer.ViewType.Normal;
			this.viewer.Size = new System.Drawing.Size(693, 239);
			this.viewer.TabIndex = 1;
			this.viewer.TableOfContents.Text = "";
			this.viewer.TableOfContents.Width = 200;
			this.viewer.TabTitleLength = 35;
			this.viewer.Toolbar.Font = new System.Drawing.Font("PMingLiU", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
			this.viewer.ToolClick += new DataDynamics.ActiveReports.Toolbar.ToolClickEventHandler(viewer_ToolClick);
			//
			// saveFileDialog
			//
			this.saveFileDialog.FileName = "doc1";
			// 
			// UIViewReportPreview
			// 
			this.Controls.Add(this.viewer);
			this.Name = "UIViewReportPreview";
			this.Size = new System.Drawing.Size(693, 239);
			this.Load += new System.EventHandler(this.UIViewReportPreview_Load);
			this.Controls.SetChildIndex(this.viewer, 0);
			this.ResumeLayout(false);
		}
		#endregion

		private void init()
		{
			// This order is the filter order. For example, picking "Pdf" gives FilterIndex 4,
			// which exportReport maps to entry 3, "pdf".
			exportFileFormats.Add(new string[] { "rpt", "Default|*.rpt" });
			exportFileFormats.Add(new string[] { "xls", "Excel|*.xls" });
			exportFileFormats.Add(new string[] { "html", "Html|*.html" });
			exportFileFormats.Add(new string[] { "pdf", "Pdf|*.pdf" });
			exportFileFormats.Add(new string[] { "rtf", "RichText|*.rtf" });
			exportFileFormats.Add(new string[] { "tif", "Tiff|*.tif" });

			ImageList images = viewer.Toolbar.Images;
			// A client setting equal to "Y" suppresses the save button or hides the print tool.
			bool report_save_disabled = ClientInfo.DisableReportSave == "Y";
			bool report_print_disabled = ClientInfo.DisableReportPrint == "Y";

			if (!report_save_disabled) {
				images.Images.Add (ClientLib.getIcon ("save.ico"));
				DataDynamics.ActiveReports.Toolbar.Button saveBtn = new DataDynamics.ActiveReports.Toolbar.Button ();
				saveBtn.Caption = ClientInfo.msg ("Btn.Save");
				saveBtn.ToolTip = ClientInfo.msg ("Btn.Save");
				// The icon was just appended, so its index is Count-1.
				saveBtn.ImageIndex = images.Images.Count-1;
				saveBtn.ButtonStyle = ButtonStyle.ToolButton;
				// viewer_ToolClick matches id 1000 to open the export dialog.
				saveBtn.Id = 1000;
				this.viewer.Toolbar.Tools.Add (saveBtn);
			}
			// For this site id only, a second button with id 2000 is added hidden. The Load
			// handler makes it visible only for two specific report keys.
			if (AppInfo.CurrentSecuritySession.site_id == "DRANONO") {
				images.Images.Add(ClientLib.getIcon("save.ico"));
				DataDynamics.ActiveReports.Toolbar.Button saveBtn = new DataDynamics.ActiveReports.Toolbar.Button();
				saveBtn.Caption = ClientInfo.msg("Btn.Save")+"Excel";
				saveBtn.ToolTip = ClientInfo.msg("Btn.Save")+"Excel";
				saveBtn.ImageIndex = images.Images.Count-1;
				saveBtn.ButtonStyle = ButtonStyle.ToolButton;
				saveBtn.Id = 2000;
				saveBtn.Visible = false;
				this.viewer.Toolbar.Tools.Add(saveBtn);
				excelBtnIndex = viewer.Toolbar.Tools.IndexOf(saveBtn);
			}

			// change the toolbar button buttons
			foreach (DataDynamics.ActiveReports.Toolbar.Tool tool in this.viewer.Toolbar.Tools) {
				// Only the ids listed in the switch get localized captions. The custom ids 1000
				// and 2000 fall outside 0–20 and keep their own text.
				long id = tool.Id;
				if (id <= 20 && id >= 0) {
					switch ((int)id) {
						case 0 : 
							tool.Caption = ClientInfo.msg("UIViewReportPreview.TOC");
							tool.ToolTip = ClientInfo.msg("UIViewReportPreview.TOC");
							break;
						case 2 : // Print
							tool.Caption = ClientInfo.msg("Btn.Print");
							tool.ToolTip = tool.Caption;
							if (report_print_disabled)
								tool.Visible = false;
							break;
						case 4 : // Copy
							tool.Caption = ClientInfo.msg("Btn.Copy");
							tool.ToolTip = tool.Caption;
							// Copy is forced visible whatever its prior state.
							tool.Visible = true;
							break;
						case 6: // Find
							tool.Caption = ClientInfo.msg("Btn.Find");
							tool.ToolTip = tool.Caption;
							break;
						case 8:
							tool.Caption = ClientInfo.msg("UIViewReportPreview.SinglePageView");
							tool.ToolTip = ClientInfo.msg("UIViewReportPreview.SinglePageView");
							break;
						case 9:
							tool.Caption = ClientInfo.msg("UIViewReportPreview.MultiPageView");
							tool.ToolTip = ClientInfo.msg("UIViewReportPreview.MultiPageView");
							break;
						case 11:
							tool.Caption = ClientInfo.msg("UIViewReportPreview.ZoomIn");
							tool.ToolTip = ClientInfo.msg("UIViewReportPreview.ZoomIn");
							break;
						case 12:
							tool.Caption = ClientInfo.msg("UIViewReportPreview.ZoomOut");
							tool.ToolTip = ClientInfo.msg("UIViewReportPreview.ZoomOut");
							break;
						case 13:
							tool.Caption = ClientInfo.msg("UIViewReportPreview.ZoomRatio");
							tool.ToolTip = ClientInfo.msg("UIViewReportPreview.ZoomRatio");
							break;
						case 15:
							tool.Caption = ClientInfo.msg("UIViewReportPreview.PrevPage");
							tool.ToolTip = ClientInfo.msg("UIViewReportPreview.PrevPage");
							break;
						case 16:
							tool.Caption = ClientInfo.msg("UIViewReportPreview.NextPage");
							tool.ToolTip = ClientInfo.msg("UIViewReportPreview.NextPage");
							break;
						case 17:
							tool.Caption = ClientInfo.msg("UIViewReportPreview.CurrentPage");
							tool.ToolTip = ClientInfo.msg("UIViewReportPreview.CurrentPage");
							break;
						case 19:
							tool.Caption = ClientInfo.msg("UIViewReportPreview.Backward");
							tool.ToolTip = ClientInfo.msg("UIViewReportPreview.Backward");
							break;
						case 20:
							tool.Caption = ClientInfo.msg("UIViewReportPreview.Forward");
							tool.ToolTip = ClientInfo.msg("UIViewReportPreview.Forward");
							break;
					}
				}
			}
		}

		#region PrintReport
		private static void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut("UIViewReportPreview", a_msg, a_param);
		}

		/// <summary>
		/// Fetches the report and prints it through a temporary UIActiveReport without opening any
		/// preview panel.
		/// </summary>
		public static void printReport(ReportParam a_param)
		{
			ReportData rdata = getReportData(a_param);

			System.IO.MemoryStream mem = new System.IO.MemoryStream(rdata.data);
			mem.Position =0;

			UIActiveReport rpt = new UIActiveReport();
			rpt.activeReport.Document.Load(mem);
			rpt.activeReport.Document.Print(false, true);
		}
		#endregion

		#region ShowReport
		/// <summary>
		/// The form is shown first, then the viewer is given the report's Document object instead
		/// of loading bytes.
		/// </summary>
		public static void showReport(UIActiveReport a_report)
		{
			UIViewReportPreview panel = new UIViewReportPreview();
			UIMainForm.activeMainForm.showForm(UIForm.createForm(panel), true);

			panel.viewer.Document = a_report.activeReport.Document;
		}

		/// <summary>
		/// Loads a report document from a file path. UIViewReportViewer uses this for saved .rpt
		/// files.
		/// </summary>
		public static void showReport(string a_file_name)
		{
			UIViewReportPreview panel = new UIViewReportPreview();
			UIMainForm.activeMainForm.showForm(UIForm.createForm(panel), true);

			panel.viewer.Document.Load(a_file_name);
		}

		private static void showReport(UIViewReportPreview a_panel, byte[] a_report)
		{
			UIForm form = UIForm.createForm(a_panel);
			UIMainForm.activeMainForm.showForm(form, true);

			a_panel.retrieveReport(a_report);
		}

		/// <summary>
		/// With the PdfReporting feature on, the viewer is bypassed. The document is exported as a
		/// PDF in the current directory, named after savedFileName, and opened with the system's
		/// default handler. Otherwise a preview panel keeps a_data so it can be exported later.
		/// </summary>
		public static void showReport(ReportData a_data)
		{
			if (ClientInfo.CurrentFeature.PdfReporting) {
				System.IO.MemoryStream mem = new System.IO.MemoryStream(a_data.data);
				mem.Position = 0;

				UIActiveReport report = new UIActiveReport();
				report.activeReport.Document.Load(mem);

				// For example, savedFileName "sales" gives CurrentDirectory + "/sales.pdf".
				string pdfName = AppInfo.CurrentDirectory + "/" + a_data.savedFileName + ".pdf";
				PdfExport pdfExport = new PdfExport();
				pdfExport.Export(report.activeReport.Document, pdfName);

				System.Diagnostics.Process.Start(pdfName);
			}
			else {
				UIViewReportPreview panel = new UIViewReportPreview();
				panel.reportData = a_data;

				if (a_data.datasource != null) {
					// This is added before the panel's Load runs, so CSV becomes the last filter
					// entry.
					panel.exportFileFormats.Add(new string[] { "csv", "CSV raw data|*.csv" });
				}

				showReport(panel, a_data.data);
			}

		}

		public static void showReport(ReportParam a_report_param)
		{
			showReport(getReportData(a_report_param));
		}

		/// <summary>
		/// Both overloads ask the server report service for the report. The second one passes a SQL
		/// key and parameter row as well.
		/// </summary>
		public static ReportData getReportData(ReportParam a_report_param)
		{
			IReportService reportService = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
			return reportService.getReport(a_report_param);
		}

		public static ReportData getReportData(string a_sqlkey, ParameterRow a_param, ReportParam a_report_param)
		{
			IReportService reportService = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
			return reportService.getReport(a_sqlkey, a_param, a_report_param);
		}

		/// <summary>
		/// The other retrieveReport overloads fetch the bytes and end here, replacing what the
		/// viewer shows.
		/// </summary>
		public void retrieveReport(byte[] a_data)
		{
			System.IO.MemoryStream mem = new System.IO.MemoryStream(a_data);
			mem.Position = 0;
			viewer.Document.Load(mem);
			viewer.Document.ResetPrinter();
		}
		public void retrieveReport(ReportParam a_report_param)
		{
			retrieveReport(getReportData(a_report_param).data);
		}

		public void retrieveReport(string a_sqlkey, ParameterRow a_param, ReportParam a_report_param)
		{
			retrieveReport(getReportData(a_sqlkey, a_param, a_report_param).data);
		}
		#endregion

		#region exportReport

		/// <summary>
		/// For rpt, the caller's parameter is set to rpt format and the server bytes are written
		/// straight to the file. Any other format loads the document and hands it to the private
		/// exporter below.
		/// </summary>
		public static void exportReport(ReportParam a_param, string a_file, string a_export_format)
		{
			if (a_export_format == ReportParam.ExportFormat.rpt.ToString())
			{
				IReportService reportService = (IReportService)ObjectRepository.getServerService(ServiceNames.REPORT);
				a_param.exportFormat = ReportParam.ExportFormat.rpt;
				ReportData rdata = reportService.getReport(a_param);
				Library.writeBinaryFile(a_file, rdata.data);
			}
			else
			{
				ReportData rdata = getReportData(a_param);
				MemoryStream mem = new MemoryStream(rdata.data);
				mem.Position = 0;

				UIActiveReport rpt = new UIActiveReport();
				rpt.activeReport.Document.Load(mem);

				exportReport(rpt.activeReport.Document, a_file, a_export_format);
			}
		}

		/// <summary>
		/// Maps an extension string to an exporter. "txt" is accepted here but is not in the dialog
		/// list, and an unknown format throws AppException.
		/// </summary>
		private static void exportReport(Document a_doc, string a_file, string a_export_format)
		{
			switch (a_export_format) {
				case "rpt" :
					a_doc.Save(a_file);
					break;
				case "pdf" :
					PdfExport pdf = new PdfExport();
					// A setting of 0 gives Low and 2 gives High. Any other value, including 1,
					// gives Medium.
					int pdfImageQuality = ClientInfo.CurrentFeature.PdfImageQuality;
					if (pdfImageQuality == 0) {
						pdf.ImageQuality = ImageQuality.Low;
					}
					else if (pdfImageQuality == 2) {
						pdf.ImageQuality = ImageQuality.High;
					}
					else {
						pdf.ImageQuality = ImageQuality.Medium;
					}

					pdf.Export(a_doc, a_file);
					break;
				case "xls" :
					DataDynamics.ActiveReports.Export.Xls.XlsExport xls = new DataDynamics.ActiveReports.Export.Xls.XlsExport();
					xls.Export(a_doc, a_file);
					break;
				case "html" :
					DataDynamics.ActiveReports.Export.Html.HtmlExport html = new DataDynamics.ActiveReports.Export.Html.HtmlExport();
					html.Export(a_doc, a_file);
					break;
				case "rtf" : 
					RtfExport rtf = new RtfExport();
					rtf.Export(a_doc, a_file);
					break;
				case "txt" :
					DataDynamics.ActiveReports.Export.Text.TextExport txt = new DataDynamics.ActiveReports.Export.Text.TextExport();
					txt.Export(a_doc, a_file);
					break;
				case "tif" :
					DataDynamics.ActiveReports.Export.Tiff.TiffExport tiff = new DataDynamics.ActiveReports.Export.Tiff.TiffExport();
					tiff.Export(a_doc, a_file);
					break;
				default :
					throw new AppException("Error.NotSupportedReportExportFormat");
			}
		}

    private void exportReport()
		{
			// Clearing the name stops a previous export's file name from being offered again.
			saveFileDialog.FileName = "";

			DialogResult ret = saveFileDialog.ShowDialog(ClientLib.findForm(this));
			if(ret != DialogResult.OK)
				return;

			Cursor.Current = Cursors.WaitCursor;

			string file = saveFileDialog.FileName; 
			// FilterIndex is 1-based, hence the -1. For example, index 2 gives entry 1, "xls".
			string ext = ((string[])exportFileFormats[saveFileDialog.FilterIndex - 1])[0];

			switch (ext) {
				case "csv" :
					System.Data.DataSet ds = reportData.datasource as System.Data.DataSet;
					// The datasource may be a DataSet, in which case its first table is used, or a
					// DataTable. Anything else fails the cast.
					System.Data.DataTable dt = (ds == null) ? (System.Data.DataTable)reportData.datasource : ds.Tables[0];
					// File.Create overwrites an existing file. Encoding.Default is the system's
					// default code page.
					Library.exportCsv(System.IO.File.Create(file), dt, Encoding.Default);
					break;
				default :
					exportReport(viewer.Document, file, ext);
					break;
			}

			ClientLib.showMessage(this, ClientInfo.msg("Msg.ExportCompleted"));
		}

		// Save as Excel file (for DRANONO only)
		private void exportExcelDRANONO()
		{
			// Asks the server again for the same report as a serialized DataSet, builds the header
			// strings, and writes Excel through a routine specific to the report key.
			SaveFileDialog excelFileDialog = new SaveFileDialog();
			excelFileDialog.DefaultExt = "xls";
			excelFileDialog.Filter = "*.xls|*.xls";
			if (excelFileDialog.ShowDialog(ClientLib.findForm(this)) != DialogResult.OK)
				return;

			ClientSecuritySession session = AppInfo.CurrentSecuritySession;
			ReportParam parm = reportData.reportParam;
			// This changes the cached reportParam in place, so the panel keeps the dataset format
			// afterwards.
			parm.exportFormat = ReportParam.ExportFormat.dataset;
			ReportData rdata = getReportData(parm);
			System.Data.DataSet ds = (System.Data.DataSet)Library.deserializeFromByteArray(rdata.data, true, false);

			string companyName = parm.companyName;
			string language = parm.reportLanguage;
			string reportTitle = parm.reportTitle;
			// For example, the title becomes "Title (<SortBy text> <sort name>)" when a sort name
			// is set.
			if (!Library.isEmpty(parm.reportSortName)) {
				reportTitle = reportTitle + " (" + Library.msg(language, "SortBy") + " " + Library.getLocalizedString(language, parm.reportSortName) + ")";
			}
			string printDateTime = ClientLib.getServerSysDateTime().ToString(ClientInfo.CurrentFeature.FormatReportDateTime);
			string exportUser = " (" + session.user + ")";
			string reportCriteria = parm.reportCriteria;
			string reportID = "ID : " + parm.reportKey;

			// Only these two keys have Excel writers, and the Load handler shows this button only
			// for them.
			if (parm.reportKey == "obmeno.report.RptCaccCashPosition") {
				ExcelLib.exportToExcel_RptCaccCashPosition(ds.Tables[0], excelFileDialog.FileName, companyName, reportTitle, printDateTime, exportUser, reportCriteria, reportID);
			}
			else if (parm.reportKey == "obmeno.report.RptCaccStockPosition") {
				ExcelLib.exportToExcel_RptCaccStockPosition(ds.Tables[0], excelFileDialog.FileName, companyName, reportTitle, printDateTime, exportUser, reportCriteria, reportID);
			}

			ClientLib.showMessage(this, ClientInfo.msg("Msg.ExportCompleted"));
		}
		
		#endregion

		#region event handlers
		/// <summary>
		/// Custom buttons are told apart by id. Any exception is passed to errHandle, and the
		/// cursor is reset in finally whatever the outcome.
		/// </summary>
		private void viewer_ToolClick(object sender, DataDynamics.ActiveReports.Toolbar.ToolClickEventArgs e)
		{
			try {
				if (e.Tool.Id == 1000) {
					Cursor.Current = Cursors.WaitCursor;
					exportReport();
				}
				if (e.Tool.Id == 2000) {  // Save as Excel file (for DRANONO only)
          Cursor.Current = Cursors.WaitCursor;
					exportExcelDRANONO();
				}
			}
			catch (Exception ex) {
				ClientLib.errHandle(this, ex);
			}
			finally {
				Cursor.Current = Cursors.Default;
			}
		}

		private void UIViewReportPreview_Load(object sender, System.EventArgs e)
		{
			// Builds a filter such as "Default|*.rpt|Excel|*.xls|…" in list order. This runs at
			// Load, after showReport may have appended the csv entry.
			StringBuilder filter = new StringBuilder();
			for(int i = 0; i < exportFileFormats.Count; i++) {
				if(i != 0)
					filter.Append("|");
				filter.Append(((string[])exportFileFormats[i])[1]);
			}
			saveFileDialog.Filter = filter.ToString();

			// The Excel button is shown only when it was added, the panel holds report data and
			// the key is one of the two with Excel writers.
			if (excelBtnIndex >= 0 && reportData != null) {
				ReportParam parm = reportData.reportParam;
				if (parm.reportKey == "obmeno.report.RptCaccCashPosition" || parm.reportKey == "obmeno.report.RptCaccStockPosition") {
					viewer.Toolbar.Tools[excelBtnIndex].Visible = true;
				}
			}
		}
		#endregion
	}
}

/*
 * Interface files through the screens' own code against the stand-in server: import items
 * uploaded, processed (rows in error kept back) and exported by UIViewInterfaceFile, the timed import
 * and export of UIViewInterfaceFileScheduler, the one-file upload dialog of ViewInterfaceFileUpload and
 * the upload preview.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using lib.convert;
using lib.data;
using lib.info;
using lib.ui.appform;
using lib.ui.control;
using lib.ui.form;
using lib.util;
using Xunit;

namespace tests
{
	[Collection("WinForms")]
	public class InterfaceTests : IClassFixture<StandInServerFixture>, IDisposable
	{
		/// <summary>
		/// A new GUID gives each instance a folder no other run uses.
		/// </summary>
		string dir = Path.Combine(Path.GetTempPath(), "interface-test-" + Guid.NewGuid().ToString("N"));
		DateTime today;

		public InterfaceTests(StandInServerFixture a_fixture)
		{
			a_fixture.login("ADMIN", "admin123");
			Directory.CreateDirectory(dir);
			// Today is taken from the server, so file names and trade dates match the day the
			// server checks against.
			today = ClientLib.getServerSysDate();
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		// a CSV file in the test folder, named by a template with the date ({yyyyMMdd})
		string writeCsv(string a_template, params string[] a_lines)
		{
			// The template's date part is filled from today, so "trade_{yyyyMMdd}.csv" becomes
			// "trade_" followed by today's eight digits.
			string l_file = Path.Combine(dir, TemplateConvertor.convertTemplate(a_template, today));
			File.WriteAllLines(l_file, a_lines);
			return l_file;
		}

		// the item's files as UIViewInterfaceFileAdd keeps them, saved as its OK does
		static void setFiles(string a_key, string a_seq, string a_file)
		{
			UIViewInterfaceFileAdd l_add = new UIViewInterfaceFileAdd();
			// The add view's own loading and getFiles build the stored value, so it has the form
			// the screen saves.
			l_add.loadFiles("<NewDataSet><files><file>" + a_file + "</file></files></NewDataSet>", null);
			ParameterRow l_row = new ParameterRow();
			l_row.addParameter("seq", a_seq);
			// The statement key picks the column: upload_files for SetUploadFile, download_files
			// otherwise.
			l_row.addParameter(a_key == "SetUploadFile" ? "upload_files" : "download_files", l_add.getFiles());
			Transaction l_tran = new Transaction();
			l_tran.addSqlStatement("UIViewInterfaceFile." + a_key, l_row);
			ClientInfo.CurrentDBEngine.executeTransaction(l_tran);
		}

		static string exported(string a_file, string a_script)
		{
			// Runs the export script to a CSV file and returns its text, so a test can check which
			// rows were posted.
			UIViewInterfaceFile.runFoxExportFile(null, a_file, a_script, "csv", ClientLib.getServerSysDate(), null);
			return File.ReadAllText(a_file);
		}

		class InterfaceFileView : UIViewInterfaceFile
		{
			/// <summary>
			/// Exposes the item grid, the error table and the upload and process steps of the view,
			/// run against the remoting host and port.
			/// </summary>
			public DataTable items { get { return (DataTable)gridData.DataSource; } }
			public DataTable errors { get { return tableProcessError; } }
			public void upload() { goUpload(AppInfo.HostRemoting, AppInfo.PortRemoting); }
			public void process() { goProcess(AppInfo.HostRemoting, AppInfo.PortRemoting); }
		}

		[Fact]
		public void interfaceFileUploadsProcessesAndKeepsBackRowsInError()
		{
			// The second row carries a date that cannot exist, so that it is the one kept back.
			string l_file = writeCsv("trade_{yyyyMMdd}.csv", "trade_no,trade_date,account_no,stock_code,quantity,price",
				"T9001," + today.ToString("yyyy-MM-dd") + ",A009,0005,200,62.5", "T9002,31/02/2026,A009,0005,100,62");
			// The stored path has today's digits put back as the template, so the view must fill
			// in the date itself.
			setFiles("SetUploadFile", "1", l_file.Replace(today.ToString("yyyyMMdd"), "{yyyyMMdd}"));
			InterfaceFileView l_view = new InterfaceFileView();
			l_view.initializeUI();
			l_view.items.Select("seq = 1")[0]["import"] = "Y";

			// Upload comes first, since processing works on what was uploaded.
			l_view.upload();
			l_view.process();

			Assert.Equal(new object[] { "Row 2: invalid trade date 31/02/2026" }, Array.ConvertAll(l_view.errors.Select(), r => r["error_msg"]));
			string l_csv = exported(Path.Combine(dir, "out.csv"), "trade_export");
			Assert.Contains("T9001," + today.ToString("yyyy-MM-dd") + ",A009,0005,200,62.5", l_csv);
			// The row in error was not posted, so it is missing from the export.
			Assert.DoesNotContain("T9002", l_csv);
		}

		[Fact]
		public void schedulerImportsAndExportsAtTheSetTime()
		{
			string l_file = writeCsv("trade_{yyyyMMdd}.csv", "trade_no,trade_date,account_no,stock_code,quantity,price",
				"T9301," + today.ToString("yyyy-MM-dd") + ",A012,0002,500,78");
			// This stored path is the converted name, not a template.
			setFiles("SetUploadFile", "1", l_file);
			string l_out = Path.Combine(dir, "export_{yyyyMMdd}.csv");
			setFiles("SetExportFile", "1", l_out);
			// the timer reads the time from the main form's server clock: a bare main form holding one
			UIMainForm l_main = (UIMainForm)FormatterServices.GetUninitializedObject(typeof(UIMainForm));
			// Its finalizer is suppressed, since the object was never constructed.
			GC.SuppressFinalize(l_main);
			l_main.serverClock = new ServerClock();
			// The active main form is saved here and put back after the view is disposed.
			UIMainForm l_active = UIMainForm.activeMainForm;
			UIMainForm.activeMainForm = l_main;
			UIViewInterfaceFileScheduler l_view = new UIViewInterfaceFileScheduler();
			l_view.initializeUI();
			UIViewInterfaceFile.Setting l_setting = new UIViewInterfaceFile.Setting();
			l_setting.autoImport = l_setting.autoExport = true;
			l_setting.selectedImportItems = l_setting.selectedExportItems = "1";

			string l_exported = TemplateConvertor.convertTemplate(l_out, today);
			int l_messages = 0;
			// the view's 1-second timer runs the jobs when the clock shows the set second; a late tick on
			// a busy machine steps over it, so the time is set again (at most three times)
			for (int l_try = 0; l_try < 3 && !File.Exists(l_exported); l_try++)
			{
				// Both jobs are set 2 seconds ahead of the server clock, giving the timer time to
				// reach that second.
				l_setting.autoImportTime = l_setting.autoExportTime = l_main.serverClock.getServerTime().AddSeconds(2);
				l_view.setMiscSettings(Library.toXml(l_setting));
				DateTime l_until = DateTime.Now.AddSeconds(5);
				// Messages are pumped for up to 5 seconds, which lets the view's timer tick, and
				// any box that opens is counted.
				l_messages += answerMessages(delegate {
					while (!File.Exists(l_exported) && DateTime.Now < l_until) Application.DoEvents();
				});
			}
			l_view.Dispose();
			UIMainForm.activeMainForm = l_active;

			// The timed jobs must run without showing any message box.
			Assert.Equal(0, l_messages);
			Assert.Contains("T9301," + today.ToString("yyyy-MM-dd") + ",A012,0002,500,78", File.ReadAllText(l_exported));
		}

		// answers every message box the steps show with Yes (or OK); how many were shown
		static int answerMessages(Action a_steps)
		{
			List<Form> l_answered = new List<Form>();
			// A Windows Forms timer, so it ticks on the UI thread while the steps pump messages or
			// wait in a modal loop.
			Timer l_timer = new Timer();
			l_timer.Interval = 100;
			l_timer.Tick += delegate {
				foreach (Form l_form in Application.OpenForms)
					if (l_form.Modal && l_form.Visible && !l_answered.Contains(l_form))
					{
						l_answered.Add(l_form);
						l_form.DialogResult = DialogResult.Yes;
						// At most one form is answered per tick, and the loop ends before
						// OpenForms can change under it after the form closes.
						return;
					}
			};
			l_timer.Start();
			try
			{
				a_steps();
			}
			finally
			{
				l_timer.Dispose();
			}
			return l_answered.Count;
		}

		static T find<T>(Control a_parent, string a_name) where T : Control
		{
			// Unlike the find in DesktopTests, this one throws when no control of that name
			// exists.
			return (T)a_parent.Controls.Find(a_name, true)[0];
		}

		[Fact]
		public void uploadProcessChecksTheFileAndPostsOnlyWhenErrorsAreIgnored()
		{
			string l_file = writeCsv("cash_move_{yyyyMMdd}.csv", "move_no,trade_date,account_no,ccy,amount",
				"C9101," + today.ToString("yyyy-MM-dd") + ",A010,HKD,2500", "C9102," + today.ToString("yyyy-MM-dd") + ",A010,XXX,50");
			// Item 2 of the upload status table, which the process view is set up from before its
			// form is created.
			DataRow l_item = ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFileUpload.GetStatus", null).Select("seq = 2")[0];
			UIViewInterfaceFileUploadProcess l_view = new UIViewInterfaceFileUploadProcess();
			l_view.setUploadInfo(l_item);
			UIForm l_form = UIForm.createForm(l_view);
			l_form.Show();
			find<TextBox>(l_view, "txtFile").Text = l_file;
			int l_messages = answerMessages(delegate {
				find<Button>(l_view, "btnUpload").PerformClick();
				find<Button>(l_view, "btnProcess").PerformClick();
			});
			DataTable l_result = (DataTable)find<UIGrid>(l_view, "uiGrid1").DataSource;
			// With errors not ignored, processing posts nothing, so the valid row is missing from
			// this export.
			string l_first = exported(Path.Combine(dir, "first.csv"), "cash_move_export");
			// With errors ignored, the next process posts the valid row and still keeps back the
			// one with the unknown currency.
			find<CheckBox>(l_view, "checkIgnoreError").Checked = true;
			l_messages += answerMessages(delegate { find<Button>(l_view, "btnProcess").PerformClick(); });
			string l_second = exported(Path.Combine(dir, "second.csv"), "cash_move_export");
			l_form.Close();

			Assert.Equal(2, l_messages);                  // the upload count, then the re-process warning
			Assert.Contains("Row 2: unknown currency XXX", Array.ConvertAll(l_result.Select(), r => r["error_msg"].ToString()));
			Assert.DoesNotContain("C9101", l_first);
			Assert.Contains("C9101", l_second);
			Assert.DoesNotContain("C9102", l_second);
		}

		[Fact]
		public void uploadPreviewShowsRowsInErrorAndProcessesACleanTable()
		{
			DataTable l_table = new DataTable();
			foreach (string l_col in new string[] { "trade_no", "trade_date", "account_no", "stock_code", "quantity", "price" }) l_table.Columns.Add(l_col);
			// A quantity that is not a number, so the first preview finds an error.
			l_table.Rows.Add("T9201", today.ToString("yyyy-MM-dd"), "A011", "0001", "abc", "80");
			UIViewUploadPreview l_view = new UIViewUploadPreview();
			l_view.uploadTableName = "trade";
			l_view.uploadSystemId = "TEST";

			l_view.uploadFromDataTable(l_table, null);
			// Read here, while the error is present; it is asserted after the steps below.
			bool l_enabled_with_error = find<Button>(l_view, "btnUpload").Enabled;
			l_table.Rows[0]["quantity"] = "1000";
			// The same preview is run again with the fixed row, and its upload button must now be
			// enabled.
			l_view.uploadFromDataTable(l_table, null);
			Assert.True(find<Button>(l_view, "btnUpload").Enabled);
			// A fresh preview checks the fixed table, and only this one is processed.
			UIViewUploadPreview l_clean = new UIViewUploadPreview();
			l_clean.uploadTableName = "trade";
			l_clean.uploadSystemId = "TEST";
			l_clean.uploadFromDataTable(l_table, null);
			string l_before = exported(Path.Combine(dir, "before.csv"), "trade_export");
			// Counted before processing, so rows written by the previews alone would show here.
			int l_logged_by_previews = testLogRows();
			l_clean.processUpload(null);

			Assert.False(l_enabled_with_error);
			Assert.True(find<Button>(l_clean, "btnUpload").Enabled);
			Assert.DoesNotContain("T9201", l_before);
			Assert.Contains("T9201," + today.ToString("yyyy-MM-dd") + ",A011,0001,1000,80", exported(Path.Combine(dir, "after.csv"), "trade_export"));
			// the previews only check: the one process alone writes its log row
			Assert.Equal(0, l_logged_by_previews);
			Assert.Equal(1, testLogRows());
		}

		// today's interface log rows of the TEST system
		static int testLogRows()
		{
			ParameterRow l_param = new ParameterRow();
			l_param.addParameter("today", DateTime.Today);
			// Matches remarks that begin with the system id TEST followed by a space.
			return ClientInfo.CurrentDBEngine.retrieveTable("UIViewInterfaceFile.GetLog", l_param).Select("remark like 'TEST %'").Length;
		}
	}
}

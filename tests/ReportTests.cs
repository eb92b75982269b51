/*
 * Reports through the screens' own code against the stand-in server: a report from the menu with
 * its criteria, sort, preview and saved files; the Excel export; the criteria checks; print and save hidden
 * per user; the saved report viewer; report job items; the job runner with its e-mail and log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using lib.data;
using lib.info;
using lib.ui.appform;
using lib.ui.control;
using lib.ui.form;
using Mono.Data.Sqlite;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace tests
{
	/// <summary>
	/// xUnit makes a new instance of this class for each test, so the constructor and Dispose run
	/// around every test. The StandInServerFixture is made once and shared by all tests of the
	/// class. The "WinForms" collection keeps these tests from running alongside other classes in
	/// that collection. They share static client state such as ClientInfo and
	/// UIMainForm.activeMainForm.
	/// </summary>
	[Collection("WinForms")]
	public class ReportTests : IClassFixture<StandInServerFixture>, IDisposable
	{
		StandInServerFixture fixture;
		/// <summary>
		/// A fresh folder name for each test instance, since the Guid is new on each construction;
		/// the "N" format gives 32 hex digits with no dashes.
		/// </summary>
		string dir = Path.Combine(Path.GetTempPath(), "ReportTests-" + Guid.NewGuid().ToString("N"));
		// files chosen in a file dialog lie in the temporary folder itself: Mono's dialog starts in the last
		// folder it used and hangs on Save when that folder is gone
		string dialogFile(string a_name) { return dir + "-" + a_name; }

		public ReportTests(StandInServerFixture a_fixture)
		{
			fixture = a_fixture;
			// The folder must exist before a test runs, because the job runner test exports into a
			// folder under it and Dispose deletes it recursively.
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
			// Files made by dialogFile sit beside the folder, not in it, so they are found by the
			// folder's name plus "-*". For a folder ReportTests-abc, dialogFile("cash.pdf") gives
			// ReportTests-abc-cash.pdf in the temporary folder, which this pattern matches.
			foreach (string l_file in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(dir) + "-*")) File.Delete(l_file);
		}

		// the main window of a_user's session, holding the functions the server grants, as the login opens it
		UIMainForm mainForm(string a_user, string a_pwd)
		{
			// The login comes first because the window's menu is built from what the server grants
			// the logged-in user.
			fixture.login(a_user, a_pwd);
			// Clears the report print setting ClientInfo holds from an earlier login, so this
			// session shows a_user's own setting; previewHidesPrintAndSaveForAUserDeniedThem
			// relies on this when it switches from ADMIN to USER1.
			ClientInfo._disableReportPrint = null;
			UIMainForm l_main = new UIMainForm();
			l_main.initForm(null);
			l_main.Show();
			// The static reference now points at this window rather than one left by an earlier
			// test.
			UIMainForm.activeMainForm = l_main;
			return l_main;
		}

		// the screen of a menu function, opened as the menu does
		static UIFunctionFormView open(UIMainForm a_main, string a_func_code)
		{
			// The cast fails with InvalidCastException if the function does not open a
			// UIFunctionForm; callers cast the view again to the screen type they expect.
			return ((UIFunctionForm)a_main.startFunction(a_func_code, true)).view;
		}

		static T find<T>(Control a_root, string a_name) where T : Control
		{
			// Passing true searches all nested controls and the first match is taken. An
			// IndexOutOfRangeException follows when no control has the name, and an
			// InvalidCastException when the match is not a T.
			return (T)a_root.Controls.Find(a_name, true)[0];
		}

		// the criteria row of a report screen
		static DataRow criteria(UIViewReport a_view)
		{
			// The grid's data source is a DataTable whose first row holds the criteria values by
			// parameter name. Writing into this row sets a criterion without the card's checks,
			// which is what typeInCard is for.
			return ((DataTable)find<UIGrid>(a_view, "gridParam").DataSource).Rows[0];
		}

		static UIViewReportPreview preview(UIMainForm a_main)
		{
			// Looks only at the direct controls of each MDI child and returns the first preview
			// found, or null when no report has been previewed.
			foreach (Form l_form in a_main.MdiChildren)
				foreach (Control l_control in l_form.Controls)
					if (l_control is UIViewReportPreview) return (UIViewReportPreview)l_control;
			return null;
		}

		static string pageText(UIViewReportPreview a_preview)
		{
			// Only the first page is read, and its lines are joined with "\n", which is why the
			// expected texts use "\n" between report lines.
			return string.Join("\n", a_preview.viewer.Document.Pages[0].Lines);
		}

		// runs a_steps while a timer answers the modal windows they open: a file dialog gets a_file and the
		// a_type-th file type, then Save or Open; any other window goes to a_other (none: closed with OK)
		static void answering(string a_file, int a_type, Action<Form> a_other, Action a_steps)
		{
			// Records each window already answered; HashSet.Add returns false for one seen before,
			// so a dialog still open on a later tick is not answered twice.
			HashSet<Form> l_seen = new HashSet<Form>();
			// A Windows Forms timer ticks on the UI thread through the message loop, and a modal
			// dialog runs its own loop, so the handler still runs while a_steps is blocked inside
			// ShowDialog.
			Timer l_timer = new Timer();
			l_timer.Interval = 50;
			l_timer.Tick += delegate {
				List<Form> l_forms = new List<Form>();
				// Copied to a list first, because answering a window may close it and change
				// Application.OpenForms while it is being enumerated.
				foreach (Form l_form in Application.OpenForms) l_forms.Add(l_form);
				foreach (Form l_form in l_forms)
				{
					// Only visible modal windows not handled before are answered; the main window
					// and its MDI children are not modal and so are never touched.
					if (!l_form.Modal || !l_form.Visible || !l_seen.Add(l_form)) continue;
					List<ComboBox> l_combos = new List<ComboBox>();
					Button l_ok = null;
					foreach (Control l_control in l_form.Controls)
					{
						// The type must match exactly, so ComboBox subclasses are not collected.
						// The first plain ComboBox found is used as the file type list and the
						// second as the file name box, in the order the dialog holds its controls.
						if (l_control.GetType() == typeof(ComboBox)) l_combos.Add((ComboBox)l_control);
						// A button captioned Save or Open is what marks the window as a file
						// dialog.
						if (l_control is Button && (l_control.Text == "Save" || l_control.Text == "Open")) l_ok = (Button)l_control;
					}
					if (l_ok != null)
					{
						// a_type counts from 1 and 0 keeps the dialog's current type: 4 selects
						// index 3 of the type list.
						if (a_type > 0) l_combos[0].SelectedIndex = a_type - 1;
						l_combos[1].Text = a_file;
						l_ok.PerformClick();
					}
					else if (a_other != null) a_other(l_form);
					else l_form.DialogResult = DialogResult.OK;
				}
			};
			l_timer.Start();
			try
			{
				a_steps();
			}
			finally
			{
				// Stopped and disposed in finally, even when a_steps throws, so no timer keeps
				// answering dialogs opened by later tests.
				l_timer.Stop();
				l_timer.Dispose();
			}
		}

		/// <summary>
		/// Clicks every item with the caption on every ToolStrip directly inside the viewer; a
		/// caption that matches nothing clicks nothing, so a missing button shows up only as
		/// missing output.
		/// </summary>
		static void clickTool(UIViewReportPreview a_preview, string a_caption)
		{
			foreach (Control l_strip in a_preview.viewer.Controls)
				if (l_strip is ToolStrip)
					foreach (ToolStripItem l_item in ((ToolStrip)l_strip).Items)
						if (l_item.Text == a_caption) l_item.PerformClick();
		}

		[Fact]
		public void reportFromTheMenuRunsWithItsCriteriaAndSortAndSavesThePreview()
		{
			UIMainForm l_main = mainForm("ADMIN", "admin123");
			UIViewReport l_view = (UIViewReport)open(l_main, "RPT.CaccCashPosition");
			DataRow l_criteria = criteria(l_view);
			DateTime l_today = DateTime.Today;
			// The defaults run from the first of the month to today: on the 17th, AddDays(1 - 17)
			// moves back 16 days to the 1st.
			Assert.Equal(l_today.AddDays(1 - l_today.Day), l_criteria["a_from_date"]);
			Assert.Equal(l_today, l_criteria["a_to_date"]);
			// The third sort choice; the expected rows list both HKD accounts before the USD one.
			find<ComboBox>(l_view, "comboSort").SelectedIndex = 2;

			find<Button>(l_view, "btnReport").PerformClick();
			UIViewReportPreview l_preview = preview(l_main);
			string l_page = pageText(l_preview);
			Assert.StartsWith("Cash Position\nFrom Date: ", l_page);
			// Columns are separated by two spaces, and the empty Currency criterion prints as
			// nothing after its label.
			Assert.Contains("\nCurrency: \n\naccount_no  ccy  opening_balance  movement  closing_balance\nA1001  HKD  100000  -2500.5  97499.5\nA1002  HKD  20000  -7000  13000\nA1001  USD  5000  1200  6200", l_page);

			string l_pdf = dialogFile("cash.pdf");
			string l_csv = dialogFile("cash.csv");
			// The preview's Save button opens a save dialog; type 4 and type 7 are the entries
			// that give the PDF and CSV files checked below.
			answering(l_pdf, 4, null, () => clickTool(l_preview, ClientInfo.msg("Btn.Save")));
			answering(l_csv, 7, null, () => clickTool(l_preview, ClientInfo.msg("Btn.Save")));
			l_main.Dispose();

			// A PDF file starts with the characters %PDF, read here as text.
			Assert.StartsWith("%PDF", File.ReadAllText(l_pdf));
			// The CSV holds the same rows as the preview, comma-separated, with the column names
			// as its first line and no title or criteria lines.
			Assert.Equal(new string[] { "account_no,ccy,opening_balance,movement,closing_balance", "A1001,HKD,100000,-2500.5,97499.5",
				"A1002,HKD,20000,-7000,13000", "A1001,USD,5000,1200,6200" }, File.ReadAllLines(l_csv));
		}

		[Fact]
		public void excelExportWritesTheReportForTheCutOffTimeUnderItsTitleSortAndCriteria()
		{
			UIMainForm l_main = mainForm("ADMIN", "admin123");
			UIViewReport l_view = (UIViewReport)open(l_main, "RPT.CaccStockPosition");
			// This function opens the Excel-export kind of report screen, which has the
			// btnExcelExport button used below.
			Assert.IsType<UIViewReportExcelExport>(l_view);
			// Set as text in the criteria row; the export prints it back as 12:00:00 in its
			// criteria line.
			criteria(l_view)["a_cut_off_time"] = "12:00:00";
			string l_xls = dialogFile("stock.xls");

			// Type 0 leaves the dialog's file type as it is, so the name alone decides the file,
			// which is then read as an .xls workbook.
			answering(l_xls, 0, null, () => find<Button>(l_view, "btnExcelExport").PerformClick());
			l_main.Dispose();

			HSSFWorkbook l_book;
			using (FileStream l_stream = File.OpenRead(l_xls))
				l_book = new HSSFWorkbook(l_stream);
			ISheet l_sheet = l_book.GetSheetAt(0);
			// The sheet layout the checks rely on: row 0 holds the title, row 1 the sort name and
			// row 2 the criteria. Data starts at row 4, with account, stock code and quantity in
			// the first three cells.
			Assert.Equal("Stock Position (Excel)", l_sheet.GetRow(0).GetCell(0).StringCellValue);
			Assert.Equal("Stock", l_sheet.GetRow(1).GetCell(0).StringCellValue);
			Assert.Contains("Cut-off Time: 12:00:00", l_sheet.GetRow(2).GetCell(0).StringCellValue);
			// yesterday's sale of 100 0700 at 15:00 is after the cut-off
			string[] l_rows = new string[3];
			for (int i = 0; i < 3; i++)
				l_rows[i] = l_sheet.GetRow(4 + i).GetCell(0) + " " + l_sheet.GetRow(4 + i).GetCell(1) + " " + l_sheet.GetRow(4 + i).GetCell(2);
			Assert.Equal(new string[] { "A1001 0005 2000", "A1002 0005 1000", "A1001 0700 300" }, l_rows);
		}

		[Fact]
		public void reportFiguresKeepTheirFractionWhenTheFirstRowIsWhole()
		{
			// rows dated after today, which no other report reaches; in their window the first row's figures are whole
			using (SqliteConnection l_db = new SqliteConnection("Data Source=" + fixture.dir + "/standin.db"))
			{
				// The rows are written straight into the fixture's SQLite file, and the connection
				// closes at the end of the using block, before the screens read the data.
				l_db.Open();
				SqliteCommand l_insert = l_db.CreateCommand();
				// date('now', 'localtime', '+1000 days') is the same calendar day as
				// DateTime.Today.AddDays(1000) below; the stock trades are at 10:00 on that day.
				l_insert.CommandText = "insert into cacc_cash_txn (txn_id, account_no, ccy, txn_date, amount, remark) values"
					+ " ('C9001', 'A7777', 'EUR', date('now', 'localtime', '+998 days'), 4321.25, 'Deposit'),"
					+ " ('C9002', 'A7777', 'EUR', date('now', 'localtime', '+1000 days'), -321.25, 'Fee');"
					+ " insert into cacc_stock_txn (txn_id, account_no, stock_code, trade_time, quantity, price) values"
					+ " ('S9001', 'A7777', '0001', datetime(date('now', 'localtime', '+1000 days'), '+10 hours'), 100, 50),"
					+ " ('S9002', 'A7777', '0002', datetime(date('now', 'localtime', '+1000 days'), '+10 hours'), 300, 60.125)";
				l_insert.ExecuteNonQuery();
			}
			DateTime l_day = DateTime.Today.AddDays(1000);
			UIMainForm l_main = mainForm("ADMIN", "admin123");
			UIViewReport l_cash = (UIViewReport)open(l_main, "RPT.CaccCashPosition");
			// The window runs from the day before to that day, so the deposit made 998 days ahead
			// falls before it and counts as opening balance: 4321.25 opening, -321.25 movement,
			// 4000 closing.
			criteria(l_cash)["a_from_date"] = l_day.AddDays(-1);
			criteria(l_cash)["a_to_date"] = l_day;
			find<ComboBox>(l_cash, "comboSort").SelectedIndex = 0;
			find<Button>(l_cash, "btnReport").PerformClick();
			string l_page = pageText(preview(l_main));
			// A1001 HKD has no rows in the window, so its whole balance is both opening and
			// closing, with a movement of 0.
			Assert.Contains("\nA1001  HKD  97499.5  0  97499.5\n", l_page);
			Assert.Contains("\nA7777  EUR  4321.25  -321.25  4000", l_page);

			UIViewReport l_stock = (UIViewReport)open(l_main, "RPT.CaccStockPosition");
			criteria(l_stock)["a_date"] = l_day;
			criteria(l_stock)["a_account_no"] = "A7777";
			string l_xls = dialogFile("cost.xls");
			answering(l_xls, 0, null, () => find<Button>(l_stock, "btnExcelExport").PerformClick());
			l_main.Dispose();
			using (FileStream l_stream = File.OpenRead(l_xls))
			{
				ISheet l_sheet = new HSSFWorkbook(l_stream).GetSheetAt(0);
				// Cell 3 is the value, quantity times price: 100 × 50 = 5000 in the first row and
				// 300 × 60.125 = 18037.5 in the second, whose fraction must survive although the
				// first row's value is whole.
				Assert.Equal("0001 5000", l_sheet.GetRow(4).GetCell(1) + " " + l_sheet.GetRow(4).GetCell(3));
				Assert.Equal("0002 18037.5", l_sheet.GetRow(5).GetCell(1) + " " + l_sheet.GetRow(5).GetCell(3));
			}
		}

		// a_text typed into the a_line-th value of the criteria card, which is then left
		static void typeInCard(UIViewReport a_view, int a_line, string a_text)
		{
			// The criteria card is the DataGridView inside the UIGrid; if there were several, the
			// last one found would be used.
			DataGridView l_card = null;
			foreach (Control l_control in find<UIGrid>(a_view, "gridParam").Controls)
				if (l_control is DataGridView) l_card = (DataGridView)l_control;
			// Column 1 holds the value, so a_line picks the criterion by its row in the card: row
			// 2 is the currency on the cash report and row 0 the date on the stock report.
			l_card.CurrentCell = l_card.Rows[a_line].Cells[1];
			// BeginEdit(true) opens the editor with its text selected. Setting the editor's text
			// and calling EndEdit commits it as leaving the cell does, which runs the card's
			// checks before anything is written into the criteria row.
			l_card.BeginEdit(true);
			l_card.EditingControl.Text = a_text;
			l_card.EndEdit();
		}

		// a code typed into a lookup criterion is taken as the one picked with "..." is; an unknown one is refused
		[Fact]
		public void codeTypedIntoALookupCriterionIsTakenAndAnUnknownOneRefused()
		{
			UIMainForm l_main = mainForm("ADMIN", "admin123");
			UIViewReport l_view = (UIViewReport)open(l_main, "RPT.CaccCashPosition");
			// A known currency typed into the card is written into the criteria row with no lookup
			// window.
			typeInCard(l_view, 2, "USD");
			Assert.Equal("USD", criteria(l_view)["a_ccy"]);
			// The unknown code is refused with a modal message that answering closes with OK, and
			// the row keeps USD.
			answering(null, 0, null, () => typeInCard(l_view, 2, "XYZ"));
			Assert.Equal("USD", criteria(l_view)["a_ccy"]);
			l_main.Dispose();
		}

		[Fact]
		public void criteriaRefuseAnEmptyMandatoryValueAndABadTimeButLetAnOptionalOneBeEmpty()
		{
			UIMainForm l_main = mainForm("ADMIN", "admin123");
			UIViewReport l_view = (UIViewReport)open(l_main, "RPT.CaccStockPosition");
			DataRow l_criteria = criteria(l_view);
			DataTable l_table = l_criteria.Table;

			// Hour 25 and minute 99 make the time invalid; the key is looked for in ToString,
			// which also includes any inner exceptions.
			l_criteria["a_cut_off_time"] = "25:99";
			Assert.Contains("Error.InvalidValue", Assert.ThrowsAny<Exception>(() => UIViewReport.createReportParam("RPT.CaccStockPosition", l_table)).ToString());
			l_criteria["a_cut_off_time"] = "17:30:00";
			// Taken while the criteria are valid and kept for the checks at the end, after the
			// date has been emptied.
			ReportParam l_param = UIViewReport.createReportParam("RPT.CaccStockPosition", l_table);
			// the date emptied in the criteria card as a user does: typed away and left
			typeInCard(l_view, 0, "");
			// The date is mandatory, so once it is emptied the same call fails with
			// Error.NullValue.
			Exception l_error = Assert.ThrowsAny<Exception>(() => UIViewReport.createReportParam("RPT.CaccStockPosition", l_table));
			l_main.Dispose();

			Assert.Contains("Error.NullValue", l_error.ToString());
			// The optional account was never filled, yet its name is still among the parameters,
			// with a null value. sys_current_user comes from the login, and the sort name is the
			// screen's default choice.
			Assert.Contains("a_account_no", l_param.reportParam.getParameterNames());
			Assert.Null(l_param.reportParam["a_account_no"]);
			Assert.Equal("ADMIN", l_param.reportParam["sys_current_user"]);
			Assert.Equal("Stock", l_param.reportSortName);
		}

		// the preview's Print, its dialog answered OK, on the CUPS PDF printer that stands in for the printer (stubs/printer,
		// set up by .ci/run): the printed report lands as a PDF file in ~/PDF
		[Fact]
		public void previewPrintsTheReportOnThePrinter()
		{
			// The folder the printer writes into, under the user's personal folder.
			string l_out = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");
			// Files last written before this moment are ignored, so a PDF left in the folder by an
			// earlier run cannot pass the check.
			DateTime l_start = DateTime.Now.AddSeconds(-1);
			UIMainForm l_main = mainForm("ADMIN", "admin123");
			UIViewReport l_view = (UIViewReport)open(l_main, "RPT.CaccCashPosition");
			find<Button>(l_view, "btnReport").PerformClick();
			UIViewReportPreview l_preview = preview(l_main);
			// The print dialog is answered by clicking its AcceptButton.
			answering(null, 0, a_form => ((Button)a_form.AcceptButton).PerformClick(), () => clickTool(l_preview, ClientInfo.msg("Btn.Print")));
			l_main.Dispose();

			string l_pdf = null;
			// Printing finishes outside this process, so the folder is polled up to 300 times, 100
			// ms apart, about 30 seconds in all, for a new non-empty PDF.
			for (int i = 0; i < 300 && l_pdf == null; i++)
			{
				if (Directory.Exists(l_out))
					foreach (string l_file in Directory.GetFiles(l_out, "*.pdf"))
						if (File.GetLastWriteTime(l_file) >= l_start && new FileInfo(l_file).Length > 0) l_pdf = l_file;
				System.Threading.Thread.Sleep(100);
			}
			Assert.NotNull(l_pdf);
			// Reads the whole file as text and checks its first four characters.
			Assert.StartsWith("%PDF", File.ReadAllText(l_pdf).Substring(0, 4));
		}

		[Fact]
		public void previewHidesPrintAndSaveForAUserDeniedThem()
		{
			fixture.login("ADMIN", "admin123");
			// One users row is sent as an update. AcceptChanges makes the row Unchanged with N in
			// both flags, and setting them to Y afterwards marks it Modified. The transaction
			// therefore changes USER1's flags instead of inserting a user.
			DataTable l_users = new DataTable("users");
			l_users.Columns.Add("user_code");
			l_users.Columns.Add("disable_report_print");
			l_users.Columns.Add("disable_report_save");
			l_users.Rows.Add("USER1", "N", "N");
			l_users.AcceptChanges();
			l_users.Rows[0]["disable_report_print"] = l_users.Rows[0]["disable_report_save"] = "Y";
			Transaction l_tran = new Transaction();
			l_tran.addDataTable(l_users);
			ClientInfo.CurrentDBEngine.executeTransaction(l_tran);

			// Each call logs in, builds a fresh main window and reads a new preview's visible
			// tools, so each list follows that user's flags.
			IList<string> l_admin = tools(mainForm("ADMIN", "admin123"));
			IList<string> l_user1 = tools(mainForm("USER1", "user1234"));

			// Tools 2 and 1000 are visible for ADMIN and hidden for USER1, whose print and save
			// flags are Y.
			Assert.Contains("2", l_admin);
			Assert.Contains("1000", l_admin);
			Assert.DoesNotContain("2", l_user1);
			Assert.DoesNotContain("1000", l_user1);
		}

		// the ids of the tools a new preview shows
		static IList<string> tools(UIMainForm a_main)
		{
			// A preview is made without any report just to read which toolbar tools it shows; both
			// it and the main window are disposed before returning.
			List<string> l_ids = new List<string>();
			UIViewReportPreview l_preview = new UIViewReportPreview();
			foreach (DataDynamics.ActiveReports.Toolbar.Tool l_tool in l_preview.viewer.Toolbar.Tools)
				if (l_tool.Visible) l_ids.Add(l_tool.Id.ToString());
			l_preview.Dispose();
			a_main.Dispose();
			return l_ids;
		}

		[Fact]
		public void savedReportViewerOpensAReportFileFromTheSavedReportFolder()
		{
			UIMainForm l_main = mainForm("ADMIN", "admin123");
			UIViewReport l_report = (UIViewReport)open(l_main, "RPT.CaccCashPosition");
			// The saved report folder is set to the temporary folder, where dialogFile puts the
			// file. The browse dialog, given only the file name, then finds it there.
			AppInfo.DirectorySavedReport = Path.GetTempPath();
			string l_file = dialogFile("cash.rpt");
			// The report is exported in the rpt format straight from the criteria defaults,
			// without a preview.
			UIViewReportPreview.exportReport(UIViewReport.createReportParam("RPT.CaccCashPosition", criteria(l_report).Table), l_file, "rpt");
			UIViewReportViewer l_view = (UIViewReportViewer)open(l_main, "RPT.ReportViewer");

			answering(Path.GetFileName(l_file), 0, null, () => find<Button>(l_view, "btnBrowse").PerformClick());
			// Browsing fills the text box with the full path of the chosen file.
			Assert.Equal(l_file, find<TextBox>(l_view, "txtFile").Text);
			find<Button>(l_view, "btnReport").PerformClick();
			string l_page = pageText(preview(l_main));
			l_main.Dispose();

			Assert.StartsWith("Cash Position\n", l_page);
			Assert.Contains("\nA1001  USD  5000  1200  6200", l_page);
		}

		/// <summary>
		/// Exposes the screen's protected dataSet and lets a test run its New or Save task; any
		/// name other than "New" runs Save.
		/// </summary>
		class JobItemView : UIViewReportJobItem
		{
			public DataSet data { get { return dataSet; } }
			public void run(string a_task) { performTask(a_task == "New" ? tbNew : tbSave); }
		}

		[Fact]
		public void jobItemKeepsTheReportParametersSetInTheReportScreen()
		{
			UIMainForm l_main = mainForm("ADMIN", "admin123");
			JobItemView l_view = new JobItemView();
			l_main.showForm(l_main.getFunctionForm("RPT.ReportJobItem", l_view));
			l_view.run("New");
			find<TextBox>(l_view, "txtCode").Text = "T_USD";
			find<TextBox>(l_view, "txtName").Text = "USD cash";
			// the report picked from the list, then the user moves on, which writes the fields into the record
			UICombo l_combo = find<UICombo>(l_view, "txtReport");
			l_combo.Focus();
			// The row whose func_code matches is picked by its index in the drop-down list.
			for (int i = 0; i < l_combo.getDropDownListSize(); i++)
				if (l_combo.getDropDownRow(i)["func_code"].ToString() == "RPT.CaccCashPosition") l_combo.SelectedIndex = i;
			find<Button>(l_view, "btnReportParam").Focus();
			// btnReportParam opens the report's own screen in a modal window; its btnReport is
			// clicked there after choosing USD and the second sort.
			answering(null, 0, delegate (Form a_form) {
				UIViewReport l_report = find<UIViewReport>(a_form, "UIViewReport");
				criteria(l_report)["a_ccy"] = "USD";
				find<ComboBox>(l_report, "comboSort").SelectedIndex = 1;
				find<Button>(l_report, "btnReport").PerformClick();
			}, () => find<Button>(l_view, "btnReportParam").PerformClick());
			// Save may show a message window, closed with OK.
			answering(null, 0, null, () => l_view.run("Save"));

			// A new record with the same code: leaving the code box loads the saved item, so row 0
			// below is the stored one.
			l_view.run("New");
			find<TextBox>(l_view, "txtCode").Focus();
			find<TextBox>(l_view, "txtCode").Text = "T_USD";
			find<TextBox>(l_view, "txtName").Focus();
			DataRow l_item = l_view.data.Tables["report_jobs_item"].Rows[0];
			string l_ccy = null, l_sort = null;
			// The parameter window is opened again and cancelled after reading what it shows,
			// which checks that the stored parameters are loaded back into the report screen.
			answering(null, 0, delegate (Form a_form) {
				UIViewReport l_report = find<UIViewReport>(a_form, "UIViewReport");
				l_ccy = criteria(l_report)["a_ccy"].ToString();
				l_sort = find<ComboBox>(l_report, "comboSort").Text;
				a_form.DialogResult = DialogResult.Cancel;
			}, () => find<Button>(l_view, "btnReportParam").PerformClick());
			l_main.Dispose();

			Assert.Equal("RPT.CaccCashPosition", l_item["func_code"]);
			// rpt was never chosen, so it is the format the screen gives a new item.
			Assert.Equal("rpt", l_item["export_file_format"]);
			// The parameters are stored as XML with one element for each criterion.
			Assert.Contains("<a_ccy>USD</a_ccy>", l_item["report_param"].ToString());
			Assert.Equal("USD", l_ccy);
			// Sort choice 1 reads as Currency.
			Assert.Equal("Currency", l_sort);
		}

		[Fact]
		public void jobRunnerExportsEachItemForTheDateMailsTheExportAndWritesItsLog()
		{
			UIMainForm l_main = mainForm("ADMIN", "admin123");
			// the SMTP feature points at the stand-in's SMTP listener
			DataTable l_feature = new DataTable("system_feature");
			l_feature.Columns.Add("feature_key");
			l_feature.Columns.Add("feature_value");
			l_feature.Rows.Add("SMTP", "");
			l_feature.AcceptChanges();
			l_feature.Rows[0]["feature_value"] = "127.0.0.1:" + fixture.smtpPort;
			DataTable l_items = new DataTable("report_jobs_item");
			foreach (string l_col in new string[] { "job_item_code", "job_code", "func_code", "print_report", "export_report", "export_file_format", "report_param" })
				l_items.Columns.Add(l_col);
			// T_TXT exports the cash report as txt with the currency set to USD; T_NONE names
			// RPT.Nothing with empty parameters and is the item the log names below.
			l_items.Rows.Add("T_TXT", "DAILY", "RPT.CaccCashPosition", "N", "Y", "txt", "<NewDataSet><param><a_ccy>USD</a_ccy></param></NewDataSet>");
			l_items.Rows.Add("T_NONE", "DAILY", "RPT.Nothing", "N", "Y", "txt", "");
			Transaction l_tran = new Transaction();
			l_tran.addDataTable(l_feature);
			l_tran.addDataTable(l_items);
			ClientInfo.CurrentDBEngine.executeTransaction(l_tran);
			// Reloads the system features so this session uses the new SMTP address.
			ClientInfo.resetSystemFeature();

			UIViewReportJobRunner l_view = (UIViewReportJobRunner)open(l_main, "SYS.ReportJob");
			string l_out = Path.Combine(dir, "jobs");
			// Yesterday: the job exports each DAILY item for that date.
			DateTime l_date = DateTime.Today.AddDays(-1);
			find<TextBox>(l_view, "txtDir").Text = l_out;
			find<DateTimePicker>(l_view, "txtDate").Value = l_date;
			find<ComboBox>(l_view, "comboJob").SelectedValue = "DAILY";
			answering(null, 0, null, () => find<Button>(l_view, "btnReport").PerformClick());
			l_main.Dispose();

			// Exports go to a yyyyMMdd subfolder of the chosen folder. Each file is named from the
			// function's caption with spaces turned into underscores, then the item code and the
			// date.
			string l_day = Path.Combine(l_out, l_date.ToString("yyyyMMdd"));
			string l_name = ClientInfo.msg("Func.RPT.CaccCashPosition").Replace(' ', '_');
			// CASH_PDF is not inserted here, so it is a DAILY item already held by the fixture's
			// data; its export is a PDF.
			Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(l_day, l_name + "_CASH_PDF_" + l_date.ToString("yyyyMMdd") + ".pdf")));
			// the job's date is the report's to-date: today's USD dividend is left out
			string l_txt = File.ReadAllText(Path.Combine(l_day, l_name + "_T_TXT_" + l_date.ToString("yyyyMMdd") + ".txt"));
			// Lines end in \r\n, and the A1001 USD row ends with 5000. With the to-date at
			// yesterday, the 1200 movement that makes 6200 in today's report is outside the range.
			Assert.Contains("\r\nA1001  USD  ", l_txt);
			Assert.Contains("  5000\r\n", l_txt);
			// No HKD row appears, because the item's parameters limit the currency to USD.
			Assert.DoesNotContain("HKD  ", l_txt);
			string l_mail = null;
			// The sent mail is found in the fixture's spool folder by the subject naming the job.
			foreach (string l_file in Directory.GetFiles(Path.Combine(fixture.dir, "spool/mail")))
				if (File.ReadAllText(l_file).Contains("Subject: Job CASH_PDF")) l_mail = File.ReadAllText(l_file);
			Assert.Contains("To: ops@localhost", l_mail);
			Assert.Contains("filename=" + l_name + "_CASH_PDF_", l_mail);
			string l_log = File.ReadAllText(Directory.GetFiles(l_day, "ReportJob_*.log")[0]);
			Assert.Contains("Job T_NONE", l_log);
			// Two exports were written, T_TXT and CASH_PDF, and the one the log counts as failed
			// is T_NONE's.
			Assert.Contains("2 report(s) generated, 1 report(s) failed", l_log);
			// The runner stores the chosen folder as the export path, read back here through the
			// runner's query.
			Assert.Equal(l_out, ClientInfo.CurrentDBEngine.retrieveTable("UIViewReportJobRunner.GetExportPath", null).Rows[0]["report_export_path"]);
		}
	}
}

/*
 * Desktop work through the program's own code against the stand-in server: the window's context menu
 * and the grid's, desktop profiles (save, load, clear, at login and at quit), today's news at login and from the
 * menu, sending and deleting today's news with the alert reaching only the named clients, and the server clock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using lib.data;
using lib.info;
using lib.service;
using lib.streaming;
using lib.ui.appform;
using lib.ui.control;
using lib.ui.form;
using Xunit;

namespace tests
{
	/// <summary>
	/// Tests in one xUnit collection never run in parallel, so the UI tests here do not share
	/// forms, timers or static state at the same moment.
	/// </summary>
	[Collection("WinForms")]
	public class DesktopTests : IClassFixture<StandInServerFixture>
	{
		StandInServerFixture fixture;

		public DesktopTests(StandInServerFixture a_fixture)
		{
			fixture = a_fixture;
		}

		// the main window of a_user's session as the program's start opens it (OnLoad runs the login steps)
		UIMainForm mainForm(string a_user, string a_pwd)
		{
			// The login runs first, since the main window's load steps use the session it opens.
			fixture.login(a_user, a_pwd);
			UIMainForm l_main = new UIMainForm();
			l_main.isRunTimeMode = true;
			l_main.initForm(null);
			// Other code reads this static to reach the main window, for example for its server
			// clock.
			UIMainForm.activeMainForm = l_main;
			l_main.Show();
			return l_main;
		}

		// one column of a settings row (system_setting or system_feature) as their screens save it; applies from the next login
		static void setting(string a_table, string a_key_col, object a_key, string a_col, string a_value)
		{
			DataTable l_table = new DataTable(a_table);
			// The key column takes the key's own runtime type: a string for feature_key and an int
			// for setting_id.
			l_table.Columns.Add(a_key_col, a_key.GetType());
			l_table.Columns.Add(a_col);
			l_table.Rows.Add(a_key, null);
			// AcceptChanges makes the row unchanged, so the assignment below marks it as modified
			// and the transaction carries a change to that one column rather than a new row.
			l_table.AcceptChanges();
			l_table.Rows[0][a_col] = a_value;
			Transaction l_tran = new Transaction();
			l_tran.addDataTable(l_table);
			ClientInfo.CurrentDBEngine.executeTransaction(l_tran);
			ClientInfo.resetSystemSetting();
			ClientInfo.resetSystemFeature();
		}

		// runs a_act while a timer hands each modal window it opens to a_answer (true: handled)
		static void answering(Func<Form, bool> a_answer, Action a_act)
		{
			HashSet<Form> l_seen = new HashSet<Form>();
			// A Windows Forms timer ticks through the UI thread's message loop, so it still fires
			// while a modal dialog opened inside a_act is running its own loop.
			System.Windows.Forms.Timer l_timer = new System.Windows.Forms.Timer();
			l_timer.Interval = 50;
			l_timer.Tick += delegate {
				// OpenForms is copied first, because answering a form can close it and change the
				// collection while it is being walked.
				List<Form> l_forms = new List<Form>();
				foreach (Form l_form in Application.OpenForms) l_forms.Add(l_form);
				foreach (Form l_form in l_forms)
					if (l_form.Modal && l_form.Visible && !l_seen.Contains(l_form) && a_answer(l_form)) l_seen.Add(l_form);
			};
			l_timer.Start();
			try
			{
				a_act();
			}
			finally
			{
				// The timer is stopped in finally so it cannot answer windows after a_act, even
				// when a_act throws.
				l_timer.Stop();
				l_timer.Dispose();
			}
		}

		static T find<T>(Control a_root, string a_name) where T : Control
		{
			// The search covers all nested controls; the first match is cast, and null means the
			// window has no such control, which callers use to tell dialogs apart.
			Control[] l_found = a_root.Controls.Find(a_name, true);
			return l_found.Length == 0 ? null : (T)l_found[0];
		}

		// the desktop profile dialog: a_profile (null: the default), then OK; any other window: Yes
		static Func<Form, bool> profile(string a_profile)
		{
			return delegate (Form a_form) {
				// The presence of rbOther is what marks a window as the profile dialog.
				if (find<UIRadioButton>(a_form, "rbOther") != null)
				{
					find<UIRadioButton>(a_form, a_profile == null ? "rbDefault" : "rbOther").Checked = true;
					// The text is set even when a_profile is null, because the default is chosen
					// through rbDefault.
					find<UIWinCombo>(a_form, "txtOtherProfile").Text = a_profile;
					find<Button>(a_form, "btnOK").PerformClick();
				}
				else a_form.DialogResult = DialogResult.Yes;
				return true;
			};
		}

		static void run(UIMainForm a_main, string a_func_code)
		{
			// The action is looked up by function code and run as a menu click would run it, with
			// no sender.
			a_main.getFunctionAccessAction(a_func_code).performAction(null, EventArgs.Empty);
		}

		static List<UIFunctionForm> windows(UIMainForm a_main, int a_desktop)
		{
			List<UIFunctionForm> l_list = new List<UIFunctionForm>();
			foreach (Control l_control in a_main.Controls)
				if (l_control is MdiClient && l_control.Visible == (a_desktop == a_main.currentDeskTop))
					foreach (Control l_child in l_control.Controls)
						if (l_child is UIFunctionForm && !l_child.IsDisposed) l_list.Add((UIFunctionForm)l_child);
			return l_list;
		}

		[Fact]
		public void windowMenuLocksGroupsAndScalesTheWindowAndRefusesAFontOver36()
		{
			UIMainForm l_main = mainForm("ADMIN", "admin123");
			UIFunctionForm l_form = (UIFunctionForm)l_main.startFunction("SET.Ccy", true);
			// The context menu of the window's view; the indexes used below pick its entries by
			// position.
			Menu.MenuItemCollection l_menu = l_form.view.ContextMenu.MenuItems;

			l_menu[0].PerformClick();
			// Item 0 and entry 3 of item 2's submenu are clicked; the asserts below expect the
			// view locked, a fixed border and group code 3.
			l_menu[2].MenuItems[3].PerformClick();
			Assert.True(l_form.view.locked);
			Assert.Equal(FormBorderStyle.Fixed3D, l_form.FormBorderStyle);
			Assert.Equal(3, l_form.view.formGroupCode);

			// Counts windows without a txtDecimal box, that is the message boxes shown while
			// setting the size.
			int l_boxes = 0;
			// Size 40 is tried first and must be refused with one message box; size 14 is then
			// accepted without one, so the count ends at 1 and 14 is the size kept.
			foreach (decimal l_size in new decimal[] { 40, 14 })
				answering(delegate (Form a_form) {
					UINumericTextBox l_input = find<UINumericTextBox>(a_form, "txtDecimal");
					if (l_input == null) l_boxes++;
					else
					{
						l_input.Value = l_size;
						find<Button>(a_form, "btnOK").PerformClick();
					}
					// Message boxes are closed with OK so the font size dialog can be shown again
					// on the next pass.
					if (l_input == null) a_form.DialogResult = DialogResult.OK;
					return true;
				}, () => l_menu[8].PerformClick());
			Assert.Equal(1, l_boxes);
			Assert.Equal(14, l_form.view.scale_size);
			Assert.Equal(14f, l_form.Font.Size);
			// the grid's headers grow with its rows, so their text stays drawn
			UIGrid l_grid = find<UIGrid>(l_form, "grid");
			// On failure the message shows both heights.
			Assert.True(l_grid.ColumnHeadersHeight >= l_grid.RowTemplate.Height, l_grid.ColumnHeadersHeight + " for rows " + l_grid.RowTemplate.Height + " high");
			Assert.False(l_menu[8].Enabled);
			l_main.Dispose();
		}

		[Fact]
		public void gridMenuColumnChooserShowsAHiddenColumn()
		{
			UIMainForm l_main = mainForm("ADMIN", "admin123");
			UIFunctionForm l_form = (UIFunctionForm)l_main.startFunction("SET.Ccy", true);
			UIGrid l_grid = find<UIGrid>(l_form, "grid");
			// Column 1 is hidden before the chooser opens, so its box must come up unchecked.
			l_grid.RootTable.Columns[1].Visible = false;

			l_grid.createDefaultContextMenu().MenuItems[0].PerformClick();
			CheckedListBox l_list = null;
			// The chooser is not modal, so it is found among the open forms as the one whose first
			// control is a CheckedListBox.
			foreach (Form l_open in Application.OpenForms)
				if (l_open.Controls.Count > 0 && l_open.Controls[0] is CheckedListBox) l_list = (CheckedListBox)l_open.Controls[0];
			Assert.Equal(l_grid.RootTable.Columns.Count, l_list.Items.Count);
			Assert.False(l_list.GetItemChecked(1));
			// Ticking the box shows the column at once, with no OK step.
			l_list.SetItemChecked(1, true);
			Assert.True(l_grid.RootTable.Columns[1].Visible);
			l_main.Dispose();
		}

		[Fact]
		public void savedProfileReopensItsWindowsAtTheirPlacesAndDesktopsAndClearRemovesIt()
		{
			UIMainForm l_main = mainForm("ADMIN", "admin123");
			UIFunctionForm l_clock = (UIFunctionForm)l_main.startFunction("TLS.Clock", true);
			// The clock's bounds and group are set before saving, so that the loaded copy can be
			// checked against these numbers.
			l_clock.SetBounds(30, 40, 200, 90);
			l_clock.view.formGroupCode = 2;
			// The currency window is opened on desktop 2, so the profile holds windows on two
			// desktops.
			l_main.currentDeskTop = 2;
			l_main.startFunction("SET.Ccy", true).SetBounds(5, 6, 500, 300);
			answering(profile("T1"), () => run(l_main, "SYS.SaveSetting"));
			l_main.currentDeskTop = 1;
			// Loading from desktop 1 must replace the open windows with new ones on the desktops
			// they were saved from.
			answering(profile("T1"), () => run(l_main, "SYS.LoadSetting"));

			UIFunctionForm l_loaded = (UIFunctionForm)Assert.Single(l_main.MdiChildren);
			Assert.Equal("TLS.Clock", l_loaded.view.functionId);
			// A different instance proves the window was opened again from the profile, not left
			// open.
			Assert.NotSame(l_clock, l_loaded);
			Assert.Equal(new System.Drawing.Rectangle(30, 40, 200, 90), l_loaded.Bounds);
			Assert.Equal(2, l_loaded.view.formGroupCode);
			// Switching to desktop 2 shows that desktop's children, where the currency window must
			// have its saved bounds.
			l_main.currentDeskTop = 2;
			Assert.Equal(new System.Drawing.Rectangle(5, 6, 500, 300), Assert.Single(l_main.MdiChildren).Bounds);

			answering(profile("T1"), () => run(l_main, "SYS.ClearSetting"));
			ParameterRow l_user = new ParameterRow();
			l_user.addParameter("user_code", "ADMIN");
			// The user's saved profiles are read from the server; none may still be named T1 after
			// the clear.
			Assert.Empty(ClientInfo.CurrentDBEngine.retrieveTable("UIViewUserDesktopProfile.GetProfile", l_user).Select("profile_name = 'T1'"));
			l_main.Dispose();
		}

		[Fact]
		public void quitSavesTheDesktopWhenAskedAndTheNextLoginLoadsIt()
		{
			// The settings are written as ADMIN before USER1 logs in, since they apply from the
			// next login.
			fixture.login("ADMIN", "admin123");
			setting("system_feature", "feature_key", "AskSaveDesktopWhenQuit", "feature_value", "Y");
			setting("system_setting", "setting_id", 1, "load_setting_on_login", "Y");
			try
			{
				UIMainForm l_main = mainForm("USER1", "user1234");
				l_main.startFunction("TLS.Clock", true).Location = new System.Drawing.Point(70, 80);
				// Closing asks whether to save; profile(null) answers Yes to that question and
				// picks the default profile in the dialog.
				answering(profile(null), () => l_main.Close());

				UIMainForm l_next = mainForm("USER1", "user1234");
				UIFunctionForm l_loaded = (UIFunctionForm)Assert.Single(l_next.MdiChildren);
				Assert.IsType<UIViewClock>(l_loaded.view);
				// The next login must reopen the clock at the location set before the close.
				Assert.Equal(new System.Drawing.Point(70, 80), l_loaded.Location);
				l_next.Dispose();
			}
			finally
			{
				// The settings are put back as ADMIN even when an assert fails, since the server
				// is shared with the other tests.
				fixture.login("ADMIN", "admin123");
				setting("system_feature", "feature_key", "AskSaveDesktopWhenQuit", "feature_value", "N");
				setting("system_setting", "setting_id", 1, "load_setting_on_login", "N");
			}
		}

		static List<UIViewReportPreview> previews(UIMainForm a_main)
		{
			List<UIViewReportPreview> l_list = new List<UIViewReportPreview>();
			foreach (Form l_form in a_main.MdiChildren)
				if (l_form.Controls.Count > 0 && l_form.Controls[0] is UIViewReportPreview) l_list.Add((UIViewReportPreview)l_form.Controls[0]);
			return l_list;
		}

		[Fact]
		public void todayNewsShowsAtLoginAndFromTheMenuAndWithoutNewsNoWindowOpens()
		{
			fixture.login("ADMIN", "admin123");
			setting("system_setting", "setting_id", 1, "display_today_news", "Y");
			try
			{
				UIMainForm l_main = mainForm("USER1", "user1234");
				// With display_today_news on, the login must open exactly one preview.
				UIViewReportPreview l_preview = Assert.Single(previews(l_main));
				// The lines of the preview's first page are joined so the news text can be found
				// in any of them.
				Assert.Contains("The stand-in server is running.", string.Join("\n", l_preview.viewer.Document.Pages[0].Lines));
				run(l_main, "SYS.TodayNewsViewer");
				// The menu opens a second preview rather than reusing the first one.
				Assert.Equal(2, previews(l_main).Count);
				l_main.Dispose();

				// today's news deleted as the send-news screen deletes them
				ParameterRow l_today = new ParameterRow();
				// The server's date is used, not the local one, so the query matches the news the
				// server holds for its today.
				l_today.addParameter("today", lib.util.ClientLib.getServerSysDate());
				// One delete statement carries a parameter row for each news id found.
				SqlStatementTransactionObject l_delete = new SqlStatementTransactionObject("UIViewSendTodayNews.DeleteNews");
				foreach (DataRow l_row in ClientInfo.CurrentDBEngine.retrieveTable("UIViewSendTodayNews.GetNews", l_today).Rows)
				{
					ParameterRow l_news = new ParameterRow();
					l_news.addParameter("news_id", l_row["news_id"]);
					l_delete.addParameter(l_news);
				}
				Transaction l_tran = new Transaction();
				l_tran.addSqlStatement(l_delete);
				ClientInfo.CurrentDBEngine.executeTransaction(l_tran);

				l_main = mainForm("USER1", "user1234");
				// With no news for today, the login must open no preview.
				Assert.Empty(previews(l_main));
				l_main.Dispose();
			}
			finally
			{
				fixture.login("ADMIN", "admin123");
				setting("system_setting", "setting_id", 1, "display_today_news", "N");
			}
		}

		class NewsView : UIViewSendTodayNews
		{
			/// <summary>
			/// Exposes the protected data set and toolbar steps of the view, so the test can run
			/// New and Save as the toolbar does.
			/// </summary>
			public DataSet data { get { return dataSet; } }
			public void run(bool a_save) { performTask(a_save ? tbSave : tbNew); }
		}

		static StreamingSocketConnector listen(string a_user, string a_group, List<InboxMessage> a_received)
		{
			StreamingSocketConnector l_conn = new StreamingSocketConnector();
			// Messages can arrive on another thread, so the list is locked while it is added to.
			l_conn.StreamingMessageReceived += delegate (object a_sender, StreamingSocketConnectorEventArgs e) {
				lock (a_received) a_received.Add((InboxMessage)e.data);
			};
			l_conn.connect(ServiceNames.BROADCAST);
			// The filter takes the session of the most recent login, which is why each listen call
			// follows its own fixture login.
			l_conn.setFilter(new InboxMessageFilter(a_user, new string[] { a_group }, AppInfo.DefaultSecuritySession.session_id));
			return l_conn;
		}

		[Fact]
		public void newsSentToAGroupAlertsOnlyItsLoggedInMembersAndIsThenDeleted()
		{
			List<InboxMessage> l_member = new List<InboxMessage>(), l_other = new List<InboxMessage>();
			fixture.login("USER1", "user1234");
			StreamingSocketConnector l_conn1 = listen("USER1", "STAFF", l_member);
			fixture.login("ADMIN", "admin123");
			StreamingSocketConnector l_conn2 = listen("ADMIN", "ADMIN", l_other);

			NewsView l_view = new NewsView();
			UIForm l_form = UIForm.createForm(l_view);
			l_form.Show();
			l_view.run(false);
			find<UITextBox>(l_view, "uiTextBox1").Text = "Staff meeting";
			find<UITextBox>(l_view, "uiTextBox2").Text = "At three.";
			// after New the box shows the new row's "all" (to_all Y); unticked as a user does, which enables the add
			// buttons and (through the box's binding when it loses the focus) stores N
			Assert.True(find<UICheckBox>(l_view, "checkAllUsers").Checked);
			find<UICheckBox>(l_view, "checkAllUsers").Checked = false;
			l_view.ValidateChildren();
			// The stored value is also set directly to N in the row.
			l_view.data.Tables["today_news"].Rows[0]["to_all"] = "N";
			// Tab 1 holds the buttons that add recipients.
			find<TabControl>(l_view, "uiTabControl1").SelectedIndex = 1;
			answering(delegate (Form a_form) {
				UIGrid l_lookup = find<UIGrid>(a_form, "gridLookup");
				if (l_lookup == null) a_form.DialogResult = DialogResult.OK;
				else
				{
					DataTable l_rows = (DataTable)l_lookup.DataSource;
					// The lookup grid's row is set to the table index of the STAFF row, and OK is
					// clicked to add that group.
					l_lookup.Row = l_rows.Rows.IndexOf(l_rows.Select("usergroup_code = 'STAFF'")[0]);
					find<Button>(a_form, "btnOk").PerformClick();
				}
				return true;
			}, () => {
				find<Button>(l_view, "btnAddGroup").PerformClick();
				// Save runs inside answering as well, so any box it shows is closed with OK.
				l_view.run(true);
			});

			// The alert is awaited for at most 100 × 50 ms, that is 5 seconds.
			for (int i = 0; i < 100 && l_member.Count == 0; i++) Thread.Sleep(50);
			Assert.StartsWith("Staff meeting", Assert.Single(l_member).alertMessage);
			// The ADMIN listener is not in STAFF, so it must get nothing.
			Assert.Empty(l_other);
			l_conn1.disconnect();
			l_conn2.disconnect();

			find<TabControl>(l_view, "uiTabControl1").SelectedIndex = 2;
			find<Button>(l_view, "btnRefreshNews").PerformClick();
			UIGrid l_grid = find<UIGrid>(l_view, "gridNews");
			DataTable l_list = ((DataSet)l_grid.DataSource).Tables["today_news"];
			// the tick, written into the record as a click does, is drawn
			Bitmap l_unticked = drawn(l_grid);
			l_list.Select("subject = 'Staff meeting'")[0]["action"] = "Y";
			Assert.False(samePixels(l_unticked, drawn(l_grid)));
			answering(delegate (Form a_form) { a_form.DialogResult = DialogResult.OK; return true; },
				() => find<Button>(l_view, "btnDeleteNews").PerformClick());
			// After delete, the row that had been ticked is gone from the list.
			Assert.Empty(l_list.Select("subject = 'Staff meeting'"));
			l_form.Dispose();
		}

		static Bitmap drawn(Control a_control)
		{
			// DrawToBitmap renders the control into memory; no screen capture is needed.
			Bitmap l_picture = new Bitmap(a_control.Width, a_control.Height);
			a_control.DrawToBitmap(l_picture, new Rectangle(Point.Empty, a_control.Size));
			return l_picture;
		}

		static bool samePixels(Bitmap a, Bitmap b)
		{
			for (int x = 0; x < a.Width; x++)
				for (int y = 0; y < a.Height; y++)
					if (a.GetPixel(x, y) != b.GetPixel(x, y)) return false;
			return true;
		}

		[Fact]
		public void clockShowsTheTimeOfTheMainWindowsServerClock()
		{
			UIMainForm l_main = mainForm("USER1", "user1234");
			UIFunctionForm l_form = (UIFunctionForm)l_main.startFunction("TLS.Clock", true);
			// Pumping messages for 12 × 50 ms, about 0.6 s, gives the clock's timer a chance to
			// tick and fill the label.
			for (int i = 0; i < 12; i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			DateTime l_shown = DateTime.ParseExact(find<UILabel>(l_form, "labelTime").Text, "HH:mm:ss", null);
			// The shown time may lag the server clock by up to 2 seconds but never be ahead of it.
			Assert.InRange((l_main.serverClock.getServerTime() - l_shown).TotalSeconds, 0, 2);
			// The window's title shows the same text as the label.
			Assert.Equal(l_form.Text, find<UILabel>(l_form, "labelTime").Text);
			l_main.Dispose();
		}
	}
}

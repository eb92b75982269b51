/*
 * Reference data through the screens' own code against the stand-in server: currencies, code
 * tables of one type and the code table editor, system settings with the shortcut-key editor, system
 * features, the database backup and the lookup dialog in its three modes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using lib.data;
using lib.exception;
using lib.info;
using lib.ui.appform;
using lib.ui.control;
using lib.ui.form;
using Xunit;

namespace tests
{
	/// <summary>
	/// Exercises the reference-data screens end to end. Each test opens a UIFunctionFormView in a
	/// form, edits the DataTables behind its DataSetControl, saves, and reads the result back from
	/// the server through ClientInfo.CurrentDBEngine. withDialogs's timer passes each modal form
	/// that appears during a step to a callback such as answerOk, pickFirst or pickAll. login
	/// installs the client setup setting and then logs in, so a test that changes features calls it
	/// again to see the new values. The lookup-limit test puts its value back and logs in again at
	/// the end.
	/// </summary>
	[Collection("WinForms")]
	public class RefDataTests : IClassFixture<StandInServerFixture>
	{
		StandInServerFixture fixture;

		public RefDataTests(StandInServerFixture a_fixture)
		{
			fixture = a_fixture;
			login();
		}

		// as the program logs in: the setup setting preloads the settings and features
		void login()
		{
			ClientInfo.ClientSetupSetting = new obmeno.ui.GTSLiteClientSetupSetting();
			fixture.login("ADMIN", "admin123");
		}

		// runs a_steps while a timer hands each modal dialog they open to a_act
		static void withDialogs(Action<Form> a_act, Action a_steps)
		{
			// Each form is handed over only once, even when it is still open on a later tick.
			HashSet<Form> l_seen = new HashSet<Form>();
			Timer l_timer = new Timer();
			l_timer.Interval = 50;
			l_timer.Tick += delegate {
				// OpenForms is copied into an ArrayList first, because a callback may close forms
				// while the loop runs.
				foreach (Form l_form in new ArrayList(Application.OpenForms))
					if (l_form.Modal && l_form.Visible && l_seen.Add(l_form)) a_act(l_form);
			};
			l_timer.Start();
			try
			{
				a_steps();
			}
			finally
			{
				// Disposed in finally, so no timer outlives the steps and acts on later dialogs.
				l_timer.Dispose();
			}
		}

		static void answerOk(Form a_form)
		{
			a_form.DialogResult = DialogResult.OK;
		}

		static T find<T>(Control a_parent, string a_name) where T : Control
		{
			// Searches the whole subtree and takes the first match; a name that is not there
			// throws IndexOutOfRangeException.
			return (T)a_parent.Controls.Find(a_name, true)[0];
		}

		// a function screen shown as the main form shows one
		static T show<T>(T a_view) where T : UIFunctionFormView
		{
			UIFunctionForm.createForm(a_view).Show();
			Application.DoEvents();
			return a_view;
		}

		static DataTable table(UIControlFormView a_view, string a_name)
		{
			// Returns the table bound to the screen, so edits made to it are what the save sends.
			return a_view.DataSetControl.dataSet.Tables[a_name];
		}

		static void save(UIControlFormView a_view)
		{
			// saveDataSet runs under withDialogs, so each box it shows is closed with OK.
			withDialogs(answerOk, delegate { a_view.DataSetControl.saveDataSet(); });
		}

		static ParameterRow row(string a_name, object a_value)
		{
			// A row with one parameter, the form in which the lookups and retrieveTable calls here
			// take their criteria.
			ParameterRow l_row = new ParameterRow();
			l_row.addParameter(a_name, a_value);
			return l_row;
		}

		// a lookup dialog: search with its criteria, take the first row
		static void pickFirst(Form a_form)
		{
			// The search runs first so the grid holds rows for the current criteria, and OK then
			// returns the first of them.
			find<Button>(a_form, "btnSearch").PerformClick();
			find<Button>(a_form, "btnOk").PerformClick();
		}

		static void pickAll(Form a_form)
		{
			// Every row of the lookup grid is selected before OK, so the caller gets all the rows
			// the lookup returned.
			find<UIViewLookup>(a_form, "UIViewLookup").gridLookup.setAllRowsSelected(true);
			find<Button>(a_form, "btnOk").PerformClick();
		}

		[Fact]
		public void currencySaveNeedsExactlyOneBaseCurrencyAndFlushesTheLookup()
		{
			// Counted before any change, so the later check proves the lookup reflects the saved
			// row.
			int l_count = ClientInfo.lookupTable("CCY", null, null).Rows.Count;
			UIViewCcy l_view = show(new UIViewCcy());
			DataTable l_ccy = table(l_view, "ccy");
			// EUR becomes a base while HKD still is one, so two bases exist and the save is
			// refused with Error.OneBaseCcy.
			l_ccy.Select("ccy = 'EUR'")[0]["base_ccy"] = "Y";
			Assert.Equal("Error.OneBaseCcy", Assert.Throws<AppException>(() => l_view.DataSetControl.saveDataSet()).getReskey());

			// Clearing HKD leaves EUR as the only base; the JPY values follow the table's column
			// order.
			l_ccy.Select("ccy = 'HKD'")[0]["base_ccy"] = "N";
			l_ccy.Rows.Add("JPY", "Yen", 0.05m, "N", 0.049m, 0.051m);
			save(l_view);
			// Read directly from the server, which confirms the new base survived the save.
			Assert.Equal("EUR", ClientInfo.CurrentDBEngine.retrieveTable("ClientInfo.GetBaseCcy", null).Rows[0]["ccy"]);
			Assert.Equal(l_count + 1, ClientInfo.lookupTable("CCY", null, null).Rows.Count);
			// with the exit warning on, closing the window on unsaved changes and answering No keeps it open
			l_view.DataSetControl.displayExitBeforeSaveWarning = true;
			l_ccy.Select("ccy = 'JPY'")[0]["rate"] = 0.06m;
			Form l_form = l_view.FindForm();
			// Answering No to the exit warning cancels the close, so the form is not disposed.
			withDialogs(delegate(Form a_form) { a_form.DialogResult = DialogResult.No; }, delegate { l_form.Close(); });
			Assert.False(l_form.IsDisposed);
			// The warning is turned off again so that exitForm closes without a box.
			l_view.DataSetControl.displayExitBeforeSaveWarning = false;
			l_view.exitForm();
		}

		[Fact]
		public void codeTablesOfTheFunctionsTypeGetTheTypeOnNewRows()
		{
			// The constructor argument fixes the type, and the screen loads only that type's rows,
			// here HK and then SG.
			UIViewCodeTables l_view = show(new UIViewCodeTables("COUNTRY"));
			DataTable l_codes = table(l_view, "code_table");
			Assert.Equal(new object[] { "HK", "SG" }, new object[] { l_codes.Rows[0]["code_table_key"], l_codes.Rows[1]["code_table_key"] });
			// The new row gets only a key and a description; code_table_type is left for the
			// screen to fill.
			DataRow l_new = l_codes.NewRow();
			l_new["code_table_key"] = "JP";
			l_new["description"] = "Japan";
			l_codes.Rows.Add(l_new);
			save(l_view);
			l_view.exitForm();

			DataTable l_saved = ClientInfo.CurrentDBEngine.retrieveTable("ClientInfo.GetCodeTable", row("code_table_type", "COUNTRY"));
			Assert.Equal("Japan", l_saved.Select("code_table_key = 'JP'")[0]["description"]);
			// JP must not appear under CONNECT, so the type it was saved under is the screen's
			// own.
			Assert.Empty(ClientInfo.CurrentDBEngine.retrieveTable("ClientInfo.GetCodeTable", row("code_table_type", "CONNECT")).Select("code_table_key = 'JP'"));
		}

		[Fact]
		public void codeTablesEditOpensTheTypeChosenInTheLookupAndSavesItsValues()
		{
			UIViewCodeTablesEdit l_view = null;
			// The edit screen asks for a type through a lookup while it is being shown, so
			// withDialogs wraps show; the lookup's criteria row is set to COUNTRY before the
			// search.
			withDialogs(delegate(Form a_form) {
				find<UIViewLookup>(a_form, "UIViewLookup").getParameterDataRow()["code_table_type"] = "COUNTRY";
				pickFirst(a_form);
			}, delegate { l_view = show(new UIViewCodeTablesEdit()); });
			Assert.Equal("COUNTRY", table(l_view, "code_table_master").Rows[0]["code_table_type"]);
			table(l_view, "code_table").Select("code_table_key = 'SG'")[0]["value_1"] = "65";
			save(l_view);
			l_view.exitForm();

			DataTable l_saved = ClientInfo.CurrentDBEngine.retrieveTable("ClientInfo.GetCodeTable", row("code_table_type", "COUNTRY"));
			Assert.Equal("65", l_saved.Select("code_table_key = 'SG'")[0]["value_1"]);
		}

		[Fact]
		public void systemSettingKeysAreReadBackAndActInFunctionScreens()
		{
			UIViewSystemSetting l_view = show(new UIViewSystemSetting());
			// keySave is the editor for the save shortcut, and its btnSet opens the capture
			// dialog.
			UIShortcutKeyEdit l_save_key = find<UIShortcutKeyEdit>(l_view, "keySave");
			// the key-capture dialog takes the keys pressed (Ctrl+Shift+F1) and closes when one is released
			withDialogs(delegate(Form a_form) {
				UIShortcutKeyEditView l_capture = find<UIShortcutKeyEditView>(a_form, "UIShortcutKeyEditView");
				KeyEventArgs l_keys = new KeyEventArgs(Keys.F1 | Keys.Control | Keys.Shift);
				// OnKeyDown and OnKeyUp are protected on Control, so they are invoked by
				// reflection, with the same args used for both events.
				typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(l_capture, new object[] { l_keys });
				typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(l_capture, new object[] { l_keys });
			}, delegate { find<Button>(l_save_key, "btnSet").PerformClick(); });
			Assert.Equal("Ctrl+Shift+F1", l_save_key.KeyText);
			l_save_key.DataBindings["KeyText"].WriteValue(); // as leaving the editor does
			save(l_view);
			l_view.exitForm();

			// Reopening the screen reads the saved setting back from the server.
			l_view = show(new UIViewSystemSetting());
			Assert.Equal("Ctrl+Shift+F1", find<UIShortcutKeyEdit>(l_view, "keySave").KeyText);
			l_view.exitForm();

			UIViewCcy l_ccy = show(new UIViewCcy());
			table(l_ccy, "ccy").Select("ccy = 'USD'")[0]["rate"] = 7.75m;
			// Pressing the new key in another screen saves it, and the USD rate reaches the server
			// without the toolbar.
			withDialogs(answerOk, delegate { l_ccy.processFormKeyDown(l_ccy, new KeyEventArgs(Keys.F1 | Keys.Control | Keys.Shift)); });
			DataTable l_saved = ClientInfo.CurrentDBEngine.retrieveControlDataSet("CCY", new ParameterRow()).Tables["ccy"];
			Assert.Equal(7.75m, l_saved.Select("ccy = 'USD'")[0]["rate"]);
			Form l_form = l_ccy.FindForm();
			// Ctrl+Q closes the form, which leaves it disposed.
			l_ccy.processFormKeyDown(l_ccy, new KeyEventArgs(Keys.Q | Keys.Control));
			Assert.True(l_form.IsDisposed);
		}

		// the save key pressed while a box still holds its edit (the value reaches the record only when the
		// box is validated), after two boxes were ticked: every value is saved
		[Fact]
		public void saveKeyStoresTheEditOfTheFocusedBoxAndEveryTickedBox()
		{
			UIViewSystemSetting l_view = show(new UIViewSystemSetting());
			// Each box is focused before it is ticked, so moving focus to the next box validates
			// the previous one; the company name box is left holding an unvalidated edit.
			find<UICheckBox>(l_view, "cbTodayNews").Focus();
			find<UICheckBox>(l_view, "cbTodayNews").Checked = true;
			find<UICheckBox>(l_view, "cbLoadDesktop").Focus();
			find<UICheckBox>(l_view, "cbLoadDesktop").Checked = true;
			find<TextBox>(l_view, "txtCompanyName").Focus();
			find<TextBox>(l_view, "txtCompanyName").Text = "Saved By Key Ltd";
			// The configured save key is stored as text and parsed with KeysConverter, so the test
			// follows whatever key is set.
			Keys l_save = (Keys)new KeysConverter().ConvertFromInvariantString(ClientInfo.systemSetting()["save_key_code"].ToString());
			withDialogs(answerOk, delegate { l_view.processFormKeyDown(l_view, new KeyEventArgs(l_save)); });
			l_view.exitForm();

			DataRow l_saved = ClientInfo.CurrentDBEngine.retrieveControlDataSet("SYS_SETTING", new ParameterRow()).Tables["system_setting"].Rows[0];
			Assert.Equal("Saved By Key Ltd", l_saved["company_name"]);
			Assert.Equal("Y", l_saved["display_today_news"]);
			Assert.Equal("Y", l_saved["load_setting_on_login"]);
		}

		// the save key pressed while a grid cell is in edit, a key message to the cell's editor, stores the typed
		// text as the toolbar Save does; F12 stands for it, as no test can hold down Ctrl
		[Fact]
		public void saveKeyStoresTheTextOfTheGridCellInEdit()
		{
			UIViewCcy l_view = show(new UIViewCcy());
			UIGrid l_grid = find<UIGrid>(l_view, "grid");
			l_grid.Focus();
			DataTable l_ccy = table(l_view, "ccy");
			// The table's index of the USD row picks the grid row, and Cells[1] is the cell whose
			// text is checked in the name column at the end.
			l_grid.CurrentCell = l_grid.Rows[l_ccy.Rows.IndexOf(l_ccy.Select("ccy = 'USD'")[0])].Cells[1];
			l_grid.BeginEdit(true);
			l_grid.EditingControl.Text = "Dollar Fresh";
			object l_save = ClientInfo.systemSetting()["save_key_code"];
			// The shared settings object gets F12 for this test only and is restored in finally.
			ClientInfo.systemSetting()["save_key_code"] = "F12";
			// The message is addressed to the editing control's handle and carries F12 as its key.
			Message l_key = Message.Create(l_grid.EditingControl.Handle, 0x100, (IntPtr)Keys.F12, IntPtr.Zero);
			try
			{
				withDialogs(answerOk, delegate {
					// ProcessKeyMessage is protected, so reflection hands the message over as if
					// it came from the message loop.
					typeof(Control).GetMethod("ProcessKeyMessage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(l_grid.EditingControl, new object[] { l_key });
				});
			}
			finally
			{
				ClientInfo.systemSetting()["save_key_code"] = l_save;
			}
			l_view.exitForm();

			DataTable l_saved = ClientInfo.CurrentDBEngine.retrieveControlDataSet("CCY", new ParameterRow()).Tables["ccy"];
			Assert.Equal("Dollar Fresh", l_saved.Select("ccy = 'USD'")[0]["name"]);
		}

		[Fact]
		public void systemFeatureValueTakesEffectAtTheNextLogin()
		{
			// The current limit is kept so the end of the test can restore it.
			int l_max = ClientInfo.CurrentFeature.MaxLookupRecords;
			UIViewSystemFeature l_view = show(new UIViewSystemFeature());
			table(l_view, "system_feature").Select("feature_key = 'MaxLookupRecords'")[0]["feature_value"] = "1";
			save(l_view);
			l_view.exitForm();
			// Saving alone leaves the features already loaded unchanged.
			Assert.Equal(l_max, ClientInfo.CurrentFeature.MaxLookupRecords);

			login();
			// After the new login the limit is 1, so the search reports only the first record
			// found.
			Assert.Equal(1, ClientInfo.CurrentFeature.MaxLookupRecords);
			UIViewLookup l_lookup = UIViewLookup.createViewLookup("CODE_TABLE_TYPE", null, null);
			l_lookup.doSearch();
			// lblMsg must show the first-N message with N equal to 1.
			Assert.Equal(ClientInfo.msg("Msg.FirstNRecFound", "1"), find<Label>(l_lookup, "lblMsg").Text);

			l_view = show(new UIViewSystemFeature());
			table(l_view, "system_feature").Select("feature_key = 'MaxLookupRecords'")[0]["feature_value"] = l_max.ToString();
			save(l_view);
			l_view.exitForm();
			// Restores the original limit and reloads it so later tests see the usual value.
			login();
		}

		[Fact]
		public void backupAfterTheConfirmationLeavesACopyOnTheServer()
		{
			UIViewSystemBackup l_view = show(new UIViewSystemBackup());
			// Answering No to the confirmation must leave the backup folder absent or empty.
			withDialogs(delegate(Form a_form) { a_form.DialogResult = DialogResult.No; }, delegate { find<Button>(l_view, "btnBackup").PerformClick(); });
			string l_dir = Path.Combine(fixture.dir, "files/backup");
			Assert.False(Directory.Exists(l_dir) && Directory.GetFiles(l_dir).Length > 0);

			withDialogs(delegate(Form a_form) { a_form.DialogResult = DialogResult.Yes; }, delegate { find<Button>(l_view, "btnBackup").PerformClick(); });
			// Answering Yes runs the backup, and exactly one file matching the backup name pattern
			// appears.
			Assert.Single(Directory.GetFiles(l_dir, "standin-*.db"));
			l_view.exitForm();
		}

		[Fact]
		public void lookupSearchesWithItsCriteriaAndSaysWhenNothingIsFound()
		{
			DataRow l_row = null;
			// showLookup returns the picked row, and with COUNTRY as the criteria its description
			// is Countries.
			withDialogs(pickFirst, delegate { l_row = UIViewLookup.showLookup(null, "CODE_TABLE_TYPE", row("code_table_type", "COUNTRY")); });
			Assert.Equal("Countries", l_row["description"]);

			// A type that matches nothing makes the search report zero records through
			// Msg.RecFound.
			UIViewLookup l_lookup = UIViewLookup.createViewLookup("CODE_TABLE_TYPE", row("code_table_type", "NONE"), null);
			l_lookup.doSearch();
			Assert.Equal(ClientInfo.msg("Msg.RecFound", "0"), find<Label>(l_lookup, "lblMsg").Text);
		}

		[Fact]
		public void lookupMultiSelectTakesTheChosenRowsAndAddRowsSkipsThosePresent()
		{
			int l_count = ClientInfo.lookupTable("CCY", null, null).Rows.Count;
			IList l_rows = null;
			withDialogs(pickAll, delegate { l_rows = UIViewLookup.showLookupMultiSelect(null, "CCY"); });
			// Selecting all rows returns one entry for each row of the lookup.
			Assert.Equal(l_count, l_rows.Count);

			DataTable l_dest = new DataTable("ccy");
			l_dest.Columns.Add("ccy");
			l_dest.Columns.Add("name");
			// the row already present is the lookup's first
			string l_first = ClientInfo.lookupTable("CCY", null, null).Rows[0]["ccy"].ToString();
			l_dest.Rows.Add(l_first, "");
			DataRow[] l_added = null;
			// selectDataRow adds only the rows whose ccy is not yet in l_dest, copying ccy and
			// name. With 5 currencies and one already present, 4 rows are added and the table ends
			// with 5, each currency once.
			withDialogs(pickAll, delegate { l_added = UIViewLookup.selectDataRow(null, "CCY", null, l_dest, "ccy", "ccy,name"); });
			Assert.Equal(l_count - 1, l_added.Length);
			Assert.Single(l_dest.Select("ccy = '" + l_first + "'"));
			Assert.Equal(l_count, l_dest.Rows.Count);
		}
	}
}

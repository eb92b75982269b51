/*
 * Security administration through the screens' own code against the stand-in server: the own
 * password change (from the menu and forced at login), the lock screen, users, password reset, user groups,
 * password policy and forced logout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using lib.data;
using lib.info;
using lib.security;
using lib.service;
using lib.ui.appform;
using lib.ui.control;
using lib.ui.form;
using Xunit;

namespace tests
{
	/// <summary>
	/// The fixture's server is shared by every test in the class and users are not removed between
	/// tests. Each test therefore works on its own user codes, and tests that change a system
	/// feature set it back in finally.
	/// </summary>
	[Collection("WinForms")]
	public class SecurityTests : IClassFixture<StandInServerFixture>
	{
		StandInServerFixture fixture;

		public SecurityTests(StandInServerFixture a_fixture)
		{
			fixture = a_fixture;
		}

		static ISecurityService security
		{
			// Looked up from ObjectRepository on each use rather than kept.
			get { return (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY); }
		}

		// a user as UIViewUser saves one (the users row, then the password and its flags), made by ADMIN
		void newUser(string a_user, string a_pwd, bool a_force_change)
		{
			// ADMIN is logged in first, since the users row and the password are written in its
			// session.
			fixture.login("ADMIN", "admin123");
			DataTable l_users = new DataTable("users");
			l_users.Columns.Add("user_code");
			l_users.Columns.Add("name");
			// The row is left Added, so the transaction inserts it; the name equals the code,
			// which the group test reads back as the member's name.
			l_users.Rows.Add(a_user, a_user);
			Transaction l_tran = new Transaction();
			l_tran.addDataTable(l_users);
			ClientInfo.CurrentDBEngine.executeTransaction(l_tran);
			security.setPassword("DEFAULT", a_user, a_pwd);
			PasswordInfo l_info = new PasswordInfo();
			l_info.forceChangePassword = a_force_change;
			security.setPasswordInfo("DEFAULT", a_user, l_info);
		}

		// runs a_act while a timer answers each modal dialog it opens, a tick after it shows: a lookup is
		// searched and its first row taken, any other dialog (a message box) is answered a_answer by its
		// button; returns how many message boxes it answered
		static int answering(DialogResult a_answer, Action a_act)
		{
			int l_boxes = 0;
			// Counts the ticks each modal window has been seen visible. Acting only on the second
			// tick handles each window exactly once, one tick of 50 ms or more after it first
			// shows.
			Dictionary<Form, int> l_seen = new Dictionary<Form, int>();
			Timer l_timer = new Timer();
			l_timer.Interval = 50;
			l_timer.Tick += delegate {
				List<Form> l_forms = new List<Form>();
				foreach (Form l_form in Application.OpenForms) l_forms.Add(l_form);
				foreach (Form l_form in l_forms)
				{
					if (!l_form.Modal || !l_form.Visible) continue;
					int l_ticks;
					l_seen.TryGetValue(l_form, out l_ticks);
					l_seen[l_form] = ++l_ticks;
					if (l_ticks != 2) continue;
					// A window holding gridLookup is a lookup: it is searched and closed with its
					// first row, and it is not counted.
					if (l_form.Controls.Find("gridLookup", true).Length > 0)
					{
						click(l_form, "btnSearch");
						click(l_form, "btnOk");
						continue;
					}
					l_boxes++;
					// Clicks the button carrying a_answer; if none did, or the click left the
					// window open, setting DialogResult closes it.
					foreach (Control l_button in l_form.Controls)
						if (l_button is Button && ((Button)l_button).DialogResult == a_answer) ((Button)l_button).PerformClick();
					if (l_form.Visible) l_form.DialogResult = a_answer;
				}
			};
			l_timer.Start();
			try
			{
				a_act();
			}
			finally
			{
				l_timer.Stop();
				l_timer.Dispose();
			}
			return l_boxes;
		}

		// what the program logged while a_act ran
		static string logged(Action a_act)
		{
			// Console.Out is process-wide, so anything written to the console while a_act runs is
			// captured; it is restored in finally even when a_act throws.
			TextWriter l_out = Console.Out;
			StringWriter l_log = new StringWriter();
			Console.SetOut(l_log);
			try
			{
				a_act();
			}
			finally
			{
				Console.SetOut(l_out);
			}
			return l_log.ToString();
		}

		static T find<T>(Control a_root, string a_name) where T : Control
		{
			return (T)a_root.Controls.Find(a_name, true)[0];
		}

		static void click(Control a_root, string a_button)
		{
			find<Button>(a_root, a_button).PerformClick();
		}

		static void type(Control a_root, string a_box, string a_text)
		{
			// Sets Text only and raises no Validating event, unlike typeIn.
			find<Control>(a_root, a_box).Text = a_text;
		}

		// the view in the form the program shows it in, shown so that its buttons click
		static UIForm show(UIView a_view)
		{
			UIForm l_form = UIForm.createForm(a_view);
			l_form.Show();
			return l_form;
		}

		// a box ticked (on its tab page, chosen first) or typed into, then left, which validates it and so
		// writes its value into the record
		static void tick(Control a_root, string a_box)
		{
			TabPage l_page = find<UICheckBox>(a_root, a_box).Parent as TabPage;
			// When the box sits directly on a tab page, that page is selected before the box is
			// ticked.
			if (l_page != null) ((TabControl)l_page.Parent).SelectedTab = l_page;
			find<UICheckBox>(a_root, a_box).Checked = true;
			leave(find<Control>(a_root, a_box));
		}

		static void typeIn(Control a_root, string a_box, string a_text)
		{
			type(a_root, a_box, a_text);
			leave(find<Control>(a_root, a_box));
		}

		static void leave(Control a_box)
		{
			// Raises the protected OnValidating through reflection with a fresh CancelEventArgs.
			// This runs the box's Validating handlers without moving focus, and any Cancel they
			// set is ignored.
			typeof(Control).GetMethod("OnValidating", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(a_box, new object[] { new CancelEventArgs() });
		}

		static void check(UITreeView a_tree, string a_func_code)
		{
			// Every node matching the function code is ticked; null entries in the list are
			// skipped.
			foreach (UITreeNode l_node in a_tree.getAllChildTreeNodes())
				if (l_node != null && l_node.id == a_func_code) l_node.Checked = true;
		}

		// the data-entry screens with their tasks and tables at hand
		class UserView : UIViewUser
		{
			public DataSet data { get { return dataSet; } }
			public void run(string a_task)
			{
				// Maps a task name to its toolbar task; any name not listed, such as Reset, runs
				// taskResetPwd.
				performTask(a_task == "New" ? tbNew : a_task == "Save" ? tbSave : a_task == "Delete" ? tbDelete : a_task == "Open" ? tbOpen : taskResetPwd);
			}
			public bool deleteVisible { get { return tbDelete.visible; } }
		}

		class UserResetView : UIViewUserReset
		{
			public DataSet data { get { return dataSet; } }
			public void save() { performTask(tbSave); }
			public bool deleteVisible { get { return tbDelete.visible; } }
		}

		class UserGroupView : UIViewUserGroup
		{
			public DataSet data { get { return dataSet; } }
			public void clear() { performTask(tbNew); }
			public void save() { performTask(tbSave); }
		}

		class PolicyView : UIViewPasswordPolicy
		{
			public DataSet data { get { return dataSet; } }
			public void save() { performTask(tbSave); }
		}

		// the record of the key, opened as the screen's key search does
		static void openByKey(UIControlFormView a_view, string a_column, string a_key)
		{
			// A one-column key row, searched as the screen's key search does, loads the matching
			// record into the view's dataSet.
			ParameterRow l_key = new ParameterRow();
			l_key.addParameter(a_column, a_key);
			a_view.DataSetControl.searchByKeyFields(l_key);
		}

		[Fact]
		public void changePasswordRefusesWrongOldEmptyOrMismatchedAndClearsTheForcedChange()
		{
			newUser("T13", "first123", true);
			// The forced change flag set by newUser comes back from the login.
			Assert.True(fixture.login("T13", "first123").forceChangePassword);
			UIViewChangePassword l_view = new UIViewChangePassword();
			UIForm l_form = show(l_view);

			// Three refusals, each shown in one message box: first the old password is wrong, then
			// the new one is empty, then second13 differs from the retyped second12. The error
			// keys are read from the console output.
			string l_log = logged(() => Assert.Equal(3, answering(DialogResult.OK, () => {
				type(l_view, "txtOldPwd", "wrong123");
				type(l_view, "txtNewPwd", "second12");
				type(l_view, "txtRetypePwd", "second12");
				click(l_view, "btnOK");
				type(l_view, "txtNewPwd", "");
				click(l_view, "btnOK");
				type(l_view, "txtNewPwd", "second13");
				click(l_view, "btnOK");
			})));
			Assert.Contains("Error.InvalidPassword", l_log);
			Assert.Contains("Error.NullValue", l_log);
			Assert.Contains("Error.DifferentPwd", l_log);
			// DialogResult None means the window stayed open after every refusal.
			Assert.Equal(DialogResult.None, l_form.DialogResult);

			type(l_view, "txtOldPwd", "first123");
			type(l_view, "txtRetypePwd", "second13");
			// With the right old password and matching new ones, the window closes with OK.
			answering(DialogResult.OK, () => click(l_view, "btnOK"));
			Assert.Equal(DialogResult.OK, l_form.DialogResult);
			Assert.False(fixture.login("T13", "second13").forceChangePassword);
			Assert.Contains("Error.InvalidPassword", Assert.ThrowsAny<Exception>(() => fixture.login("T13", "first123")).ToString());
		}

		[Fact]
		public void lockScreenUnlocksWithTheUsersPasswordOnly()
		{
			newUser("T08", "lock1234", false);
			fixture.login("T08", "lock1234");
			UIViewLockScreen l_view = new UIViewLockScreen();
			UIForm l_form = show(l_view);

			type(l_view, "txtPwd", "admin123");
			Assert.Equal(1, answering(DialogResult.OK, () => click(l_view, "btnOK")));
			Assert.Equal(DialogResult.None, l_form.DialogResult);

			type(l_view, "txtPwd", "lock1234");
			// No timer is needed here: the right password closes the window with OK.
			click(l_view, "btnOK");
			Assert.Equal(DialogResult.OK, l_form.DialogResult);
		}

		[Fact]
		public void userIsCreatedWithRightsGroupAndRemarkThenEditedReopenedAndDeleted()
		{
			fixture.login("ADMIN", "admin123");
			UserView l_view = new UserView();
			UIForm.createForm(l_view);
			l_view.run("New");
			DataRow l_user = l_view.data.Tables["users"].Rows[0];
			// A new user starts with user_status A.
			Assert.Equal("A", l_user["user_status"]);
			l_user["user_code"] = "T14";
			l_user["name"] = "Fourteen";
			check(find<UITreeView>(l_view, "funcTree"), "SEC.ForceLogout");
			// The array fills usergroup_member's columns in order, group code then name.
			l_view.data.Tables["usergroup_member"].Rows.Add(new object[] { "STAFF", "Staff" });
			DataRow l_remark = l_view.data.Tables["user_remark"].NewRow();
			l_remark["remark_code"] = "DEPT";
			l_remark["remark"] = "Sales";
			l_view.data.Tables["user_remark"].Rows.Add(l_remark);
			type(l_view, "txtNewPwd", "pass1414");
			type(l_view, "txtRetypePwd", "pass1414");
			answering(DialogResult.OK, () => l_view.run("Save"));

			openByKey(l_view, "user_code", "T14");
			Assert.Equal("Fourteen", l_view.data.Tables["users"].Rows[0]["name"]);
			Assert.Equal("STAFF", l_view.data.Tables["usergroup_member"].Rows[0]["usergroup_code"]);
			Assert.Equal("SEC.ForceLogout", l_view.data.Tables["user_access"].Rows[0]["func_code"]);
			// The remark's name is the DEPT lookup text, not the typed Sales.
			Assert.Equal(ClientInfo.msg("Lookup.USER_REMARK.DEPT"), l_view.data.Tables["user_remark"].Rows[0]["name"]);
			l_view.data.Tables["users"].Rows[0]["license_type"] = "AGENT";
			type(l_view, "txtNewPwd", "pass1515");
			// pass1515 against the retyped pass1414 is refused with an exception from the task
			// itself, not through a message box.
			Assert.Contains("Error.DifferentPwd", Assert.ThrowsAny<Exception>(() => l_view.run("Save")).ToString());
			// With the new password emptied, the save leaves the password as pass1414, which the
			// login below uses.
			type(l_view, "txtNewPwd", "");
			find<UICheckBox>(l_view, "cbPwdNeverExpire").Checked = true;
			answering(DialogResult.OK, () => l_view.run("Save"));

			fixture.login("T14", "pass1414");
			DataTable l_menu = security.getUserAccessFunction("eng");
			Assert.NotEmpty(l_menu.Select("func_code = 'SEC.ForceLogout'"));
			// SYS.LockScreen is listed too, although only SEC.ForceLogout was ticked.
			Assert.NotEmpty(l_menu.Select("func_code = 'SYS.LockScreen'"));
			Assert.True(security.getPasswordInfo("DEFAULT", "T14").passwordNeverExpired);

			fixture.login("ADMIN", "admin123");
			openByKey(l_view, "user_code", "T14");
			Assert.Equal("AGENT", l_view.data.Tables["users"].Rows[0]["license_type"]);
			// Delete asks for confirmation, answered Yes.
			answering(DialogResult.Yes, () => l_view.run("Delete"));
			ParameterRow l_key = new ParameterRow();
			l_key.addParameter("user_code", "T14");
			Assert.Equal(0, ClientInfo.CurrentDBEngine.retrieveControlDataSet("USER", l_key).Tables["users"].Rows.Count);
		}
			[Fact]
		public void lockedUserIsResetAndAWebUserGetsTheInternetPolicy()
		{
			newUser("T14L", "lockd123", false);
			// Five wrong logins leave the user locked, as the status label shows below.
			for (int i = 0; i < 5; i++) Assert.ThrowsAny<Exception>(() => fixture.login("T14L", "wrong123"));
			// Switched on before ADMIN logs in, because features apply from the next login. It is
			// switched off again in finally so later tests keep the default policy.
			SetFeature("UseInternetPwdPolicyForWebUser", "Y");
			try
			{
				fixture.login("ADMIN", "admin123");
				UserView l_view = new UserView();
				UIForm.createForm(l_view);
				openByKey(l_view, "user_code", "T14L");
				Assert.StartsWith(ClientInfo.msg("Status") + " : Locked", find<Label>(l_view, "lblLoginStatus").Text);
				// Reset asks Yes or No; after it the status label is empty.
				answering(DialogResult.Yes, () => l_view.run("Reset"));
				Assert.Equal("", find<Label>(l_view, "lblLoginStatus").Text ?? "");

				// abcdef1 meets DEFAULT (6 long, 1 digit), not INTERNET (8 long, 2 digits)
				l_view.data.Tables["users"].Rows[0]["license_type"] = "WEB";
				type(l_view, "txtNewPwd", "abcdef1");
				type(l_view, "txtRetypePwd", "abcdef1");
				// The WEB license puts the user under the INTERNET policy, so the 7-character
				// password fails its minimum length.
				Assert.Contains("Error.PasswordPolicyMinLength", Assert.ThrowsAny<Exception>(() => l_view.run("Save")).ToString());
			}
			finally
			{
				SetFeature("UseInternetPwdPolicyForWebUser", "N");
			}
			// Reset unlocked the user and the refused save left the password unchanged, so the
			// first password logs in.
			fixture.login("T14L", "lockd123");
		}

		// a system feature set as the feature screen saves it; it applies from the next login
		static void SetFeature(string a_key, string a_value)
		{
			DataTable l_table = new DataTable("system_feature");
			l_table.Columns.Add("feature_key");
			l_table.Columns.Add("feature_value");
			l_table.Rows.Add(a_key, "");
			l_table.AcceptChanges();
			// The row was accepted with an empty value, so this change marks it Modified and the
			// transaction updates the existing feature rather than inserting one.
			l_table.Rows[0]["feature_value"] = a_value;
			Transaction l_tran = new Transaction();
			l_tran.addDataTable(l_table);
			ClientInfo.CurrentDBEngine.executeTransaction(l_tran);
		}

		[Fact]
		public void userResetLeavesOnlyThePasswordEditableAndStoresIt()
		{
			newUser("T15", "reset123", false);
			UserResetView l_view = new UserResetView();
			UIForm.createForm(l_view);
			// The reset screen hides Delete even before any record is loaded.
			Assert.False(l_view.deleteVisible);
			openByKey(l_view, "user_code", "T15");
			// Only the password boxes stay editable; the name is read-only.
			Assert.True(find<UITextBox>(l_view, "txtName").ReadOnly);
			Assert.False(find<UITextBox>(l_view, "txtNewPwd").ReadOnly);
			type(l_view, "txtNewPwd", "reset456");
			type(l_view, "txtRetypePwd", "reset456");
			answering(DialogResult.OK, () => l_view.save());
			// Logging in with the new password shows it was stored.
			fixture.login("T15", "reset456");
		}

		[Fact]
		public void userGroupWithMemberAndRightsGivesTheMemberItsFunctionsAtTheNextLogin()
		{
			newUser("T16", "group123", false);
			UserGroupView l_view = new UserGroupView();
			UIForm.createForm(l_view);
			l_view.clear();
			// tbNew gives one empty group row to fill.
			DataRow l_group = l_view.data.Tables["usergroup"].Rows[0];
			l_group["usergroup_code"] = "G16";
			l_group["name"] = "Group 16";
			DataRow l_member = l_view.data.Tables["usergroup_member"].NewRow();
			// Only the user code is set; reopening shows T16 as the member's name because newUser
			// gave the user that name.
			l_member["user_code"] = "T16";
			l_view.data.Tables["usergroup_member"].Rows.Add(l_member);
			check(find<UITreeView>(l_view, "funcTree"), "SEC.PasswordPolicy");
			answering(DialogResult.OK, () => l_view.save());

			openByKey(l_view, "usergroup_code", "G16");
			Assert.Equal("T16", l_view.data.Tables["usergroup_member"].Rows[0]["name"]);
			Assert.Equal("SEC.PasswordPolicy", l_view.data.Tables["usergroup_access"].Rows[0]["func_code"]);
			// The group's function reaches the member at its next login.
			fixture.login("T16", "group123");
			Assert.NotEmpty(security.getUserAccessFunction("eng").Select("func_code = 'SEC.PasswordPolicy'"));
		}

		[Fact]
		public void passwordPolicyEditedOnTheScreenLimitsTheNextPasswordChange()
		{
			newUser("T17", "policy12", false);
			PolicyView l_view = new PolicyView();
			// Opening the policy screen may show a message box, so it is done inside answering.
			answering(DialogResult.OK, () => UIForm.createForm(l_view));
			DataRow l_policy = l_view.data.Tables["password_policy"].Rows[0];
			Assert.Equal("DEFAULT", l_policy["policy_code"]);
			l_policy["max_pwd_length"] = 12m;
			answering(DialogResult.OK, () => l_view.save());

			// policy1234567 has 13 characters, one over the new maximum of 12; policy345 has 9 and
			// is accepted.
			Exception l_error = Assert.ThrowsAny<Exception>(() => security.setPassword("DEFAULT", "T17", "policy1234567"));
			Assert.Contains("Error.PasswordPolicyMaxLength", l_error.ToString());
			security.setPassword("DEFAULT", "T17", "policy345");
		}

		// the ticks of Users, User Groups and Password Policy are stored as the Y the server and the screens read
		[Fact]
		public void ticksOfUsersGroupsAndPolicyAreStoredAsYAndTakeEffect()
		{
			newUser("T19", "member19", false);
			// Switched on before ADMIN's login below and off again in finally.
			SetFeature("CheckPasswordAlphanumeric", "Y");
			List<Form> l_forms = new List<Form>();
			try
			{
				fixture.login("ADMIN", "admin123");
				UserView l_user = new UserView();
				l_forms.Add(show(l_user));
				l_user.run("New");
				// typeIn, unlike type, leaves each box, so the values are written into the record
				// before Save.
				typeIn(l_user, "txtCode", "T19A");
				typeIn(l_user, "txtName", "All functions");
				tick(l_user, "cbAllFunc");
				tick(l_user, "cbDisableReportSave");
				typeIn(l_user, "txtNewPwd", "allfunc1");
				typeIn(l_user, "txtRetypePwd", "allfunc1");
				answering(DialogResult.OK, () => l_user.run("Save"));
				ParameterRow l_key = new ParameterRow();
				l_key.addParameter("user_code", "T19A");
				// The disable report save tick is stored as Y.
				Assert.Equal("Y", ClientInfo.CurrentDBEngine.retrieveControlDataSet("USER", l_key).Tables["users"].Rows[0]["disable_report_save"]);

				UserGroupView l_group = new UserGroupView();
				l_forms.Add(show(l_group));
				l_group.clear();
				typeIn(l_group, "txtCode", "G19");
				typeIn(l_group, "txtName", "Group 19");
				DataRow l_member = l_group.data.Tables["usergroup_member"].NewRow();
				l_member["user_code"] = "T19";
				l_group.data.Tables["usergroup_member"].Rows.Add(l_member);
				tick(l_group, "cbAllFunc");
				answering(DialogResult.OK, () => l_group.save());

				PolicyView l_policy = new PolicyView();
				answering(DialogResult.OK, () => l_forms.Add(show(l_policy)));
				tick(l_policy, "cbChangePwd");
				tick(l_policy, "cbCheckPasswordAlphanumeric");
				answering(DialogResult.OK, () => l_policy.save());
				Assert.Equal("Y", l_policy.data.Tables["password_policy"].Rows[0]["change_pwd_on_next_login"]);

				fixture.login("T19A", "allfunc1");
				Assert.NotEmpty(security.getUserAccessFunction("eng").Select("func_code = 'SEC.ForceLogout'"));
				// The held print setting is cleared so DisableReportPrint is read for T19A, which
				// had only save ticked.
				ClientInfo._disableReportPrint = null;
				Assert.NotEqual("Y", ClientInfo.DisableReportPrint);
				Assert.Equal("Y", ClientInfo.DisableReportSave);
				// T19 gets SEC.ForceLogout only through G19, which has all functions.
				fixture.login("T19", "member19");
				Assert.NotEmpty(security.getUserAccessFunction("eng").Select("func_code = 'SEC.ForceLogout'"));
				// The hyphen makes member-19 fail the alphanumeric check.
				Exception l_error = Assert.ThrowsAny<Exception>(() => security.setPassword("DEFAULT", "T19", "member-19"));
				Assert.Contains("Error.PasswordPolicyAlphanumeric", l_error.ToString());
			}
			finally
			{
				// The windows are disposed and the feature set back even when a check fails.
				l_forms.ForEach(f => f.Dispose());
				SetFeature("CheckPasswordAlphanumeric", "N");
			}
		}

		// a user saved without its code is refused, and nothing is written, as a database that keeps its keys does
		[Fact]
		public void userSavedWithoutItsCodeIsRefusedAndNothingIsWritten()
		{
			fixture.login("ADMIN", "admin123");
			UserView l_view = new UserView();
			UIForm.createForm(l_view);
			l_view.run("New");
			l_view.data.Tables["users"].Rows[0]["name"] = "No code";
			// The refusal names the missing user_code column.
			Assert.Contains("user_code", Assert.ThrowsAny<Exception>(() => l_view.run("Save")).Message);
			// No row with a null code or the typed name exists, so nothing was written.
			Assert.Empty(ClientInfo.CurrentDBEngine.retrieveLookupTable("USER", new ParameterRow(), new SqlParameterRow()).Select("user_code is null or name = 'No code'"));
		}

		[Fact]
		public void forceLogoutEndsTheChosenSessionAndTheServerRefusesItsNextCall()
		{
			newUser("T18", "force123", false);
			// T18's session is kept so it can be ended and then used again.
			lib.security.SecuritySession l_target = fixture.login("T18", "force123").session;
			fixture.login("ADMIN", "admin123");
			UIViewForceLogout l_view = new UIViewForceLogout();
			show(l_view);
			UIGrid l_grid = find<UIGrid>(l_view, "gridSess");
			// Only the row of T18's session is selected, matched through the DataRowView bound to
			// each grid row; rows with no bound item are skipped.
			l_grid.ClearSelection();
			foreach (DataGridViewRow l_row in l_grid.Rows)
				if (l_row.DataBoundItem != null && ((DataRowView)l_row.DataBoundItem)["session_id"].ToString() == l_target.session_id)
					l_row.Selected = true;
			Assert.Single(l_grid.getSelectedRows());

			// Logout asks for confirmation, answered Yes, and the grid then drops T18's session
			// while still listing ADMIN's.
			answering(DialogResult.Yes, () => click(l_view, "btnLogout"));
			Assert.Empty(((DataTable)l_grid.DataSource).Select("session_id = '" + l_target.session_id + "'"));
			Assert.NotEmpty(((DataTable)l_grid.DataSource).Select("user_code = 'ADMIN'"));
			// The client switches to T18's ended session, so its next server call is refused with
			// Error.SessionExpired.
			AppInfo.DefaultSecuritySession = l_target.createClientSecuritySession();
			Assert.Contains("Error.SessionExpired", Assert.ThrowsAny<Exception>(() => security.getUserRemarks()).ToString());
		}
	}
}

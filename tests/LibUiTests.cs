/*
 * lib.ui: the function menu built from the function table, and every screen of appform/ and form/
 * constructs (WinForms: run under xvfb-run).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using lib.info;
using lib.security;
using lib.ui.control;
using lib.ui.util;
using Xunit;

namespace tests
{
	// WinForms under Mono is not safe across threads: the classes that build controls share one collection
	[Collection("WinForms")]
	public class LibUiTests
	{
		/// <summary>
		/// Tests the lib.ui helpers and screen construction. functionTable feeds
		/// UILib.constructFunctionHierachy, and texts reads the resulting menu levels back. A
		/// WinForms timer watches showAutoClosesMessage and reads the label of the modal form it
		/// opens. setControlsReadOnly is applied to a panel with nested controls and then reversed.
		/// The last test sets a session and a feature cache the way a login would, then creates and
		/// disposes each parameterless Control type in the appform and form namespaces, and puts
		/// the previous AppInfo.DefaultSecuritySession back before asserting.
		/// </summary>
		static DataTable functionTable()
		{
			// Only seq is an int column and the rest are strings, so an empty parent_menu_id or
			// func_code is an empty string, not DBNull.
			DataTable l_table = new DataTable("sys_function");
			foreach (string l_col in new string[] { "menu_id", "parent_menu_id", "seq", "func_code", "name" })
				l_table.Columns.Add(l_col, l_col == "seq" ? typeof(int) : typeof(string));
			// rows out of order: the menu follows seq, and a child may come before its folder
			l_table.Rows.Add("12", "10", 3, "SYS.UserGroup", "User Groups");
			// The empty parent makes Security a top-level folder, and its empty func_code is
			// expected to come out as an empty id.
			l_table.Rows.Add("10", "", 1, "", "Security");
			l_table.Rows.Add("11", "10", 1, "SYS.User", "Users");
			// The row named "-" has seq 2, so it becomes the separator between Users (seq 1) and
			// User Groups (seq 3).
			l_table.Rows.Add("13", "10", 2, "", "-");
			l_table.Rows.Add("20", "", 2, "", "Reports");
			// Daily is a folder inside Reports that holds Cash Position, which gives a third level
			// of nesting.
			l_table.Rows.Add("21", "20", 1, "", "Daily");
			l_table.Rows.Add("22", "21", 1, "RPT.Cash", "Cash Position");
			return l_table;
		}

		[Fact]
		public void constructFunctionHierachy_builds_nested_menu_with_separators()
		{
			// The root is a bare UIMenuItem, and the function fills its MenuItems collection in
			// place.
			UIMenuItem l_root = new UIMenuItem();
			UILib.constructFunctionHierachy(functionTable(), l_root);

			// The top level follows seq, Security (1) before Reports (2), even though a Security
			// child row was added first.
			Assert.Equal(new[] { "Security", "Reports" }, texts(l_root));
			UIMenuItem l_security = (UIMenuItem)l_root.MenuItems[0];
			Assert.Equal("", l_security.id);
			Assert.Equal(new[] { "Users", "-", "User Groups" }, texts(l_security));
			Assert.Equal("SYS.UserGroup", ((UIMenuItem)l_security.MenuItems[2]).id);
			// The path is Reports, then Daily, then Cash Position, and each lower folder has
			// exactly one child, hence index 0 twice.
			UIMenuItem l_cash = (UIMenuItem)l_root.MenuItems[1].MenuItems[0].MenuItems[0];
			Assert.Equal("RPT.Cash", l_cash.id);
			Assert.Equal("Cash Position", l_cash.Text);
		}

		[Fact]
		public void constructFunctionHierachy_refuses_unknown_parent()
		{
			DataTable l_table = functionTable();
			// Parent 99 matches no menu_id, so building must fail with a message naming it; the
			// target here is a UITreeNode rather than a menu item.
			l_table.Rows.Add("30", "99", 1, "X.Lost", "Lost");
			Exception l_e = Assert.Throws<Exception>(() => UILib.constructFunctionHierachy(l_table, new UITreeNode()));
			Assert.Contains("99", l_e.Message);
		}

		[Fact]
		public void showAutoClosesMessage_shows_the_message_modally_and_closes_by_itself()
		{
			string l_shown = null;
			// A Windows Forms timer ticks on the UI thread, so it keeps firing while
			// showAutoClosesMessage runs its modal loop.
			Timer l_timer = new Timer();
			l_timer.Interval = 100;
			l_timer.Tick += (s, e) => {
				// Each tick reads the label of every open modal form, so the last tick before
				// closing leaves its text in l_shown.
				foreach (Form l_form in Application.OpenForms)
					if (l_form.Modal) l_shown = l_form.Controls[0].Controls.Find("lblMessage", true)[0].Text;
			};
			l_timer.Start();
			DateTime l_start = DateTime.Now;
			// No tick closes the form, so the call must return by itself; the elapsed time is
			// checked to lie between 1 and 5 seconds.
			UILib.showAutoClosesMessage(null, "Logged out by the administrator", 1);
			l_timer.Stop();
			Assert.Equal("Logged out by the administrator", l_shown);
			Assert.InRange((DateTime.Now - l_start).TotalSeconds, 1, 5);
		}

		[Fact]
		public void setControlsReadOnly_locks_inputs_and_grids_but_not_buttons_and_unlocks_to_the_grid_settings()
		{
			UIPanel l_panel = new UIPanel();
			UITextBox l_text = new UITextBox();
			UICheckBox l_check = new UICheckBox();
			UIButton l_button = new UIButton();
			UIGrid l_grid = new UIGrid();
			// Delete is turned off in the grid's own attributes, so the unlock step can be seen to
			// restore them rather than enable everything.
			l_grid.gridAttribute.allowDelete = false;
			l_panel.Controls.AddRange(new Control[] { l_text, l_check, l_button });
			// The grid sits inside a GroupBox, so the lock must walk nested containers and not
			// only the panel's direct children.
			l_panel.Controls.Add(new GroupBox());
			l_panel.Controls[3].Controls.Add(l_grid);

			// With a null exclusion list, text boxes, check boxes and the grid are locked while
			// buttons stay enabled.
			UILib.setControlsReadOnly(l_panel, null, true);
			Assert.True(l_text.ReadOnly);
			Assert.True(l_check.ReadOnly);
			Assert.True(l_button.Enabled);
			Assert.Equal(InheritableBoolean.False, l_grid.AllowEdit);

			// Unlocking with l_text excluded leaves it read-only, and the grid's AllowEdit and
			// AllowDelete come back from gridAttribute.
			UILib.setControlsReadOnly(l_panel, new Control[] { l_text }, false);
			Assert.True(l_text.ReadOnly);
			Assert.False(l_check.ReadOnly);
			Assert.Equal(InheritableBoolean.True, l_grid.AllowEdit);
			Assert.Equal(InheritableBoolean.False, l_grid.AllowDelete);
		}

		/// <summary>
		/// Collects the Text of each direct child item in order, for comparing one menu level with
		/// an expected array.
		/// </summary>
		static string[] texts(MenuItem a_menu)
		{
			List<string> l_list = new List<string>();
			foreach (MenuItem l_item in a_menu.MenuItems) l_list.Add(l_item.Text);
			return l_list.ToArray();
		}

		[Fact]
		public void every_screen_of_appform_and_form_constructs()
		{
			// what a login leaves behind for the screens that read it when built: the session, the
			// system features and the user's report flags
			ClientSecuritySession l_before = AppInfo.DefaultSecuritySession;
			// site_id is the only field set; any screen that reads the session while it is
			// constructed sees this object.
			ClientSecuritySession l_session = new ClientSecuritySession();
			l_session.site_id = "HK";
			AppInfo.DefaultSecuritySession = l_session;
			// An empty system_feature table is enough for the preload cache that screens read
			// features from.
			DataTable l_features = new DataTable("system_feature");
			l_features.Columns.Add("feature_key");
			l_features.Columns.Add("feature_value");
			Hashtable l_preload = new Hashtable();
			l_preload["system_feature"] = l_features;
			ClientInfo.initStationPreloadCache(l_preload);
			ClientInfo.DisableReportSave = "N";
			ClientInfo.DisableReportPrint = "N";

			List<string> l_failed = new List<string>();
			int l_count = 0;
			// Types outside the two namespaces, non-controls, abstract types and types without a
			// public parameterless constructor are skipped and not counted.
			foreach (Type l_type in typeof(UIView).Assembly.GetTypes())
			{
				if ((l_type.Namespace != "lib.ui.appform" && l_type.Namespace != "lib.ui.form")
					|| !typeof(Control).IsAssignableFrom(l_type) || l_type.IsAbstract || l_type.GetConstructor(Type.EmptyTypes) == null)
					continue;
				l_count++;
				try
				{
					// Each screen is created and disposed at once. A constructor error arrives
					// wrapped in TargetInvocationException, and recording its inner exception lets
					// the sweep go on past one failure.
					using (Control l_screen = (Control)Activator.CreateInstance(l_type)) { }
				}
				catch (TargetInvocationException l_e)
				{
					l_failed.Add(l_type.Name + ": " + l_e.InnerException);
				}
			}
			AppInfo.DefaultSecuritySession = l_before;
			// The count guards against a filter that matches too few types and would let the sweep
			// pass without testing anything.
			Assert.True(l_count > 50, "screens found: " + l_count);
			Assert.True(l_failed.Count == 0, string.Join("\n", l_failed));
		}
	}
}

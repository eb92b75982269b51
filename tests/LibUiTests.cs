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
		static DataTable functionTable()
		{
			DataTable l_table = new DataTable("sys_function");
			foreach (string l_col in new string[] { "menu_id", "parent_menu_id", "seq", "func_code", "name" })
				l_table.Columns.Add(l_col, l_col == "seq" ? typeof(int) : typeof(string));
			// rows out of order: the menu follows seq, and a child may come before its folder
			l_table.Rows.Add("12", "10", 3, "SYS.UserGroup", "User Groups");
			l_table.Rows.Add("10", "", 1, "", "Security");
			l_table.Rows.Add("11", "10", 1, "SYS.User", "Users");
			l_table.Rows.Add("13", "10", 2, "", "-");
			l_table.Rows.Add("20", "", 2, "", "Reports");
			l_table.Rows.Add("21", "20", 1, "", "Daily");
			l_table.Rows.Add("22", "21", 1, "RPT.Cash", "Cash Position");
			return l_table;
		}

		[Fact]
		public void constructFunctionHierachy_builds_nested_menu_with_separators()
		{
			UIMenuItem l_root = new UIMenuItem();
			UILib.constructFunctionHierachy(functionTable(), l_root);

			Assert.Equal(new[] { "Security", "Reports" }, texts(l_root));
			UIMenuItem l_security = (UIMenuItem)l_root.MenuItems[0];
			Assert.Equal("", l_security.id);
			Assert.Equal(new[] { "Users", "-", "User Groups" }, texts(l_security));
			Assert.Equal("SYS.UserGroup", ((UIMenuItem)l_security.MenuItems[2]).id);
			UIMenuItem l_cash = (UIMenuItem)l_root.MenuItems[1].MenuItems[0].MenuItems[0];
			Assert.Equal("RPT.Cash", l_cash.id);
			Assert.Equal("Cash Position", l_cash.Text);
		}

		[Fact]
		public void constructFunctionHierachy_refuses_unknown_parent()
		{
			DataTable l_table = functionTable();
			l_table.Rows.Add("30", "99", 1, "X.Lost", "Lost");
			Exception l_e = Assert.Throws<Exception>(() => UILib.constructFunctionHierachy(l_table, new UITreeNode()));
			Assert.Contains("99", l_e.Message);
		}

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
			ClientSecuritySession l_session = new ClientSecuritySession();
			l_session.site_id = "HK";
			AppInfo.DefaultSecuritySession = l_session;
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
			foreach (Type l_type in typeof(UIView).Assembly.GetTypes())
			{
				if ((l_type.Namespace != "lib.ui.appform" && l_type.Namespace != "lib.ui.form")
					|| !typeof(Control).IsAssignableFrom(l_type) || l_type.IsAbstract || l_type.GetConstructor(Type.EmptyTypes) == null)
					continue;
				l_count++;
				try
				{
					using (Control l_screen = (Control)Activator.CreateInstance(l_type)) { }
				}
				catch (TargetInvocationException l_e)
				{
					l_failed.Add(l_type.Name + ": " + l_e.InnerException);
				}
			}
			AppInfo.DefaultSecuritySession = l_before;
			Assert.True(l_count > 50, "screens found: " + l_count);
			Assert.True(l_failed.Count == 0, string.Join("\n", l_failed));
		}
	}
}

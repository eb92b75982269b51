/*
 * The start of the program through its own classes: the startup's catalogue and lookup files, the
 * login screen refusing a wrong password through the stand-in server (J1), the station dialog (J2), the upgrade (J3), and the main
 * window's menu with a password-protected function, the virtual desktops and Exit (J4, J6, J12).
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using lib.exception;
using lib.info;
using lib.service;
using lib.ui.appform;
using lib.ui.control;
using lib.ui.form;
using lib.util;
using obmeno.ui;
using Xunit;

namespace tests
{
	/// <summary>
	/// Tests in one xUnit collection run one after another, which matters because these tests
	/// change static AppInfo and ClientInfo state.
	/// </summary>
	[Collection("WinForms")]
	public class StartTests : IClassFixture<StandInServerFixture>, IDisposable
	{
		StandInServerFixture fixture;
		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets its own setup folder,
		/// which Dispose deletes.
		/// </summary>
		string setup = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// The static setup folder and current directory are saved here and restored in Dispose,
		/// because the tests change both.
		/// </summary>
		string oldSetup = AppInfo.DirectorySystemSetup;
		string oldDir = Environment.CurrentDirectory;

		public StartTests(StandInServerFixture a_fixture)
		{
			fixture = a_fixture;
			Directory.CreateDirectory(setup);
			// Loads the message catalogue that ClientInfo.msg and Library.msg read.
			GTSLiteClientStartup.loadMessages(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setup/Messages.xml"));
		}

		public void Dispose()
		{
			AppInfo.DirectorySystemSetup = oldSetup;
			Environment.CurrentDirectory = oldDir;
			AppInfo.CurrentDirectory = oldDir;
			Directory.Delete(setup, true);
		}

		// runs a_act while a timer answers each modal window it opens: a_fill does (e.g. types and presses
		// the window's own button), else its a_answer button is pressed
		static void answering(DialogResult a_answer, Action<Form> a_fill, Action a_act)
		{
			// Timer is the WinForms timer, so its ticks run on the UI thread, including inside the
			// message loop of a modal window that a_act opens.
			Timer l_timer = new Timer();
			l_timer.Interval = 100;
			l_timer.Tick += delegate {
				// OpenForms is copied first, because clicking a button can close a form and change
				// the collection during the loop.
				foreach (Form l_form in new ArrayList(Application.OpenForms))
				{
					if (!l_form.Modal || !l_form.Visible) continue;
					if (a_fill != null) { a_fill(l_form); continue; }
					foreach (Control l_button in l_form.Controls)
						if (l_button is Button && ((Button)l_button).DialogResult == a_answer) ((Button)l_button).PerformClick();
					// If no button closed the form, setting DialogResult on a modal form closes
					// it.
					if (l_form.Visible) l_form.DialogResult = a_answer;
				}
			};
			l_timer.Start();
			// The finally block disposes the timer even when a_act throws, so it cannot answer
			// windows of later tests.
			try { a_act(); }
			finally { l_timer.Dispose(); }
		}

		static Control find(Control a_root, string a_name)
		{
			// Searches child controls recursively; if no control has the name, indexing [0]
			// throws.
			return a_root.Controls.Find(a_name, true)[0];
		}

		/// <summary>
		/// Searches submenus depth first and returns the first item whose text matches exactly, or
		/// null when none does.
		/// </summary>
		static MenuItem menuItem(Menu a_menu, string a_text)
		{
			foreach (MenuItem l_item in a_menu.MenuItems)
			{
				if (l_item.Text == a_text) return l_item;
				MenuItem l_found = menuItem(l_item, a_text);
				if (l_found != null) return l_found;
			}
			return null;
		}

		[Fact]
		public void startupCatalogueGivesTheTextsAndShowsAMissingKeyAndTheLookupFilesDescribeEachKey()
		{
			Assert.Equal("Login", ClientInfo.msg("Btn.Login"));
			Assert.Equal("No more than 2 windows of this function can be open.", ClientInfo.msg("Error.ExceedMaxWindow", "2"));
			Assert.Equal("Login", Library.msg("big5", "Btn.Login"));
			// A key missing from the catalogue comes back as the key itself.
			Assert.Equal("No.Such.Key", ClientInfo.msg("No.Such.Key"));
			// every "=Key" text of the screens has its entry
			string l_catalogue = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setup/Messages.xml"));
			// The lib.ui sources are found relative to the test output folder.
			string l_src = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../lib.ui/src");
			// Every quoted "=Key" text (word characters, dots, question marks and parentheses)
			// must have a matching key element in the catalogue; the failure message names the key
			// and the file.
			foreach (string l_file in Directory.GetFiles(l_src, "*.cs", SearchOption.AllDirectories))
				foreach (System.Text.RegularExpressions.Match l_key in System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(l_file), "\"=([\\w.?()]+)\""))
					Assert.True(l_catalogue.Contains("<key>" + l_key.Groups[1].Value + "</key>"), l_key.Value + " in " + l_file);

			ClientInfo.LookupProcesser = new GTSLiteLookupTableProcesser();
			Assert.Equal("user_code", ClientInfo.lookup("USER")["val_field"]);
			Assert.Equal("Y", ClientInfo.lookup("CCY")["cache"]);
			Assert.Equal(2, ClientInfo.lookupParam("USER_GROUP").Count);
		}

		[Fact]
		public void loginScreenShowsTheServersErrorForAWrongPasswordAndStays()
		{
			// The setup folder and the current directory both point at the temp folder where
			// ClientConfig.xml and License.xml are written below.
			AppInfo.DirectorySystemSetup = setup;
			Environment.CurrentDirectory = setup;
			ClientConnectionInfo l_conn = new ClientConnectionInfo();
			l_conn.name = "Test";
			l_conn.serverName = "127.0.0.1";
			l_conn.servicePort = fixture.port;
			l_conn.channel = "tcp";
			l_conn.showCustomServer = false;
			Library.writeXmlFile(setup + "/ClientConfig.xml", new ClientConnectionInfo[] { l_conn });
			StationInfo l_station = new StationInfo();
			l_station.site = "HK";
			l_station.stationId = "ST01";
			Library.writeXmlFile(setup + "/License.xml", l_station);

			UIViewLogin l_view = new UIViewLogin();
			UIForm l_form = UIForm.createForm(l_view);
			l_form.Show();
			find(l_view, "txtUser").Text = "USER1";
			find(l_view, "txtPassword").Text = "wrong-pwd";
			int l_boxes = 0;
			// The refused login must raise exactly one modal box, which is counted and closed with
			// OK, and the form must stay open.
			answering(DialogResult.OK, f => { l_boxes++; f.DialogResult = DialogResult.OK; }, () => ((Button)find(l_view, "btnLogin")).PerformClick());
			Assert.Equal(1, l_boxes);
			Assert.False(l_form.IsDisposed);

			// the station dialog left with Cancel keeps the station the login sends
			LinkLabel l_station_link = (LinkLabel)find(l_view, "labelStation");
			// OnLinkClicked is protected, so it is invoked by reflection. The dialog gets ST77
			// typed in and is then cancelled.
			answering(DialogResult.Cancel, f => { find(f, "txtStation").Text = "ST77"; ((Button)find(f, "btnCancel")).PerformClick(); },
				() => typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(l_station_link, new object[] { new LinkLabelLinkClickedEventArgs(null) }));
			// After the cancel, the link still shows the station and site from License.xml.
			Assert.Equal("ST01 (HK)", l_station_link.Text);

			// the right password goes on to the main window, whose title needs the program's entry assembly
			// (none in the test host): the login itself is StandInServerTests.loginAcceptsTheRightPasswordAndRefusesAWrongOne
			l_form.Dispose();
		}

		[Fact]
		public void stationDialogRefusesAnEmptySiteAndWritesLicenseXml()
		{
			AppInfo.DirectorySystemSetup = setup;
			UIViewLicenseInfo l_view = new UIViewLicenseInfo();
			UIForm l_form = UIForm.createDialog(l_view);
			l_form.Show();
			StationInfo l_station = new StationInfo();
			l_station.stationId = "ST09";
			l_view.stationInfo = l_station;
			int l_boxes = 0;
			// With an empty site, OK must raise one message box and write no License.xml.
			answering(DialogResult.OK, f => { l_boxes++; f.DialogResult = DialogResult.OK; }, () => ((Button)find(l_view, "btnOK")).PerformClick());
			Assert.Equal(1, l_boxes);
			Assert.False(File.Exists(setup + "/License.xml"));

			l_station.site = "HK";
			l_view.stationInfo = l_station;
			((Button)find(l_view, "btnOK")).PerformClick();
			Assert.Equal(DialogResult.OK, l_form.DialogResult);
			StationInfo l_saved = (StationInfo)Library.readObjectFromXmlFile(setup + "/License.xml", typeof(StationInfo));
			Assert.Equal("HK", l_saved.site);
			Assert.Equal("ST09", l_saved.stationId);
			l_form.Dispose();
		}

		[Fact]
		public void upgradeCopiesTheInstallerFolderHereAndStartsTheProgramItNames()
		{
			string l_installer = Path.Combine(setup, "installer");
			Directory.CreateDirectory(l_installer + "/lib");
			File.WriteAllText(l_installer + "/lib/new.txt", "v2");
			File.WriteAllText(l_installer + "/upgrade.sh", "echo upgraded {HostRemoting} > upgraded.txt\n");
			string l_here = Path.Combine(setup, "client");
			Directory.CreateDirectory(l_here);
			Environment.CurrentDirectory = l_here;
			AppInfo.DirectorySystemSetup = setup;
			UIViewLogin l_view = new UIViewLogin();

			Hashtable l_info = new Hashtable();
			l_info["clr_version"] = "4.0";
			l_info["url"] = "upgrade.sh";
			l_info["installer_url"] = l_installer;
			// The upgrade is expected to run program "sh" with url upgrade.sh, so the script's
			// output file should appear in the client folder.
			l_info["program_name"] = "sh";
			AppVersion l_version = new AppVersion();
			l_version.info = l_info;
			ClientConnectionInfo l_conn = new ClientConnectionInfo();
			l_conn.serverName = "127.0.0.1";
			// startSystemUpgrade is private; the parameter types are given so that reflection
			// picks this overload.
			typeof(UIViewLogin).GetMethod("startSystemUpgrade", BindingFlags.NonPublic | BindingFlags.Instance, null,
				new Type[] { typeof(ClientConnectionInfo), typeof(AppVersion) }, null).Invoke(l_view, new object[] { l_conn, l_version });

			// The copy is checked at once, but the script runs in another process, so the next
			// line polls up to 50 times at 100 ms intervals for its output file.
			Assert.Equal("v2", File.ReadAllText(l_here + "/lib/new.txt"));
			for (int i = 0; i < 50 && !File.Exists(l_here + "/upgraded.txt"); i++) System.Threading.Thread.Sleep(100);
			Assert.True(File.Exists(l_here + "/upgraded.txt"));
		}

		[Fact]
		public void menuOpensFunctionsAsMdiChildrenAfterTheirPasswordSwitchesDesktopsAndExitLogsOut()
		{
			// fixture.login stores the lookup processer, setup setting, user and station that the
			// main form uses.
			fixture.login("ADMIN", "admin123");
			UIMainForm l_main = new UIMainForm();
			l_main.isRunTimeMode = true;
			l_main.initForm(null);
			UIMainForm.activeMainForm = l_main;
			l_main.Show();
			Assert.Equal("Exit", l_main.Menu.MenuItems[l_main.Menu.MenuItems.Count - 1].Text);

			menuItem(l_main.Menu, "Clock").PerformClick();
			Assert.Single(l_main.MdiChildren);
			Assert.IsType<UIViewClock>(((UIFunctionForm)l_main.MdiChildren[0]).view);

			// Reset Password first asks for the password; with Cancel, only the Clock window stays
			// open.
			answering(DialogResult.Cancel, null, () => menuItem(l_main.Menu, "Reset Password").PerformClick());
			Assert.Single(l_main.MdiChildren);
			// With the right password typed and OK pressed, the function opens as a second MDI
			// child.
			answering(DialogResult.OK, f => { find(f, "txtPwd").Text = "admin123"; ((Button)find(f, "btnOK")).PerformClick(); },
				() => menuItem(l_main.Menu, "Reset Password").PerformClick());
			Assert.Equal(2, l_main.MdiChildren.Length);

			// Desktop 2 hides the current children; going back to Desktop 1 shows both again.
			menuItem(l_main.Menu, "Desktop 2").PerformClick();
			Assert.Equal(2, l_main.currentDeskTop);
			Assert.Empty(l_main.MdiChildren);
			menuItem(l_main.Menu, "Desktop 1").PerformClick();
			Assert.Equal(2, l_main.MdiChildren.Length);

			// Close asks for confirmation; after Yes the session is ended, so a later service call
			// fails with SessionExpired.
			answering(DialogResult.Yes, null, () => l_main.Close());
			Assert.True(l_main.IsDisposed);
			Exception l_error = Assert.ThrowsAny<Exception>(() => ((ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY)).getUserRemarks());
			Assert.Contains("Error.SessionExpired", l_error.ToString());
		}
	}
}

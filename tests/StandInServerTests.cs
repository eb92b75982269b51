/*
 * The stand-in server (stubs/server), started as a child process on free loopback ports, driven through
 * the client's own code: UIViewLogin.loginServer, ObjectRepository, the *ProxyImpl classes and
 * StreamingSocketConnector.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using lib.data;
using lib.info;
using lib.security;
using lib.service;
using lib.streaming;
using lib.ui.appform;
using Xunit;

namespace tests
{
	public class StandInServerFixture : IDisposable
	{
		public Process server;
		/// <summary>
		/// Loopback port on which the server takes service calls; it is also stored in
		/// AppInfo.PortRemoting.
		/// </summary>
		public int port;
		public int smtpPort;
		/// <summary>
		/// Temp folder for this fixture, made unique by the GUID, that holds the server's database,
		/// files and spool; Dispose deletes it with all of its contents.
		/// </summary>
		public string dir = Path.Combine(Path.GetTempPath(), "standin-test-" + Guid.NewGuid().ToString("N"));

		static int freePort()
		{
			// Binding to port 0 makes the OS choose an unused loopback port; the listener is
			// stopped at once so the server can bind that port.
			TcpListener l_listener = new TcpListener(IPAddress.Loopback, 0);
			l_listener.Start();
			int l_port = ((IPEndPoint)l_listener.LocalEndpoint).Port;
			l_listener.Stop();
			return l_port;
		}

		public StandInServerFixture()
		{
			port = freePort();
			smtpPort = freePort();
			string l_exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "standin-server.exe");
			// Runs the server under mono, with a third free port for --bc-port that is kept in no
			// field. The exe path and the data paths are quoted, so a temp path with spaces stays
			// one argument.
			ProcessStartInfo l_start = new ProcessStartInfo("mono", "\"" + l_exe + "\" --port " + port + " --bc-port " + freePort()
				+ " --smtp-port " + smtpPort + " --db \"" + dir + "/standin.db\" --files \"" + dir + "/files\" --spool \"" + dir + "/spool\"");
			l_start.UseShellExecute = false;
			// Standard output is redirected so the loop below can wait for the server to report
			// that it is ready.
			l_start.RedirectStandardOutput = true;
			server = Process.Start(l_start);
			string l_line;
			// Reads lines until one starts with READY. If the server exits first, ReadLine returns
			// null, and the Assert below fails the fixture.
			while ((l_line = server.StandardOutput.ReadLine()) != null && !l_line.StartsWith("READY")) { }
			Assert.NotNull(l_line);
			// Drains the rest of standard output in the background without awaiting it, so the
			// server can keep writing output after READY.
			server.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
			// Set here as well as in login, so that tests calling UIViewLogin.loginServer directly
			// still reach this server's services.
			AppInfo.HostRemoting = "127.0.0.1";
			AppInfo.PortRemoting = port;
		}

		/// <summary>
		/// logs a_user in to this server as the program's start and UIViewLogin do: the client's lookup
		/// processer and setup setting, the session and the user's station kept in AppInfo and ClientInfo, then
		/// ClientInfo.initSetupSetting
		/// </summary>
		public SecurityServiceLoginInfo login(string a_user, string a_pwd)
		{
			// The GTSLite lookup processer and setup setting are installed before the login call,
			// as the client's start does.
			ClientInfo.LookupProcesser = new obmeno.ui.GTSLiteLookupTableProcesser();
			ClientInfo.ClientSetupSetting = new obmeno.ui.GTSLiteClientSetupSetting();
			AppInfo.HostRemoting = "127.0.0.1";
			AppInfo.PortRemoting = port;
			SecurityServiceLoginInfo l_result = UIViewLogin.loginServer("127.0.0.1", port, "HK", "ST01", "eng", a_user, a_pwd, null);
			// The server's session is turned into a client session and becomes the default, so
			// later service calls are made as this user.
			AppInfo.DefaultSecuritySession = l_result.session.createClientSecuritySession();
			ClientInfo.CurrentLogonUser = AppInfo.DefaultSecuritySession.user;
			ClientInfo.CurrentStationRemark = l_result.session.login_station_remark;
			// Called last, after the session, the user and the station remark are stored.
			ClientInfo.initSetupSetting();
			return l_result;
		}

		public void Dispose()
		{
			// WaitForExit makes sure the process has ended before its folder, database file
			// included, is deleted.
			server.Kill();
			server.WaitForExit();
			Directory.Delete(dir, true);
		}
	}

	// in the collection of the other server tests: the services are found through AppInfo's host and port
	[Collection("WinForms")]
	public class StandInServerTests : IClassFixture<StandInServerFixture>
	{
		StandInServerFixture fixture;

		public StandInServerTests(StandInServerFixture a_fixture)
		{
			fixture = a_fixture;
		}

		/// <summary>
		/// A lighter login than fixture.login that only sets DefaultSecuritySession, which service
		/// calls use. The session is returned so that a test can restore it after another login.
		/// </summary>
		ClientSecuritySession login(string a_user, string a_pwd)
		{
			SecurityServiceLoginInfo l_result = UIViewLogin.loginServer("127.0.0.1", fixture.port, "HK", "ST01", "eng", a_user, a_pwd, null);
			AppInfo.DefaultSecuritySession = l_result.session.createClientSecuritySession();
			return AppInfo.DefaultSecuritySession;
		}

		static T service<T>(string a_name)
		{
			// Resolves the named service through ObjectRepository, which uses AppInfo's host and
			// port, and casts it to T; the cast throws InvalidCastException if the name and T
			// don't match.
			return (T)ObjectRepository.getServerService(a_name);
		}

		[Fact]
		public void loginAcceptsTheRightPasswordAndRefusesAWrongOne()
		{
			ClientSecuritySession l_sess = login("USER1", "user1234");
			Assert.Equal("USER1", l_sess.user);

			// A wrong password makes loginServer throw. Exception.ToString includes inner
			// exceptions, so the server's message key can be found even when it is wrapped.
			Exception l_error = Assert.ThrowsAny<Exception>(() => login("USER1", "wrong-pwd"));
			Assert.Contains("Error.InvalidPassword", l_error.ToString());
		}

		[Fact]
		public void retrieveTableReturnsSeededRowsAndTheUsersMenu()
		{
			login("USER1", "user1234");
			IDBEngine l_db = service<IDBEngine>(ServiceNames.DB_ENGINE);
			ParameterRow l_row = new ParameterRow();
			l_row.addParameter("user_code", "USER1");
			DataTable l_groups = l_db.retrieveTable("ClientInfo.GetUserGroups", l_row);
			Assert.Equal("STAFF", l_groups.Rows[0]["usergroup_code"]);

			DataTable l_menu = service<ISecurityService>(ServiceNames.SECURITY).getUserAccessFunction("eng");
			// DataTable.Select filters the menu rows: USER1's menu must include SYS.LockScreen and
			// must not include SEC.User.
			Assert.NotEmpty(l_menu.Select("func_code = 'SYS.LockScreen'"));
			Assert.Empty(l_menu.Select("func_code = 'SEC.User'"));
		}

		[Fact]
		public void executeTransactionInsertReadsBack()
		{
			login("ADMIN", "admin123");
			IDBEngine l_db = service<IDBEngine>(ServiceNames.DB_ENGINE);
			ParameterRow l_row = new ParameterRow();
			l_row.addParameter("code_table_type", "CONNECT");
			// The CONNECT rows are counted before the insert, so the final check works whatever
			// number of rows is seeded.
			DataTable l_codes = l_db.retrieveTable("ClientInfo.GetCodeTable", l_row);

			// The transaction sends the table name and column names; with one added row,
			// executeTransaction is expected to return 1.
			DataTable l_table = new DataTable("code_table");
			l_table.Columns.Add("code_table_type");
			l_table.Columns.Add("code_table_key");
			l_table.Columns.Add("description");
			l_table.Columns.Add("name");
			l_table.Rows.Add("CONNECT", "TEST", "Test mode", "display only");
			Transaction l_tran = new Transaction();
			l_tran.addDataTable(l_table);
			Assert.Equal(1, l_db.executeTransaction(l_tran));

			// For example, 3 seeded CONNECT rows must become 4 after the insert.
			Assert.Equal(l_codes.Rows.Count + 1, l_db.retrieveTable("ClientInfo.GetCodeTable", l_row).Rows.Count);
		}

		[Fact]
		public void sendMsgReachesOnlyMatchingFiltersAndForceLogoutEndsTheSession()
		{
			ClientSecuritySession l_user = login("USER1", "user1234");
			List<InboxMessage> l_matching = new List<InboxMessage>();
			List<InboxMessage> l_other = new List<InboxMessage>();
			StreamingSocketConnector l_conn1 = connect(new InboxMessageFilter("USER1", new string[] { "STAFF" }, l_user.session_id), l_matching);
			// This filter's user, groups and session match no one, so this connector must receive
			// nothing.
			StreamingSocketConnector l_conn2 = connect(new InboxMessageFilter("nobody", new string[0], "none"), l_other);

			// The ADMIN login replaces DefaultSecuritySession, so sendMsg and forceLogout are
			// called as ADMIN.
			ClientSecuritySession l_admin = login("ADMIN", "admin123");
			InboxMessage l_alert = new InboxMessage();
			l_alert.messageType = "Alert";
			l_alert.alertMessage = "hello";
			l_alert.sendUsers.Add("USER1");
			service<IBroadcastCentre>(ServiceNames.BROADCAST).sendMsg(l_alert);
			// Messages arrive on the connector's own thread, so the test polls instead of checking
			// at once.
			Assert.True(waitFor(() => l_matching.Count == 1));

			service<ISecurityService>(ServiceNames.SECURITY).forceLogout(l_user.session_id);
			Assert.True(waitFor(() => l_matching.Count == 2));
			Assert.Equal("AlertLogout", l_matching[1].messageType);
			Assert.Empty(l_other);

			// Restoring USER1's session, which forceLogout has ended, makes the next service call
			// fail with SessionExpired.
			AppInfo.DefaultSecuritySession = l_user;
			Exception l_error = Assert.ThrowsAny<Exception>(() => service<IDBEngine>(ServiceNames.DB_ENGINE).getSysDate());
			Assert.Contains("Error.SessionExpired", l_error.ToString());
			l_conn1.disconnect();
			l_conn2.disconnect();
		}

		[Fact]
		public void getReportWritesTheSharedReportDocument()
		{
			login("USER1", "user1234");
			ReportParam l_param = new ReportParam();
			l_param.reportKey = "lib.report.RptTodayNews";
			l_param.reportTitle = "Today's News";
			l_param.reportParam.addParameter("a_user_code", "USER1");
			l_param.reportParam.addParameter("a_today", DateTime.Today);
			ReportData l_data = service<IReportService>(ServiceNames.REPORT).getReport(l_param);

			// The report document is decoded as UTF-8 and split on newlines. The first three lines
			// are the format header, PAGE and the title.
			string[] l_lines = System.Text.Encoding.UTF8.GetString(l_data.data).Split('\n');
			// The ArraySegment is compared element by element with the expected array.
			Assert.Equal(new string[] { "RPTDOC 1", "PAGE", "Today's News" }, new ArraySegment<string>(l_lines, 0, 3));
			Assert.StartsWith("Date: ", l_lines[3]);     // the report's criteria, then a blank line
			Assert.Equal(new string[] { "User: USER1", "", "subject  content  sys_user  sys_updtime" }, new ArraySegment<string>(l_lines, 4, 3));
			Assert.StartsWith("Welcome  The stand-in server is running.  ADMIN", l_lines[7]);
			Assert.False(l_data.isNoData);
		}

		[Fact]
		public void filesOutsideTheFilesFolderAreRefused()
		{
			login("USER1", "user1234");
			IReportService l_report = service<IReportService>(ServiceNames.REPORT);
			l_report.uploadFile(new byte[] { 1, 2 }, "interface_file/import", "a.csv");
			Assert.Equal(new byte[] { 1, 2 }, l_report.downloadFile("interface_file/import", "a.csv"));

			// A folder that climbs out of the files folder with ".." toward the database file must
			// be refused with InvalidPath.
			Exception l_error = Assert.ThrowsAny<Exception>(() => l_report.downloadFile("interface_file/../..", "standin.db"));
			Assert.Contains("Error.InvalidPath", l_error.ToString());
		}

		[Fact]
		public void sendEmailWritesAMailToTheSpool()
		{
			login("USER1", "user1234");
			Email l_email = new Email();
			l_email.to = "someone@localhost";
			l_email.subject = "stand-in mail";
			l_email.body = "body";
			service<IEmailService>(ServiceNames.EMAIL).sendEmail(l_email);

			// The mail is expected as a .eml file under spool/mail in the fixture's folder, and
			// the first such file is read.
			string[] l_files = Directory.GetFiles(Path.Combine(fixture.dir, "spool/mail"), "*.eml");
			Assert.Contains("Subject: stand-in mail", File.ReadAllText(l_files[0]));
		}

		static StreamingSocketConnector connect(StreamingFilter a_filter, List<InboxMessage> a_received)
		{
			StreamingSocketConnector l_conn = new StreamingSocketConnector();
			// The handler runs on the connector's thread, so each add is made under a lock on the
			// list.
			l_conn.StreamingMessageReceived += delegate (object a_sender, StreamingSocketConnectorEventArgs e) {
				lock (a_received) a_received.Add((InboxMessage)e.data);
			};
			// connect is called before setFilter, so the filter is sent on the open connection.
			l_conn.connect(ServiceNames.BROADCAST);
			l_conn.setFilter(a_filter);
			return l_conn;
		}

		static bool waitFor(Func<bool> a_cond)
		{
			// Polls up to 100 times at 50 ms intervals, about 5 seconds in all, then checks once
			// more, so the result reflects the state after the last wait.
			for (int i = 0; i < 100 && !a_cond(); i++) Thread.Sleep(50);
			return a_cond();
		}
	}
}

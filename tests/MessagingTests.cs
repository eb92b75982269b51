/*
 * Messaging through the screens' own code against the stand-in server: e-mail and fax sent
 * by the server's services into its spool, a document sent by template over SMTP to the server's
 * listener, the dial hook and the browser view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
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
	/// Drives the email, fax, send-document, dial and browser screens through their own actions
	/// against the server fixture, then inspects the files in the fixture's spool folders. Each
	/// test shows a view inside a UIFunctionForm through show, runs the send either directly or
	/// under answering, and then disposes the form. answering uses a WinForms timer to dismiss the
	/// modal boxes that appear while the send blocks. The constructor logs in and clears the spool
	/// so that spooled sees only the current test's files. Dispose deletes the temporary attachment
	/// and resets the cached system features.
	/// </summary>
	[Collection("WinForms")]
	public class MessagingTests : IClassFixture<StandInServerFixture>, IDisposable
	{
		StandInServerFixture fixture;
		/// <summary>
		/// xUnit builds a new class instance for each test, so each test gets its own temporary
		/// file; its text is written in the constructor.
		/// </summary>
		string attachment = Path.GetTempFileName();

		public MessagingTests(StandInServerFixture a_fixture)
		{
			fixture = a_fixture;
			// The fixture is shared across the class, but logging in again makes each test start
			// from the same session.
			fixture.login("ADMIN", "admin123");
			File.WriteAllText(attachment, "statement of account");
			// each test looks only at what it spools itself
			if (Directory.Exists(Path.Combine(fixture.dir, "spool"))) Directory.Delete(Path.Combine(fixture.dir, "spool"), true);
		}

		public void Dispose()
		{
			File.Delete(attachment);
			// Dropping the cached features stops an SMTP setting saved by one test from reaching
			// the next test's ClientInfo reads.
			ClientInfo.resetSystemFeature();
		}

		// a function screen shown as the main form shows one
		static T show<T>(T a_view) where T : UIFunctionFormView
		{
			// Application.DoEvents lets the form's load and layout messages run before the test
			// touches its controls.
			UIFunctionForm.createForm(a_view).Show();
			Application.DoEvents();
			return a_view;
		}

		// runs a_steps while a timer answers each message box they show with Yes (or OK); how many it answered
		static int answering(Action a_steps)
		{
			// Answered forms are remembered, so a box that stays open over several ticks is
			// answered and counted once.
			HashSet<Form> l_seen = new HashSet<Form>();
			Timer l_timer = new Timer();
			l_timer.Interval = 50;
			l_timer.Tick += delegate {
				// ToList takes a snapshot of OpenForms, so boxes closing during the loop do not
				// change the collection being iterated.
				foreach (Form l_form in Application.OpenForms.Cast<Form>().ToList())
					if (l_form.Modal && l_form.Visible && l_seen.Add(l_form)) l_form.DialogResult = DialogResult.Yes;
			};
			l_timer.Start();
			try
			{
				a_steps();
			}
			finally
			{
				// Disposing in finally stops the timer even when a_steps throws, so it cannot
				// answer the boxes of a later test.
				l_timer.Dispose();
			}
			return l_seen.Count;
		}

		// the view's own task action (its toolbar button), run without the button's error box
		static void perform(UIFunctionFormView a_view, UITaskActions a_actions)
		{
			// Calling performTask directly with the first action lets an exception reach the test
			// instead of the button's error box.
			a_view.performTask((UITaskAction)a_actions.actions[0]);
		}

		string[] spooled(string a_folder, string a_pattern)
		{
			string l_dir = Path.Combine(fixture.dir, "spool", a_folder);
			// A folder that was never created means nothing was spooled, and it gives an empty
			// array instead of an exception.
			return Directory.Exists(l_dir) ? Directory.GetFiles(l_dir, a_pattern) : new string[0];
		}

		/// <summary>
		/// A test subclass that gives access to the email view's text boxes, its send-from-server
		/// option and its send action.
		/// </summary>
		class EmailView : UIViewEmail
		{
			public void fill(string a_cc, string a_bcc, string a_subject, string a_content)
			{
				txtCc.Text = a_cc;
				txtBcc.Text = a_bcc;
				txtSubject.Text = a_subject;
				txtContent.Text = a_content;
			}
			/// <summary>
			/// The option is found by control name, searching the whole subtree.
			/// </summary>
			public void fromServer() { ((RadioButton)Controls.Find("rbSendServer", true)[0]).Checked = true; }
			public void send() { perform(this, customTaskActions); }
		}

		class FaxView : UIViewFax
		{
			public string subject { set { txtSubject.Text = value; } }
			public void fromServer() { ((RadioButton)Controls.Find("rbSendServer", true)[0]).Checked = true; }
			public void send() { perform(this, customTaskActions); }
		}

		[Fact]
		public void emailFromServerSpoolsTheMessageWithItsAttachment()
		{
			EmailView l_view = show(new EmailView());
			l_view.setToEmail("alice@example.com");
			l_view.fill("bob@example.com", "carol@example.com", "Statement", "Your statement is attached.");
			l_view.setAttachment(attachment);
			l_view.fromServer();

			// Exactly one modal box has to be answered while the server sends the mail.
			Assert.Equal(1, answering(l_view.send));

			// Single fails unless exactly one .eml file was spooled.
			string l_mail = File.ReadAllText(spooled("mail", "*.eml").Single());
			Assert.Contains("From: noreply@localhost", l_mail);
			Assert.Contains("To: alice@example.com", l_mail);
			Assert.Contains("Cc: bob@example.com", l_mail);
			Assert.Contains("Subject: Statement", l_mail);
			Assert.Contains("Your statement is attached.", l_mail);
			Assert.Contains("filename=" + Path.GetFileName(attachment), l_mail);
			// The attachment is carried base64-encoded, so its exact encoding is what the message
			// is searched for.
			Assert.Contains(Convert.ToBase64String(File.ReadAllBytes(attachment)), l_mail);
			l_view.FindForm().Dispose();
		}

		[Fact]
		public void localSendingAndMissingRecipientsGetTheCodesOwnAnswers()
		{
			EmailView l_email = show(new EmailView());
			l_email.fill("", "", "Statement", "body");
			// Without the from-server option the send throws this plain message; with the option
			// set but no recipient, the recipient check fails instead.
			Assert.Equal("Feature Under Construction", Assert.Throws<Exception>(() => l_email.send()).Message);
			l_email.fromServer();
			Assert.Contains("A recipient must be specified.", Assert.ThrowsAny<Exception>(() => l_email.send()).Message);
			l_email.FindForm().Dispose();

			FaxView l_fax = show(new FaxView());
			l_fax.subject = "Statement";
			// The fax view reports a missing number through an AppException resource key rather
			// than a message text.
			Assert.Equal("Error.NoFaxNumber", Assert.Throws<AppException>(() => l_fax.send()).getReskey());
			l_fax.FindForm().Dispose();

			SendDocView l_doc = show(new SendDocView());
			l_doc.fill("", "", "Statement", "body", attachment);
			// Invoking through reflection wraps the handler's AppException, so the key is read
			// from InnerException.
			Exception l_error = Assert.Throws<TargetInvocationException>(() => l_doc.sendUnasked()).InnerException;
			Assert.Equal("UIViewSendDoc.NoRecipient", ((AppException)l_error).getReskey());
			l_doc.FindForm().Dispose();
			// None of the failed attempts may have left anything in either spool folder.
			Assert.Empty(spooled("mail", "*.eml"));
			Assert.Empty(spooled("fax", "*.fax"));
		}

		[Fact]
		public void faxFromServerSpoolsTheNumbersSubjectAndAttachment()
		{
			FaxView l_view = show(new FaxView());
			// Number=name pairs separated by semicolons; the job file repeats the whole string as
			// given.
			l_view.setToFax("23456789=Alice;34567890=Bob");
			l_view.subject = "Statement";
			l_view.setAttachment(attachment);
			l_view.fromServer();

			Assert.Equal(1, answering(l_view.send));

			string l_job = spooled("fax", "*.fax").Single();
			// The job is a header file with CRLF line endings and no body.
			Assert.Equal("To: 23456789=Alice;34567890=Bob\r\nSubject: Statement\r\n", File.ReadAllText(l_job));
			// The copy sits beside the job, named after the job without its extension plus an
			// underscore and the attachment's name; for example, job.fax with tmp1.tmp gives
			// job_tmp1.tmp.
			string l_copy = Path.ChangeExtension(l_job, null) + "_" + Path.GetFileName(attachment);
			Assert.Equal("statement of account", File.ReadAllText(l_copy));
			l_view.FindForm().Dispose();
		}

		class SendDocView : UIViewSendDoc
		{
			public void fill(string a_to, string a_fax, string a_subject, string a_content, string a_file)
			{
				// Email is always ticked, and fax is ticked only when a fax number is given.
				cbEmail.Checked = true;
				cbFax.Checked = a_fax != "";
				txtTo.Text = a_to;
				txtFaxNo.Text = a_fax;
				txtSubject.Text = a_subject;
				txtContent.Text = a_content;
				// The path goes into the first column of a new attachment row.
				tableAttach.Rows.Add(a_file);
			}
			public void send() { btnSend.PerformClick(); }
			// the button's own click without its confirmation and error box
			public void sendUnasked() { typeof(UIButton).GetMethod("callOnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(btnSend, new object[] { EventArgs.Empty }); }
		}

		[Fact]
		public void sendDocFillsTheTemplatesAndSendsBySmtp()
		{
			// the SMTP feature points at this server's listener, saved as the system feature screen saves it
			DataSet l_features = ClientInfo.CurrentDBEngine.retrieveControlDataSet("SYS_FEATURE", null);
			// Only the SMTP row changes, and its value is host:port of the fixture's listener.
			l_features.Tables[0].Select("feature_key = 'SMTP'")[0]["feature_value"] = "127.0.0.1:" + fixture.smtpPort;
			Transaction l_tran = new Transaction();
			l_tran.addDataSet("SYS_FEATURE", l_features);
			// The change is committed as a Transaction, then the cache is reset so the view reads
			// the new value.
			ClientInfo.CurrentDBEngine.executeTransaction(l_tran);
			ClientInfo.resetSystemFeature();

			SendDocView l_view = show(new SendDocView());
			l_view.fill("alice@example.com", "23456789", "Statement", "Your statement is attached.", attachment);
			// the confirmation and the completion message
			Assert.Equal(2, answering(l_view.send));

			string[] l_mails = spooled("mail", "*.eml").Select(File.ReadAllText).ToArray();
			// Both the email and the fax leave as mail over SMTP, so they are told apart by their
			// To header.
			string l_email = l_mails.Single(m => m.Contains("To: alice@example.com"));
			Assert.Contains("Subject: Statement", l_email);
			// The blank line and the company name after the body come from the template the view
			// fills.
			Assert.Contains("Your statement is attached.\r\n\r\nStand-in Company Ltd", l_email);
			Assert.Contains("filename=" + Path.GetFileName(attachment), l_email);
			string l_fax = l_mails.Single(m => m.Contains("To: 23456789@fax.localhost"));
			// The fax mail's subject is the user's subject with a prefix naming the number.
			Assert.Contains("Subject: Fax to 23456789: Statement", l_fax);
			l_view.FindForm().Dispose();
		}

		class DialView : UIViewDial
		{
			/// <summary>
			/// Exposes tbDial so the test can attach a handler to its ActionPerformed event.
			/// </summary>
			public UITaskAction dialAction { get { return tbDial; } }
			public void dial() { btnDial.PerformClick(); }
		}

		[Fact]
		public void dialRunsTheDialActionWithTheNumber()
		{
			DialView l_view = show(new DialView());
			l_view.setDialTo("23456789");
			string l_dialled = null;
			// The handler reads the dial box at the moment the action fires, which shows the
			// number is already in place then.
			l_view.dialAction.ActionPerformed += delegate { l_dialled = ((TextBox)l_view.Controls.Find("txtDial", true)[0]).Text; };

			// Dialling must not show any modal box.
			Assert.Equal(0, answering(l_view.dial));
			Assert.Equal("23456789", l_dialled);
			l_view.FindForm().Dispose();
		}

		[Fact]
		public void browserOpensFromTheMenuNavigatesAndOpensANewWindowAsAnotherView()
		{
			// startFunction runs on a real main form, which is initialised, shown and made the
			// active one first.
			UIMainForm l_main = new UIMainForm();
			l_main.initForm(null);
			l_main.Show();
			UIMainForm.activeMainForm = l_main;
			UIViewBrowser l_view = (UIViewBrowser)((UIFunctionForm)l_main.startFunction("TLS.Browser", true)).view;
			// Navigating to about:blank keeps the test off the network.
			l_view.gotoURL("about:blank");
			Application.DoEvents();

			// a page asking for a new window, as the native browser's NewWindow2 reports it (Mono's has none)
			UIBrowserNavigatingEventArgs l_args = new UIBrowserNavigatingEventArgs();
			// Next the test checks that two forms other than the main one hold a browser control
			// and that the args' AutomationObject stays null.
			typeof(UIBrowser).GetMethod("OnStartNewWindow", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(l_view.browser, new object[] { l_args });

			Assert.Equal(2, Application.OpenForms.Cast<Form>().Count(f => f != l_main && f.Controls.Find("browser", true).Length > 0));
			Assert.Null(l_args.AutomationObject);
			l_main.Dispose();
		}
	}
}

/*
 * Stand-in application server: naming, sequence generator, e-mail (written as .eml files to the
 * spool's mail folder through SmtpClient's pickup directory), fax (spool's fax folder) and a minimal
 * SMTP listener on 127.0.0.1 that stores each received message in the same mail folder.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using lib.info;
using lib.remote;
using lib.service;
using lib.streaming;
using lib.util;

namespace standin
{
	public class NamingImpl : INamingService
	{
		IList infos;

		public NamingImpl(IList a_infos)
		{
			infos = a_infos;
		}

		public void connectServerService() { }

		public RemoteInfo getServiceInfo(string a_name)
		{
			lock (infos)
				foreach (RemoteInfo l_info in infos)
					if (l_info.serviceName == a_name) return l_info;
			return null;
		}

		public void registerServiceInfo(RemoteInfo a_info)
		{
			lock (infos) infos.Add(a_info);
		}

		public IList getAllServiceInfo()
		{
			lock (infos)
			{
				RemoteInfo[] l_infos = new RemoteInfo[infos.Count];
				infos.CopyTo(l_infos, 0);
				return l_infos;
			}
		}
	}

	public class SeqGeneratorImpl : ISeqGenerator
	{
		public void connectServerService() { }

		public decimal getNextKey(string a_key)
		{
			return Db.inTransaction(delegate {
				Db.execute("seq:Next", Db.row("seq_key", a_key));
				return Convert.ToDecimal(Db.query("seq:Current", Db.row("seq_key", a_key)).Rows[0][0]);
			});
		}
	}

	public class EmailImpl : IEmailService
	{
		public void sendEmail(Email a_email)
		{
			sendEmail(null, null, a_email, null);
		}

		public void sendEmails(IList a_list)
		{
			sendEmails(null, null, a_list, null);
		}

		public void sendEmail(Email a_email, string a_attach_server_path)
		{
			sendEmail(null, null, a_email, a_attach_server_path);
		}

		public void sendEmails(IList a_list, string a_attach_server_path)
		{
			sendEmails(null, null, a_list, a_attach_server_path);
		}

		public void sendEmails(string a_smtp_server, string a_smtp_user_and_pwd, IList a_list, string a_attach_server_path)
		{
			foreach (Email l_email in a_list) sendEmail(a_smtp_server, a_smtp_user_and_pwd, l_email, a_attach_server_path);
		}

		/// <summary>
		/// record the mail in mail_outbox and write it to the spool's mail folder; attachments that exist
		/// on this machine are attached, the others only recorded
		/// </summary>
		public void sendEmail(string a_smtp_server, string a_smtp_user_and_pwd, Email a_email, string a_attach_server_path)
		{
			// as SmtpClient.Send answers; Mono's pickup folder would write such a mail
			if (Library.getEmails(a_email.to).Length + Library.getEmails(a_email.cc).Length + Library.getEmails(a_email.bcc).Length == 0)
				throw new InvalidOperationException("A recipient must be specified.");
			string l_from = Library.isEmpty(a_email.from) ? Db.query("SystemSetting.Get", null).Rows[0]["email_from"].ToString() : a_email.from;
			IList l_files = new ArrayList(a_email.attachments);
			if (!Library.isEmpty(a_attach_server_path)) l_files.Add(a_attach_server_path);
			outbox("E", l_from, a_email.to, a_email.cc, a_email.bcc, a_email.subject, a_email.body, l_files);

			using (MailMessage l_msg = new MailMessage())
			{
				l_msg.From = new MailAddress(l_from);
				addAddresses(l_msg.To, a_email.to);
				addAddresses(l_msg.CC, a_email.cc);
				addAddresses(l_msg.Bcc, a_email.bcc);
				l_msg.Subject = a_email.subject;
				l_msg.Body = a_email.body;
				foreach (string l_file in l_files)
					if (File.Exists(l_file)) l_msg.Attachments.Add(new Attachment(l_file));
				SmtpClient l_client = new SmtpClient();
				l_client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
				l_client.PickupDirectoryLocation = spoolFolder("mail");
				l_client.Send(l_msg);
			}
		}

		static void addAddresses(MailAddressCollection a_list, string a_addresses)
		{
			foreach (string l_address in Library.getEmails(a_addresses)) a_list.Add(l_address);
		}

		public static string spoolFolder(string a_name)
		{
			string l_dir = Path.Combine(Config.spoolDir, a_name);
			Directory.CreateDirectory(l_dir);
			return l_dir;
		}

		public static void outbox(string a_kind, string a_from, string a_to, string a_cc, string a_bcc, string a_subject, string a_body, IList a_files)
		{
			string[] l_files = new string[a_files.Count];
			a_files.CopyTo(l_files, 0);
			Db.execute("mail:Outbox", Db.row("kind", a_kind, "mail_from", a_from, "mail_to", a_to, "cc", a_cc, "bcc", a_bcc,
				"subject", a_subject, "body", a_body, "attachments", string.Join(";", l_files),
				"sys_user", Dispatcher.session == null ? null : Dispatcher.session.user, "now", DateTime.Now));
		}
	}

	public class FaxImpl : IFaxService
	{
		/// <summary>
		/// record the fax in mail_outbox and spool it to the fax folder: a job file yyyyMMddHHmmssfff.fax with the
		/// numbers and subject, and copies of its readable attachments named after the same stamp
		/// </summary>
		public void send(Fax a_doc)
		{
			EmailImpl.outbox("F", null, a_doc.to, null, null, a_doc.subject, null, a_doc.attachments);
			string l_dir = EmailImpl.spoolFolder("fax");
			string l_stamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
			File.WriteAllText(Path.Combine(l_dir, l_stamp + ".fax"), "To: " + a_doc.to + "\r\nSubject: " + a_doc.subject + "\r\n");
			foreach (string l_file in a_doc.attachments)
				if (File.Exists(l_file))
					File.Copy(l_file, Path.Combine(l_dir, l_stamp + "_" + Path.GetFileName(l_file)));
		}

		public void sendFaxes(IList a_list)
		{
			foreach (Fax l_fax in a_list) send(l_fax);
		}
	}

	/// <summary>
	/// minimal SMTP receiver: HELO/EHLO, MAIL, RCPT, DATA, RSET, NOOP, QUIT; each message becomes an .eml file
	/// </summary>
	public class SmtpListener
	{
		SocketListener listener = new SocketListener();

		public SmtpListener(int a_port)
		{
			listener.SocketConnected += new SocketListenerEventHandler(onConnected);
			listener.startListening(Config.host, a_port);
		}

		public void stop()
		{
			listener.Dispose();
		}

		void onConnected(object a_sender, SocketListenerEventArgs e)
		{
			Thread l_thread = new Thread(delegate () {
				try
				{
					using (NetworkStream l_stream = new NetworkStream(e.socket, true))
						session(new StreamReader(l_stream, Encoding.ASCII), new StreamWriter(l_stream, Encoding.ASCII));
				}
				catch (Exception ex)
				{
					Console.WriteLine("smtp: " + ex.Message);
				}
			});
			l_thread.IsBackground = true;
			l_thread.Start();
		}

		static void session(StreamReader a_in, StreamWriter a_out)
		{
			a_out.NewLine = "\r\n";
			a_out.AutoFlush = true;
			a_out.WriteLine("220 127.0.0.1 stand-in SMTP");
			string l_line;
			while ((l_line = a_in.ReadLine()) != null)
			{
				string l_cmd = (l_line.Length > 4 ? l_line.Substring(0, 4) : l_line).ToUpper();
				if (l_cmd == "QUIT") { a_out.WriteLine("221 bye"); return; }
				if (l_cmd != "DATA") { a_out.WriteLine(l_cmd == "HELO" || l_cmd == "EHLO" || l_cmd == "MAIL" || l_cmd == "RCPT" || l_cmd == "RSET" || l_cmd == "NOOP" ? "250 OK" : "502 not implemented"); continue; }
				// DATA is answered with 354 even when no MAIL or RCPT came before it, whereas RFC
				// 5321 lets a server refuse such a DATA with 503 or 554. MAIL and RCPT only get
				// 250 and their addresses are not kept, so each stored .eml file holds just the
				// message text received after DATA.
				a_out.WriteLine("354 end with <CRLF>.<CRLF>");
				StringBuilder l_data = new StringBuilder();
				while ((l_line = a_in.ReadLine()) != null && l_line != ".")
					l_data.Append(l_line.StartsWith("..") ? l_line.Substring(1) : l_line).Append("\r\n");
				File.WriteAllText(Path.Combine(EmailImpl.spoolFolder("mail"), Guid.NewGuid().ToString("N") + ".eml"), l_data.ToString());
				a_out.WriteLine("250 OK queued");
			}
		}
	}
}

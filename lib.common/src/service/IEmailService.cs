/*
 * Contract for sending one or many emails, optionally with an attachment server path and an
 * explicit SMTP server and credentials per call.
 */
using System.Collections;
using Info=lib.info;
using System.Collections.Generic;
using Data=lib.data;


namespace lib.service
{
	public interface IEmailService {
		void sendEmail(Info.Email a_email);
		/// <summary>
		/// The list is untyped, so element types go unchecked.
		/// </summary>
		void sendEmails(IList a_list);
		void sendEmail(Info.Email a_email, string a_attach_server_path);
		void sendEmails(IList a_list, string a_attach_server_path);
		void sendEmail(string a_smtp_server, string a_smtp_user_and_pwd, Info.Email a_email, string a_attach_server_path);
		void sendEmails(string a_smtp_server, string a_smtp_user_and_pwd, IList a_list, string a_attach_server_path);
    }
}

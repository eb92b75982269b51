/*
 * Two overloads for sending an e-mail through a named server; the short one forwards with a null
 * document path.
 */
namespace lib.util {

	using System;
	using lib.info;
	using System.Runtime.CompilerServices;

	public class EmailLib {

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void send(string a_email_server, Email a_email) {
			send(a_email_server, a_email, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void send(string a_email_server, Email a_email, string a_doc_path) {
			// Every call to either overload ends here by throwing.
			throw new Exception("Feature Under Construction");
		}
	}
}

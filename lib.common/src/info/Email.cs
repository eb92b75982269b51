using System;
using System.Collections;

namespace lib.info
{
	/// <summary>
	/// email to send; attachments are local file paths
	/// </summary>
	[Serializable]
	public class Email
	{
		public string to;
		public string cc;
		public string bcc;
		public string from;
		public string subject;
		public string body;
		public IList attachments = new ArrayList();
	}
}

using System;
using System.Collections;

namespace lib.info
{
	/// <summary>
	/// fax to send; attachments are local file paths
	/// </summary>
	[Serializable]
	public class Fax
	{
		public string to;
		public string subject;
		public IList attachments = new ArrayList();
	}
}

using System;

namespace lib.info
{
	/// <summary>
	/// one message text of a key in a language (eng, big5, gb)
	/// </summary>
	[Serializable]
	public class MsgResItem
	{
		public string key;
		public string lang;
		public string text;
	}
}

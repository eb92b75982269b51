using System;

namespace lib.info
{
	/// <summary>
	/// server host of a service (ServiceHostConfig.xml, code table CONNECT)
	/// </summary>
	[Serializable]
	public class HostInfo
	{
		public string name;
		public string serverName;
		public int servicePort;
	}
}

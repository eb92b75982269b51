using System;
using System.Collections;

namespace lib.info
{
	/// <summary>
	/// server version information: filesVersion maps a library name to its version text,
	/// info holds clr_version, url, installer_url and program_name
	/// </summary>
	[Serializable]
	public class AppVersion
	{
		public IDictionary filesVersion;
		public object info;
	}
}

/*
 * Serializable record of where a remote service lives. channel defaults to
 * AppInfo.ChannelRemoting, servicePort to 0 and serviceClassName to null.
 */
using System;
using System.Runtime.CompilerServices;

using lib.info;

namespace lib.remote {
	[Serializable()]
	public class RemoteInfo {
		public string site;
		public string name;
		public string serverName;
		public string serviceName;
		public string serviceClassName=null;
		public string channel=AppInfo.ChannelRemoting;
		public int servicePort=0;
		public bool isDefaultServicePort;
	}
}

/*
 * Serializable holder for site, session, station and user identifiers, with no behaviour.
 */
using System;
using System.Runtime.CompilerServices;

namespace lib.security {
	[Serializable()]
	public class ClientSecuritySession {
		public string site_id;
		public string session_id;
		public string station;
		public string user;
	}
}

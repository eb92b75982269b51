/*
 * Extends ClientSecuritySession with server-side details such as ip, language and login station,
 * and offers two ways to derive another object: Copy clones the whole session through
 * Library.cloneObject, while createClientSecuritySession builds a base-class instance with only
 * site, session, station and user.
 */
using System;
using lib.util;
using lib.data;
using lib.service;

namespace lib.security{
	/// <summary>
	/// Summary description for SecuritySession.
	/// </summary>
	[Serializable]
	public class SecuritySession:ClientSecuritySession{
		public string ip;
		public string language;
		public string multi_login_station;
		public string login_station_remark;
		public DateTime lastLoginTime;
		public bool logAction = true;

		public SecuritySession(){
		}

		#region ToString
		public override string ToString() {
			// Shows four fields only; language, station and login time are left out.
			return String.Format("user = {0}, ip = {1}, id = {2}, site = {3}", user, ip, session_id, site_id);
		}
		#endregion

		#region Copy
		public SecuritySession Copy() {
			return (SecuritySession)Library.cloneObject(this);
		}
		#endregion

		#region createClientSecuritySession
		public ClientSecuritySession createClientSecuritySession() {
			// A new base instance is built instead of casting, so ip, language and the other
			// subclass fields do not travel with it.
			ClientSecuritySession l_info = new ClientSecuritySession();
			l_info.site_id = this.site_id;
			l_info.session_id = this.session_id;
			l_info.station = this.station;
			l_info.user = this.user;
			return l_info;
		}
		#endregion
	}
}

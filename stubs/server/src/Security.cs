/*
 * Stand-in application server: the security service. Login handshake (getLoginInfo remembers the
 * pending login, login compares the client's token with one made from the stored password hash),
 * sessions checked on every later call, logout and forced logout, password checks and policy, the
 * function tree (menu_id, parent_menu_id, seq, func_code, name, eng_name, max_num, password, hide,
 * func_class, init_param, init_param_2).
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using lib.data;
using lib.exception;
using lib.info;
using lib.remote;
using lib.security;
using lib.service;
using lib.streaming;
using lib.util;

namespace standin
{
	public class SecurityImpl : ISecurityService
	{
		public const string HASH_METHOD = "SHA1";
		static readonly TimeSpan LOGIN_EXPIRY = TimeSpan.FromMinutes(5);
		static IDictionary pending = Hashtable.Synchronized(new Hashtable());
		public static BroadcastImpl broadcast;

		static ClientSecuritySession current { get { return Dispatcher.session; } }

		static DateTime now { get { return DateTime.Now; } }

		/// <summary>
		/// every call after login: the session must be active and belong to the user
		/// </summary>
		public static void checkSession(ClientSecuritySession a_sess)
		{
			if (a_sess == null || a_sess.session_id == null) throw new AppException("Error.SessionExpired");
			DataTable l_table = Db.query("security:ActiveSession", Db.row("session_id", a_sess.session_id));
			if (l_table.Rows.Count == 0 || l_table.Rows[0]["user_code"].ToString() != a_sess.user)
				throw new AppException("Error.SessionExpired");
		}

		/// <summary>
		/// hash the seeded initial passwords (first start)
		/// </summary>
		public static void initPasswords()
		{
			foreach (DataRow l_row in Db.query("security:InitialPasswords", null).Rows)
			{
				string l_user = l_row["user_code"].ToString();
				storePassword(l_user, l_row["hash_method"].ToString(), l_row["initial_pwd"].ToString(), false);
				Db.execute("security:ClearInitialPassword", Db.row("user", l_user));
			}
		}

		static void storePassword(string a_user, string a_hash_method, string a_pwd, bool a_clear_force)
		{
			Db.execute("security:SetPassword", Db.row("user", a_user, "hash_method", a_hash_method, "now", now,
				"pwd_hash", Library.encryptPassword(a_hash_method, a_user, a_pwd), "clear_force", a_clear_force ? "Y" : "N"));
		}

		static DataRow getUser(string a_policy, string a_user)
		{
			DataTable l_table = Db.query("security:User", Db.row("policy", Library.isEmpty(a_policy) ? "DEFAULT" : a_policy, "user", a_user));
			if (l_table.Rows.Count == 0) throw new AppException("Error.InvalidPassword");
			return l_table.Rows[0];
		}

		static DataRow getPolicy(string a_policy)
		{
			DataTable l_table = Db.query("security:Policy", Db.row("policy", Library.isEmpty(a_policy) ? "DEFAULT" : a_policy));
			return l_table.Rows.Count > 0 ? l_table.Rows[0] : null;
		}

		static void log(string a_action, string a_user, string a_session_id, string a_remark)
		{
			ClientSecuritySession l_sess = current;
			Db.execute("security:Log", Db.row("now", now, "site_id", Config.site, "user_code", a_user,
				"station_id", l_sess == null ? null : l_sess.station, "session_id", a_session_id, "action", a_action, "remark", a_remark));
		}

		/// <summary>
		/// count a failed password, lock at the policy's max_failure_count, refuse
		/// </summary>
		static AppException passwordFailed(DataRow a_user, string a_session_id)
		{
			string l_user = a_user["user_code"].ToString();
			Db.execute("security:LoginFailed", Db.row("user", l_user, "max_failure", Library.toInt(a_user["max_failure_count"])));
			log("LoginFailure", l_user, a_session_id, "Error.InvalidPassword");
			return new AppException("Error.InvalidPassword");
		}

		static bool isExpired(DataRow a_user)
		{
			return getExpiryDate(a_user) < now;
		}

		static DateTime getExpiryDate(DataRow a_user)
		{
			int l_days = Library.toInt(a_user["pwd_expiry_day"]);
			if (a_user["pwd_never_expire"].ToString() == "Y" || l_days <= 0 || a_user["pwd_change_time"] == DBNull.Value)
				return DateTime.Today.AddYears(100);
			return ((DateTime)a_user["pwd_change_time"]).AddDays(l_days);
		}

		public void connectServerService() { }

		public AppVersion getVersionInfo(string a_site)
		{
			AppVersion l_version = new AppVersion();
			l_version.filesVersion = new Hashtable();
			Hashtable l_info = new Hashtable();
			l_info["clr_version"] = Environment.Version.ToString();
			// the installer folder shipped in files/installer; the client copies it and runs "sh upgrade.sh"
			l_info["url"] = "upgrade.sh";
			l_info["installer_url"] = new Uri(Path.GetFullPath(Path.Combine(Config.filesDir, "installer"))).AbsoluteUri;
			l_info["program_name"] = "sh";
			l_version.info = l_info;
			return l_version;
		}

		public RemoteInfo getConnectionInfo(string a_site)
		{
			return getConnectionInfo(a_site, null);
		}

		public RemoteInfo getConnectionInfo(string a_site, string a_connect_mode)
		{
			RemoteInfo l_info = new RemoteInfo();
			l_info.site = Config.site;
			l_info.serverName = Config.host;
			l_info.channel = "tcp";
			l_info.servicePort = Config.port;
			return l_info;
		}

		public SecurityServiceBeforeLoginInfo getLoginInfo(string a_site, string a_workstation, string a_user, string a_lang)
		{
			if (a_site != Config.site) throw new AppException("Error.UnknownSite", a_site);
			DataTable l_station = checkValidStation(a_site, a_workstation, null).Tables[0];
			DataRow l_user = getUser(null, a_user);

			SecurityServiceBeforeLoginInfo l_info = new SecurityServiceBeforeLoginInfo();
			l_info.site_id = a_site;
			l_info.user = l_user["user_code"].ToString();
			l_info.hashMethod = l_user["hash_method"].ToString();
			l_info.sessionId = Library.newGuid();
			l_info.stationRemark = l_station.Rows[0]["remark"].ToString();
			l_info.createTime = now.ToString("yyyy-MM-dd HH:mm:ss");
			pending[l_info.sessionId] = new object[] { l_info, a_workstation, a_lang, now };
			return l_info;
		}

		public SecurityServiceLoginInfo login(SecurityServiceBeforeLoginInfo a_login_info, string a_validation_token)
		{
			object[] l_pending = a_login_info == null ? null : (object[])pending[a_login_info.sessionId];
			if (l_pending == null || now - (DateTime)l_pending[3] > LOGIN_EXPIRY) throw new AppException("Error.SessionExpired");
			pending.Remove(a_login_info.sessionId);
			SecurityServiceBeforeLoginInfo l_info = (SecurityServiceBeforeLoginInfo)l_pending[0];
			if (l_info.createTime != a_login_info.createTime || l_info.hashMethod != a_login_info.hashMethod
				|| l_info.site_id != a_login_info.site_id || l_info.user != a_login_info.user)
				throw new AppException("Error.InvalidPassword");

			string l_policy = AppInfo.getStationPasswordPolicy(l_info.stationRemark);
			DataRow l_user = getUser(l_policy, l_info.user);
			string l_status = l_user["user_status"].ToString();
			if (l_status == "I") throw new AppException("Error.UserInactive");
			if (l_status == "L") throw new AppException("Error.UserLocked");
			string l_hash = l_user["pwd_hash"].ToString();
			string l_data = l_info.createTime + ":" + l_info.hashMethod + ":" + l_info.sessionId + ":" + l_info.site_id + ":" + l_info.user;
			string l_expected = Encoding.ASCII.GetString(Library.encryptBytes(Encoding.ASCII.GetBytes(l_hash), Encoding.ASCII.GetBytes(l_data)));
			if (Library.isEmpty(a_validation_token) || Library.isEmpty(l_hash) || a_validation_token != l_expected)
				throw passwordFailed(l_user, l_info.sessionId);

			SecuritySession l_sess = new SecuritySession();
			l_sess.site_id = l_info.site_id;
			l_sess.session_id = l_info.sessionId;
			l_sess.station = (string)l_pending[1];
			l_sess.user = l_info.user;
			l_sess.ip = Config.host;
			l_sess.language = (string)l_pending[2];
			l_sess.login_station_remark = l_info.stationRemark;
			l_sess.lastLoginTime = now;
			Db.execute("security:NewSession", Db.row("session_id", l_sess.session_id, "site_id", l_sess.site_id,
				"user_code", l_sess.user, "station_id", l_sess.station, "ip", l_sess.ip, "language", l_sess.language,
				"remark", l_sess.login_station_remark, "now", l_sess.lastLoginTime));
			Db.execute("security:LoginOk", Db.row("user", l_sess.user, "now", l_sess.lastLoginTime));
			log("Login", l_sess.user, l_sess.session_id, null);

			SecurityServiceLoginInfo l_result = new SecurityServiceLoginInfo();
			l_result.systemName = "standin";
			l_result.compressed = Config.compress;
			l_result.encrypted = Config.encryptKey != null;
			l_result.fastSerialization = false;
			l_result.encryptionKey = Config.encryptKey;
			l_result.session = l_sess;
			l_result.alphaNumericPassword = l_user["change_pwd_with_alphanumeric_only"].ToString() == "Y" || l_user["alpha_numeric_pwd"].ToString() == "Y";
			l_result.expiryDate = getExpiryDate(l_user);
			l_result.alertChangePassword = l_result.expiryDate <= now.AddDays(Library.toInt(l_user["pwd_alert_day"]));
			l_result.forceChangePassword = l_user["force_change_pwd"].ToString() == "Y" || isExpired(l_user);
			l_result.lastLoginTime = l_user["last_login_time"] == DBNull.Value ? DateTime.MinValue : (DateTime)l_user["last_login_time"];
			l_result.serverCLRVersion = Environment.Version;
			return l_result;
		}

		public void logout()
		{
			if (Db.execute("security:EndSession", Db.row("session_id", current.session_id, "status", "O", "now", now)) > 0)
				log("Logout", current.user, current.session_id, null);
		}

		public void forceLogout(string a_sess_id)
		{
			DataTable l_table = Db.query("security:Session", Db.row("session_id", a_sess_id));
			if (Db.execute("security:EndSession", Db.row("session_id", a_sess_id, "status", "F", "now", now)) == 0) return;
			log("ForceLogout", l_table.Rows[0]["user_code"].ToString(), a_sess_id, "by " + current.user);

			InboxMessage l_msg = new InboxMessage();
			l_msg.messageType = "AlertLogout";
			l_msg.alertMessage = "Msg.ForceLogout";
			l_msg.alertMessageParameters = new string[] { current.user };
			l_msg.isMessageResKey = true;
			l_msg.sendSessions.Add(a_sess_id);
			broadcast.sendMsgToAllSite(l_msg);
		}

		public SecurityServiceLoginInfo checkUserPassword(string a_policy_code, string a_user, string a_pw)
		{
			DataRow l_user = getUser(a_policy_code, a_user);
			if (Library.encryptPassword(l_user["hash_method"].ToString(), a_user, a_pw) != l_user["pwd_hash"].ToString())
				throw passwordFailed(l_user, current.session_id);
			return new SecurityServiceLoginInfo();
		}

		public void validatePassword(string a_policy_code, string a_user, string a_pw)
		{
			DataRow l_policy = getPolicy(a_policy_code);
			if (l_policy == null) return;
			string l_pw = a_pw == null ? "" : a_pw;
			int l_digits = 0;
			bool l_alphanumeric = true;
			foreach (char l_c in l_pw)
			{
				if (char.IsDigit(l_c)) l_digits++;
				if (!char.IsLetterOrDigit(l_c)) l_alphanumeric = false;
			}
			if (l_pw.Length < Library.toInt(l_policy["min_pwd_length"]))
				throw new AppException("Error.PasswordPolicyMinLength", l_policy["min_pwd_length"].ToString());
			if (Library.toInt(l_policy["max_pwd_length"]) > 0 && l_pw.Length > Library.toInt(l_policy["max_pwd_length"]))
				throw new AppException("Error.PasswordPolicyMaxLength", l_policy["max_pwd_length"].ToString());
			if (l_digits < Library.toInt(l_policy["min_digit_length"]))
				throw new AppException("Error.PasswordPolicyMinDigit", l_policy["min_digit_length"].ToString());
			if (l_policy["change_pwd_with_alphanumeric_only"].ToString() == "Y" && !l_alphanumeric)
				throw new AppException("Error.PasswordPolicyAlphanumeric");
			// a user not saved yet (UIViewUser validates before it saves) has no history
			DataTable l_users = Db.query("security:User", Db.row("policy", l_policy["policy_code"], "user", a_user));
			if (l_users.Rows.Count == 0) return;
			DataRow l_user = l_users.Rows[0];
			string l_hash = Library.encryptPassword(l_user["hash_method"].ToString(), a_user, l_pw);
			foreach (DataRow l_row in Db.query("security:PasswordHistory", Db.row("user", a_user, "size", Library.toInt(l_policy["pwd_history_size"]))).Rows)
				if (l_row["pwd_hash"].ToString() == l_hash) throw new AppException("Error.PasswordPolicyHistory", l_policy["pwd_history_size"].ToString());
		}

		public void setPassword(string a_policy_code, string a_user, string a_pw)
		{
			validatePassword(a_policy_code, a_user, a_pw);
			DataRow l_user = getUser(a_policy_code, a_user);
			storePassword(a_user, l_user["hash_method"].ToString(), a_pw, current != null && current.user == a_user);
		}

		public void setPassword(string a_policy_code, string a_user, string a_pw, string a_ip)
		{
			setPassword(a_policy_code, a_user, a_pw);
		}

		public void resetPasswordStatus(string a_policy_code, string a_user)
		{
			Db.execute("security:ResetStatus", Db.row("user", a_user));
		}

		public string generatePassword(string a_policy, string a_user)
		{
			DataRow l_policy = getPolicy(a_policy);
			int l_length = Math.Max(8, l_policy == null ? 0 : Library.toInt(l_policy["min_pwd_length"]));
			int l_digits = Math.Max(2, l_policy == null ? 0 : Library.toInt(l_policy["min_digit_length"]));
			Random l_random = new Random();
			StringBuilder l_sb = new StringBuilder();
			for (int i = 0; i < l_length; i++)
				l_sb.Append(i < l_digits ? (char)('0' + l_random.Next(10)) : (char)('a' + l_random.Next(26)));
			return l_sb.ToString();
		}

		public string generatePassword(string a_policy, string a_user, string a_ip)
		{
			return generatePassword(a_policy, a_user);
		}

		public PasswordInfo getPasswordInfo(string a_policy_code, string a_user)
		{
			DataRow l_user = getUser(a_policy_code, a_user);
			PasswordInfo l_info = new PasswordInfo();
			l_info.passwordNeverExpired = l_user["pwd_never_expire"].ToString() == "Y";
			l_info.forceChangePassword = l_user["force_change_pwd"].ToString() == "Y";
			l_info.alphaNumericPassword = l_user["alpha_numeric_pwd"].ToString() == "Y";
			l_info.passwordSet = !Library.isEmpty(l_user["pwd_hash"].ToString());
			return l_info;
		}

		public void setPasswordInfo(string a_policy_code, string a_user, PasswordInfo a_info)
		{
			Db.execute("security:SetPasswordInfo", Db.row("user", a_user, "never_expire", a_info.passwordNeverExpired ? "Y" : "N",
				"force_change", a_info.forceChangePassword ? "Y" : "N", "alpha_numeric", a_info.alphaNumericPassword ? "Y" : "N"));
		}

		public string getLoginStatus(string a_lang, string a_policy_code, string a_user)
		{
			DataRow l_user = getUser(a_policy_code, a_user);
			string l_status = l_user["user_status"].ToString();
			if (l_status == "L") return "Locked (" + l_user["failure_count"] + " failures)";
			if (l_status == "I") return "Inactive";
			if (isExpired(l_user)) return "Password expired";
			return "";
		}

		public DataTable getAllFunction(string a_lang)
		{
			return Db.query("security:Functions", Db.row("lang", a_lang));
		}

		public DataTable getUserAccessFunction(string a_lang)
		{
			return Db.query("security:UserAccessFunction", Db.row("lang", a_lang, "user", current.user));
		}

		public IDictionary getClientCustomization()
		{
			return new Hashtable();
		}

		public IDictionary getUserRemarks()
		{
			IDictionary l_remarks = new Hashtable();
			foreach (DataRow l_row in Db.query("security:UserRemarks", Db.row("user", current.user)).Rows)
				l_remarks[l_row["remark_code"].ToString()] = l_row["remark"].ToString();
			return l_remarks;
		}

		public DataTable getPasswordPolicy(string a_policy)
		{
			return Db.query("security:Policy", Db.row("policy", a_policy));
		}

		public void removePasswordPolicyCache(string a_policy) { }

		public void logLoginSuccess(string a_site, string a_policy, string a_remark, SecuritySession a_sess)
		{
			log("Login", a_sess.user, a_sess.session_id, a_remark);
		}

		public void logLoginFailure(string a_site, string a_policy, string a_remark, SecuritySession a_sess, string a_error)
		{
			log("LoginFailure", a_sess.user, a_sess.session_id, a_error);
		}

		public void logLogout(string a_site, string a_policy, string a_remark, SecuritySession a_sess)
		{
			log("Logout", a_sess.user, a_sess.session_id, a_remark);
		}

		public SecuritySession getLoginSession(string a_site, string a_session_id)
		{
			DataTable l_table = Db.query("security:Session", Db.row("session_id", a_session_id));
			if (l_table.Rows.Count == 0) return null;
			DataRow l_row = l_table.Rows[0];
			SecuritySession l_sess = new SecuritySession();
			l_sess.site_id = l_row["site_id"].ToString();
			l_sess.session_id = a_session_id;
			l_sess.station = l_row["station_id"].ToString();
			l_sess.user = l_row["user_code"].ToString();
			l_sess.ip = l_row["login_machine_ip"].ToString();
			l_sess.language = l_row["language"].ToString();
			l_sess.login_station_remark = l_row["login_station_remark"].ToString();
			l_sess.lastLoginTime = (DateTime)l_row["last_login_time"];
			return l_sess;
		}

		public DataTable getAllLoginSessions()
		{
			return Db.query("security:AllSessions", null);
		}

		public void checkValidSession(ClientSecuritySession a_sess)
		{
			checkSession(a_sess);
		}

		public DataSet checkValidStation(string a_site, string a_workstation, string a_ip)
		{
			DataTable l_table = Db.query("security:Station", Db.row("site", a_site, "station", a_workstation));
			if (l_table.Rows.Count == 0 || l_table.Rows[0]["active"].ToString() != "Y")
				throw new AppException("Error.InvalidStation", a_workstation);
			l_table.TableName = "station";
			DataSet l_ds = new DataSet();
			l_ds.Tables.Add(l_table);
			return l_ds;
		}

		public DataSet checkValidStationAndUser(string a_site, string a_workstation, string a_ip, string a_user)
		{
			DataSet l_ds = checkValidStation(a_site, a_workstation, a_ip);
			DataTable l_user = getUser(null, a_user).Table;
			l_user.TableName = "users";
			l_user.Columns.Remove("pwd_hash");
			l_ds.Tables.Add(l_user);
			return l_ds;
		}

		public byte[] getEncryptionKey(string a_token, string a_encrypt_key)
		{
			DataTable l_table = Db.query("security:Session", Db.row("session_id", a_token));
			if (l_table.Rows.Count == 0 || l_table.Rows[0]["status"].ToString() != "A") throw new AppException("Error.SessionExpired");
			return Encoding.ASCII.GetBytes(Config.encryptKey == null ? "" : Config.encryptKey);
		}
	}
}

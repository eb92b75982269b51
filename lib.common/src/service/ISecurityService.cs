/*
 * Security contract for stations, users, passwords, login sessions and connection data. Stations
 * are checked by site, workstation and IP, alone or with a user, and come back as a DataSet.
 * Password calls are keyed by policy code and user. Login takes the SecurityServiceBeforeLoginInfo
 * from getLoginInfo plus a validation token and returns SecurityServiceLoginInfo. Success, failure
 * and logout each have their own log call that takes the SecuritySession.
 */
using System.Collections;
using System.Data;
using lib.info;
using lib.remote;
using lib.security;

namespace lib.service
{
	public interface ISecurityService : IService
	{
		byte[] getEncryptionKey(string a_token, string a_encrypt_key);
		DataSet checkValidStation(string a_site, string a_workstation, string a_ip);
		DataSet checkValidStationAndUser(string a_site, string a_workstation, string a_ip, string a_user);
		void checkValidSession(ClientSecuritySession a_sess);
		void validatePassword(string a_policy_code, string a_user, string a_pw);
		SecurityServiceLoginInfo checkUserPassword(string a_policy_code, string a_user, string a_pw);
		void setPassword(string a_policy_code, string a_user, string a_pw);
		/// <summary>
		/// Same as the overload above, with a_ip added.
		/// </summary>
		void setPassword(string a_policy_code, string a_user, string a_pw, string a_ip);
		void resetPasswordStatus(string a_policy_code, string a_user);
		string generatePassword(string a_policy, string a_user);
		/// <summary>
		/// Same as the overload above, with a_ip added.
		/// </summary>
		string generatePassword(string a_policy, string a_user, string a_ip);
		PasswordInfo getPasswordInfo(string a_policy_code, string a_user);
		void setPasswordInfo(string a_policy_code, string a_user, PasswordInfo a_info);
		SecurityServiceLoginInfo login(SecurityServiceBeforeLoginInfo a_login_info, string a_validation_token);
		void logout();
		DataTable getAllFunction(string a_lang);
		string getLoginStatus(string a_lang, string a_policy_code, string a_user);
		SecurityServiceBeforeLoginInfo getLoginInfo(string a_site, string a_workstation, string a_user, string a_lang);
		IDictionary getClientCustomization();
		AppVersion getVersionInfo(string a_site);
		DataTable getUserAccessFunction(string a_lang);
		IDictionary getUserRemarks();
		DataTable getPasswordPolicy(string a_policy);
		void removePasswordPolicyCache(string a_policy);
		void logLoginSuccess(string a_site, string a_policy, string a_remark, SecuritySession a_sess);
		void logLoginFailure(string a_site, string a_policy, string a_remark, SecuritySession a_sess, string a_error);
		void logLogout(string a_site, string a_policy, string a_remark, SecuritySession a_sess);
		SecuritySession getLoginSession(string a_site, string a_session_id);
		DataTable getAllLoginSessions();
		void forceLogout(string a_sess_id);
		RemoteInfo getConnectionInfo(string a_site);
		/// <summary>
		/// Same lookup as the overload above, with a connect mode added.
		/// </summary>
		RemoteInfo getConnectionInfo(string a_site, string a_connect_mode);
	}
}

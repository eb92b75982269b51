/*
 * Implements ISecurityService by delegating each interface method, except connectServerService, to
 * another ISecurityService given to the constructor. The constructor is the only place the host is
 * set, so the target is fixed for the object's lifetime, and arguments and results pass through
 * unchanged. Exceptions raised by the host are not caught here and reach the caller as thrown. The
 * bridge keeps no state beyond that single host reference.
 */
using System.Collections;
using System.Data;

using lib.util;
using lib.info;
using lib.remote;
using lib.security;
using lib.service;

namespace lib.proxy
{
    /// <summary>
    /// Security Service Bridge
    /// Forwards all security service calls to the given host service.
    /// </summary>
    public class SecurityServiceBridgeImpl: ISecurityService
    {
		//========================================
		// data members
		//========================================
		private ISecurityService host = null;

		//========================================
		// constructors and destructor
		//========================================		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SecurityServiceBridgeImpl(object a_host)
        {
			// The parameter is typed object, so a wrong type fails here with InvalidCastException.
			// A null passes the cast and instead makes each forwarding call throw
			// NullReferenceException.
			host = (ISecurityService) a_host;
        }

		//========================================
		// public methods
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void debugOut(object a_msg, params object[] a_param)
		{
			// Supplies this instance as the message source for the shared library logger.
			Library.debugOut(this, a_msg, a_param);
		}

		/// <summary>
		/// Left empty because the host is already in hand from the constructor, so calling it does
		/// not change how later calls behave.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void connectServerService()
		{
			// nothing
		}

		//#######################################################################
		// security service methods
		//#######################################################################
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual byte[] getEncryptionKey(string a_token, string a_encrypt_key)
        {
			// Returns the host's key bytes as the same reference; no copy is made here.
			return host.getEncryptionKey(a_token, a_encrypt_key);
		}
		
		//========================================
		// API_1
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DataSet checkValidStation(string a_site, string a_workstation, string a_ip)
		{
			// The DataSet comes straight from the host, including a null result if the host gives
			// one.
			return host.checkValidStation(a_site, a_workstation, a_ip);
		}

		//========================================
		// API_2
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DataSet checkValidStationAndUser(string a_site, string a_workstation, string a_ip, string a_user)
		{
			// Like the station check, with the user added; all four arguments reach the host in
			// the same order.
			return host.checkValidStationAndUser(a_site, a_workstation, a_ip, a_user);
		}

		//========================================
		// API_3
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void checkValidSession(ClientSecuritySession a_sess) {
			// Returns nothing, so whatever the host raises reaches the caller unchanged.
			host.checkValidSession(a_sess);
		}

		//========================================
		// API_4
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void validatePassword(string a_policy_code, string a_user, string a_pw)
        {
			// The password is passed on as received; the bridge does not transform or inspect it.
			host.validatePassword(a_policy_code, a_user, a_pw);
		}

		//========================================
		// API_5
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual SecurityServiceLoginInfo checkUserPassword(string a_policy_code, string a_user, string a_pw)
		{
			// The login info returned is the host's own instance, not a copy.
			return host.checkUserPassword(a_policy_code, a_user, a_pw);
		}

		//========================================
		// API_6
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void setPassword(string a_policy_code, string a_user, string a_pw)
		{
			// This three-argument overload maps to the host's three-argument setPassword, not to
			// the form with an address.
			host.setPassword(a_policy_code, a_user, a_pw);
		}

		//========================================
		// API_7
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void setPassword(string a_policy_code, string a_user, string a_pw, string a_ip)
		{
			// Carries the extra address argument to the host's four-argument overload, so the two
			// setPassword forms stay distinct on the host side.
			host.setPassword(a_policy_code, a_user, a_pw, a_ip);
		}

		//========================================
		// API_8
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void resetPasswordStatus(string a_policy_code, string a_user)
		{
			// Only the policy code and the user are sent; no status value is passed.
			host.resetPasswordStatus(a_policy_code, a_user);
		}

		//========================================
		// API_9
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual string generatePassword(string a_policy, string a_user)
		{
			// This two-argument overload pairs with the host's matching form, just as the address
			// overload below pairs with its own.
			return host.generatePassword(a_policy, a_user);
		}

		//========================================
		// API_10
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual string generatePassword(string a_policy, string a_user, string a_ip)
		{
			// With the address argument added, overload resolution picks the host's three-string
			// generatePassword.
			return host.generatePassword(a_policy, a_user, a_ip);
		}

		//========================================
		// API_11
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual PasswordInfo getPasswordInfo(string a_policy_code, string a_user)
		{
			// Returns the host's PasswordInfo reference without copying it.
			return host.getPasswordInfo(a_policy_code, a_user);
		}

		//========================================
		// API_12
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void setPasswordInfo(string a_policy_code, string a_user, PasswordInfo a_info)
		{
			// The caller's PasswordInfo is handed on by reference, not copied.
			host.setPasswordInfo(a_policy_code, a_user, a_info);
		}

		//========================================
		// API_13
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual SecurityServiceLoginInfo login(SecurityServiceBeforeLoginInfo a_login_info, string a_validation_token)
		{
			// The validation token travels alongside the pre-login info, and both go to the host
			// untouched.
			return host.login(a_login_info, a_validation_token);
		}

		//========================================
		// API_14
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void logout()
		{
			// No session argument is taken here; choosing which session ends is left to the host.
			host.logout();
		}

		//========================================
		// API_15
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DataTable getAllFunction(string a_lang)
		{
			// The language code is passed on, and the returned table is the host's result.
			return host.getAllFunction(a_lang);
		}

		//========================================
		// API_16
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual string getLoginStatus(string a_lang, string a_policy_code, string a_user)
		{
			// Returns the host's status string as it is.
			return host.getLoginStatus(a_lang, a_policy_code, a_user);
		}

		//========================================
		// API_17
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual SecurityServiceBeforeLoginInfo getLoginInfo(string a_site, string a_workstation, string a_user, string a_lang)
		{
			// The argument order (site, workstation, user, language) is kept exactly for the host.
			return host.getLoginInfo(a_site, a_workstation, a_user, a_lang);
		}

		//========================================
		// API_18
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual IDictionary getClientCustomization()
		{
			// The dictionary reference from the host is returned directly, so the caller sees the
			// same instance.
			return host.getClientCustomization();
		}

		//========================================
		// API_19
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual AppVersion getVersionInfo(string a_site)
		{
			// Returns the host's AppVersion for the given site without change.
			return host.getVersionInfo(a_site);
		}

		//========================================
		// API_20
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DataTable getUserAccessFunction(string a_lang)
		{
			// Takes only a language, like getAllFunction; the bridge adds no user argument of its
			// own.
			return host.getUserAccessFunction(a_lang);
		}

		//========================================
		// API_21
		//========================================
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual IDictionary getUserRemarks()
		{
			// Returns the host's dictionary reference without copying it.
			return host.getUserRemarks();
		}

		//========================================
		// API_22
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DataTable getPasswordPolicy(string a_policy)
		{
			// The policy table is whatever the host returns for the given code.
			return host.getPasswordPolicy(a_policy);
		}

		//========================================
		// API_23
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void removePasswordPolicyCache(string a_policy)
		{
			// Passes the policy code on; any cache must live in the host, since this class stores
			// nothing but the host reference.
			host.removePasswordPolicyCache(a_policy);
		}

		//========================================
		// API_24
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void logLoginSuccess(string a_site, string a_policy, string a_remark, SecuritySession a_sess)
		{
			// The session object is passed by reference, together with the site, policy and
			// remark.
			host.logLoginSuccess(a_site, a_policy, a_remark, a_sess);
		}

		//========================================
		// API_25
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void logLoginFailure(string a_site, string a_policy, string a_remark, SecuritySession a_sess, string a_error)
		{
			// Takes the same arguments as the success log, plus the error text in fifth position.
			host.logLoginFailure(a_site, a_policy, a_remark, a_sess, a_error);
		}

		//========================================
		// API_26
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void logLogout(string a_site, string a_policy, string a_remark, SecuritySession a_sess)
		{
			// Logout logging uses the same four arguments as the success log.
			host.logLogout(a_site, a_policy, a_remark, a_sess);
		}

		//========================================
		// API_27
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual SecuritySession getLoginSession(string a_site, string a_session_id)
		{
			// The lookup goes through the host by site and session id; the result, including any
			// null, is returned unchanged.
			return host.getLoginSession(a_site, a_session_id);
		}

		//========================================
		// API_28
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual DataTable getAllLoginSessions()
		{
			// The table of sessions is the host's result, returned as it is.
			return host.getAllLoginSessions();
		}

		//========================================
		// API_29
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void forceLogout(string a_sess_id)
		{
			// Only the session id is sent; the bridge does not check that the session exists.
			host.forceLogout(a_sess_id);
		}
		
		//========================================
		// API_30
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual RemoteInfo getConnectionInfo(string a_site)
		{
			// This single-argument overload maps to the host's one-string getConnectionInfo.
			return host.getConnectionInfo(a_site);
		}

		/// <summary>
		/// NoInlining keeps this overload as its own stack frame, as it does for every other member
		/// of the class.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual RemoteInfo getConnectionInfo(string a_site, string a_connect_mode)
		{
			// The connect mode selects the host's two-string overload, keeping both forms
			// separate.
			return host.getConnectionInfo(a_site, a_connect_mode);
		}
	}
}

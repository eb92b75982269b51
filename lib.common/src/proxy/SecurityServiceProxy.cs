/*
 * Forwards security operations (encryption keys, station and user checks, passwords, login
 * sessions, connection info) to a target object looked up by name. setSecureServiceImpl must run
 * first: it fetches the target from ObjectRepository and stores it in the service field, which
 * every other method dereferences. Each operation takes a byte array and returns another through
 * an out parameter; the proxy neither reads nor changes either one. Every operation is virtual, so
 * a subclass can replace any of them while this class stays a pure forwarding layer.
 */
using System.Runtime.CompilerServices;

using lib.util;
using lib.remote;
using lib.security;
using lib.service;

namespace lib.proxy {
	public class SecurityServiceProxy : AbstractServiceImpl {
		/// <summary>
		/// The target of every forwarding call. Because it has this same class's type, the
		/// repository object must be a SecurityServiceProxy or a subclass, and each call lands in
		/// that object's override if it has one. It stays null until setSecureServiceImpl runs, so
		/// any operation called earlier throws NullReferenceException.
		/// </summary>
		private SecurityServiceProxy service;

		/// <summary>
		/// Passes this instance to Library.debugOut as the source of the message, along with the
		/// format arguments.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}

		/// <summary>
		/// Binds the proxy to a named service. Calling it again replaces the target, so later calls
		/// go to the newly named service. If the registered object has another type, the cast
		/// throws InvalidCastException. A null lookup result leaves service null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void setSecureServiceImpl(string a_service_name) {
			service = (SecurityServiceProxy)ObjectRepository.getServerSecureService(a_service_name);
		}

		/// <summary>
		/// All the operations below share one pattern. The input array reaches the target as the
		/// same reference, and a_return_data is whatever the target assigns. There is no copy,
		/// check or retry here, so exceptions from the target reach the caller unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getEncryptionKey_2(byte[] a_data, out byte[] a_return_data) {
			service.getEncryptionKey_2(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void checkValidStation_3(byte[] a_data, out byte[] a_return_data) {
			service.checkValidStation_3(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void checkValidStationAndUser_4(byte[] a_data, out byte[] a_return_data) {
			service.checkValidStationAndUser_4(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void checkValidSession_1(byte[] a_data, out byte[] a_return_data) {
			service.checkValidSession_1(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void validatePassword_3(byte[] a_data, out byte[] a_return_data) {
			service.validatePassword_3(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void checkUserPassword_3(byte[] a_data, out byte[] a_return_data) {
			service.checkUserPassword_3(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void setPassword_3(byte[] a_data, out byte[] a_return_data) {
			service.setPassword_3(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void setPassword_4(byte[] a_data, out byte[] a_return_data) {
			service.setPassword_4(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void resetPasswordStatus_2(byte[] a_data, out byte[] a_return_data) {
			service.resetPasswordStatus_2(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void generatePassword_2(byte[] a_data, out byte[] a_return_data) {
			service.generatePassword_2(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void generatePassword_3(byte[] a_data, out byte[] a_return_data) {
			service.generatePassword_3(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getPasswordInfo_2(byte[] a_data, out byte[] a_return_data) {
			service.getPasswordInfo_2(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void setPasswordInfo_3(byte[] a_data, out byte[] a_return_data) {
			service.setPasswordInfo_3(a_data, out a_return_data);
		}

		/// <summary>
		/// The proxy keeps no login or session state of its own, so each login, logout or session
		/// query reaches the target as a fresh call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void login_2(byte[] a_data, out byte[] a_return_data) {
			service.login_2(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void logout_0(byte[] a_data, out byte[] a_return_data) {
			service.logout_0(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getAllFunction_1(byte[] a_data, out byte[] a_return_data) {
			service.getAllFunction_1(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getLoginStatus_3(byte[] a_data, out byte[] a_return_data) {
			service.getLoginStatus_3(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getLoginInfo_4(byte[] a_data, out byte[] a_return_data) {
			service.getLoginInfo_4(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getClientCustomization_0(byte[] a_data, out byte[] a_return_data) {
			service.getClientCustomization_0(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getVersionInfo_1(byte[] a_data, out byte[] a_return_data) {
			service.getVersionInfo_1(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getUserAccessFunction_1(byte[] a_data, out byte[] a_return_data) {
			service.getUserAccessFunction_1(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getUserRemarks_0(byte[] a_data, out byte[] a_return_data) {
			service.getUserRemarks_0(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getPasswordPolicy_1(byte[] a_data, out byte[] a_return_data) {
			service.getPasswordPolicy_1(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void removePasswordPolicyCache_1(byte[] a_data, out byte[] a_return_data) {
			service.removePasswordPolicyCache_1(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void logLoginSuccess_4(byte[] a_data, out byte[] a_return_data) {
			service.logLoginSuccess_4(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void logLoginFailure_5(byte[] a_data, out byte[] a_return_data) {
			service.logLoginFailure_5(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void logLogout_4(byte[] a_data, out byte[] a_return_data) {
			service.logLogout_4(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getLoginSession_2(byte[] a_data, out byte[] a_return_data) {
			service.getLoginSession_2(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getAllLoginSessions_0(byte[] a_data, out byte[] a_return_data) {
			service.getAllLoginSessions_0(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void forceLogout_1(byte[] a_data, out byte[] a_return_data) {
			service.forceLogout_1(a_data, out a_return_data);
		}

		/// <summary>
		/// getConnectionInfo_1 and getConnectionInfo_2 have the same signature and differ only in
		/// name. Each goes to the target method with its own name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getConnectionInfo_1(byte[] a_data, out byte[] a_return_data) {
			service.getConnectionInfo_1(a_data, out a_return_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getConnectionInfo_2(byte[] a_data, out byte[] a_return_data) {
			service.getConnectionInfo_2(a_data, out a_return_data);
		}

	}
}

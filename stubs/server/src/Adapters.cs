/*
 * Stand-in application server: the working objects behind the remoting fronts. Each XxxSecure is the
 * server-only subclass of a lib.proxy.XxxProxy front; every overridden m_N hands the payload to a
 * Dispatcher, which deserializes object[]{session, args...}, checks the session (except for the calls
 * made before login), calls the typed implementation's method m with N arguments and serializes the result.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using lib.exception;
using lib.proxy;
using lib.security;
using lib.util;

namespace standin
{
	public class Dispatcher
	{
		/// <summary>
		/// calls made before login: no session, never compressed or encrypted
		/// </summary>
		static readonly string[] PRE_LOGIN = { "getEncryptionKey", "getLoginInfo", "login", "getVersionInfo",
			"getConnectionInfo", "getServiceInfo", "getAllServiceInfo" };

		/// <summary>
		/// the session of the call running on this thread
		/// </summary>
		[ThreadStatic] public static ClientSecuritySession session;

		object impl;

		public Dispatcher(object a_impl)
		{
			impl = a_impl;
		}

		public byte[] call(byte[] a_data, [CallerMemberName] string a_method = null)
		{
			int l_pos = a_method.LastIndexOf('_');
			string l_name = a_method.Substring(0, l_pos);
			int l_argc = int.Parse(a_method.Substring(l_pos + 1));
			bool l_pre = Array.IndexOf(PRE_LOGIN, l_name) >= 0;
			bool l_compress = !l_pre && Config.compress;
			bool l_encrypt = !l_pre && Config.encryptKey != null;
			try
			{
				object[] l_args = (object[])Library.deserializeFromByteArray(a_data, l_compress, l_encrypt);
				session = (ClientSecuritySession)l_args[0];
				if (!l_pre) SecurityImpl.checkSession(session);
				MethodInfo l_method = null;
				foreach (MethodInfo l_m in impl.GetType().GetMethods())
					if (l_m.Name == l_name && l_m.GetParameters().Length == l_argc) l_method = l_m;
				object[] l_params = new object[l_argc];
				Array.Copy(l_args, 1, l_params, 0, l_argc);
				object l_result = l_method.Invoke(impl, l_params);
				return Library.serializeToByteArray(l_result, l_compress, l_encrypt);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine(a_method + ": " + e.InnerException);
				if (e.InnerException is AppException) throw e.InnerException;
				// a plain Exception reaches every client, whatever assembly the original type lives in
				throw new Exception(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
			catch (Exception e)
			{
				Console.WriteLine(a_method + ": " + e.Message);
				throw;
			}
			finally
			{
				session = null;
			}
		}
	}

	public class DBEngineSecure : DBEngineProxy
	{
		Dispatcher d;
		public DBEngineSecure(object a_impl) { d = new Dispatcher(a_impl); }
		public override void executeRemoteTransaction_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveRemoteTable_4(byte[] a, out byte[] r) { r = d.call(a); }
		public override void executeTransaction_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveTables_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveTableByToken_4(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveTable_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveTable_3(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveTable_4(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveTableSchema_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveTableSchema_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getSysDate_0(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getSysDateTime_0(byte[] a, out byte[] r) { r = d.call(a); }
		public override void newSeqGuid_0(byte[] a, out byte[] r) { r = d.call(a); }
		public override void initControlDataSet_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveControlDataSet_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getControlValidationRule_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveLookupTables_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveLookupTable_3(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveLookupTableSchema_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveReportCriteria_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void retrieveControlMasterInfo_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void removeTableCache_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void removeLookupCache_3(byte[] a, out byte[] r) { r = d.call(a); }
		public override void backupDb_0(byte[] a, out byte[] r) { r = d.call(a); }
		public override void logSiteAuditTrail_2(byte[] a, out byte[] r) { r = d.call(a); }
	}

	public class SecurityServiceSecure : SecurityServiceProxy
	{
		Dispatcher d;
		public SecurityServiceSecure(object a_impl) { d = new Dispatcher(a_impl); }
		public override void getEncryptionKey_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void checkValidStation_3(byte[] a, out byte[] r) { r = d.call(a); }
		public override void checkValidStationAndUser_4(byte[] a, out byte[] r) { r = d.call(a); }
		public override void checkValidSession_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void validatePassword_3(byte[] a, out byte[] r) { r = d.call(a); }
		public override void checkUserPassword_3(byte[] a, out byte[] r) { r = d.call(a); }
		public override void setPassword_3(byte[] a, out byte[] r) { r = d.call(a); }
		public override void setPassword_4(byte[] a, out byte[] r) { r = d.call(a); }
		public override void resetPasswordStatus_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void generatePassword_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void generatePassword_3(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getPasswordInfo_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void setPasswordInfo_3(byte[] a, out byte[] r) { r = d.call(a); }
		public override void login_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void logout_0(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getAllFunction_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getLoginStatus_3(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getLoginInfo_4(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getClientCustomization_0(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getVersionInfo_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getUserAccessFunction_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getUserRemarks_0(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getPasswordPolicy_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void removePasswordPolicyCache_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void logLoginSuccess_4(byte[] a, out byte[] r) { r = d.call(a); }
		public override void logLoginFailure_5(byte[] a, out byte[] r) { r = d.call(a); }
		public override void logLogout_4(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getLoginSession_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getAllLoginSessions_0(byte[] a, out byte[] r) { r = d.call(a); }
		public override void forceLogout_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getConnectionInfo_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getConnectionInfo_2(byte[] a, out byte[] r) { r = d.call(a); }
	}

	public class ReportServiceSecure : ReportServiceProxy
	{
		Dispatcher d;
		public ReportServiceSecure(object a_impl) { d = new Dispatcher(a_impl); }
		public override void getReport_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getReport_3(byte[] a, out byte[] r) { r = d.call(a); }
		public override void downloadFile_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void findFirstFile_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getDirectories_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getFiles_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void uploadFile_3(byte[] a, out byte[] r) { r = d.call(a); }
		public override void runFoxScript_2(byte[] a, out byte[] r) { r = d.call(a); }
	}

	public class SeqGeneratorSecure : SeqGeneratorProxy
	{
		Dispatcher d;
		public SeqGeneratorSecure(object a_impl) { d = new Dispatcher(a_impl); }
		public override void getNextKey_1(byte[] a, out byte[] r) { r = d.call(a); }
	}

	public class EmailServiceSecure : EmailServiceProxy
	{
		Dispatcher d;
		public EmailServiceSecure(object a_impl) { d = new Dispatcher(a_impl); }
		public override void sendEmail_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void sendEmails_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void sendEmail_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void sendEmails_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void sendEmail_4(byte[] a, out byte[] r) { r = d.call(a); }
		public override void sendEmails_4(byte[] a, out byte[] r) { r = d.call(a); }
	}

	public class FaxServiceSecure : FaxServiceProxy
	{
		Dispatcher d;
		public FaxServiceSecure(object a_impl) { d = new Dispatcher(a_impl); }
		public override void send_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void sendFaxes_1(byte[] a, out byte[] r) { r = d.call(a); }
	}

	public class NamingServiceSecure : NamingServiceProxy
	{
		Dispatcher d;
		public NamingServiceSecure(object a_impl) { d = new Dispatcher(a_impl); }
		public override void getServiceInfo_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void registerServiceInfo_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getAllServiceInfo_0(byte[] a, out byte[] r) { r = d.call(a); }
	}

	public class BroadcastCentreSecure : BroadcastCentreProxy
	{
		Dispatcher d;
		public BroadcastCentreSecure(object a_impl) { d = new Dispatcher(a_impl); }
		public override void sendMsg_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void sendMsgToAllSite_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void setFilter_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void requestStreamingData_2(byte[] a, out byte[] r) { r = d.call(a); }
		public override void removeFilter_1(byte[] a, out byte[] r) { r = d.call(a); }
		public override void getConnectionInfo_0(byte[] a, out byte[] r) { r = d.call(a); }
	}
}

/*
 * Client-side remoting calls for the DBEngineProxy, EmailServiceProxy, FaxServiceProxy and
 * NamingServiceProxy services, built in two layers. Each ...ProxyImpl class implements a typed
 * service interface. It packs the current security session and the caller's arguments into one
 * object array, serializes that array to bytes, passes the bytes to the matching numbered method
 * on its ...Proxy object, then deserializes the bytes that come back. Each ...Proxy class forwards
 * every byte-array call unchanged to the object that ObjectRepository.getServerSecureService
 * returns for the name given to setSecureServiceImpl. The numeric suffix matches how many caller
 * arguments follow the session, so sendEmail_4 carries four.
 */
using System;
using lib.util;
using lib.info;
using lib.remote;
using lib.service;

namespace lib.proxy
{
/// <summary>
/// Byte-level forwarder with no typed wrapper here. Every method passes its serialized request to
/// the object held in service and hands back that object's output array through the out parameter.
/// If service has not been set through setSecureServiceImpl it is null, and each call throws
/// NullReferenceException.
/// </summary>
public class DBEngineProxy : AbstractServiceImpl
{
	/// <summary>
	/// Target of every forwarded call. Because it has this same type, each method calls its
	/// namesake on it.
	/// </summary>
	DBEngineProxy service;
	private void debugOut(object a_msg, params object[] a_param)  { Library.debugOut(this,a_msg,a_param); }

	public override void setSecureServiceImpl(string a_service_name)
	{
		// The cast runs here, so a repository result of any other type throws InvalidCastException
		// now rather than at the first forwarded call. A null result passes the cast and leaves
		// service null.
		service = (DBEngineProxy)ObjectRepository.getServerSecureService(a_service_name);
	}
	
	/// <summary>
	/// All forwarding methods share this shape. The layer neither builds nor reads the payload, so
	/// compression, encryption and argument layout are settled entirely by whoever produced a_data
	/// and whoever consumes a_return_data.
	/// </summary>
	public virtual void executeRemoteTransaction_2( byte[] a_data,out byte[] a_return_data )
	{
		this.service.executeRemoteTransaction_2(a_data ,out a_return_data );
	}
	public virtual void retrieveRemoteTable_4( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveRemoteTable_4(a_data ,out a_return_data );
	}
	public virtual void executeTransaction_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.executeTransaction_1(a_data ,out a_return_data );
	}
	public virtual void retrieveTables_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveTables_1(a_data ,out a_return_data );
	}
	public virtual void retrieveTableByToken_4( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveTableByToken_4(a_data ,out a_return_data );
	}
	public virtual void retrieveTable_2( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveTable_2(a_data ,out a_return_data );
	}
	public virtual void retrieveTable_3( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveTable_3(a_data ,out a_return_data );
	}
	public virtual void retrieveTable_4( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveTable_4(a_data ,out a_return_data );
	}
	public virtual void retrieveTableSchema_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveTableSchema_1(a_data ,out a_return_data );
	}
	public virtual void retrieveTableSchema_2( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveTableSchema_2(a_data ,out a_return_data );
	}
	public virtual void getSysDate_0( byte[] a_data,out byte[] a_return_data )
	{
		this.service.getSysDate_0(a_data ,out a_return_data );
	}
	public virtual void getSysDateTime_0( byte[] a_data,out byte[] a_return_data )
	{
		this.service.getSysDateTime_0(a_data ,out a_return_data );
	}
	public virtual void newSeqGuid_0( byte[] a_data,out byte[] a_return_data )
	{
		this.service.newSeqGuid_0(a_data ,out a_return_data );
	}
	public virtual void initControlDataSet_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.initControlDataSet_1(a_data ,out a_return_data );
	}
	public virtual void retrieveControlDataSet_2( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveControlDataSet_2(a_data ,out a_return_data );
	}
	public virtual void getControlValidationRule_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.getControlValidationRule_1(a_data ,out a_return_data );
	}
	public virtual void retrieveLookupTables_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveLookupTables_1(a_data ,out a_return_data );
	}
	public virtual void retrieveLookupTable_3( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveLookupTable_3(a_data ,out a_return_data );
	}
	public virtual void retrieveLookupTableSchema_2( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveLookupTableSchema_2(a_data ,out a_return_data );
	}
	public virtual void retrieveReportCriteria_2( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveReportCriteria_2(a_data ,out a_return_data );
	}
	public virtual void retrieveControlMasterInfo_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.retrieveControlMasterInfo_1(a_data ,out a_return_data );
	}
	public virtual void removeTableCache_2( byte[] a_data,out byte[] a_return_data )
	{
		this.service.removeTableCache_2(a_data ,out a_return_data );
	}
	public virtual void removeLookupCache_3( byte[] a_data,out byte[] a_return_data )
	{
		this.service.removeLookupCache_3(a_data ,out a_return_data );
	}
	public virtual void backupDb_0( byte[] a_data,out byte[] a_return_data )
	{
		this.service.backupDb_0(a_data ,out a_return_data );
	}
	public virtual void logSiteAuditTrail_2( byte[] a_data,out byte[] a_return_data )
	{
		this.service.logSiteAuditTrail_2(a_data ,out a_return_data );
	}
}

/// <summary>
/// Typed e-mail client. Each public method serializes its arguments behind the current security
/// session and calls the EmailServiceProxy method whose suffix equals its argument count, then
/// decodes the reply.
/// </summary>
public class EmailServiceProxyImpl : IEmailService, IService
{
	string serviceName;
	/// <summary>
	/// The byte-level forwarder supplied to the constructor. All six send calls go through it.
	/// </summary>
	EmailServiceProxy service;

	public EmailServiceProxyImpl(string a_name, object a_service)
	{
		this.serviceName = a_name;
		// The cast runs at construction, so passing an object that is not an EmailServiceProxy
		// throws InvalidCastException here instead of on the first send.
		this.service = (EmailServiceProxy)a_service;
	}

	private void debugOut(object a_msg, params object[] a_param)  { Library.debugOut(this,a_msg,a_param); }

	/**
	 * IService implementations
	 */

	/**
	 * connect to the service
	 */
	public void connectServerService() 
	{
	}
	

	/**
	 * Send e-mail to designated recipients
	 * 
	 * @param a_email
	 *            e-mail message information consisting the recipients,
	 *            attachments options, subject and body and etc
	 */
	public void sendEmail( lib.info.Email a_email )
	{
		// Captured before the try block so the finally block can log elapsed time even when
		// serialization or the remote call throws.
		DateTime start_time = DateTime.Now;
		try {
			// The session always takes slot 0 and the e-mail takes slot 1. The same AppInfo flags
			// are read again to decode the reply, so request and reply use matching settings
			// unless those flags change during the call.
			byte[] data = lib.util.Library.serializeToByteArray( new object[] { AppInfo.CurrentSecuritySession, a_email }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
			// The null is never read, because the out argument overwrites it before the decode.
			byte[] return_data = null;
			 this.service.sendEmail_1(data, out return_data);

			// The decoded value is discarded because the method returns nothing, but the reply is
			// still decoded before the method returns.
			lib.util.Library.deserializeFromByteArray( return_data, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);	
		} finally {
			// Logs once per call, on success or on failure. For example, a 12.5 ms call with
			// compression on and encryption off logs "run sendEmail t=12.5;c/e=True/False",
			// because each bool prints as True or False.
			debugOut("run sendEmail t="+(DateTime.Now-start_time).TotalMilliseconds+";c/e="+AppInfo.isRemotingDataCompressed+"/"+AppInfo.isRemotingDataEncrypted);
		}
	}
	

	/**
	 * Send large amount of e-mail message at once
	 * 
	 * @param a_list
	 *            a list containing e-mail messages
	 */
	public void sendEmails( System.Collections.IList a_list ) 
	{
		DateTime start_time = DateTime.Now;
		try {
			// The whole list is one array element and one serialized object, so a batch of any
			// size makes a single remote call rather than one call per message.
			byte[] data = lib.util.Library.serializeToByteArray( new object[] { AppInfo.CurrentSecuritySession, a_list }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
			byte[] return_data = null;
			 this.service.sendEmails_1(data, out return_data);
			
			lib.util.Library.deserializeFromByteArray( return_data, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);	
		} finally {
			debugOut("run sendEmails t="+(DateTime.Now-start_time).TotalMilliseconds+";c/e="+AppInfo.isRemotingDataCompressed+"/"+AppInfo.isRemotingDataEncrypted);
		}		
	}

	/**
	 * Send e-mail to designated recipients with atatchment being sent like document
	 * 
	 * @param a_email
	 *            e-mail message information consisting the recipients,
	 *            attachments options, subject and body and etc
	 * @param a_attach_server_path
	 *            attachment file or folder path
	 */
	public void sendEmail( lib.info.Email a_email, string a_attach_server_path)
	{
		DateTime start_time = DateTime.Now;
		try {
			// Two arguments follow the session, so the suffix-2 method sendEmail_2 is called
			// instead of the one-argument sendEmail_1.
			byte[] data = lib.util.Library.serializeToByteArray( new object[] { AppInfo.CurrentSecuritySession, a_email, a_attach_server_path }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
			byte[] return_data = null;
			 this.service.sendEmail_2(data, out return_data);

			lib.util.Library.deserializeFromByteArray( return_data, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);	
		} finally {
			debugOut("run sendEmail t="+(DateTime.Now-start_time).TotalMilliseconds+";c/e="+AppInfo.isRemotingDataCompressed+"/"+AppInfo.isRemotingDataEncrypted);
		}
	}

	/**
	 * Send large amount of e-mail message at once with atatchment being sent like documents
	 * 
	 * @param a_list
	 *            a list containing e-mail messages
	 * @param a_attach_server_path
	 *            attachment file or folder path
	 */
	public void sendEmails( System.Collections.IList a_list, string a_attach_server_path ) 
	{
		DateTime start_time = DateTime.Now;
		try {
			byte[] data = lib.util.Library.serializeToByteArray( new object[] { AppInfo.CurrentSecuritySession, a_list, a_attach_server_path }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
			byte[] return_data = null;
			 this.service.sendEmails_2(data, out return_data);
			
			lib.util.Library.deserializeFromByteArray( return_data, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);	
		} finally {
			debugOut("run sendEmails t="+(DateTime.Now-start_time).TotalMilliseconds+";c/e="+AppInfo.isRemotingDataCompressed+"/"+AppInfo.isRemotingDataEncrypted);
		}	
	}

	/**
	 * Send e-mail to designated recipients with atachment being sent like
	 * document
	 * 
	 * @param a_smtp_server
	 *            SMTP server url
	 * @param a_smtp_user_and_pwd
	 *            SMTP server user name and password
	 * @param a_email
	 *            e-mail message information consisting the recipients,
	 *            attachments options, subject and body and etc
	 * @param a_attach_server_path
	 *            attachment file or folder path
	 */
	public void sendEmail( string a_smtp_server, string a_smtp_user_and_pwd, lib.info.Email a_email, string a_attach_server_path)
	{
		DateTime start_time = DateTime.Now;
		try {
			// The array has five slots in fixed order: session, SMTP server, user-and-password
			// string, message, attachment path. The array carries no names, so whatever unpacks it
			// on the sendEmail_4 side can only match values by position.
			byte[] data = lib.util.Library.serializeToByteArray( new object[] { AppInfo.CurrentSecuritySession, a_smtp_server, a_smtp_user_and_pwd, a_email, a_attach_server_path }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
			byte[] return_data = null;
			 this.service.sendEmail_4(data, out return_data);

			lib.util.Library.deserializeFromByteArray( return_data, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);	
		} finally {
			debugOut("run sendEmail t="+(DateTime.Now-start_time).TotalMilliseconds+";c/e="+AppInfo.isRemotingDataCompressed+"/"+AppInfo.isRemotingDataEncrypted);
		}
	}

	/**
	 * Send large amount of e-mail message at once with atachment being sent
	 * like documents
	 * 
	 * @param a_smtp_server
	 *            SMTP server url
	 * @param a_smtp_user_and_pwd
	 *            SMTP server user name and password
	 * @param a_list
	 *            a list containing e-mail messages
	 * @param a_attach_server_path
	 *            attachment file or folder path
	 */
	public void sendEmails( string a_smtp_server, string a_smtp_user_and_pwd, System.Collections.IList a_list, string a_attach_server_path ) 
	{
		DateTime start_time = DateTime.Now;
		try {
			// Same five-slot layout as the single-message overload, with the list in the message
			// slot and the target switched to sendEmails_4.
			byte[] data = lib.util.Library.serializeToByteArray( new object[] { AppInfo.CurrentSecuritySession, a_smtp_server, a_smtp_user_and_pwd, a_list, a_attach_server_path }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
			byte[] return_data = null;
			 this.service.sendEmails_4(data, out return_data);
			
			lib.util.Library.deserializeFromByteArray( return_data, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);	
		} finally {
			debugOut("run sendEmails t="+(DateTime.Now-start_time).TotalMilliseconds+";c/e="+AppInfo.isRemotingDataCompressed+"/"+AppInfo.isRemotingDataEncrypted);
		}	
	}

}

/// <summary>
/// Byte-level layer behind EmailServiceProxyImpl. It forwards each numbered call to the object
/// resolved in setSecureServiceImpl and returns that object's reply bytes unchanged.
/// </summary>
public class EmailServiceProxy : AbstractServiceImpl
{
	/// <summary>
	/// Resolved by name in setSecureServiceImpl. It stays null until that method runs, and until
	/// then every forwarding call throws NullReferenceException.
	/// </summary>
	EmailServiceProxy service;

	private void debugOut(object a_msg, params object[] a_param)  { Library.debugOut(this,a_msg,a_param); }

	public override void setSecureServiceImpl(string a_service_name)
	{
		// A non-EmailServiceProxy result throws InvalidCastException here, and a null result
		// leaves the forwarder unusable.
		service = (EmailServiceProxy)ObjectRepository.getServerSecureService(a_service_name);
	}
	
	public virtual void sendEmail_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.sendEmail_1(a_data ,out a_return_data );
	}
	public virtual void sendEmails_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.sendEmails_1(a_data ,out a_return_data );
	}
	public virtual void sendEmail_2( byte[] a_data,out byte[] a_return_data )
	{
		this.service.sendEmail_2(a_data ,out a_return_data );
	}
	public virtual void sendEmails_2( byte[] a_data,out byte[] a_return_data )
	{
		this.service.sendEmails_2(a_data ,out a_return_data );
	}
	/// <summary>
	/// There is no _3 method. The suffix counts packed arguments, and both typed overloads that
	/// take server, credentials, message and path pack four.
	/// </summary>
	public virtual void sendEmail_4( byte[] a_data,out byte[] a_return_data )
	{
		this.service.sendEmail_4(a_data ,out a_return_data );
	}
	public virtual void sendEmails_4( byte[] a_data,out byte[] a_return_data )
	{
		this.service.sendEmails_4(a_data ,out a_return_data );
	}
}

/// <summary>
/// Typed fax client. It follows the same pattern as the e-mail client: the session plus the
/// arguments are serialized, FaxServiceProxy's send_1 or sendFaxes_1 is called, and the reply is
/// decoded and discarded.
/// </summary>
public class FaxServiceProxyImpl : IFaxService, IService
{
	string serviceName;
	FaxServiceProxy service;

	public FaxServiceProxyImpl(string a_name, object a_service)
	{
		this.serviceName = a_name;
		// Casting at construction makes a wrong service object fail immediately with
		// InvalidCastException.
		this.service = (FaxServiceProxy)a_service;
	}

	private void debugOut(object a_msg, params object[] a_param)  { Library.debugOut(this,a_msg,a_param); }

	/**
	 * IService implementations
	 */

	/**
	 * connect to the service
	 */
	public void connectServerService() 
	{
	}
	
	/**
	 * Send a fax
	 * 
	 * @param a_doc
	 *       A document stream
	 */
	public void send( lib.info.Fax a_doc )
	{
		DateTime start_time = DateTime.Now;
		try {
			// The fax goes in slot 1 after the session, which makes this a one-argument call and
			// picks send_1.
			byte[] data = lib.util.Library.serializeToByteArray( new object[] { AppInfo.CurrentSecuritySession, a_doc }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
			byte[] return_data = null;
			 this.service.send_1(data, out return_data);

			lib.util.Library.deserializeFromByteArray( return_data, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);	
		} finally {
			debugOut("run send t="+(DateTime.Now-start_time).TotalMilliseconds+";c/e="+AppInfo.isRemotingDataCompressed+"/"+AppInfo.isRemotingDataEncrypted);
		}
	}

	/**
	 * Send fax documents
	 * 
	 * @param a_list
	 *       A list containing documents streams
	 */
	public void sendFaxes( System.Collections.IList a_list ) 
	{
		DateTime start_time = DateTime.Now;
		try {
			// The list travels as a single serialized element, so every fax in it goes out in one
			// remote round trip.
			byte[] data = lib.util.Library.serializeToByteArray( new object[] { AppInfo.CurrentSecuritySession, a_list }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
			byte[] return_data = null;
			 this.service.sendFaxes_1(data, out return_data);
			
			lib.util.Library.deserializeFromByteArray( return_data, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);	
		} finally {
			debugOut("run sendFaxes t="+(DateTime.Now-start_time).TotalMilliseconds+";c/e="+AppInfo.isRemotingDataCompressed+"/"+AppInfo.isRemotingDataEncrypted);
		}		
	}
}

/// <summary>
/// Byte-level layer behind FaxServiceProxyImpl. Its two methods forward unchanged to the object
/// resolved by setSecureServiceImpl, so that method must run first.
/// </summary>
public class FaxServiceProxy : AbstractServiceImpl
{
	FaxServiceProxy service;
	private void debugOut(object a_msg, params object[] a_param)  { Library.debugOut(this,a_msg,a_param); }

	public override void setSecureServiceImpl(string a_service_name)
	{
		service = (FaxServiceProxy)ObjectRepository.getServerSecureService(a_service_name);
	}
	
	public virtual void send_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.send_1(a_data ,out a_return_data );
	}
	public virtual void sendFaxes_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.sendFaxes_1(a_data ,out a_return_data );
	}
}

/// <summary>
/// Typed naming-service client. Its two lookups send and read their payloads uncompressed and
/// unencrypted, while registration follows the AppInfo settings.
/// </summary>
public class NamingServiceProxyImpl : INamingService
{
	string serviceName;
	/// <summary>
	/// Supplied by the constructor and cast there, so a wrong object type throws
	/// InvalidCastException when the client is created.
	/// </summary>
	NamingServiceProxy service;

	public NamingServiceProxyImpl(string a_name, object a_service)
	{
		this.serviceName = a_name;
		this.service = (NamingServiceProxy)a_service;
	}

	private void debugOut(object a_msg, params object[] a_param)  { Library.debugOut(this,a_msg,a_param); }

	/**
	 * IService implementations
	 */

	/**
	 * connect to the service
	 */
	public void connectServerService() 
	{
	}
	
	/**
	 * returns the service information registered
	 * 
	 * @param a_name
	 *            name of the service
	 * 
	 * @return the remote information of the service
	 */
	public lib.remote.RemoteInfo getServiceInfo( string a_name )
	{
		DateTime start_time = DateTime.Now;
		try {
			// Compression and encryption are both passed as false here, whatever AppInfo says. The
			// reply below is decoded with the same false settings.
			byte[] data = lib.util.Library.serializeToByteArray( new object[] { AppInfo.CurrentSecuritySession, a_name }, false, false);
			byte[] return_data = null;
			 this.service.getServiceInfo_1(data, out return_data);

			// A null reply becomes a null RemoteInfo. A reply of any other type throws
			// InvalidCastException, and the finally block still logs the call.
			lib.remote.RemoteInfo _return_val = (lib.remote.RemoteInfo)lib.util.Library.deserializeFromByteArray(return_data, false, false);
			
			return _return_val;	
		} finally {
			// The flags in the log are literal false, so the line reads "c/e=False/False" even
			// when AppInfo enables compression. This matches the settings the call actually used.
			debugOut("run getServiceInfo t="+(DateTime.Now-start_time).TotalMilliseconds+";c/e="+false+"/"+false);
		}
	}
	

	/**
	 * registers the service with the server
	 * 
	 * @param a_info
	 *            service information to register
	 */
	public void registerServiceInfo( lib.remote.RemoteInfo a_info )
	{
		DateTime start_time = DateTime.Now;
		try {
			// Unlike the two lookups, registration uses the AppInfo flags for both the request and
			// the decoded reply.
			byte[] data = lib.util.Library.serializeToByteArray( new object[] { AppInfo.CurrentSecuritySession, a_info }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
			byte[] return_data = null;
			 this.service.registerServiceInfo_1(data, out return_data);

			lib.util.Library.deserializeFromByteArray( return_data, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);	
		} finally {
			debugOut("run registerServiceInfo t="+(DateTime.Now-start_time).TotalMilliseconds+";c/e="+AppInfo.isRemotingDataCompressed+"/"+AppInfo.isRemotingDataEncrypted);
		}
	}
	
	/**
	 * returns all service information registered
	 * 
	 * @return a list containing service information
	 */
	public System.Collections.IList getAllServiceInfo() 
	{
		DateTime start_time = DateTime.Now;
		try {
			// The array holds only the session, which is why the target method carries the _0
			// suffix.
			byte[] data = lib.util.Library.serializeToByteArray( new object[] { AppInfo.CurrentSecuritySession }, false, false);
			byte[] return_data = null;
			 this.service.getAllServiceInfo_0(data, out return_data);

			// The reply must deserialize to an IList or null. Any other type throws
			// InvalidCastException.
			System.Collections.IList _return_val = (System.Collections.IList)lib.util.Library.deserializeFromByteArray(return_data, false, false);
			
			return _return_val;	
		} finally {
			debugOut("run getAllServiceInfo t="+(DateTime.Now-start_time).TotalMilliseconds+";c/e="+false+"/"+false);
		}	
	}
}

/// <summary>
/// Byte-level layer behind NamingServiceProxyImpl. It forwards the lookup and registration calls to
/// the object that ObjectRepository returns for the name given to setSecureServiceImpl.
/// </summary>
public class NamingServiceProxy : AbstractServiceImpl
{
	NamingServiceProxy service;
	private void debugOut(object a_msg, params object[] a_param)  { Library.debugOut(this,a_msg,a_param); }

	public override void setSecureServiceImpl(string a_service_name)
	{
		// The cast rejects a repository object of another type with InvalidCastException, and a
		// null result leaves every forwarding call failing with NullReferenceException.
		service = (NamingServiceProxy)ObjectRepository.getServerSecureService(a_service_name);
	}
	

	public virtual void getServiceInfo_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.getServiceInfo_1(a_data ,out a_return_data );
	}
	

	public virtual void registerServiceInfo_1( byte[] a_data,out byte[] a_return_data )
	{
		this.service.registerServiceInfo_1(a_data ,out a_return_data );
	}
	

	/// <summary>
	/// The request array reaching this method holds only the security session when it comes from
	/// getAllServiceInfo, and it is passed on without being inspected.
	/// </summary>
	public virtual void getAllServiceInfo_0( byte[] a_data,out byte[] a_return_data )
	{
		this.service.getAllServiceInfo_0(a_data ,out a_return_data );
	}
}
}

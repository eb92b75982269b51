/*
 * Locates .NET Remoting services for the client. getServerService looks up a static cache keyed
 * "host:port:name". On a miss, it asks the remote naming service for a RemoteInfo, puts in the
 * caller's host and possibly port, binds a transparent proxy wrapped in its ProxyImpl type, and
 * caches the result. initClient lazily registers one HTTP or TCP client channel before the first
 * binding. initServiceHost loads per-server host and port overrides from ServiceHostConfig.xml;
 * getServerHostName and getServerPort read them and fall back to the AppInfo defaults.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;
using lib.info;
using lib.util;
using lib.remote;
using lib.lang;

namespace lib.service{
	/// <summary>
	/// Summary description for ObjectRepository.
	/// </summary>
	public class ObjectRepository{
		#region 變數
		/// <summary>
		/// Maps HostInfo.name to HostInfo; empty until initServiceHost replaces the whole map.
		/// </summary>
		private static IDictionary serverHostInfo = new Hashtable();
		private static IDictionary services = new Hashtable();
		private static IDictionary secureServices = new Hashtable();
		/// <summary>
		/// Set true once the client channel is registered; read and written under the type lock in
		/// initClient.
		/// </summary>
		public static bool isClientInitialized = false;
		private static IDictionary remoteNamingService = new Hashtable();
		#endregion

		#region createClientSinkProvider
		public static IClientChannelSinkProvider createClientSinkProvider() {
			// Binary formatter on the client side; both channel kinds in initClient use it.
			IClientChannelSinkProvider l_provider = new BinaryClientFormatterSinkProvider();
			return l_provider;
		}
		#endregion

		#region initClient
		private static void initClient() {
			// Locking on the type object serializes concurrent first binds, and the flag is
			// checked inside the lock, so only one channel is registered.
			lock (typeof(ObjectRepository)) {
			if (!isClientInitialized) {
				Library.logMessage(typeof(ObjectRepository).Name, "init client called");
				IClientChannelSinkProvider l_provider = createClientSinkProvider();

				IChannel l_channel;
				// Any value other than "http" selects TCP.
				if (AppInfo.ChannelRemoting == "http") {
					l_channel = new HttpChannel(null, l_provider, null);
				} else {
					l_channel = new TcpChannel(null, l_provider, null);
				}
				// The false argument registers the channel with ensureSecurity off.
				ChannelServices.RegisterChannel(l_channel, false);
				isClientInitialized = true;
			}
			}
		}
		#endregion

		#region initServiceHost
		public static void initServiceHost() {
			#region Remoting CustomErrorsMode
			//因為有使用GemBox套件,使用ContractHeader繼承的ReportContractHeader來產生報表而導致Remoting Service異常關閉
			//所以在啟動Remoting Service之前先把Remoting的錯誤資訊關閉,此用法不會影響異常發生時的debug
			if (RemotingConfiguration.CustomErrorsMode != CustomErrorsModes.Off) {
				RemotingConfiguration.CustomErrorsMode = CustomErrorsModes.Off;
			}
			#endregion

			// A missing file is not an error: the map becomes empty and every lookup falls back to
			// AppInfo defaults. Other read errors are logged and rethrown before the assignment
			// below, leaving the previous map in place.
			IDictionary l_hostInfo = new Hashtable();
			try {
				HostInfo[] l_info = Library.readObjectFromXmlFile(AppInfo.DirectorySystemSetup + "/ServiceHostConfig.xml",
					typeof(HostInfo[])) as HostInfo[];
				// If the file does not deserialize to a HostInfo array, the as-cast yields null
				// and iterating it throws, which the general handler logs and rethrows.
				foreach (HostInfo l_o in l_info) {
					// With duplicate names, the later entry wins.
					l_hostInfo[l_o.name]= l_o;
				}
			}catch( FileNotFoundException ){
				//do nothing
			}catch (Exception) {
				Library.debugOut(typeof(ObjectRepository).Name, "error in reading configuratio file ServiceHostConfig.xml");
				throw ;
			}
			serverHostInfo = l_hostInfo;
		}
		#endregion

		#region findServerHostInfo
		public static HostInfo findServerHostInfo(string a_host) {
			// Null or empty host returns null without touching the Hashtable, which rejects null
			// keys.
			if (!(Library.isEmpty(a_host))) {
				return (HostInfo)serverHostInfo[a_host];
			}
			return null;
		}
		#endregion

		#region getServerHostName
		public static string getServerHostName(string a_server_code) {
			HostInfo l_info = (HostInfo)serverHostInfo[a_server_code];
			// Falls back to AppInfo.HostRemoting when there is no entry or its serverName is
			// empty.
			if (l_info != null && !Library.isEmpty(l_info.serverName)) {
				return l_info.serverName;
			}
			return AppInfo.HostRemoting;
		}
		#endregion

		#region getServerPort
		public static int getServerPort(string a_server_code) {
			HostInfo l_info = (HostInfo)serverHostInfo[a_server_code];
			// Zero or negative counts as unset, e.g. servicePort 0 yields AppInfo.PortRemoting.
			if (l_info != null && l_info.servicePort > 0) {
				return l_info.servicePort;
			}
			return AppInfo.PortRemoting;
		}
		#endregion

		#region connectNamingService
		private static INamingService connectNamingService(string a_host, int a_port) {
			// Looks in the same host:port:name cache as other services; this method does not store
			// what it binds.
			INamingService l_service = (INamingService) getServerServiceFromCache(a_host, a_port, ServiceNames.NAMING);
			if (l_service == null) {
				RemoteInfo l_info = new RemoteInfo();
				l_info.serviceName = ServiceNames.NAMING;
				l_info.serverName = a_host;
				l_info.servicePort = a_port;
				l_info.channel = AppInfo.ChannelRemoting;
				// bindServerService appends "Proxy" and "ProxyImpl" to this name to find the
				// remote interface type and the wrapper type.
				l_info.serviceClassName = "lib.proxy.NamingService";
				debugOut("connecting naming service {0}, {1}, {2}", l_info.serviceName, l_info.serverName, l_info.servicePort);
				l_service = (INamingService) bindServerService(l_info);
			}
			return l_service;
		}
		#endregion

		#region bindServerServiceProxy
		public static object bindServerServiceProxy(RemoteInfo a_info) {
			initClient();
			return Activator.GetObject(Library.getType(a_info.serviceClassName + "Proxy"),
				a_info.channel + @"://" + a_info.serverName+":"+a_info.servicePort+"/"+a_info.serviceName);
		}
		#endregion

		#region bindServerService
		public static IService bindServerService(RemoteInfo a_info) {
			object l_obj = bindServerServiceProxy(a_info);
			// The ProxyImpl type needs a constructor taking the service name and the proxy object.
			return (IService) Activator.CreateInstance(Library.getType(a_info.serviceClassName + "ProxyImpl"), a_info.serviceName, l_obj);
		}
		#endregion

		#region getServerServiceInfo
		public static RemoteInfo getServerServiceInfo(string a_name){
			// Uses the AppInfo host and port only; ServiceHostConfig overrides play no part.
			string l_host = AppInfo.HostRemoting;
			int l_port = AppInfo.PortRemoting;
			INamingService l_service = connectNamingService(l_host, l_port);
			return l_service.getServiceInfo(a_name);
		}
		#endregion

		#region debugOut
		private static void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(typeof(ObjectRepository).Name +": ", a_msg, a_param);
		}
		#endregion

		#region setServerSecureServiceProxy
		public static void setServerSecureServiceProxy(string a_name, ISecureService a_proxy) {
			// Overwrites any proxy under the same name; this map is separate from the services
			// cache.
			secureServices[a_name] = a_proxy;
		}
		#endregion

		#region getAllLocalServices
		public static IList getAllLocalServices() {
			IList l_rt = new ArrayList();
			foreach(string l_key in services.Keys){
				string[] l_keys = l_key.Split(':');
				if(l_keys[0] == "127.0.0.1"){
					object l_obj = services[l_key];
					l_rt.Add( l_obj );
				}
			}
			return l_rt;
		}
		#endregion

		#region getServerSecureService
		public static Object getServerSecureService(string a_name) {
			// Null for an unknown name.
			return secureServices[a_name];
		}
		#endregion

		#region getServerServiceFromCache
		public static Object getServerServiceFromCache(string a_host, int a_port, string a_name) {
			return services[a_host+":"+a_port+":"+a_name];
		}
		#endregion

		#region setServerServiceCache
		public static void setServerServiceCache(string a_host, int a_port, string a_name, Object a_proxy) {
			services[a_host+":"+a_port+":"+a_name]= a_proxy;
		}
		#endregion

		#region getServerService
		public static Object getServerService(string a_name) {
			// A null host and port 0 turn into AppInfo.HostRemoting and AppInfo.PortRemoting in
			// the last overload.
			return getServerService(a_name, null);
		}

		public static Object getServerService(string a_name, string a_host) {
			return getServerService(a_name, a_host, 0);
		}

		public static Object getServerService(string a_name, string a_host, int a_port) {
			string l_name = a_name;
			string l_host = (Library.isEmpty(a_host)) ? AppInfo.HostRemoting : a_host;
			// Non-positive means default, e.g. 0 and -1 both become AppInfo.PortRemoting.
			int l_port = (a_port <= 0)? AppInfo.PortRemoting : a_port;
			// A cache hit returns without any remote call. Lookup and store are not locked, so
			// concurrent misses each bind, and the later store replaces the earlier one.
			Object l_rt = getServerServiceFromCache(l_host, l_port, l_name);

			if (l_rt == null) {
				debugOut("connect application server object "+l_host+":"+l_port+":"+l_name);
				//先得到與遠端NamingService的連線
				INamingService l_service = connectNamingService(l_host, l_port);

				//取得Cache的服務資訊
				RemoteInfo l_info = l_service.getServiceInfo(a_name);
				// A null answer from the naming service means the name is unknown there.
				if (l_info == null) {
					throw new Exception("Service " + l_name + " Cannot Be Found");
				}

				//以Proxy取代真正要被呼叫的服務位址
				initServerRemoteInfo(l_info, l_host, l_port);

				//取得服務
				l_rt = bindServerService(l_info);

				//將取得的Remoting Service放入Cache
				setServerServiceCache(l_host, l_port, l_name, l_rt);
				debugOut("end connect application server object "+l_name);

				if (l_rt == null) {
					throw new Exception("Service " + l_name + " Cannot Be Found");
				}
			}

			return l_rt;
		}
		#endregion

		#region initServerRemoteInfo
		private static void initServerRemoteInfo(RemoteInfo a_info, string a_host, int a_port) {
			// The caller's host always replaces the host reported by the naming service. The port
			// is replaced only when the info marks it as default, so a service on its own port
			// keeps it.
			a_info.serverName = a_host;
			if (a_info.isDefaultServicePort) {
				a_info.servicePort = a_port;
			}
		}
		#endregion

		#region preloadAllServerServices
		public static void preloadAllServerServices(string a_host, int a_port) {
			string l_host = (Library.isEmpty(a_host)) ? AppInfo.HostRemoting : a_host;
			int l_port = (a_port <= 0)? AppInfo.PortRemoting : a_port;

			//先得到與遠端NamingService的連線
			INamingService l_service = connectNamingService(l_host, l_port);

			//取得Cache的服務資訊
			IList l_infos = l_service.getAllServiceInfo();
			// Each service binds in its own try, so a failing entry is logged and the rest still
			// load; errors reaching the naming service or listing services propagate to the
			// caller.
			foreach (RemoteInfo l_info in l_infos) {
				try {
					debugOut("proload application server object "+l_info.serviceName);
					initServerRemoteInfo(l_info, l_host, l_port);

					//取得服務
					Object l_rt = bindServerService(l_info);

					//將取得的Remoting Service放入Cache
					setServerServiceCache(l_host, l_port, l_info.serviceName, l_rt);

				}catch (Exception ex) {
					Library.errHandle(typeof(ObjectRepository).Name, ex);
				}
			}
		}
		#endregion
	}
}

/*
 * Stand-in application server (not the real one): a console program that serves the client's remoting
 * services (naming, security, DB engine, report, sequence, e-mail, fax, broadcast) on 127.0.0.1 from a
 * SQLite file, with the broadcast socket and a minimal SMTP listener beside them.
 * mono standin-server.exe [--port 17001] [--bc-port 17002] [--smtp-port 17025] [--db F] [--sql DIR]
 *   [--files DIR] [--spool DIR] [--site HK] [--compress] [--encrypt-key K] [--init]
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Mono.Unix;
using Mono.Unix.Native;
using lib.info;
using lib.remote;
using lib.service;
using lib.util;

namespace standin
{
	/// <summary>
	/// server-wide settings from the command line
	/// </summary>
	public static class Config
	{
		public static string host = "127.0.0.1";
		public static int port = 17001;
		public static int bcPort = 0;
		public static int smtpPort = 17025;
		public static string site = "HK";
		public static bool compress;
		public static string encryptKey;
		public static string dbFile = "var/standin.db";
		public static string sqlDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql");
		public static string filesDir = "var/files";
		public static string spoolDir = "var/spool";
		public static bool init;

		public static void parse(string[] a_args)
		{
			for (int i = 0; i < a_args.Length; i++)
			{
				string l_opt = a_args[i];
				if (l_opt == "--compress") { compress = true; continue; }
				if (l_opt == "--init") { init = true; continue; }
				string l_value = i + 1 < a_args.Length ? a_args[++i] : null;
				switch (l_opt)
				{
					case "--port": port = int.Parse(l_value); break;
					case "--bc-port": bcPort = int.Parse(l_value); break;
					case "--smtp-port": smtpPort = int.Parse(l_value); break;
					case "--db": dbFile = l_value; break;
					case "--sql": sqlDir = l_value; break;
					case "--files": filesDir = l_value; break;
					case "--spool": spoolDir = l_value; break;
					case "--site": site = l_value; break;
					case "--encrypt-key": encryptKey = l_value; break;
					default: throw new ArgumentException("unknown option " + l_opt);
				}
			}
			if (bcPort == 0) bcPort = port + 1;
			filesDir = Path.GetFullPath(filesDir);
			spoolDir = Path.GetFullPath(spoolDir);
		}
	}

	public static class Program
	{
		static IList serviceInfos = new ArrayList();

		public static int Main(string[] a_args)
		{
			Config.parse(a_args);
			if (Config.encryptKey != null) AppInfo.CurrentEncryptionKey = Config.encryptKey;
			RemotingConfiguration.CustomErrorsMode = CustomErrorsModes.Off;

			Db.open(Config.dbFile, Config.sqlDir, Config.init);
			seedFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "files"), Config.filesDir);
			SecurityImpl.initPasswords();

			BroadcastImpl l_broadcast = new BroadcastImpl();
			l_broadcast.start(Config.bcPort);
			SecurityImpl.broadcast = l_broadcast;
			SmtpListener l_smtp = Config.smtpPort > 0 ? new SmtpListener(Config.smtpPort) : null;

			IDictionary l_props = new Hashtable();
			l_props["port"] = Config.port;
			l_props["bindTo"] = Config.host;
			l_props["name"] = "standin";
			ChannelServices.RegisterChannel(new TcpChannel(l_props, null, new BinaryServerFormatterSinkProvider()), false);

			register(ServiceNames.NAMING, "lib.proxy.NamingService", new NamingServiceSecure(new NamingImpl(serviceInfos)));
			register(ServiceNames.SECURITY, "lib.proxy.SecurityService", new SecurityServiceSecure(new SecurityImpl()));
			register(ServiceNames.DB_ENGINE, "lib.proxy.DBEngine", new DBEngineSecure(new DbEngineImpl()));
			register(ServiceNames.REPORT, "lib.proxy.ReportService", new ReportServiceSecure(new ReportImpl()));
			register(ServiceNames.SEQ_GENERATOR, "lib.proxy.SeqGenerator", new SeqGeneratorSecure(new SeqGeneratorImpl()));
			register(ServiceNames.EMAIL, "lib.proxy.EmailService", new EmailServiceSecure(new EmailImpl()));
			register(ServiceNames.FAX, "lib.proxy.FaxService", new FaxServiceSecure(new FaxImpl()));
			register(ServiceNames.BROADCAST, "lib.proxy.BroadcastCentre", new BroadcastCentreSecure(l_broadcast));

			Console.WriteLine("READY " + Config.port + " " + Config.bcPort + " " + Config.smtpPort);
			Console.Out.Flush();

			UnixSignal.WaitAny(new UnixSignal[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) });
			Console.WriteLine("stopping");
			l_broadcast.stop();
			if (l_smtp != null) l_smtp.stop();
			Db.close();
			return 0;
		}

		/// <summary>
		/// copy the files shipped beside the server (files/..., e.g. the send-document templates) that the
		/// files folder lacks
		/// </summary>
		static void seedFiles(string a_from, string a_to)
		{
			if (!Directory.Exists(a_from)) return;
			foreach (string l_file in Directory.GetFiles(a_from, "*", SearchOption.AllDirectories))
			{
				string l_dest = Path.Combine(a_to, l_file.Substring(a_from.Length + 1));
				if (File.Exists(l_dest)) continue;
				Directory.CreateDirectory(Path.GetDirectoryName(l_dest));
				File.Copy(l_file, l_dest);
			}
		}

		/// <summary>
		/// keep the working object for the front, marshal a front XxxProxy under the service name and list
		/// the service for the naming service
		/// </summary>
		static void register(string a_name, string a_class_name, AbstractServiceImpl a_secure)
		{
			ObjectRepository.setServerSecureServiceProxy(a_name, a_secure);
			AbstractServiceImpl l_front = (AbstractServiceImpl)Activator.CreateInstance(a_secure.GetType().BaseType);
			l_front.setSecureServiceImpl(a_name);
			RemotingServices.Marshal(l_front, a_name, l_front.GetType());

			RemoteInfo l_info = new RemoteInfo();
			l_info.site = Config.site;
			l_info.name = a_name;
			l_info.serviceName = a_name;
			l_info.serviceClassName = a_class_name;
			l_info.channel = "tcp";
			l_info.serverName = Config.host;
			l_info.servicePort = 0;
			l_info.isDefaultServicePort = true;
			serviceInfos.Add(l_info);
		}
	}
}

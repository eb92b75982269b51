/*
 * Global client state: folders, the remoting host/port/channel and payload flags, the encryption
 * key and the security session of the login. initSetting gives the defaults used before login.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using lib.security;

namespace lib.info
{
	public class AppInfo
	{
		public static string CurrentDirectory;
		/// <summary>
		/// settings folder (ClientConfig.xml, License.xml, Messages.xml, …): <exe folder>/setup
		/// </summary>
		public static string DirectorySystemSetup;
		public static string DirectorySavedReport;
		public static string HostRemoting;
		public static int PortRemoting;
		/// <summary>
		/// "http": HttpChannel, else TcpChannel
		/// </summary>
		public static string ChannelRemoting = "tcp";
		public static string CurrentEncryptionKey;
		public static bool isRemotingDataCompressed = false;
		public static bool isRemotingDataEncrypted = false;
		public static bool isFastSerialization = false;
		public static ClientSecuritySession DefaultSecuritySession;

		/// <summary>
		/// session sent with every remoting call (null before login)
		/// </summary>
		public static ClientSecuritySession CurrentSecuritySession
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return DefaultSecuritySession; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void initSetting()
		{
			if (CurrentDirectory == null) CurrentDirectory = Environment.CurrentDirectory;
			if (DirectorySystemSetup == null)
			{
				Assembly l_entry = Assembly.GetEntryAssembly();
				string l_dir = l_entry == null ? AppDomain.CurrentDomain.BaseDirectory : Path.GetDirectoryName(l_entry.Location);
				DirectorySystemSetup = Path.Combine(l_dir, "setup");
			}
			if (DirectorySavedReport == null) DirectorySavedReport = Path.Combine(CurrentDirectory, "report");
			if (ChannelRemoting == null) ChannelRemoting = "tcp";
			isRemotingDataCompressed = false;
			isRemotingDataEncrypted = false;
			isFastSerialization = false;
		}

		/// <summary>
		/// password policy of a station: INTERNET for web stations, else DEFAULT
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string getStationPasswordPolicy(string a_station_remark)
		{
			return isWebLicenseType(a_station_remark) ? "INTERNET" : "DEFAULT";
		}

		/// <summary>
		/// WEB, WEB1, WEB2, WEB3
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool isWebLicenseType(string a_license_type)
		{
			return a_license_type != null && a_license_type.Trim().ToUpper().StartsWith("WEB");
		}
	}
}

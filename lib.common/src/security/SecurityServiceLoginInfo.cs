/*
 * Serializable holder for login results; the compression, encryption and fast-serialization flags
 * default to the creating process's AppInfo settings, and serverCLRVersion defaults to that
 * process's runtime version.
 */
using System;
using lib.info;
using lib.util;

namespace lib.security{
	[Serializable]
	public class SecurityServiceLoginInfo{
		public string systemName;
		public bool compressed = AppInfo.isRemotingDataCompressed;
		public bool encrypted = AppInfo.isRemotingDataEncrypted;
		public bool fastSerialization = AppInfo.isFastSerialization;
		public string encryptionKey;
		public SecuritySession session;
		public bool alphaNumericPassword;
		public bool alertChangePassword;
		public bool forceChangePassword;
		/// <summary>
		/// Defaults to midnight of the day the object is created, until set.
		/// </summary>
		public DateTime expiryDate = DateTime.Today;
		public DateTime lastLoginTime;
		public Version serverCLRVersion = Environment.Version;

		public SecurityServiceLoginInfo(){
		}
	}
}

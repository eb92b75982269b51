/*
 * Serializable set of four password flags, all false by default, with no behaviour.
 */
using System;
using System.Runtime.CompilerServices;

namespace lib.security {
	[Serializable()]
	public class PasswordInfo {
		public bool passwordNeverExpired;
		public bool forceChangePassword;
		public bool alphaNumericPassword;
		public bool passwordSet;
	}
}

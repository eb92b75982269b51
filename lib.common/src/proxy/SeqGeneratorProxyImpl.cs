/*
 * Client-side ISeqGenerator that turns getNextKey into a byte-array call on the SeqGeneratorProxy
 * supplied to its constructor. It packs the current security session and the key name, serializes
 * them using AppInfo's compression and encryption flags, forwards the bytes, and deserializes the
 * reply as a decimal.
 */
using System;
using System.Runtime.CompilerServices;

using lib.info;
using lib.service;
using lib.util;

namespace lib.proxy {
	public class SeqGeneratorProxyImpl : ISeqGenerator, IService {

		private string serviceName;
		private SeqGeneratorProxy service;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SeqGeneratorProxyImpl(string a_name, object a_service) {
			serviceName=a_name;
			service=(SeqGeneratorProxy)a_service;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}

		/// <summary>
		/// Does nothing, because the target already arrives through the constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void connectServerService() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public decimal getNextKey(string a_key) {
			DateTime start = DateTime.Now;
			try {
				byte[] a_return_data=null;
				// The array is ordered as the session first and then the key.
				object[] param=new object[2] { AppInfo.CurrentSecuritySession, a_key };
				byte[] send = Library.serializeToByteArray(param,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted);
				service.getNextKey_1(send, out a_return_data);
				// The reply is read with the same flags used to send the request. The cast throws
				// if the result is not a boxed decimal.
				return (decimal)Library.deserializeFromByteArray(a_return_data,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted);
			} finally {
				// Runs on success and on exception. It logs the elapsed milliseconds and both
				// flags.
				debugOut("run getNextKey t=" + (DateTime.Now-start).TotalMilliseconds+";c/e="+AppInfo.isRemotingDataCompressed+"/"+AppInfo.isRemotingDataEncrypted);
			}
		}

	}
}

/*
 * Forwards getNextKey_1 to a SeqGeneratorProxy that setSecureServiceImpl looks up by name through
 * ObjectRepository. That lookup must happen before any key request, because until then service is
 * null.
 */
using System.Runtime.CompilerServices;

using lib.remote;
using lib.service;
using lib.util;

namespace lib.proxy {
	public class SeqGeneratorProxy : AbstractServiceImpl {

		private SeqGeneratorProxy service;

		[MethodImpl(MethodImplOptions.NoInlining)]
		void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void setSecureServiceImpl(string a_service_name) {
			service = (SeqGeneratorProxy)ObjectRepository.getServerSecureService(a_service_name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void getNextKey_1(byte[] a_data, out byte[] a_return_data) {
			service.getNextKey_1(a_data, out a_return_data);
		}

	}
}

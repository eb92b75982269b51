/*
 * Relays report and file calls to a service object that ObjectRepository looks up by name.
 * setSecureServiceImpl must run first, because it fills the one field that every forwarding method
 * dereferences; before that, each call throws NullReferenceException. Each remaining method passes
 * its request bytes through unchanged and gets its reply bytes, through the out parameter, from
 * the same-named method on that object.
 */
using lib.remote;
using lib.service;
using lib.util;

namespace lib.proxy
{
    /// <summary> 
    /// Report Service Proxy
	/// only .NET Remoting support
    /// </summary>
	public class ReportServiceProxy: AbstractServiceImpl
	{
		//========================================
		// data members
		//========================================
		private ReportServiceProxy service = null;

		//========================================
		// constructors and destructor
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ReportServiceProxy()
		{
		}

		//========================================
		// public methods
		//========================================
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void debugOut(object a_msg, params object[] a_param)
		{
			// Tags the message with this instance as its source before handing it to the shared
			// library logger.
			Library.debugOut(this, a_msg, a_param);
		}

		/// <summary>
		/// NoInlining keeps this and each other member as its own stack frame, so the JIT never
		/// folds it into its caller.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void setSecureServiceImpl(string a_service_name) {
			// The cast throws InvalidCastException if the repository returns another type. A null
			// result passes the cast and makes every later forwarding call throw instead. Calling
			// this again replaces the target for all later calls.
			service = (ReportServiceProxy) ObjectRepository.getServerSecureService(a_service_name);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void getReport_1(byte[] a_data, out byte[] a_return_data)
        {
			// The target assigns the out value; if the target throws, the exception reaches the
			// caller unchanged and nothing here catches it.
			service.getReport_1(a_data, out a_return_data);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void getReport_3(byte[] a_data, out byte[] a_return_data)
        {
			// The target is read from the field at call time, so it is whichever object the last
			// setSecureServiceImpl stored.
			service.getReport_3(a_data, out a_return_data);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void downloadFile_2(byte[] a_data, out byte[] a_return_data)
        {
			// The reply bytes are the target's own array reference; they are not copied here.
			service.downloadFile_2(a_data, out a_return_data);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void findFirstFile_1(byte[] a_data, out byte[] a_return_data)
        {
			// The request array goes to the target as the same reference the caller passed.
			service.findFirstFile_1(a_data, out a_return_data);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void getDirectories_2(byte[] a_data, out byte[] a_return_data)
        {
			// The same pass-through as the others: the bytes go in, the out reply comes back, and
			// nothing is inspected.
			service.getDirectories_2(a_data, out a_return_data);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void getFiles_2(byte[] a_data, out byte[] a_return_data)
        {
			// Reply bytes come back only through the out parameter, since the method returns void.
			service.getFiles_2(a_data, out a_return_data);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void uploadFile_3(byte[] a_data, out byte[] a_return_data)
        {
			// The upload bytes are forwarded as received; the proxy adds no size check or framing.
			service.uploadFile_3(a_data, out a_return_data);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void runFoxScript_2(byte[] a_data, out byte[] a_return_data)
        {
			// The script request is handled exactly like the file calls: the bytes are handed on
			// and the reply comes back through the out parameter.
			service.runFoxScript_2(a_data, out a_return_data);
		}
	}
}

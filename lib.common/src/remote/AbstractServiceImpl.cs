using System;
using lib.service;

namespace lib.remote
{
	/// <summary>
	/// base of the remoting front classes (…Proxy): a server object whose lease never ends,
	/// bound to the service object that does the work
	/// </summary>
	public abstract class AbstractServiceImpl : MarshalByRefObject, ISecureService
	{
		public abstract void setSecureServiceImpl(string a_service_name);

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}

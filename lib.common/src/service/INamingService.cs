/*
 * Lookup contract: RemoteInfo records are registered, fetched by name, or listed.
 */
using System.Collections;
using lib.remote;

namespace lib.service
{
	public interface INamingService : IService
	{
		RemoteInfo getServiceInfo(string a_name);
		void registerServiceInfo(RemoteInfo a_info);
		IList getAllServiceInfo();
	}
}

/*
 * Contract that takes a custom request and returns its reply synchronously.
 */
using lib.info;
using lib.data;

namespace lib.service
{
	public interface  ICustomService {
		CustomReply sendRequest(CustomRequest a_req);
    }
}

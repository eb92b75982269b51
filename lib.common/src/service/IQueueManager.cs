/*
 * Queue contract that is also a streaming source: messages are queued and removed per queue type,
 * and each id sets a distribution filter, optionally with a callback, and its ready state.
 */
using System.Collections;
using lib.queue;

namespace lib.service
{
	public interface IQueueManager : IStreamingSource, IService
	{
		void setDistributionFilter(string a_id, string a_queue_type, DistributionFilter a_filter, bool a_ready);
		void setDistributionFilter(string a_id, string a_queue_type, DistributionFilter a_filter, DistributionCallback a_callback, bool a_ready);
		void setReady(string a_id, bool a_ready);
		void queueMessage(string a_queue_type, object a_obj);
		void removeQueuedMessage(string a_queue_type, object a_obj);
		IList getReadyDistributionFilters(string a_queue_type);
	}
}

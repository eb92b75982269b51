using lib.streaming;

namespace lib.service
{
	/// <summary>
	/// source of streaming data: filters per receiver id and the socket to read the stream from
	/// </summary>
	public interface IStreamingSource
	{
		void setFilter(string a_id, StreamingFilter a_filter);
		void requestStreamingData(string a_id, object a_state);
		StreamingFilter removeFilter(string a_id);
		IPConnectionInfo getConnectionInfo();
	}
}

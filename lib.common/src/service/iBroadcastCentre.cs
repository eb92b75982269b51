/*
 * Streaming source contract that sends messages, either plainly or to all sites.
 */
using lib.streaming;

namespace lib.service
{
	public interface IBroadcastCentre : IStreamingSource {	    
	     void sendMsg(StreamingMessage a_obj);	     	     
	     void sendMsgToAllSite(StreamingMessage a_obj);
	}
}

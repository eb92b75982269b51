/*
 * Builds a CompressionClientSink around the sink the next provider creates, so compression wraps
 * the rest of the client chain. Next must be set before CreateSink; otherwise nextSinkProvider is
 * null and the call throws. The two-argument constructor ignores its configuration arguments.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace lib.remote {
	public class CompressionClientSinkProvider : System.Runtime.Remoting.Channels.IClientChannelSinkProvider {
		private System.Runtime.Remoting.Channels.IClientChannelSinkProvider nextSinkProvider;
		public CompressionClientSinkProvider() { }

		public CompressionClientSinkProvider(IDictionary properties,ICollection providerData) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public System.Runtime.Remoting.Channels.IClientChannelSink CreateSink(System.Runtime.Remoting.Channels.IChannelSender channel,string url,object data) {
			System.Runtime.Remoting.Channels.IClientChannelSink nxtSink = nextSinkProvider.CreateSink(channel,url,data);
			return new CompressionClientSink(nxtSink);
		}

		// Property to get or set the next sink provider
		public System.Runtime.Remoting.Channels.IClientChannelSinkProvider Next {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return nextSinkProvider; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { nextSinkProvider = value; }
		}
	}
}

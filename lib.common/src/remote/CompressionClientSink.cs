/*
 * .NET Remoting client channel sink that compresses each synchronous request stream before handing
 * it to the next sink, and decompresses the response stream that comes back. Only ProcessMessage
 * does any work: both async methods throw, and GetRequestStream returns null.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.CompilerServices;

using lib.util;

namespace lib.remote {
	// Client sink
	public class CompressionClientSink:BaseChannelObjectWithProperties, IClientChannelSink {
		private IClientChannelSink nextChnlSink;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CompressionClientSink(IClientChannelSink next) { nextChnlSink = next; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AsyncProcessRequest(IClientChannelSinkStack stack,System.Runtime.Remoting.Messaging.IMessage msg,ITransportHeaders headers,System.IO.Stream stream) {
			throw new Exception("CompressionClientSink - AsyncProcessRequest is Not supported");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AsyncProcessResponse(IClientResponseChannelSinkStack stack,object obj,ITransportHeaders headers,System.IO.Stream stream) {
			throw new Exception("CompressionClientSink - AsyncProcessResponse is Not supported");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Stream GetRequestStream(System.Runtime.Remoting.Messaging.IMessage msg,ITransportHeaders headers) { return null; }

		/// <summary>
		/// The body is empty, so the size messages in ProcessMessage produce no output.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void debugOut(object a_msg, params object[] a_param) {
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ProcessMessage(System.Runtime.Remoting.Messaging.IMessage msg,ITransportHeaders reqHead,Stream reqStm,out ITransportHeaders respHead,out Stream respStm) {
			// A null request is passed on untouched. Otherwise the compressed copy is rewound so
			// the next sink reads it from the start.
			if (reqStm!=null) {
				MemoryStream send_stream=new MemoryStream();
				Library.compressStream(reqStm,send_stream);
				debugOut("request compression capacity before/after = {0}/{1}",reqStm.Length,send_stream.Length);
				reqStm = send_stream;
				reqStm.Position=0;
			}

			nextChnlSink.ProcessMessage(msg,reqHead,reqStm,out respHead,out respStm);

			// The response is decompressed into memory and rewound, and respStm is replaced with
			// it, so the caller of ProcessMessage only sees decompressed data.
			if (respStm!=null) {
				MemoryStream receive_stream=new MemoryStream();
				Library.decompressStream(respStm,receive_stream);
				debugOut("response compression capacity after = {0}",receive_stream.Length);
				respStm = receive_stream;
				respStm.Position=0;
			}
		}

		// Property to get the next sink in the chain
		public IClientChannelSink NextChannelSink { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return nextChnlSink; }
		}
	}
}

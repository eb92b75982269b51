/*
 * Plain data holders: a message tagged with site and socket ids that carries a header byte array
 * and a data byte array.
 */
using System.Runtime.CompilerServices;

namespace lib.streaming {
	public class StreamingBinaryMessageData {
		public byte[] header;
		public byte[] data;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreamingBinaryMessageData() { }
	};

	public class StreamingBinaryMessage {
		public string siteId;
		public string socketId;
		public StreamingBinaryMessageData data;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreamingBinaryMessage() { }
	};
}

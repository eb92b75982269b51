using System;

namespace lib.streaming
{
	/// <summary>
	/// This is socket connection Information
	/// You can pass it to C# remoting communication object
	/// </summary>
	[Serializable]
	public class IPConnectionInfo
	{
		/// <summary>
		/// Server IP address
		/// </summary>
		public string host;

		/// <summary>
		/// Server TCP Listen port
		/// This is negotiated with the server
		/// </summary>
		public int port;

		/// <summary>
		/// perform Inflater and Deflater
		/// </summary>
		public bool isDataCompressed;

		/// <summary>
		/// session Id Length
		/// </summary>
		public int idLength;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public IPConnectionInfo()
		{
		}
	}
}

/*
 * Hands received bytes to listeners as they are, with no framing: each time SocketReader appends
 * received bytes and calls processMessage, all bytes buffered for that connection are copied into
 * one array and raised through MessageReceived. SocketDisconnected is raised when the base class
 * reports the connection closed.
 */
using System.ComponentModel;
using lib.util;

namespace lib.streaming
{
	/// <summary>
	/// TCP byte message receiver
	/// </summary>
	public class RawMessageSocketReader : SocketReader
	{
		public event SocketReaderEventHandler MessageReceived;
		public event SocketReaderEventHandler SocketDisconnected;
		#region Component Designer generated code
		private System.ComponentModel.Container components = null;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public RawMessageSocketReader(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
			init();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public RawMessageSocketReader()
		{
			///
			/// This call is required by the Windows.Forms Designer.
			///
			InitializeComponent();

			init();
		}
		#endregion

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void init()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void socketDisconnected(SocketReaderInfo a_info)
		{
			if (SocketDisconnected != null)
			{
				SocketDisconnected(this, new SocketReaderEventArgs(a_info));
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void processMessage(SocketReaderInfo a_info)
		{
			// The same args object stays in handlerState and is reused for every chunk on this
			// connection, so its message field is overwritten each time and handlers holding it
			// see only the latest chunk.
			if (a_info.handlerState == null)
			{
				a_info.handlerState = new SocketReaderEventArgs(a_info);
			}

			SocketReaderEventArgs readArg =
				a_info.handlerState as SocketReaderEventArgs;

			// Takes the whole current buffer contents, so a message split across receives arrives
			// in pieces and two messages in one receive arrive joined.
			byte[] readData = new byte[a_info.allReadBytes.Length];
			a_info.allReadBytes.Read(readData, 0, a_info.allReadBytes.Length);

			readArg.message = readData;

			if (MessageReceived != null)
			{
				MessageReceived(this, readArg);
			}
		}
	}
}

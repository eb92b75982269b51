/*
 * Splits a TCP byte stream into length-prefixed messages. Each time SocketReader appends received
 * bytes to a connection's allReadBytes and calls processMessage, parseMessage takes a fixed-size
 * header, works out the body length from it, and takes the body once enough bytes are buffered.
 * Progress on a half-received message is kept in SocketReaderInfo.handlerState as a
 * HeaderMessageSocketReaderEventArgs, so a header or body split across receives resumes on the
 * next call. HeaderReceived fires after the header, MessageReceived after the body, and
 * SocketDisconnected when the base class reports the connection closed.
 */
using System;
using System.ComponentModel;
using lib.util;

namespace lib.streaming
{
	/// <summary>
	/// TCP byte message receiver
	/// </summary>
	public class HeaderMessageSocketReader : SocketReader
	{
		/////////////////////////////////////////////////////////////
		//Properties
		///////////////////////////////////////////////////////////
		int p_header_size = 4;
		/// <summary>
		/// Chooses how setDefaultMessageSize turns the header bytes into a body length when no
		/// HeaderReceived handler has set one.
		/// </summary>
		MessageFormatMethod p_formatMethod =
			MessageFormatMethod.Binary;

		/// <summary>
		/// sizeof header message
		/// </summary>

		/// <summary>
		/// message formatting method
		/// </summary>
		/////////////////////////////////////////////////////

		/////////////////////////////////////////////////////
		//Events
		///////////////////////////////////////////////////
		public event HeaderMessageSocketReaderEventHandler HeaderReceived;
		public event HeaderMessageSocketReaderEventHandler MessageReceived;
		public event HeaderMessageSocketReaderEventHandler SocketDisconnected;

		#region Component Designer generated code
		private System.ComponentModel.Container components = null;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public HeaderMessageSocketReader(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
			init();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public HeaderMessageSocketReader()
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

		/////////////////////////////////////////////////////////////////
		//Properties
		///////////////////////////////////////////////////////////////
		[System.ComponentModel.DefaultValue(4)]
		public int headerSize
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return p_header_size; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
set { p_header_size = value; }
		}

		[System.ComponentModel.DefaultValue(MessageFormatMethod.Binary)]
		public MessageFormatMethod formatMethod
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return p_formatMethod; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
set { p_formatMethod = value; }
		}

		/// <summary>
		/// Called from SocketReader when a receive returns zero bytes or an exception escapes the
		/// receive step; the args carry only socket and id, not any partial message.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void socketDisconnected(SocketReaderInfo a_info)
		{
			if (SocketDisconnected != null)
			{
				SocketDisconnected(this,
					new HeaderMessageSocketReaderEventArgs(a_info));
			}
		}

		/// <summary>
		/// Returns true only when a whole message was delivered. Example with headerSize 4: a first
		/// receive of 3 bytes fails the header test and returns false with status still Start; once
		/// 4 or more bytes are buffered the header is taken, and the body follows in the same call
		/// or a later one when messageSize bytes are available.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private bool parseMessage(SocketReaderInfo a_info)
		{
			if (a_info.handlerState == null)
			{
				a_info.handlerState = new HeaderMessageSocketReaderEventArgs(a_info);
			}

			HeaderMessageSocketReaderEventArgs readArg =
				a_info.handlerState as HeaderMessageSocketReaderEventArgs;
			if (readArg.status == HeaderMessageSocketReaderEventArgs.Status.Start &&
				a_info.allReadBytes.Length >= this.headerSize)
			{
				readArg.header = new byte[this.headerSize];
				a_info.allReadBytes.Read(readArg.header, 0, this.headerSize);
				readArg.status = HeaderMessageSocketReaderEventArgs.Status.HeaderReceived;
				// Cleared before HeaderReceived so a handler can supply the body length by setting
				// it; anything still below zero afterwards falls back to decoding the header.
				readArg.messageSize = -1;
				if (HeaderReceived != null)
				{
					HeaderReceived(this, readArg);
				}

				//message size has not been set yet
				if (readArg.messageSize < 0)
				{
					this.setDefaultMessageSize(readArg);
				}
			}

			if (readArg.status == HeaderMessageSocketReaderEventArgs.Status.HeaderReceived &&
				a_info.allReadBytes.Length >= readArg.messageSize)
			{
				readArg.message = new byte[readArg.messageSize];
				a_info.allReadBytes.Read(readArg.message, 0, readArg.messageSize);
				readArg.status = HeaderMessageSocketReaderEventArgs.Status.DataReceived;

				if (MessageReceived != null)
				{
					MessageReceived(this, readArg);
				}

				//process flow : Start
				readArg.status = HeaderMessageSocketReaderEventArgs.Status.Start;
				a_info.handlerState = null;
				return true;
			}

			return false;
		}


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		/// <summary>
		/// for info only
		/// </summary>
		/// <param name="a_info"></param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public int testProcessMessage(SocketReaderInfo a_info)
		{
			// Counts parseMessage calls, including the final one that returns false, so two
			// complete buffered messages give 3.
			int count = 0;
			bool isComplete;
			do
			{
				isComplete = parseMessage(a_info);
				count++;
			}
			while (isComplete);

			return count;
		}

		/// <summary>
		/// Repeats parseMessage while it completes a message, so several messages carried by one
		/// receive are all raised.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void processMessage(SocketReaderInfo a_info)
		{
			bool isComplete;
			do
			{
				if (debugMode)
				{
					debugOut("buffer len = " + a_info.allReadBytes.Length);
				}
				isComplete = this.parseMessage(a_info);
			}
			while (isComplete);
		}

		/// <summary>
		/// Used only when no HeaderReceived handler set messageSize. Binary mode leaves decoding to
		/// Library.convertByteArrayToInt; String mode parses the header's string with
		/// Convert.ToInt32, so "0012" gives a 12-byte body, and unparsable text throws
		/// FormatException into SocketReader's try/catch around processMessage.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void setDefaultMessageSize(HeaderMessageSocketReaderEventArgs a_arg)
		{
			switch (this.formatMethod)
			{
				case MessageFormatMethod.Binary:
					a_arg.messageSize = Library.convertByteArrayToInt(a_arg.header);
					break;
				case MessageFormatMethod.String:
					a_arg.messageSize = Convert.ToInt32(Library.convertByteArrayToString(a_arg.header));
					break;
				default :
					return;
			}
		}
	}
}

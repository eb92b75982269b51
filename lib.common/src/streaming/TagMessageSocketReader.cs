/*
 * Splits incoming socket bytes into messages that end at a delimiter byte. The delimiter is set as
 * a decimal ASCII code string and defaults to "10". processMessage repeatedly takes the bytes up
 * to the delimiter from the buffered data and raises MessageReceived for each piece. Disconnects
 * are forwarded as SocketDisconnected.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;



namespace lib.streaming {
	public class TagMessageSocketReader : SocketReader {
		/// <summary>
		/// These are the backing fields for the explicit event accessors; processMessage and
		/// socketDisconnected invoke them directly.
		/// </summary>
		private SocketReaderEventHandler _messageReceived;
		private SocketReaderEventHandler _socketDisconnected;

		public event SocketReaderEventHandler MessageReceived {
			add {
				_messageReceived += value;
			}
			remove {
				_messageReceived -= value;
			}
		}

		public event SocketReaderEventHandler SocketDisconnected {
			add {
				_socketDisconnected += value;
			}
			remove {
				_socketDisconnected -= value;
			}
		}

		private System.ComponentModel.Container components;

		private string p_tag_ascii = "10";

		[DefaultValue("10")]
		public string tagAsciiCode {
			get {
				return p_tag_ascii;
			}
			// Values outside 1 to 255, including "0", throw. A non-numeric string, or one too
			// large for Int16, throws from Convert.ToInt16 before the range check runs.
			set {
				// validate value
				int l_val = Convert.ToInt16(value);
				if((l_val>0) && (l_val <256)) {
					p_tag_ascii = value;
				} else {
					throw(new Exception("ASCII code must be between 1 - 255"));
				}
			}
		}

		public TagMessageSocketReader(System.ComponentModel.IContainer container){
			container.Add(this);
			InitializeComponent();
			init();
		}
		public TagMessageSocketReader() {
			InitializeComponent();
			init();
		}

		private void init() {
			dataQueueStorageMode = false;
		}

		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
	
		protected override void socketDisconnected(SocketReaderInfo a_info) {

			if(_socketDisconnected != null) {
				_socketDisconnected(this, new SocketReaderEventArgs(a_info));
			}
		}
		
		private void debugOut(object a_msg, params object[] a_param) {
			lib.util.Library.debugOut(this, a_msg, a_param);
		}

		/// <summary>
		/// One event args object is created per SocketReaderInfo and reused, so its message is
		/// overwritten for each delimiter found. Handler exceptions are caught per message, so the
		/// rest of the buffer is still processed. The loop ends when ReadBytesUntilTag returns
		/// null.
		/// </summary>
		protected override void processMessage(SocketReaderInfo a_info) {
			if(a_info.handlerState==null) {
				a_info.handlerState = new SocketReaderEventArgs(a_info);
			}
			// invoke messageReceived method to process received data
			byte[] l_tmp_data = null;
			byte l_tag = (byte)Convert.ToInt16(this.tagAsciiCode);

			do {
				l_tmp_data = a_info.allReadBytes.ReadBytesUntilTag(l_tag);
				if(l_tmp_data != null) {

					SocketReaderEventArgs l_e = a_info.handlerState as SocketReaderEventArgs;
					l_e.message = l_tmp_data;
					if(_messageReceived != null) {
						try {
							_messageReceived(this, l_e);
						} catch(Exception er) {
							lib.util.Library.errHandle(this, er);
						}
					}
				}
			} while(l_tmp_data != null);
		}
	}
}

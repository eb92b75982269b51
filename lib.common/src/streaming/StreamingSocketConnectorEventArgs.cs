/*
 * Carries an optional payload for connector events, such as a StreamingMessage, raw bytes, or
 * nothing.
 */
using System;
using System.Runtime.CompilerServices;


namespace lib.streaming {
	public class StreamingSocketConnectorEventArgs : EventArgs {
		private object _data;

		public StreamingSocketConnectorEventArgs() {
		}

		public StreamingSocketConnectorEventArgs(object a_msg) {
			_data = a_msg;
		}

		public object data {
			get { return _data; }
		}
	}
}

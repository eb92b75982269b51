/*
 * Event argument that carries a single log message string to whoever handles the event.
 */
using System;
using System.Runtime.CompilerServices;
using Info=lib.info;

namespace lib.util {
	public class WebFileLoaderEventArgs : EventArgs{		
		public string logMessage;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WebFileLoaderEventArgs(string a_msg){		
			this.logMessage = a_msg;
		}		
	}
}

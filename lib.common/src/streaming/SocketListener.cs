/*
 * Accepts inbound TCP connections on a separate thread and raises SocketConnected with each
 * accepted Socket. startListening creates a TcpListener on listeningIP or on every interface,
 * starts it, and launches waitForConnection on a new thread. That loop blocks in AcceptSocket and
 * passes each socket to onSocketConnected until stopListening clears the listening flag and stops
 * the listener. Event handlers run on the accept thread, not on the thread that called
 * startListening.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using lib.util;

namespace lib.streaming {
	/// <summary>
	/// Carries an accepted socket to SocketConnected handlers; the listener keeps no reference to
	/// it afterwards.
	/// </summary>
	public class SocketListenerEventArgs : EventArgs {
		public Socket socket;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SocketListenerEventArgs(Socket a_socket) {
			socket = a_socket;
		}
	}

	public class SocketListener : Component {
		TcpListener serverSocket;
		public event SocketListenerEventHandler SocketConnected;

		/// <summary>
		/// Read by the accept thread and cleared by stopListening; the loop tests it only after
		/// AcceptSocket returns or throws.
		/// </summary>
		bool listening = true;

		int p_listeningPort = -1;
		public int listeningPort {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return p_listeningPort;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				p_listeningPort = value;
			}
		}

		string p_listeningIP;
		[DefaultValue(null)]
		public string listeningIP {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return p_listeningIP;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				p_listeningIP = value;
			}
		}


		System.Threading.Thread waitConnectionThread;

		System.ComponentModel.Container components = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SocketListener(IContainer container) {
			container.Add(this);
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SocketListener() {
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void startListening(string a_ip, int a_port) {
			listeningIP = a_ip;
			listeningPort = a_port;
			startListening();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void startListening(int a_port) {
			startListening(null, a_port);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void startListening() {
			listening = true;
			debugOut("start listening at port " + p_listeningPort);

			// When Library.isEmpty reports no listeningIP, the listener binds IPAddress.Any;
			// otherwise the text must parse as an IP address, or Parse throws.
			if(Library.isEmpty(listeningIP)) {
				serverSocket = new TcpListener(IPAddress.Any, p_listeningPort);
			} else {
				serverSocket = new TcpListener(IPAddress.Parse(p_listeningIP), p_listeningPort);
			}
			serverSocket.Start();

			// Start has already put the listener into the listening state, so clients that connect
			// before the thread runs wait in the backlog.
			waitConnectionThread = new Thread(new ThreadStart(waitForConnection));
			waitConnectionThread.Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		override protected void Dispose(bool disposing) {
			debugOut("dispose");

			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
			stopListening();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void stopListening() {
			listening = false;
			if(serverSocket != null) {
				// Stopping the TcpListener makes a blocked AcceptSocket throw. Library.errHandle
				// receives that exception, and the loop then sees listening false and exits.
				serverSocket.Stop();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void waitForConnection() {
			while(listening) {
				try {
					// Blocks until a client connects. A handler that takes a long time delays the
					// next accept, because both run on this thread.
					Socket socket = serverSocket.AcceptSocket();
					onSocketConnected(socket);
				} catch(Exception e) {
					Library.errHandle(this, e);
				}
			}
			debugOut("Listener End");
		}

		////////////////////////////////////////////////////////////////////////////////////////////

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual protected void onSocketConnected(Socket a_socket) {
			// With no subscribers, the accepted socket is dropped without being closed here.
			if(SocketConnected != null) {
				SocketListenerEventArgs e = new SocketListenerEventArgs(a_socket);
				SocketConnected(this, e);
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// designer

		[MethodImpl(MethodImplOptions.NoInlining)]
		void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
	}
}

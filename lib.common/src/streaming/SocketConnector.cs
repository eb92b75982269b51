/*
 * Opens a single TCP, UDP or multicast UDP endpoint from settable properties, hands its Socket to
 * an optional SocketReader, and sends byte arrays through it. connect first closes any earlier
 * client. It then builds the client that matches protocol, keeps that client's underlying Socket
 * in _socket, and starts the reader. disconnect closes the clients and clears every reference.
 * connect reads hostName, portNo and protocol at the moment it runs, so they must be set
 * beforehand. sendMessage, the socket-option helpers and available all work on whatever state
 * connect left behind.
 */
using System.Net;
using System.Net.Sockets;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;


using lib.util;

namespace lib.streaming {
	public class SocketConnector : Component {
		/// <summary>
		/// Its constructor connects to the host and port at once, as TcpClient(string, int) does,
		/// and throws if it cannot connect. getSocket returns the underlying Client socket so the
		/// connector can keep it in _socket.
		/// </summary>
		public class SocketConnectorTcpClient : TcpClient {
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SocketConnectorTcpClient(string a_host, int a_port)
			: base(a_host, a_port) {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Socket getSocket() {
				return Client;
			}
		};

		/// <summary>
		/// Its constructor binds the UDP client to the given local port. getSocket exposes the
		/// underlying socket in the same way as the TCP variant.
		/// </summary>
		public class SocketConnectorUdpClient : UdpClient {
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SocketConnectorUdpClient(int a_port) : base(a_port) {
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Socket getSocket() {
				return Client;
			}
		};

		/// <summary>
		/// After connect, at most one of tcpSocket and udpSocket is non-null, and it is the one
		/// that matches protocol; _socket is that client's Socket.
		/// </summary>
		SocketConnectorTcpClient tcpSocket = null;
		SocketConnectorUdpClient udpSocket = null;

		Socket _socket = null;

		System.ComponentModel.Container components = null;

		string p_hostName;
		SocketReader p_socketReader;
		SocketConnectorProtocol p_protocol;
		int p_port_no = -1;
		/// <summary>
		/// Remote port for sends in plain Udp mode only; the multicast mode sends to portNo
		/// instead.
		/// </summary>
		int p_udp_send_port_no = -1;

		Control _parentControl = null;

		bool _connectProxyServer = true;

		/// <summary>
		/// Set only by the multicast branch of connect: the group address is parsed from hostName,
		/// and groupEP is the endpoint that sendMessage targets in that mode.
		/// </summary>
		IPAddress GroupAddress;
		IPEndPoint groupEP;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SocketConnector(IContainer container) {
			container.Add(this);
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SocketConnector() {
			InitializeComponent();
		}

		public Socket socket {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return _socket;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}

		[DefaultValue((string)null)]
		public Control parentControl {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return _parentControl;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				_parentControl = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		override protected void Dispose(bool disposing) {
			debugOut("dispose socket connector");

			// Closes any open client before the base Component cleanup runs.
			disconnect();
			base.Dispose(disposing);
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// connectProxyServer

		[DefaultValue(true)]
		public bool connectProxyServer {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return _connectProxyServer;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				_connectProxyServer = value;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// hostName

		[DefaultValue((string)null)]
		public string hostName {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return p_hostName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				p_hostName = Library.toNonZeroLengthString(value);
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// portNo

		[DefaultValue(-1)]
		public int portNo {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return p_port_no;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				p_port_no = value;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////
		// portNoUdpSend

		[DefaultValue(-1)]
		public int portNoUdpSend {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return p_udp_send_port_no;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				p_udp_send_port_no = value;
			}
		}

		////////////////////////////////////////////////////////////////////////////////////////////

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object getSocketOption(SocketOptionLevel a_level, SocketOptionName a_name) {
			// Both option helpers go through the socket property, so they need a prior connect;
			// before that the property is null.
			return socket.GetSocketOption(a_level, a_name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void setSocketOption(SocketOptionLevel a_level, SocketOptionName a_name, int a_value) {
			socket.SetSocketOption(a_level, a_name, a_value);
		}

		[DefaultValue((string)null)]
		public SocketReader socketReader {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return p_socketReader;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				p_socketReader = value;
			}
		}

		[DefaultValue(SocketConnectorProtocol.Tcp)]
		public SocketConnectorProtocol protocol {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return p_protocol;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				p_protocol = value;
			}
		}


		/// <summary>
		/// Returns true when it had to call connect and false when the socket already reported
		/// Connected.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public bool ensureConnected() {
			if(!isConnected()) {
				connect();
				return true;
			} else {
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool isConnected() {
			return (socket != null && socket.Connected);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public void connect() {
			// Closing the previous client first lets connect be called again to reconnect without
			// leaving the old client open.
			disconnect();

			switch(protocol) {
			case SocketConnectorProtocol.Tcp:
				debugOut("connect tcp " + hostName + ":" + portNo);

				// Connects synchronously. On failure the constructor throws after disconnect has
				// already cleared _socket, so the connector stays disconnected.
				tcpSocket = new SocketConnectorTcpClient(hostName, portNo);
				_socket = tcpSocket.getSocket();

				IPEndPoint LocalEP;
				IPEndPoint RemoteEP;
				LocalEP = (IPEndPoint)socket.LocalEndPoint;
				RemoteEP = (IPEndPoint)socket.RemoteEndPoint;
				debugOut(
					LocalEP.ToString() + "-" + RemoteEP.ToString()
				);
				break;

			case SocketConnectorProtocol.Udp:
				// Binds local port portNo without setting a remote; sendMessage supplies hostName
				// and portNoUdpSend on each datagram.
				udpSocket = new SocketConnectorUdpClient(portNo);
				_socket = udpSocket.getSocket();
				break;

			case SocketConnectorProtocol.UdpBoardcast:
				// hostName must be an IP literal here, because IPAddress.Parse throws on anything
				// else. The socket binds portNo, and the group endpoint uses that same port.
				GroupAddress = IPAddress.Parse(hostName);
				udpSocket = new SocketConnectorUdpClient(portNo);
				groupEP = new IPEndPoint(GroupAddress, portNo);
				udpSocket.JoinMulticastGroup(GroupAddress);
				_socket = udpSocket.getSocket();
				break;
			}

			// Runs after the protocol switch, so the reader receives the newly created socket.
			startReader();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual protected void startReader() {
			if(socketReader != null) {
				debugOut("socket reader start read");
				socketReader.startRead(socket);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void disconnect() {
			// Closing each client also closes its socket, and clearing _socket makes isConnected
			// false and available -1.
			if(tcpSocket != null) {
				tcpSocket.Close();
				tcpSocket = null;
			}
			if(udpSocket != null) {
				udpSocket.Close();
				udpSocket = null;
			}
			_socket = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}

		////////////////////////////////////////////////////////////////////////////////////////////

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void sendMessage(byte[] a_msg) {
			// TCP writes the whole array on the connected socket. Udp addresses each datagram to
			// hostName:portNoUdpSend. Multicast sends to groupEP.
			switch(protocol) {
			case SocketConnectorProtocol.Tcp:
				socket.Send(a_msg, 0, a_msg.Length, SocketFlags.None);
				break;
			case SocketConnectorProtocol.Udp:
				udpSocket.Send(a_msg, a_msg.Length, hostName, portNoUdpSend);
				break;
			case SocketConnectorProtocol.UdpBoardcast:
				udpSocket.Send(a_msg, a_msg.Length, groupEP);
				break;
			}
		}

		public int available {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// Returns -1 when there is no socket, which tells that case apart from an open
				// socket with 0 bytes waiting.
				if(socket != null) {
					return socket.Available;
				} else {
					return -1;
				}
			}
		}
	}
}

/*
 * Maintains a socket connection to a streaming service and fans its messages out to registered
 * broadcast receivers. connect asks a remote streaming source, looked up by service name, host and
 * port, for the socket endpoint, the compression flag and the id length, and then opens the
 * socket. startReader reads a fixed-length distributor id and then hands the stream to a binary
 * reader that frames messages with a 4-byte header. Each message is deserialized and raised as
 * StreamingMessageReceived, and it also goes to each receiver whose own filter accepts it.
 * Per-receiver filters live in one combined filter that is sent to the source as a whole, so
 * connect must run before setFilter or requestStreamingData. On disconnect the connector retries
 * up to autoReconnectCount times.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;


using lib.info;
using lib.service;
using lib.util;



namespace lib.streaming {
	public class StreamingSocketConnector : SocketConnector {

		/// <summary>
		/// InitializeComponent also assigns this reader as the base socketReader, so it is the
		/// reader the base class drives.
		/// </summary>
		private HeaderMessageSocketReader msgReader;
		private IContainer components;

		/// <summary>
		/// This delegate takes only the event args, so the raisers can be posted through
		/// Control.BeginInvoke with a single argument.
		/// </summary>
		private delegate void ConnectorEventHandler(StreamingSocketConnectorEventArgs e);

		public event StreamingSocketConnectorEventHandler StreamingMessageReceived;
		public event StreamingSocketConnectorEventHandler SocketDisconnected;
		public event StreamingSocketConnectorEventHandler SocketReconnected;
		public event StreamingSocketConnectorEventHandler SocketReconnecting;

		/// <summary>
		/// When true, any exception while handling an incoming message ends with an attempt to
		/// disconnect the socket.
		/// </summary>
		protected bool _disconnectWhenSystemError = false;
		/// <summary>
		/// Set by a successful setFilter and cleared on every disconnect; isFilterSet also requires
		/// a live connection.
		/// </summary>
		protected bool _isFilterSet = false;
		private string _distributorId;
		/// <summary>
		/// Number of id bytes the server sends before the message stream. It is taken from the
		/// connection info, and 0 skips reading an id.
		/// </summary>
		private int distributorIdLength;
		/// <summary>
		/// Taken from the connection info; decides whether incoming payloads are decompressed
		/// before use.
		/// </summary>
		protected bool isDataCompressed = true;

		// property for retry reconnecting
		public int autoReconnectCount = 0;
		/// <summary>
		/// When true, refreshBroadcastReceiverFilter only logs and returns, including the refresh
		/// done during reconnect.
		/// </summary>
		public bool isSetFilterDisabled = false;

		/// <summary>
		/// Every add, remove and dispatch loop locks on this list.
		/// </summary>
		private IList broadcastReceivers = new ArrayList();
		/// <summary>
		/// Holds each receiver's filter keyed by the receiver's hash code as a string; the whole
		/// object is what setFilter sends.
		/// </summary>
		private StreamingSocketConnectorFilter receiverFilters = new StreamingSocketConnectorFilter();

		/// <summary>
		/// These are created once in init so that invokeDelegate can run them directly or post them
		/// to the parent control.
		/// </summary>
		private ConnectorEventHandler funcOnStreamingMessageReceived;
		private ConnectorEventHandler funcOnSocketDisconnected;
		private ConnectorEventHandler funcOnSocketReconnected;
		private ConnectorEventHandler funcOnSocketReconnecting;

		/// <summary>
		/// Recorded by connect and read by getStreamingSource; a null service name means connect
		/// has not been called yet.
		/// </summary>
		private string _streamingServiceName;
		private string _streamingServiceHost;
		private int _streamingServicePort;
		
	#region properties

		[DefaultValue(false)]
		public bool disconnectWhenSystemError {
			get { return _disconnectWhenSystemError; }
			set { _disconnectWhenSystemError = value; }
		}

		/// <summary>
		/// Returns null while no socket exists, even if an id was read on an earlier connection.
		/// </summary>
		public string distributorId {
			get {
				if(socket == null) {
					return null;
				} else {
					return _distributorId;
				}
			}
		}

		public string streamingServiceName {
			get { return _streamingServiceName; }
		}

		public string streamingServiceHost {
			get { return _streamingServiceHost; }
		}

		public int streamingServicePort {
			get { return _streamingServicePort; }
		}
	#endregion properties

		public StreamingSocketConnector(IContainer container) {
			container.Add(this);
			InitializeComponent();
			init();
		}
		public StreamingSocketConnector() {
			InitializeComponent();
			init();
		}

		/// <summary>
		/// Must run after InitializeComponent, because msgReader is created there.
		/// </summary>
		private void init() {
			msgReader.headerSize = 4;
			msgReader.formatMethod = MessageFormatMethod.Binary;

			funcOnStreamingMessageReceived = new ConnectorEventHandler(onStreamingMessageReceived);
			funcOnSocketDisconnected = new ConnectorEventHandler(onSocketDisconnected);
			funcOnSocketReconnected = new ConnectorEventHandler(onSocketReconnected);
			funcOnSocketReconnecting = new ConnectorEventHandler(onSocketReconnecting);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.msgReader = new HeaderMessageSocketReader(components);
			this.msgReader.MessageReceived += new HeaderMessageSocketReaderEventHandler(socketReader_MessageReceived);
			this.msgReader.SocketDisconnected += new HeaderMessageSocketReaderEventHandler(msgReader_SocketDisconnected);

			this.socketReader = this.msgReader;
		}

		private void debugOut(object a_msg, params object[] a_param) {
			lib.util.Library.debugOut(this, a_msg, a_param);
		}

		public void setBroadcastReceiverFilter(BroadcastReceiver a_receiver, StreamingFilter a_filter) {
			setBroadcastReceiverFilter(a_receiver, a_filter, true);
		}

		/// <summary>
		/// Stores the filter under the receiver's hash code, replacing any earlier one. Passing
		/// false lets a caller change several filters and refresh once; refreshing throws if not
		/// connected.
		/// </summary>
		public void setBroadcastReceiverFilter(BroadcastReceiver a_receiver, StreamingFilter a_filter, bool a_refresh_filter) {
			receiverFilters[a_receiver.GetHashCode().ToString()] = a_filter;
			if(a_refresh_filter) {
				refreshBroadcastReceiverFilter();
			}
		}

		/// <summary>
		/// Forwards a_req to the remote streaming source together with this connection's
		/// distributor id.
		/// </summary>
		public void requestStreamingData(BroadcastReceiver a_receiver, object a_req) {
			IStreamingSource l_ss = getStreamingSource();
			l_ss.requestStreamingData(this.distributorId, a_req);
		}

		public void refreshBroadcastReceiverFilter() {
			if(isSetFilterDisabled) {
				debugOut("refresh filter is disabled, please set isSetFilterDisabled=true and call refreshBroadcastReceiverFilter() again");
				return;
			}

			setFilter(receiverFilters);
		}

		/// <summary>
		/// Throws unless connect has recorded a service name and the socket is connected. On
		/// success it marks the filter as set.
		/// </summary>
		public void setFilter(StreamingFilter a_filter) {
			if(this.streamingServiceName == null) {
				throw(new Exception("Cannot set filter, no service connection information available"));
			}

			if(isConnected()) {
				IStreamingSource l_ss = getStreamingSource();
				l_ss.setFilter(this.distributorId, a_filter);

				_isFilterSet = true;

			} else {
				throw(new Exception("Cannot set filter, no connection to Broadcast Centre"));
			}
		}

		public bool isFilterSet() {
			return isConnected() && _isFilterSet;
		}

		/// <summary>
		/// A receiver gets nothing until a filter is set for it, because dispatch skips receivers
		/// without one.
		/// </summary>
		public void addBroadcastReceiver(BroadcastReceiver a_receiver) {
			lock(broadcastReceivers) {
				this.debugOut("register boardcast receiver");
				broadcastReceivers.Add(a_receiver);
			}
		}

		/// <summary>
		/// Drops both the receiver and its filter. A refresh here calls setFilter while the lock is
		/// held, and it throws if the socket is not connected.
		/// </summary>
		public void removeBroadcastReceiver(BroadcastReceiver a_receiver, bool a_refresh_filter) {
			lock(broadcastReceivers) {
				this.debugOut("remove boardcast receiver");
				broadcastReceivers.Remove(a_receiver);
				receiverFilters.remove(a_receiver.GetHashCode().ToString());

				if(a_refresh_filter) {
					refreshBroadcastReceiverFilter();
				}
			}
		}

		private void onStreamingMessageReceived(StreamingSocketConnectorEventArgs e) {
			if(StreamingMessageReceived != null) {
				StreamingMessageReceived(this, e);
			}
		}

		private void onSocketReconnecting(StreamingSocketConnectorEventArgs e) {
			if(SocketReconnecting != null) {
				SocketReconnecting(this, e);
			}
		}

		private void onSocketReconnected(StreamingSocketConnectorEventArgs e) {
			if(SocketReconnected != null) {
				SocketReconnected(this, e);
			}
		}

		private void onSocketDisconnected(StreamingSocketConnectorEventArgs e) {
			if(SocketDisconnected != null) {
				SocketDisconnected(this, e);
			}
		}
		
		/// <summary>
		/// Runs for each framed message. In binary format the payload becomes a StreamingMessage,
		/// the event is raised, and each receiver whose filter listens to the message's broadcast
		/// types and accepts it gets funcOnMsgReceived. In string format the raw, possibly
		/// decompressed bytes are raised and receivers are not called.
		/// </summary>
		private void socketReader_MessageReceived(object sender, HeaderMessageSocketReaderEventArgs e) {
			try {
				HeaderMessageSocketReaderEventArgs ee = (HeaderMessageSocketReaderEventArgs)e;
				byte[] msg = ee.message;
				StreamingFilter l_filter;

				switch(msgReader.formatMethod) {
				case MessageFormatMethod.Binary: 
					StreamingMessage l_ps_msg = (StreamingMessage)lib.util.Library.deserializeFromByteArray(msg, isDataCompressed, false);
					invokeDelegate(funcOnStreamingMessageReceived, new StreamingSocketConnectorEventArgs(l_ps_msg));

					// invoke all broadcast receiver
					if(broadcastReceivers.Count > 0) {
						lock(broadcastReceivers) {
							foreach(BroadcastReceiver l_receiver in broadcastReceivers) {
								// A separate try for each receiver means a failing filter or
								// callback does not stop delivery to the rest.
								try {
									l_filter = receiverFilters[l_receiver.GetHashCode().ToString()];
									if((l_filter != null) && l_filter.isListeningBroadcastType(l_ps_msg.broadcastTypes)) {
										if(l_filter.filter(l_ps_msg)) {
											this.invokeBroadcastReceiverDelegate(l_receiver.funcOnMsgReceived, l_ps_msg);
										}
									}
								} catch(Exception er) {
									lib.util.Library.errHandle(this, er);
								}
							}
						}
					}

					break;
				case MessageFormatMethod.String:
					if(isDataCompressed) {
						msg = lib.util.Library.decompressByteArray(msg);
					}
					invokeDelegate(funcOnStreamingMessageReceived, new StreamingSocketConnectorEventArgs(msg));
					break;
				}

			} catch(Exception er) {
				// Failures in decoding or raising the event end up here, followed by an optional
				// disconnect.
				lib.util.Library.logMessage(this, "Unexpected Socket Message Exception\n" + er);
				lib.util.Library.errHandle(this, er);

				if(this.disconnectWhenSystemError) {
					try {
						this.disconnect();
					} catch(Exception) {
					}
				}
			}
		}

		/// <summary>
		/// Makes up to autoReconnectCount attempts and sleeps 1 second before each one. It returns
		/// true after the first reconnect that does not throw. Example: with a count of 3, if two
		/// attempts throw and the third succeeds, it returns true after about 3 s. A count of 0
		/// returns false at once.
		/// </summary>
		private bool retryReconnect() {
			int count;
			for(count=1; !isConnected() && autoReconnectCount>=count; count++) {
				this.debugOut("reconnecting " + count + "/" + autoReconnectCount);
				try {
					Thread.Sleep(1000);
					reconnect();
					return true;
				} catch(Exception er) {
					lib.util.Library.errHandle(this, er);
				}
			}

			return false;
		}

		/// <summary>
		/// Raises Reconnecting and notifies receivers that have filters, then connects and resends
		/// the combined filter, then raises Reconnected and notifies them again. If connecting or
		/// the filter refresh throws, the reconnected notices are skipped and the exception reaches
		/// the caller.
		/// </summary>
		public void reconnect() {
			this.debugOut("reconnecting");

			// invoke reconnecting event
			invokeDelegate(funcOnSocketReconnecting, new StreamingSocketConnectorEventArgs());

			if(broadcastReceivers.Count > 0) {
				lock(broadcastReceivers) {
					foreach(BroadcastReceiver l_receiver in broadcastReceivers) {
						StreamingFilter l_filter = receiverFilters[l_receiver.GetHashCode().ToString()];
						if(l_filter != null) {
							this.invokeBroadcastReceiverDelegate(l_receiver.funcOnReconnecting, null);
						}
					}
				}
			}

			// invoke reconnected event
			ensureConnected();
			refreshBroadcastReceiverFilter();
			invokeDelegate(funcOnSocketReconnected, new StreamingSocketConnectorEventArgs());

			if(broadcastReceivers.Count > 0) {
				lock(broadcastReceivers) {
					foreach(BroadcastReceiver l_receiver in broadcastReceivers) {
						StreamingFilter l_filter = receiverFilters[l_receiver.GetHashCode().ToString()];
						if(l_filter != null) {
							this.invokeBroadcastReceiverDelegate(l_receiver.funcOnReconnected, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the filter flag so that isFilterSet waits for a fresh setFilter. The Disconnected
		/// event and the receivers' funcOnDisconnected run only after all retries fail.
		/// </summary>
		private void msgReader_SocketDisconnected(object sender, HeaderMessageSocketReaderEventArgs e) {
			try {

				this._isFilterSet = false;
				this.debugOut("socket disconnected, try to reconnect");
				if(!this.retryReconnect()) {
					this.debugOut("reconnect fail, socket disconnected");
					invokeDelegate(funcOnSocketDisconnected, new StreamingSocketConnectorEventArgs());

					if(this.broadcastReceivers.Count > 0) {
						lock(this.broadcastReceivers) {
							foreach(BroadcastReceiver l_receiver in broadcastReceivers) {
								StreamingFilter l_filter = receiverFilters[l_receiver.GetHashCode().ToString()];
								if(l_filter != null) {
									this.invokeBroadcastReceiverDelegate(l_receiver.funcOnDisconnected, null);
								}
							}
						}
					}
				}
			} catch(Exception er) {
				lib.util.Library.errHandle(this, er);
			}
		}

		/// <summary>
		/// Without a parentControl the handler runs at once on the calling thread. Otherwise it is
		/// queued with BeginInvoke onto the control's thread, and this call returns without
		/// waiting.
		/// </summary>
		private void invokeDelegate(ConnectorEventHandler a_func, StreamingSocketConnectorEventArgs e) {
			if(parentControl==null) {
				a_func(e);
			} else {
				parentControl.BeginInvoke(a_func, new object[]{e});
			}
		}

		private void invokeBroadcastReceiverDelegate(WaitCallback a_receiver_func, object e) {
			if(parentControl==null) {
				a_receiver_func(e);
			} else {
				parentControl.BeginInvoke(a_receiver_func, new object[]{e});
			}
		}

		/// <summary>
		/// Uses the default remoting host and port from AppInfo.
		/// </summary>
		public void connect(string a_service) {
			this.connect(a_service, AppInfo.HostRemoting, AppInfo.PortRemoting);
		}

		public void connect(string a_service, string a_remote_host, int a_remote_port) {
			this.connect(a_service, a_remote_host, a_remote_port, null, 0);
		}

		/// <summary>
		/// Stores the service location first, because getStreamingSource reads these fields. The
		/// socket host defaults to the remote host and the port to the one the source reports; a
		/// non-empty a_socket_host or a positive a_socket_port overrides them. Example:
		/// ("svc","h",9000,null,0) with a reported port of 7000 opens h:7000.
		/// </summary>
		public void connect(string a_service, string a_remote_host, int a_remote_port, string a_socket_host, int a_socket_port) {
			this._streamingServiceName = a_service;
			this._streamingServiceHost = a_remote_host;
			this._streamingServicePort = a_remote_port;
			
			IStreamingSource l_ss = getStreamingSource();
			IPConnectionInfo l_ci = l_ss.getConnectionInfo();
			
			this.hostName = a_remote_host;
			this.portNo = l_ci.port;
			if(!lib.util.Library.isEmpty(a_socket_host))
				this.hostName = a_socket_host;
			if(a_socket_port > 0)
				this.portNo = a_socket_port;

			this.debugOut("connect " + a_service + "=" + 
				this.hostName + ":" + this.portNo);
			this.isDataCompressed = l_ci.isDataCompressed;
			this.distributorIdLength = l_ci.idLength;
			
			base.connect();
		}

		/// <summary>
		/// Looks up the remote source again on every call, using the stored name, host and port.
		/// </summary>
		private IStreamingSource getStreamingSource() {
			return (IStreamingSource)ObjectRepository.getServerService(this.streamingServiceName, 
				this.streamingServiceHost, this.streamingServicePort);
		}

		/// <summary>
		/// Sets the endpoint and stream settings without contacting the source. It does not set the
		/// service name, so setFilter still throws until connect is called.
		/// </summary>
		public void setConnectionInfo(IPConnectionInfo a_info) {
			this.hostName = a_info.host;
			portNo = a_info.port;
			isDataCompressed = a_info.isDataCompressed;
			distributorIdLength = a_info.idLength;
		}

		/// <summary>
		/// Reads exactly distributorIdLength bytes before the base reader starts, looping because
		/// Receive may return fewer bytes. It stops early if Receive returns 0 or less. The bytes
		/// are decoded as ASCII and trimmed, so "ID42    " becomes "ID42".
		/// </summary>
		protected override void startReader() {
			if(this.distributorIdLength > 0) {
				this.debugOut("waiting for distributor id");
				// first bytes are the distributor id
				byte[] buffer = new byte[this.distributorIdLength];
				int l_read = 0;
				while(l_read < buffer.Length) {
					int l_n = this.socket.Receive(buffer, l_read, buffer.Length - l_read, System.Net.Sockets.SocketFlags.None);
					if(l_n <= 0) break;
					l_read += l_n;
				}
				this._distributorId = System.Text.Encoding.ASCII.GetString(buffer).Trim();
				this.debugOut("distributor id received = " + this._distributorId);
			}

			base.startReader();
		}
	}

	/// <summary>
	/// Merges the per-receiver filters into one StreamingFilter, which is the object passed to the
	/// source's setFilter.
	/// </summary>
	[Serializable()]
	public class StreamingSocketConnectorFilter : StreamingFilter {

		private IDictionary filters = new Hashtable();

		/// <summary>
		/// The getter returns null for an unknown id. The setter rebuilds the merged broadcast
		/// types.
		/// </summary>
		public StreamingFilter this[string a_receiver_id] {
			get {
				return (StreamingFilter)filters[a_receiver_id];
			}
			set {
				filters[a_receiver_id] = value;
				refreshBroadcastType();
			}
		}

	#region StreamingFilter function

		/// <summary>
		/// Accepts a message if any stored filter listens to its broadcast types and accepts it;
		/// with no filters it returns false.
		/// </summary>
		public override bool filter(StreamingMessage a_obj) {
			foreach(StreamingFilter l_filter in filters.Values) {
				if((l_filter != null) && l_filter.isListeningBroadcastType(a_obj.broadcastTypes)) {
					if(l_filter.filter(a_obj)) {
						return true;
					}
				}
			}

			return false;
		}

	#endregion StreamingFilter function

		public void remove(string a_receiver_id) {
			filters.Remove(a_receiver_id);
			refreshBroadcastType();
		}

		/// <summary>
		/// Rebuilds the type list from scratch, so types used only by a removed filter are dropped.
		/// </summary>
		private void refreshBroadcastType() {
			removeAllBroadcastTypes();
			foreach(StreamingFilter l_filter in filters.Values) {
				foreach(string s in l_filter.getAllBroadcastTypes()) {
					addBroadcastType(s);
				}
			}
		}
	}
}

/*
 * Component that receives DistributionMessage objects through a StreamingSocketConnector and
 * raises MessageDistributed for each one. Host, port and parent control are passed straight to the
 * connector, and connect must be called before messages can arrive. Filter and ready registrations
 * go to a broker found through ObjectRepository under the connector's streaming service name,
 * keyed by the connector's distributor id. In native callback mode the broker is also given a
 * DistributionCallback; it enters through distributor_Callback and raises the same event.
 */
using System;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using lib.util;
using lib.security;
using lib.service;
using lib.streaming;

namespace lib.queue {
	public class QueueDistributor : System.ComponentModel.Component {
		private StreamingSocketConnector connector;
		private System.ComponentModel.IContainer components;

		public delegate void QueueDistributorEventHandler(object sender,QueueDistributorEventArgs e);
		public event QueueDistributorEventHandler MessageDistributed;
		/// <summary>
		/// True only while MessageDistributed handlers are running. The finally block in
		/// OnMessageDistributed resets it even when a handler throws.
		/// </summary>
		private bool _isDistributingMessage;
		/// <summary>
		/// Read only in setDistributionFilter, so it must be set before that call to affect which
		/// broker overload is used.
		/// </summary>
		public bool isNativeCallbackMode = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public QueueDistributor(System.ComponentModel.IContainer container) {
			///
			/// この Component が構成デザイナ サポートを使用するために必要です。
			///
			container.Add(this);
			// Adding this component to the container lets the container dispose it, and disposal
			// also disconnects the socket.
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public QueueDistributor() {
			///
			/// この Component が構成デザイナ サポートを使用するために必要です。
			///
			InitializeComponent();
		}

		/// <summary>
		/// Creates the connector inside a private container, so disposing components disposes the
		/// connector too. Both connector events are wired before any connect call can deliver data.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			connector=new StreamingSocketConnector(components);
			connector.StreamingMessageReceived+=new StreamingSocketConnectorEventHandler(connector_StreamingMessageReceived);
			connector.SocketDisconnected+=new StreamingSocketConnectorEventHandler(connector_SocketDisconnected);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing) {
			// disconnect runs on every Dispose, including the finalizer path where disposing is
			// false. The owned container is released only on explicit disposal.
			disconnect();
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnMessageDistributed(QueueDistributorEventArgs e) {
			// With no subscribers the message is dropped and the flag never changes.
			if (MessageDistributed!=null) {
				try {
					_isDistributingMessage=true;
					MessageDistributed(this,e);
				} finally {
					_isDistributingMessage=false;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void distributor_Callback(object state) {
			// state must be a DistributionMessage; any other type throws InvalidCastException.
			OnMessageDistributed(new QueueDistributorEventArgs((DistributionMessage)state));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void connector_StreamingMessageReceived(object sender,StreamingSocketConnectorEventArgs e) {
			// Only DistributionMessage payloads reach subscribers. Null and other types are logged
			// and dropped, and the explicit null test picks the separate log line for null.
			if (e.data!=null && e.data is DistributionMessage) {
				OnMessageDistributed(new QueueDistributorEventArgs((DistributionMessage)e.data));
			} else if (e.data==null) {
				debugOut("DistributionMessage = null");
			} else {
				debugOut("Not an DistributionMessage : " + e.data.GetType());
			}
		}

		[DefaultValue(null)]
		public string hostName {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return connector.hostName; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { connector.hostName = Library.toNonZeroLengthString(value); }
		}

		[DefaultValue(-1)]
		public int portNo {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return connector.portNo; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { connector.portNo = value; }
		}

		public bool isDistributingMessage {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isDistributingMessage; }
		}

		/// <summary>
		/// Read from the connector. It is the same id that keys every broker registration made
		/// here.
		/// </summary>
		public string distributiorId {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return connector.distributorId; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ensureConnected() { return connector.ensureConnected(); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void sendKeepAlive() {
			if (connector.isConnected()) {
				// A one-byte zero payload is sent only while the connector is connected, so this
				// method never reopens a dropped link.
				connector.sendMessage(new byte[1]);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void connect(string a_service) { connector.connect(a_service); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void connect(string a_service,string a_remote_host,int a_remote_port) { connector.connect(a_service,a_remote_host,a_remote_port); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void disconnect() { connector.disconnect(); }

		public Control parentControl {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return connector.parentControl; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { connector.parentControl=value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void setDistributionFilter(string a_queue_type,DistributionFilter a_filter,bool a_ready) {
			// The broker is looked up again on every call. The cast requires the registered object
			// to implement IQueueManager.
			IQueueManager broker=(IQueueManager)ObjectRepository.getServerService(connector.streamingServiceName);
			if (isNativeCallbackMode) {
				DistributionCallback dc=new DistributionCallback(new WaitCallback(distributor_Callback));
				// The callback wrapper goes to the broker with the filter, keyed by this
				// distributor's id and the queue type.
				broker.setDistributionFilter(connector.distributorId,a_queue_type,a_filter,dc,a_ready);
			} else {
				broker.setDistributionFilter(connector.distributorId,a_queue_type,a_filter,a_ready);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void setReady(bool a_ready) {
			IQueueManager broker=(IQueueManager)ObjectRepository.getServerService(connector.streamingServiceName);
			broker.setReady(connector.distributorId,a_ready);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IList getReadyDistributionFilters(string a_queue_type) {
			IQueueManager broker=(IQueueManager)ObjectRepository.getServerService(connector.streamingServiceName);
			// Unlike the other broker calls, this query passes only the queue type and not this
			// distributor's id.
			return broker.getReadyDistributionFilters(a_queue_type);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void connector_SocketDisconnected(object sender,StreamingSocketConnectorEventArgs e) {
			// Reports host and port through the connector-backed properties at the moment of
			// disconnection.
			debugOut("QueueDistributor to " + hostName + ":" + portNo + " disconnected");
		}
	}

	/// <summary>
	/// Carries the one message being distributed to MessageDistributed handlers.
	/// </summary>
	public class QueueDistributorEventArgs:System.EventArgs {
		public DistributionMessage message;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public QueueDistributorEventArgs(DistributionMessage a_msg) {
			message=a_msg;
		}
	}
}

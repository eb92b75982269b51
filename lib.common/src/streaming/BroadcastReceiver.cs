/*
 * Component that turns calls from a StreamingSocketConnector into .NET events. init wraps four
 * private raisers in WaitCallback delegates exposed as public fields. Invoking one with a state
 * object raises the matching event on the calling thread, with that object as
 * BroadcastReceiverEventArgs.data. Assigning socketReceiver unregisters the receiver from the old
 * connector and registers it with the new one. setFilter and requestStreamingData forward to the
 * current connector and throw when none is set. Dispose detaches the receiver through the same
 * setter.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using lib.streaming;
using lib.util;

namespace lib.streaming {
	public class BroadcastReceiver : System.ComponentModel.Component {
		/// <summary>
		/// Designer container created in InitializeComponent and disposed in Dispose.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Backing delegates for the four events, kept by hand so the accessors below can be
		/// synchronized.
		/// </summary>
		private BroadcastReceiverEventHandler m_onMessageReceived;
		private BroadcastReceiverEventHandler m_onDisconnected;
		private BroadcastReceiverEventHandler m_onReconnected;
		private BroadcastReceiverEventHandler m_onReconnecting;

		private StreamingSocketConnector p_socketReceiver;

		/// <summary>
		/// Set in init; their WaitCallback signature fits ThreadPool.QueueUserWorkItem as well as
		/// direct calls.
		/// </summary>
		public WaitCallback funcOnMsgReceived;
		public WaitCallback funcOnDisconnected;
		public WaitCallback funcOnReconnected;
		public WaitCallback funcOnReconnecting;

		#region Constructor
		public BroadcastReceiver(System.ComponentModel.IContainer container) {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			// Both constructors run InitializeComponent then init, so the callback fields are set
			// by the end of construction.
			InitializeComponent();
			init();
		}

		public BroadcastReceiver() {
			///
			/// This call is required by the Windows.Forms Designer.
			///
			InitializeComponent();
			init();
		}
		#endregion

		#region InitializeComponent
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Event MessageReceived
		public event BroadcastReceiverEventHandler MessageReceived{
			// Synchronized locks on this instance, so concurrent adds and removes cannot lose a
			// handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{
				m_onMessageReceived =(BroadcastReceiverEventHandler) System.Delegate.Combine(m_onMessageReceived, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{
				m_onMessageReceived =(BroadcastReceiverEventHandler) System.Delegate.Remove(m_onMessageReceived, value);
			}
		}
		#endregion

		#region Event Disconnected
		public event BroadcastReceiverEventHandler Disconnected {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{
				m_onDisconnected = (BroadcastReceiverEventHandler) System.Delegate.Combine(m_onDisconnected, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{
				m_onDisconnected = (BroadcastReceiverEventHandler) System.Delegate.Remove(m_onDisconnected, value);
			}
		}
		#endregion

		#region Event Reconnected
		public event BroadcastReceiverEventHandler Reconnected {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				m_onReconnected = (BroadcastReceiverEventHandler) System.Delegate.Combine(m_onReconnected, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				m_onReconnected = (BroadcastReceiverEventHandler) System.Delegate.Remove(m_onReconnected, value);
			}
		}
		#endregion

		#region Event Reconnecting
		public event BroadcastReceiverEventHandler Reconnecting {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				m_onReconnecting = (BroadcastReceiverEventHandler) System.Delegate.Combine(m_onReconnecting, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				m_onReconnecting = (BroadcastReceiverEventHandler) System.Delegate.Remove(m_onReconnecting, value);
			}
		}
		#endregion

		#region init
		private void init() {
			funcOnMsgReceived = new WaitCallback(onMessageReceived);
			funcOnDisconnected = new WaitCallback(onDisconnected);
			funcOnReconnected = new WaitCallback(onReconnected);
			funcOnReconnecting = new WaitCallback(onReconnecting);
		}
		#endregion

		#region autoRefreshFilterWhenRemove
		/// <summary>
		/// Passed to removeBroadcastReceiver when the receiver is detached from a connector.
		/// </summary>
		private bool _autoRefreshFilterWhenRemove = true;

		[DefaultValue(true)]
		public bool autoRefreshFilterWhenRemove {
			get{
				return _autoRefreshFilterWhenRemove;
			}
			set {
				_autoRefreshFilterWhenRemove = value;
			}
		}
		#endregion

		#region debugOut
		private void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}
		#endregion

		#region dispose
		protected override void Dispose( bool disposing ) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
			debugOut("dispose broadcast receiver");
			try {
				// Goes through the setter, which removes this receiver from its connector; an
				// exception from that is logged, not thrown.
				socketReceiver = null;
			}catch(Exception ex){
				Library.errHandle(this, ex);
			}
		}
		#endregion

		#region onReconnecting
		private void onReconnecting(object a_state) {
			// Does nothing when no handler is attached.
			if(m_onReconnecting != null){
				m_onReconnecting(this, new BroadcastReceiverEventArgs(a_state));
			}
		}
		#endregion

		#region onReconnected
		private void onReconnected(object a_state) {
			if(m_onReconnected != null){
				m_onReconnected(this, new BroadcastReceiverEventArgs(a_state));
			}
		}
		#endregion

		#region onDisconnected
		private void onDisconnected(object a_state) {
			if(m_onDisconnected != null){
				m_onDisconnected(this, new BroadcastReceiverEventArgs(a_state));
			}
		}
		#endregion

		#region onMessageReceived
		private void onMessageReceived(object a_state) {
			// The local copy keeps a handler removed on another thread from leaving a null
			// delegate between the check and the call.
			BroadcastReceiverEventHandler handler = m_onMessageReceived;
			if(handler != null){
				handler(this, new BroadcastReceiverEventArgs(a_state));
			}
		}
		#endregion

		#region socketReceiver
		[DefaultValue(null)]
		public StreamingSocketConnector socketReceiver {
			get {
				return p_socketReceiver;
			}
			set {
				// Assigning the same connector again does nothing, so the receiver is never
				// registered twice with it.
				if (p_socketReceiver != value) {
					if (p_socketReceiver != null) {
						// Detaches from the old connector before the field changes, using the
						// autoRefreshFilterWhenRemove setting.
						p_socketReceiver.removeBroadcastReceiver(this, autoRefreshFilterWhenRemove);
					}

					p_socketReceiver = value;

					if (p_socketReceiver != null) {
						p_socketReceiver.addBroadcastReceiver(this);
					}
				}
			}
		}
		#endregion

		#region setFilter
		public void setFilter(StreamingFilter a_filter) {
			// Defaults to refreshing the filter.
			setFilter(a_filter, true);
		}

		public void setFilter(StreamingFilter a_filter, bool a_refresh_filter) {
			if (socketReceiver != null) {
				socketReceiver.setBroadcastReceiverFilter(this, a_filter, a_refresh_filter);
			}else{
				// Raised whenever no connector is attached.
				throw new Exception("No SocketReceiver Defined");
			}
		}
		#endregion

		#region requestStreamingData
		public void requestStreamingData(object a_req) {
			if (socketReceiver != null) {
				socketReceiver.requestStreamingData(this, a_req);
			}else{
				throw new Exception("No SocketReceiver Defined");
			}
		}
		#endregion
	}

	public class BroadcastReceiverEventArgs : System.EventArgs {
		/// <summary>
		/// The state object given to the callback, passed on as is.
		/// </summary>
		public object data;

		#region Constructor
		public BroadcastReceiverEventArgs(object a_data) {
			this.data = a_data;
		}
		#endregion
	}
}

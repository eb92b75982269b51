/*
 * Stand-in application server: the broadcast centre. A TCP listener on 127.0.0.1 sends each new
 * connection its distributor id (32 characters), ignores what the client sends (1-byte keep-alives) and
 * writes each message that the connection's filter (set through setFilter) accepts as a frame:
 * 4-byte length (Library.convertIntToByteArray) + the serialized StreamingMessage.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using System.Threading;
using lib.exception;
using lib.security;
using lib.service;
using lib.streaming;
using lib.util;

namespace standin
{
	public class BroadcastImpl : IBroadcastCentre
	{
		const int ID_LENGTH = 32;

		class Connection
		{
			public string id;
			public Socket socket;
			public StreamingFilter filter;
			public string site;
			public string sessionId;
		}

		IDictionary connections = Hashtable.Synchronized(new Hashtable());
		SocketListener listener = new SocketListener();
		int port;

		public void start(int a_port)
		{
			port = a_port;
			listener.SocketConnected += new SocketListenerEventHandler(onConnected);
			listener.startListening(Config.host, a_port);
		}

		public void stop()
		{
			listener.Dispose();
			foreach (Connection l_conn in new ArrayList(connections.Values)) l_conn.socket.Close();
		}

		void onConnected(object a_sender, SocketListenerEventArgs e)
		{
			Connection l_conn = new Connection();
			l_conn.id = Guid.NewGuid().ToString("N");
			l_conn.socket = e.socket;
			connections[l_conn.id] = l_conn;
			lock (l_conn) l_conn.socket.Send(System.Text.Encoding.ASCII.GetBytes(l_conn.id.PadRight(ID_LENGTH)));
			Thread l_reader = new Thread(delegate () {
				byte[] l_buffer = new byte[256];
				try
				{
					while (l_conn.socket.Receive(l_buffer) > 0) { }
				}
				catch (Exception) { }
				connections.Remove(l_conn.id);
				l_conn.socket.Close();
			});
			l_reader.IsBackground = true;
			l_reader.Start();
		}

		Connection getConnection(string a_id)
		{
			Connection l_conn = a_id == null ? null : (Connection)connections[a_id];
			if (l_conn == null) throw new AppException("Error.UnknownConnection", a_id);
			return l_conn;
		}

		public IPConnectionInfo getConnectionInfo()
		{
			IPConnectionInfo l_info = new IPConnectionInfo();
			l_info.host = Config.host;
			l_info.port = port;
			l_info.isDataCompressed = Config.compress;
			l_info.idLength = ID_LENGTH;
			return l_info;
		}

		public void setFilter(string a_id, StreamingFilter a_filter)
		{
			Connection l_conn = getConnection(a_id);
			ClientSecuritySession l_sess = Dispatcher.session;
			l_conn.filter = a_filter;
			l_conn.site = l_sess == null ? null : l_sess.site_id;
			l_conn.sessionId = l_sess == null ? null : l_sess.session_id;
		}

		public StreamingFilter removeFilter(string a_id)
		{
			Connection l_conn = getConnection(a_id);
			StreamingFilter l_old = l_conn.filter;
			l_conn.filter = null;
			return l_old;
		}

		public void requestStreamingData(string a_id, object a_state) { }

		public void sendMsg(StreamingMessage a_obj)
		{
			send(a_obj, true);
		}

		public void sendMsgToAllSite(StreamingMessage a_obj)
		{
			send(a_obj, false);
		}

		void send(StreamingMessage a_msg, bool a_check_site)
		{
			byte[] l_body = Library.serializeToByteArray(a_msg, Config.compress, false);
			byte[] l_frame = new byte[4 + l_body.Length];
			Library.convertIntToByteArray(l_body.Length).CopyTo(l_frame, 0);
			l_body.CopyTo(l_frame, 4);
			foreach (Connection l_conn in new ArrayList(connections.Values))
			{
				StreamingFilter l_filter = l_conn.filter;
				if (l_filter == null || !l_filter.isListeningBroadcastType(a_msg.broadcastTypes) || !l_filter.filter(a_msg)) continue;
				if (a_check_site && a_msg.site != null && a_msg.site != l_conn.site) continue;
				try
				{
					lock (l_conn) l_conn.socket.Send(l_frame);
				}
				catch (Exception e)
				{
					Console.WriteLine("broadcast to " + l_conn.id + ": " + e.Message);
				}
			}
		}
	}
}

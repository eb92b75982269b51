/*
 * The framed socket readers over a real loopback connection (127.0.0.1): frames arrive split and
 * joined in any way and come out whole.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using lib.streaming;
using lib.util;
using Xunit;

namespace tests
{
	/// <summary>
	/// Each test connects a real loopback socket pair, gives the accepted side to a reader, writes
	/// bytes from the client in separate pieces, then polls until the reader's MessageReceived
	/// handler has collected the expected messages.
	/// </summary>
	public class StreamingTests
	{
		// a connected pair: the accepted socket for the reader and the client that writes to it
		static Socket connect(out TcpClient a_client)
		{
			// Port 0 lets the system pick a free port, which is read back from LocalEndpoint
			// below, so the test needs no fixed port.
			TcpListener l_listener = new TcpListener(IPAddress.Loopback, 0);
			l_listener.Start();
			a_client = new TcpClient();
			a_client.Connect(IPAddress.Loopback, ((IPEndPoint)l_listener.LocalEndpoint).Port);
			Socket l_socket = l_listener.AcceptSocket();
			// Only one connection is needed, so the listener stops once it is accepted; stopping a
			// TcpListener does not close sockets it has already accepted.
			l_listener.Stop();
			return l_socket;
		}

		static void send(TcpClient a_client, byte[] a_data, int a_from, int a_count)
		{
			a_client.GetStream().Write(a_data, a_from, a_count);
			a_client.GetStream().Flush();
			// The pause after each write makes it more likely that each piece arrives in its own
			// receive, so the reader really meets the split boundaries.
			Thread.Sleep(100);
		}

		/// <summary>
		/// Polls up to 100 times at 50 ms, about five seconds, then returns the condition's final
		/// value, so a stuck reader fails an assertion instead of hanging.
		/// </summary>
		static bool waitFor(Func<bool> a_cond)
		{
			for (int i = 0; i < 100 && !a_cond(); i++) Thread.Sleep(50);
			return a_cond();
		}

		[Fact]
		public void HeaderMessageSocketReader_reads_length_framed_messages()
		{
			List<string> l_messages = new List<string>();
			bool l_closed = false;
			HeaderMessageSocketReader l_reader = new HeaderMessageSocketReader();
			// The handler runs on the reader's thread, hence the lock; waitFor reads the list
			// under the same lock.
			l_reader.MessageReceived += (s, e) => { lock (l_messages) l_messages.Add(Encoding.ASCII.GetString(e.message)); };
			l_reader.SocketDisconnected += (s, e) => l_closed = true;
			TcpClient l_client;
			l_reader.startRead(connect(out l_client));

			List<byte> l_frames = new List<byte>();
			foreach (string l_text in new[] { "first", "", "third message" })
			{
				// A frame is the length header followed by the ASCII text; the empty string gives
				// a header with no body.
				l_frames.AddRange(Library.convertIntToByteArray(l_text.Length));
				l_frames.AddRange(Encoding.ASCII.GetBytes(l_text));
			}
			byte[] l_bytes = l_frames.ToArray();
			// the header of the first frame split, then the rest with the last frame cut
			send(l_client, l_bytes, 0, 2);
			// From offset 2 with count Length - 5, this write ends at Length - 3, so the three
			// writes cover every byte exactly once.
			send(l_client, l_bytes, 2, l_bytes.Length - 5);
			send(l_client, l_bytes, l_bytes.Length - 3, 3);
			Assert.True(waitFor(() => { lock (l_messages) return l_messages.Count == 3; }));
			Assert.Equal(new[] { "first", "", "third message" }, l_messages);

			l_client.Close();
			Assert.True(waitFor(() => l_closed));
		}

		[Fact]
		public void TagMessageSocketReader_cuts_messages_at_the_tag_byte()
		{
			List<string> l_messages = new List<string>();
			TagMessageSocketReader l_reader = new TagMessageSocketReader();
			l_reader.MessageReceived += (s, e) => { lock (l_messages) l_messages.Add(Encoding.ASCII.GetString(e.message)); };
			TcpClient l_client;
			l_reader.startRead(connect(out l_client));

			// Nine bytes end just after the "g" of the third message, so its rest and its tag
			// arrive in the second write; the tag byte is not part of any message.
			byte[] l_bytes = Encoding.ASCII.GetBytes("abc\ndef\nghi\n");
			send(l_client, l_bytes, 0, 9);
			send(l_client, l_bytes, 9, 3);
			Assert.True(waitFor(() => { lock (l_messages) return l_messages.Count == 3; }));
			Assert.Equal(new[] { "abc", "def", "ghi" }, l_messages);
			l_client.Close();
		}
	}
}

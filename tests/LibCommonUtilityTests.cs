/*
 * lib.common utilities as another program calls them: thread pools and item processes, key
 * helpers, small collections, the timer, name/value text, templates, the console tee, the
 * compression sink, the queue distributor, the broadcast receiver and the sockets (127.0.0.1).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Threading;
using lib.convert;
using lib.info;
using lib.queue;
using lib.remote;
using lib.service;
using lib.streaming;
using lib.util;
using Microsoft.CSharp;
using Xunit;

namespace tests
{
	public class LibCommonUtilityTests
	{
		// waits up to 5 s for a condition
		static bool waitFor(Func<bool> a_cond)
		{
			// Checks the condition up to 100 times, 50 ms apart, then once more after the loop, so
			// a condition met during the last sleep still counts. On timeout it returns false, and
			// the caller's Assert.True then fails instead of hanging.
			for (int i = 0; i < 100 && !a_cond(); i++) Thread.Sleep(50);
			return a_cond();
		}

		/// <summary>
		/// Binding to port 0 lets the OS choose a free loopback port. The socket is closed when the
		/// using ends, so the port is only likely to be free when the caller binds it.
		/// </summary>
		static int freeUdpPort()
		{
			using (UdpClient l_udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
				return ((IPEndPoint)l_udp.Client.LocalEndPoint).Port;
		}

		static int freeTcpPort()
		{
			// Same as freeUdpPort but for TCP. The listener is stopped before returning so the
			// code under test can bind the port itself.
			TcpListener l_listener = new TcpListener(IPAddress.Loopback, 0);
			l_listener.Start();
			int l_port = ((IPEndPoint)l_listener.LocalEndpoint).Port;
			l_listener.Stop();
			return l_port;
		}

		// header (4-byte length) + payload, the way the broadcast side sends a message
		static void sendStreamingMessage(Socket a_socket, object a_msg, bool a_compressed)
		{
			// The length header goes first because it is the only thing that tells the reader
			// where this payload ends and the next message starts. The compression flag must match
			// what the receiving side expects.
			byte[] l_data = Library.serializeToByteArray(a_msg, a_compressed, false);
			a_socket.Send(Library.convertIntToByteArray(l_data.Length));
			a_socket.Send(l_data);
		}

		[Fact]
		public void SequenceThreadPool_runs_items_of_one_key_in_order_and_others_beside()
		{
			// Over 10 rounds, this queues one item for key "A" and one for key "B", each carrying
			// its key and round index, plus one item with no key that only counts.
			SequenceThreadPool l_pool = new SequenceThreadPool(3);
			IDictionary l_done = Hashtable.Synchronized(new Hashtable());
			int l_count = 0;
			try
			{
				for (int i = 0; i < 10; i++)
				{
					foreach (string l_key in new string[] { "A", "B" })
					{
						l_pool.QueueUserWorkItem(delegate(object a_state) {
							object[] l_item = (object[])a_state;
							// Items sleep 0, 5 or 10 ms according to i % 3, so items of one key
							// finish at uneven speeds. For example, i = 2 sleeps 10 ms and i = 3
							// sleeps 0 ms. If items of one key ran side by side, the later one
							// could record first and the order check below would fail.
							Thread.Sleep(((int)l_item[1] % 3) * 5);
							// The lock makes the check, the list creation and the Add one step.
							// The synchronized Hashtable only guards single calls, so two items of
							// a new key could otherwise each create a list.
							lock (l_done)
							{
								if (!l_done.Contains(l_item[0])) l_done[l_item[0]] = new ArrayList();
								((ArrayList)l_done[l_item[0]]).Add(l_item[1]);
							}
						}, new object[] { l_key, i }, l_key);
					}
					// Items queued without a sort key have no order to keep. Only their count of
					// 10 is checked.
					l_pool.QueueUserWorkItem(delegate(object a_state) { Interlocked.Increment(ref l_count); }, null);
				}
				// Waits until all 30 items have run: 10 unkeyed items plus 10 each for A and B.
				Assert.True(waitFor(() => l_count == 10 && l_done.Contains("A") && l_done.Contains("B")
					&& ((ArrayList)l_done["A"]).Count == 10 && ((ArrayList)l_done["B"]).Count == 10));
				// Each key's list must read 0 to 9 in queue order.
				for (int i = 0; i < 10; i++)
				{
					Assert.Equal(i, ((ArrayList)l_done["A"])[i]);
					Assert.Equal(i, ((ArrayList)l_done["B"])[i]);
				}
				// Once every item of "A" has run, its per-key queue must be empty.
				Assert.Equal(0, l_pool.getSortKeyMessageQueueSize("A"));
			}
			finally
			{
				// Disposed in finally so the pool's threads stop even when an assert fails.
				l_pool.Dispose();
			}
		}

		[Fact]
		public void SequenceItemProcess_hands_items_in_order_one_by_one_or_as_a_list()
		{
			ArrayList l_items = ArrayList.Synchronized(new ArrayList());
			// Items added before start are held back. The pending count is 3 until start, and then
			// they arrive one call per item in the order added.
			SequenceItemProcess l_one = new SequenceItemProcess(delegate(object a_item) { l_items.Add(a_item); }, false);
			l_one.addItem(1);
			l_one.addItem(2);
			l_one.addItem(3);
			Assert.Equal(3, l_one.getPendingItemCount());
			l_one.start();
			try
			{
				Assert.True(waitFor(() => l_items.Count == 3));
				Assert.Equal(new object[] { 1, 2, 3 }, l_items.ToArray());
			}
			finally
			{
				l_one.endProcess();
			}

			IList l_list = null;
			// With a null per-item delegate and a list delegate, the test expects the pending
			// items to arrive together as one list, still in order.
			SequenceItemProcess l_all = new SequenceItemProcess(null, delegate(object a_list) { l_list = (IList)a_list; }, false);
			l_all.addItem("x");
			l_all.addItem("y");
			l_all.start();
			try
			{
				Assert.True(waitFor(() => l_list != null));
				// The list is copied into an ArrayList only so it can be compared as an object
				// array.
				Assert.Equal(new object[] { "x", "y" }, new ArrayList(l_list).ToArray());
			}
			finally
			{
				l_all.endProcess();
			}
		}

		[Fact]
		public void KeyItemProcess_keeps_only_the_last_item_of_a_key()
		{
			ArrayList l_items = ArrayList.Synchronized(new ArrayList());
			// A second item for key "a" replaces the first. That is why getKeyItem gives 3 and the
			// pending count is 2, one per key, not 3.
			KeyItemProcess l_process = new KeyItemProcess("test", delegate(object a_item) { l_items.Add(a_item); }, false);
			l_process.addKeyItem("a", 1);
			l_process.addKeyItem("b", 2);
			l_process.addKeyItem("a", 3);
			Assert.Equal(3, l_process.getKeyItem("a"));
			Assert.Equal(2, l_process.getPendingItemCount());
			l_process.start();
			try
			{
				Assert.True(waitFor(() => l_items.Count == 2));
				// The order between different keys is not fixed, so the results are sorted before
				// comparing.
				l_items.Sort();
				Assert.Equal(new object[] { 2, 3 }, l_items.ToArray());
				Assert.Equal(0, l_process.getPendingItemCount());
			}
			finally
			{
				l_process.endProcess();
			}
		}

		[Fact]
		public void KeyLock_lets_one_holder_of_a_key_in_at_a_time()
		{
			// The first thread holds "k" until released. The second must block on "k" while the
			// test thread still locks and unlocks "other", which shows that only the same key
			// waits.
			KeyLock l_lock = new KeyLock();
			ManualResetEvent l_held = new ManualResetEvent(false);
			ManualResetEvent l_release = new ManualResetEvent(false);
			bool l_second_in = false;
			Thread l_first = new Thread(delegate() {
				l_lock.lockKey("k");
				l_held.Set();
				// The 5 s limit lets the first thread release "k" and end even when the test fails
				// before l_release is set.
				l_release.WaitOne(5000);
				l_lock.removeLock("k");
			});
			l_first.Start();
			// Waiting until the first thread holds "k" ensures the second thread cannot take the
			// lock first.
			Assert.True(l_held.WaitOne(5000));
			Thread l_second = new Thread(delegate() {
				l_lock.lockKey("k");
				l_second_in = true;
				l_lock.removeLock("k");
			});
			l_second.Start();
			// another key is free meanwhile
			l_lock.lockKey("other");
			l_lock.removeLock("other");
			// Gives the second thread 200 ms to reach lockKey. Still seeing false only shows it
			// did not get in during that time.
			Thread.Sleep(200);
			Assert.False(l_second_in);
			// Releasing the first holder must let the second one in, which the Join and
			// l_second_in then confirm.
			l_release.Set();
			Assert.True(l_second.Join(5000));
			Assert.True(l_second_in);
			Assert.True(l_first.Join(5000));
		}

		[Fact]
		public void KeySet_counts_keys_down_to_zero()
		{
			// "a" is added twice, so its count is 2. "b" is added once but removed twice, and the
			// test expects it to stop at 0 rather than go below. An unknown key "c" also reads 0.
			KeySet l_set = new KeySet();
			l_set.addOneKey("a");
			l_set.addOneKey("a");
			l_set.addOneKey("b");
			Assert.Equal(2, l_set.getKeyCount("a"));
			l_set.removeOneKey("a");
			l_set.removeOneKey("b");
			l_set.removeOneKey("b");
			Assert.Equal(1, l_set.getKeyCount("a"));
			Assert.Equal(0, l_set.getKeyCount("b"));
			Assert.Equal(0, l_set.getKeyCount("c"));
			// "b" is still listed at count 0, so both keys count and getAllKeys holds 2.
			Assert.Equal(2, l_set.getAllKeys().Count);
			l_set.removeAllKeys();
			Assert.Empty(l_set.getAllKeys());
		}

		[Fact]
		public void KeyObjectFactory_makes_one_object_per_key()
		{
			// The same key must give back the same instance, and a new key must give a new one.
			KeyObjectFactory<string, ArrayList> l_factory = new KeyObjectFactory<string, ArrayList>();
			ArrayList l_a = l_factory.createObject("a");
			Assert.Same(l_a, l_factory.createObject("a"));
			Assert.NotSame(l_a, l_factory.createObject("b"));
			IDictionary<string, ArrayList> l_all = l_factory.getAllObjects();
			Assert.Equal(2, l_all.Count);
			// l_all was taken before clear and still holds 2 entries, so getAllObjects returns a
			// separate dictionary, not a live view of the factory.
			l_factory.clear();
			Assert.Equal(2, l_all.Count);
			Assert.Empty(l_factory.getAllObjects());
		}

		[Fact]
		public void DictionaryList_hands_out_each_list_once()
		{
			// Items are grouped by key in insertion order. Reading a key's list hands it out and
			// removes it, so a second read of "x" is empty.
			DictionaryList l_list = new DictionaryList();
			l_list.addItems("x", 1);
			l_list.addItems("x", 2);
			l_list.addItems("y", 3);
			Assert.Equal(new object[] { 1, 2 }, new ArrayList(l_list.getAllItems("x")).ToArray());
			Assert.Empty(l_list.getAllItems("x"));
			Assert.Single(l_list.getAllItems("y"));
		}

		[Fact]
		public void ObjectPool_rotates_and_picks_among_its_objects()
		{
			ObjectPool l_pool = new ObjectPool();
			// An empty pool answers null from both getters instead of waiting for an object.
			Assert.Null(l_pool.getNextObjectWithoutWait());
			Assert.Null(l_pool.getRandomObjectWithoutWait());
			l_pool.addObject("a");
			// Adding null is expected to be ignored, which is why four adds give a size of 3.
			l_pool.addObject(null);
			l_pool.addObject("b");
			l_pool.addObject("c");
			Assert.Equal(3, l_pool.getSize());
			// getNextObjectWithoutWait rotates a, b, c and then wraps back to a.
			Assert.Equal("a", l_pool.getNextObjectWithoutWait());
			Assert.Equal("b", l_pool.getNextObjectWithoutWait());
			Assert.Equal("c", l_pool.getNextObjectWithoutWait());
			Assert.Equal("a", l_pool.getNextObjectWithoutWait());
			// The random pick must always be one of the pooled objects, never null or anything
			// else.
			for (int i = 0; i < 20; i++)
				Assert.True(l_pool.getObjects().Contains(l_pool.getRandomObjectWithoutWait()));
			l_pool.clearAll();
			Assert.Null(l_pool.getNextObjectWithoutWait());
		}

		/// <summary>
		/// The timer thread increments runs while the test thread reads it, so the increment is
		/// done with Interlocked.
		/// </summary>
		class CountingTimer : ITimerProcess
		{
			public int interval;
			public int runs;
			public void run() { Interlocked.Increment(ref runs); }
			public int getInterval() { return interval; }
		}

		[Fact]
		public void TimerProcess_runs_on_its_interval_or_on_request()
		{
			CountingTimer l_func = new CountingTimer();
			// With a 20 ms interval, at least 3 runs should happen well within waitFor's 5 s.
			l_func.interval = 20;
			TimerProcess l_timer = new TimerProcess(l_func);
			l_timer.start();
			try
			{
				Assert.True(waitFor(() => l_func.runs >= 3));
			}
			finally
			{
				l_timer.endProcess();
			}

			CountingTimer l_manual = new CountingTimer();
			// With an interval of -1, the test expects no run on its own within 200 ms and exactly
			// one run after requestRun.
			l_manual.interval = -1;
			TimerProcess l_on_request = new TimerProcess(l_manual);
			l_on_request.start();
			try
			{
				Thread.Sleep(200);
				Assert.Equal(0, l_manual.runs);
				l_on_request.requestRun();
				Assert.True(waitFor(() => l_manual.runs == 1));
			}
			finally
			{
				l_on_request.endProcess();
			}
		}

		[Fact]
		public void NameValuePairs_parses_merges_and_writes_back()
		{
			// "B" is read back through "b", so names match regardless of case. Both "c" (no '=')
			// and "d=x=y" (two '=') read back as null, and neither appears in ToString below.
			NameValuePairs l_pairs = new NameValuePairs("a=1;B=2;c;d=x=y", ';');
			Assert.Equal("1", l_pairs["a"]);
			Assert.Equal("2", l_pairs["b"]);
			Assert.Null(l_pairs["c"]);
			Assert.Null(l_pairs["d"]);
			// Built without a separator argument, this text is split at the comma, because both b
			// and e are read. Merging overwrites b and adds e.
			l_pairs.mergeValues(new NameValuePairs("b=3,e=4"));
			Assert.Equal("3", l_pairs["b"]);
			Assert.Equal("4", l_pairs["e"]);
			// ToString joins pairs with the ';' given at construction. Their order is not fixed,
			// so the parts are sorted before comparing.
			string[] l_out = l_pairs.ToString().Split(';');
			Array.Sort(l_out);
			Assert.Equal(new string[] { "a=1", "b=3", "e=4" }, l_out);
		}

		[Fact]
		public void Names_reads_the_name_of_a_language_from_xml()
		{
			// Round-trips through toXml. A language that was never set ("gb"), an unknown one
			// ("fr") and a null language all return the default.
			Names l_names = new Names();
			l_names.eng = "Apple";
			l_names.big5 = "蘋果";
			string l_xml = l_names.toXml();
			Assert.Equal("蘋果", Names.getName(l_xml, "big5", "def"));
			Assert.Equal("Apple", new Names(l_xml).eng);
			Assert.Equal("def", Names.getName(l_xml, "gb", "def"));
			Assert.Equal("def", Names.getName(l_xml, "fr", "def"));
			Assert.Equal("def", Names.getName(l_xml, null, "def"));
		}

		[Fact]
		public void FileTemplateConvertor_writes_header_a_line_per_row_and_footer()
		{
			// Each "{column}" in the detail template is replaced by that row's value, for example
			// the int 1 written as "1". Each part ends with Environment.NewLine.
			DataTable l_table = new DataTable();
			l_table.Columns.Add("code");
			l_table.Columns.Add("qty", typeof(int));
			l_table.Rows.Add("A", 1);
			l_table.Rows.Add("B", 2);
			FileTemplateConvertorParams l_param = new FileTemplateConvertorParams();
			l_param.headerTemplate = "HEAD";
			l_param.detailTemplate = "{code},{qty}";
			l_param.footerTemplate = "END";
			l_param.dataTable = l_table;
			string nl = Environment.NewLine;
			Assert.Equal("HEAD" + nl + "A,1" + nl + "B,2" + nl + "END" + nl, new FileTemplateConvertor().convertTemplate(l_param));
			// With a null header and footer, neither the text nor its line break is written.
			l_param.headerTemplate = null;
			l_param.footerTemplate = null;
			Assert.Equal("A,1" + nl + "B,2" + nl, new FileTemplateConvertor().convertTemplate(l_param));
		}

		[Fact]
		public void ConsoleFileStream_writes_through_to_its_file()
		{
			// The Guid keeps the file name unique, so parallel or repeated runs don't collide. The
			// file is deleted in finally.
			string l_file = Path.Combine(Path.GetTempPath(), "cfs" + Guid.NewGuid().ToString("N") + ".log");
			try
			{
				using (ConsoleFileStream l_stream = new ConsoleFileStream(l_file, FileMode.Create))
				{
					byte[] l_bytes = Encoding.ASCII.GetBytes("line1\n");
					l_stream.Write(l_bytes, 0, l_bytes.Length);
					l_stream.WriteByte((byte)'!');
				}
				// The using has closed the stream before this read. The bytes must appear exactly
				// as written, with the "\n" unchanged.
				Assert.Equal("line1\n!", File.ReadAllText(l_file));
			}
			finally
			{
				File.Delete(l_file);
			}
		}

		// logout hands the console back (Library.closeConsoleWriter) while objects whose finalizers log are still
		// alive, as the client's browser views are: the program must still exit cleanly when they run at exit
		[Fact]
		public void A_program_whose_finalizers_log_after_closeConsoleWriter_exits_with_code_0()
		{
			// Process exit cannot happen inside the test runner, so the test compiles a small
			// program against the library and runs it as a separate process under mono.
			string l_dir = Path.Combine(Path.GetTempPath(), "exit" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(l_dir);
			try
			{
				// The library is copied next to the program so the child process finds it in its
				// own directory.
				string l_lib = Path.Combine(l_dir, "lib.common.dll");
				File.Copy(typeof(Library).Assembly.Location, l_lib);
				CompilerParameters l_param = new CompilerParameters(new string[] { l_lib, "System.dll" }, Path.Combine(l_dir, "exit.exe"));
				l_param.GenerateExecutable = true;
				// The child logs to the directory passed as a[0] and keeps 200 finalizable objects
				// alive in a static array. It then calls closeConsoleWriter, so their finalizers
				// run at exit, after the writer has been handed back.
				CompilerResults l_result = new CSharpCodeProvider().CompileAssemblyFromSource(l_param,
					"class Logs { ~Logs() { lib.util.Library.debugOut(this, \"finalized\"); } }\n" +
					"class Program { static object[] kept = new object[200]; static void Main(string[] a) {" +
					" lib.util.Library.logConsole(a[0], \"t.\", 7); for (int i = 0; i < 200; i++) kept[i] = new Logs();" +
					" lib.util.Library.closeConsoleWriter(); } }");
				Assert.Empty(l_result.Errors);
				ProcessStartInfo l_start = new ProcessStartInfo("mono", "exit.exe " + l_dir);
				l_start.WorkingDirectory = l_dir;
				l_start.UseShellExecute = false;
				l_start.RedirectStandardOutput = true;
				l_start.RedirectStandardError = true;
				using (Process l_process = Process.Start(l_start))
				{
					// stderr is read asynchronously while stdout is read to the end. This way
					// neither pipe fills up and stalls the child before it exits.
					var l_err = l_process.StandardError.ReadToEndAsync();
					string l_out = l_process.StandardOutput.ReadToEnd();
					l_process.WaitForExit();
					// Either "FATAL" in the output or a non-zero exit code fails the test.
					Assert.DoesNotContain("FATAL", l_out + l_err.Result);
					Assert.Equal(0, l_process.ExitCode);
				}
			}
			finally
			{
				// The recursive delete removes the program, the copied library and anything the
				// child wrote there.
				Directory.Delete(l_dir, true);
			}
		}

		// the next sink of the chain: keeps the request it got and answers with a compressed reply
		class RecordingSink : BaseChannelObjectWithProperties, IClientChannelSink, IClientChannelSinkProvider
		{
			/// <summary>
			/// request keeps the bytes the sink under test passed on. reply is plain text that
			/// ProcessMessage compresses, so the sink under test has something to inflate.
			/// </summary>
			public byte[] request;
			public byte[] reply;
			/// <summary>
			/// Returning itself and having no Next makes this the end of the chain.
			/// </summary>
			public IClientChannelSink CreateSink(IChannelSender a_channel, string a_url, object a_data) { return this; }
			public IClientChannelSinkProvider Next { get { return null; } set { } }
			public void ProcessMessage(IMessage a_msg, ITransportHeaders a_req_head, Stream a_req_stm, out ITransportHeaders a_resp_head, out Stream a_resp_stm)
			{
				MemoryStream l_req = new MemoryStream();
				a_req_stm.CopyTo(l_req);
				request = l_req.ToArray();
				a_resp_head = new TransportHeaders();
				a_resp_stm = new MemoryStream(Library.compressByteArray(reply));
			}
			/// <summary>
			/// The asynchronous members are empty because only the synchronous path is driven.
			/// </summary>
			public void AsyncProcessRequest(IClientChannelSinkStack a_stack, IMessage a_msg, ITransportHeaders a_headers, Stream a_stream) { }
			public void AsyncProcessResponse(IClientResponseChannelSinkStack a_stack, object a_state, ITransportHeaders a_headers, Stream a_stream) { }
			public Stream GetRequestStream(IMessage a_msg, ITransportHeaders a_headers) { return null; }
			public IClientChannelSink NextChannelSink { get { return null; } }
		}

		[Fact]
		public void CompressionClientSink_compresses_the_request_and_inflates_the_reply()
		{
			RecordingSink l_next = new RecordingSink();
			l_next.reply = Encoding.UTF8.GetBytes("reply reply reply reply");
			CompressionClientSinkProvider l_provider = new CompressionClientSinkProvider();
			l_provider.Next = l_next;
			// The provider must wrap its Next: the sink it creates passes on to the recording
			// sink.
			IClientChannelSink l_sink = l_provider.CreateSink(null, "tcp://127.0.0.1:1/x", null);
			Assert.Same(l_next, l_sink.NextChannelSink);

			// Five hundred identical characters compress well, so the shorter-length check below
			// holds.
			byte[] l_request = Encoding.UTF8.GetBytes(new string('r', 500));
			ITransportHeaders l_resp_head;
			Stream l_resp;
			l_sink.ProcessMessage(null, new TransportHeaders(), new MemoryStream(l_request), out l_resp_head, out l_resp);
			Assert.True(l_next.request.Length < l_request.Length);
			// Decompressing what reached the next sink must give back the original request byte
			// for byte.
			Assert.Equal(l_request, Library.decompressByteArray(l_next.request));
			// The reply is 23 bytes, so asking for up to 100 reads all of it. Assert.Equal also
			// checks that no extra bytes follow.
			Assert.Equal(l_next.reply, new BinaryReader(l_resp).ReadBytes(100));
		}

		// the streaming source / queue manager a program reaches through ObjectRepository; it keeps
		// what it is given and answers a distribution filter through the callback when one is given
		class TestQueueManager : IQueueManager
		{
			/// <summary>
			/// info is what getConnectionInfo returns. id, filter, streamingFilter and state record
			/// what callers passed in, so the tests can check them.
			/// </summary>
			public IPConnectionInfo info;
			public string id;
			public DistributionFilter filter;
			public StreamingFilter streamingFilter;
			public object state;
			public void connectServerService() { }
			public void setFilter(string a_id, StreamingFilter a_filter) { streamingFilter = a_filter; }
			public void requestStreamingData(string a_id, object a_state) { state = a_state; }
			public StreamingFilter removeFilter(string a_id) { return null; }
			public IPConnectionInfo getConnectionInfo() { return info; }
			public void setDistributionFilter(string a_id, string a_queue_type, DistributionFilter a_filter, bool a_ready)
			{
				id = a_id;
				filter = a_filter;
			}
			public void setDistributionFilter(string a_id, string a_queue_type, DistributionFilter a_filter, DistributionCallback a_callback, bool a_ready)
			{
				setDistributionFilter(a_id, a_queue_type, a_filter, a_ready);
				// Calls back only when the filter is enabled for "HK" and lets "job" through. With
				// JobFilter, this sends exactly one DistributionMessage carrying "job",
				// synchronously, inside the call.
				if (a_filter.isFilterEnabled("HK") && a_filter.isMessageDistributed("HK", "job"))
					a_callback.callback(new DistributionMessage(a_id, a_queue_type, "job"));
			}
			public void setReady(string a_id, bool a_ready) { }
			public void queueMessage(string a_queue_type, object a_obj) { }
			public void removeQueuedMessage(string a_queue_type, object a_obj) { }
			public IList getReadyDistributionFilters(string a_queue_type) { return new ArrayList(); }
		}

		[Serializable]
		class JobFilter : DistributionFilter
		{
			/// <summary>
			/// Lets through only the string "job", whatever the site.
			/// </summary>
			public override bool isMessageDistributed(string a_site, object a_obj) { return "job".Equals(a_obj); }
		}

		[Serializable]
		public class TestMessage : StreamingMessage
		{
			public string text;
			public TestMessage(string a_text) { text = a_text; }
		}

		[Serializable]
		class TestMessageFilter : StreamingFilter
		{
			/// <summary>
			/// Registers TestMessage as the broadcast type it listens for, and drops any message
			/// whose text is "skip".
			/// </summary>
			public TestMessageFilter() { addBroadcastType(typeof(TestMessage)); }
			public override bool filter(StreamingMessage a_obj) { return ((TestMessage)a_obj).text != "skip"; }
		}

		[Fact]
		public void BroadcastReceiver_sets_its_filter_requests_data_and_gets_the_messages_it_passes()
		{
			// The listener plays the broadcast server. The repository entry for its host, port and
			// name points at l_source, and the asserts below expect setFilter and
			// requestStreamingData to land there.
			TcpListener l_server = new TcpListener(IPAddress.Loopback, 0);
			l_server.Start();
			TestQueueManager l_source = new TestQueueManager();
			l_source.info = new IPConnectionInfo();
			l_source.info.port = ((IPEndPoint)l_server.LocalEndpoint).Port;
			ObjectRepository.setServerServiceCache("127.0.0.1", l_source.info.port, "TestBroadcast", l_source);
			StreamingSocketConnector l_connector = new StreamingSocketConnector();
			BroadcastReceiver l_receiver = new BroadcastReceiver();
			ArrayList l_got = ArrayList.Synchronized(new ArrayList());
			bool l_disconnected = false;
			try
			{
				l_connector.connect("TestBroadcast", "127.0.0.1", l_source.info.port);
				// connect was called first, so this accept takes the connector's connection.
				Socket l_socket = l_server.AcceptSocket();
				l_receiver.autoRefreshFilterWhenRemove = false;
				l_receiver.socketReceiver = l_connector;
				l_receiver.MessageReceived += delegate(object s, BroadcastReceiverEventArgs e) { l_got.Add(((TestMessage)e.data).text); };
				l_receiver.Disconnected += delegate(object s, BroadcastReceiverEventArgs e) { l_disconnected = true; };
				l_receiver.setFilter(new TestMessageFilter());
				// The filter that reached the source must listen for TestMessage's broadcast
				// types.
				Assert.True(l_source.streamingFilter.isListeningBroadcastType(new TestMessage("x").broadcastTypes));
				Assert.True(l_connector.isFilterSet());
				l_receiver.requestStreamingData("snapshot");
				Assert.Equal("snapshot", l_source.state);

				// Of these three messages, only "one" is expected to arrive. "skip" is dropped by
				// the filter, and a plain StreamingMessage would also make the handler's cast to
				// TestMessage fail if it were delivered.
				sendStreamingMessage(l_socket, new TestMessage("skip"), false);
				sendStreamingMessage(l_socket, new TestMessage("one"), false);
				sendStreamingMessage(l_socket, new StreamingMessage(), false);
				Assert.True(waitFor(() => l_got.Count == 1));
				// Closing the server side must raise Disconnected.
				l_socket.Close();
				Assert.True(waitFor(() => l_disconnected));
				Assert.Equal(new object[] { "one" }, l_got.ToArray());
			}
			finally
			{
				l_receiver.Dispose();
				l_connector.Dispose();
				l_server.Stop();
			}
		}

		[Fact]
		public void SocketListener_hands_over_each_accepted_socket()
		{
			// The handler keeps the accepted socket. A byte sent from the client and read on that
			// socket shows it is the same connection.
			SocketListener l_listener = new SocketListener();
			Socket l_accepted = null;
			l_listener.SocketConnected += delegate(object s, SocketListenerEventArgs e) { l_accepted = e.socket; };
			int l_port = freeTcpPort();
			l_listener.startListening("127.0.0.1", l_port);
			try
			{
				using (TcpClient l_client = new TcpClient("127.0.0.1", l_port))
				{
					Assert.True(waitFor(() => l_accepted != null));
					l_client.GetStream().WriteByte(7);
					byte[] l_buf = new byte[1];
					Assert.Equal(1, l_accepted.Receive(l_buf));
					Assert.Equal(7, l_buf[0]);
					// The handed-over socket is closed by the test, not by the listener.
					l_accepted.Close();
				}
			}
			finally
			{
				l_listener.stopListening();
			}
		}

		[Fact]
		public void SocketConnector_sends_udp_to_the_port_another_connector_reads()
		{
			// Two UDP connectors on separate free ports. The receiver reads on its portNo through
			// the raw reader. The sender binds its own portNo and sends to portNoUdpSend, which is
			// the receiver's port on 127.0.0.1.
			RawMessageSocketReader l_reader = new RawMessageSocketReader();
			byte[] l_got = null;
			l_reader.MessageReceived += delegate(object s, SocketReaderEventArgs e) { l_got = e.message; };
			SocketConnector l_receiver = new SocketConnector();
			l_receiver.protocol = SocketConnectorProtocol.Udp;
			l_receiver.portNo = freeUdpPort();
			l_receiver.socketReader = l_reader;
			SocketConnector l_sender = new SocketConnector();
			l_sender.protocol = SocketConnectorProtocol.Udp;
			l_sender.hostName = "127.0.0.1";
			l_sender.portNo = freeUdpPort();
			l_sender.portNoUdpSend = l_receiver.portNo;
			try
			{
				// The receiver binds first so it is already listening when the datagram arrives. A
				// datagram sent to an unbound port is lost.
				l_receiver.connect();
				l_sender.connect();
				l_sender.sendMessage(new byte[] { 1, 2, 3 });
				Assert.True(waitFor(() => l_got != null));
				Assert.Equal(new byte[] { 1, 2, 3 }, l_got);
			}
			finally
			{
				l_sender.Dispose();
				l_receiver.Dispose();
			}
		}

		[Fact]
		public void QueueDistributor_receives_distributed_messages_by_socket_and_by_callback()
		{
			TcpListener l_server = new TcpListener(IPAddress.Loopback, 0);
			l_server.Start();
			TestQueueManager l_manager = new TestQueueManager();
			l_manager.info = new IPConnectionInfo();
			l_manager.info.port = ((IPEndPoint)l_server.LocalEndpoint).Port;
			// idLength 8 matches the 8 characters of "DIST0001". isDataCompressed matches the
			// compressed flag used when the message is sent below.
			l_manager.info.idLength = 8;
			l_manager.info.isDataCompressed = true;
			string l_service = "TestQueueManager";
			ObjectRepository.setServerServiceCache("127.0.0.1", l_manager.info.port, l_service, l_manager);
			// setDistributionFilter asks ObjectRepository for the service at the default host and port
			// (AppInfo), which another test class may set meanwhile: registered right before each call
			Action l_register = () => ObjectRepository.setServerServiceCache(AppInfo.HostRemoting, AppInfo.PortRemoting, l_service, l_manager);
			QueueDistributor l_distributor = new QueueDistributor();
			ArrayList l_got = ArrayList.Synchronized(new ArrayList());
			l_distributor.MessageDistributed += delegate(object s, QueueDistributorEventArgs e) {
				l_got.Add(e.message.queueType + ":" + e.message.data + ":" + e.message.distributorId);
			};
			try
			{
				// The server side runs on its own thread so it can send the 8-character id and one
				// compressed message while connect runs on the test thread.
				Thread l_accept = new Thread(delegate() {
					Socket l_socket = l_server.AcceptSocket();
					l_socket.Send(Encoding.ASCII.GetBytes("DIST0001"));
					sendStreamingMessage(l_socket, new DistributionMessage("DIST0001", "Q", "first"), true);
				});
				l_accept.Start();
				l_distributor.connect(l_service, "127.0.0.1", l_manager.info.port);
				Assert.True(l_accept.Join(5000));
				// The id read on connect becomes the distributor's id and is later stamped into
				// every received message.
				Assert.Equal("DIST0001", l_distributor.distributiorId);
				Assert.True(waitFor(() => l_got.Count == 1));
				Assert.Equal("Q:first:DIST0001", l_got[0]);

				JobFilter l_filter = new JobFilter();
				l_register();
				// Without native callback mode, the manager just records the id and filter. No
				// message arrives, so the count stays at one.
				l_distributor.setDistributionFilter("Q", l_filter, true);
				Assert.Equal("DIST0001", l_manager.id);
				Assert.Same(l_filter, l_manager.filter);
				Assert.Single(l_got);
				// In native callback mode, the second message can only come from
				// TestQueueManager's callback overload. It arrives inside the call, so the count
				// is 2 at once without waiting.
				l_distributor.isNativeCallbackMode = true;
				l_register();
				l_distributor.setDistributionFilter("Q", l_filter, true);
				Assert.Equal(2, l_got.Count);
				Assert.Equal("Q:job:DIST0001", l_got[1]);
			}
			finally
			{
				l_distributor.Dispose();
				l_server.Stop();
			}
		}

		[Fact]
		public void EmailLib_and_FaxLib_answer_feature_under_construction()
		{
			// Both throw a plain Exception, but the two messages differ in case. Assert.Equal
			// compares case-sensitively, so both spellings are pinned.
			Exception l_email = Assert.Throws<Exception>(() => EmailLib.send("127.0.0.1", new Email()));
			Assert.Equal("Feature Under Construction", l_email.Message);
			Exception l_fax = Assert.Throws<Exception>(() => FaxLib.send("127.0.0.1", new Fax()));
			Assert.Equal("Feature under construction", l_fax.Message);
		}
	}
}

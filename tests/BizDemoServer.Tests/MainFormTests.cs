/*
 * Drives one running MainForm end to end over loopback sockets and through its controls. The
 * fixture starts the form on its own STA thread, and the tests reach its controls through Invoke,
 * then check the text box "msgBox" for logged traffic. The UDP tests send to port 9900 and listen
 * on 9901, and the TCP tests connect as a client to port 5555. A last test fills and drains the
 * DebugLog and NetMsg rings directly. Tests run one at a time because they share the form, its
 * ports and its log.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BizDemoServer;
using Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BizDemoServer.Tests
{
	/// <summary>
	/// One MainForm for the whole run (it binds fixed ports), with its message loop on a thread of
	/// its own so that its timer ticks.
	/// </summary>
	public class FormFixture
	{
		public MainForm Form;

		public FormFixture()
		{
			// Makes relative paths such as "udp.txt" and "tcp.txt" resolve in the test output
			// folder, for both the form and the test that reads them.
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
			var shown = new ManualResetEventSlim();
			var thread = new Thread(() =>
			{
				Form = new MainForm();
				Form.Shown += (s, e) => shown.Set();
				Application.Run(Form);
			}) { IsBackground = true };
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// Fails the fixture if the form has not been shown within 30 seconds.
			Assert.True(shown.Wait(30000));
		}

		/// <summary>
		/// Invoke runs the function on the form's thread and blocks the caller until it returns.
		/// </summary>
		public T OnForm<T>(Func<MainForm, T> f) => (T)Form.Invoke(new Func<T>(() => f(Form)));

		public string Log => OnForm(f => f.Controls["msgBox"].Text);

		public void WaitForLog(string text)
		{
			// Polls up to 100 times, 100 ms apart, so about 10 seconds pass before the assertion
			// fails.
			for (int i = 0; i < 100 && !Log.Contains(text); i++) Thread.Sleep(100);
			Assert.Contains(text, Log);
		}

		public void Click(string comboBox, string text, string button) => OnForm(f =>
		{
			f.Controls[comboBox].Text = text;
			((Button)f.Controls[button]).PerformClick();
			// The value is discarded; OnForm only takes functions that return one.
			return 0;
		});
	}

	public class MainFormTests : IClassFixture<FormFixture>
	{
		readonly FormFixture app;

		public MainFormTests(FormFixture app) { this.app = app; }

		static (TcpClient, StreamReader, Stream) Connect()
		{
			var client = new TcpClient("127.0.0.1", 5555);
			var stream = client.GetStream();
			// A read that waits past 5 seconds throws instead of hanging the test run.
			stream.ReadTimeout = 5000;
			return (client, new StreamReader(stream, Encoding.UTF8), stream);
		}

		static void Write(Stream stream, string text)
		{
			var bytes = Encoding.UTF8.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}

		[Fact]
		public void StartFillsComboBoxesFromPresetFiles()
		{
			foreach (var (box, file) in new[] { ("cbUDP", "udp.txt"), ("cbTCP", "tcp.txt") })
				Assert.Equal(File.ReadAllLines(file),
					app.OnForm(f => ((ComboBox)f.Controls[box]).Items.Cast<string>().ToArray()));
		}

		[Fact]
		public void ReceivedDatagramsAreLogged()
		{
			using (var udp = new UdpClient())
				foreach (var text in new[] { "udp first", "udp second" })
					udp.Send(Encoding.UTF8.GetBytes(text), text.Length, "127.0.0.1", 9900);
			app.WaitForLog("udp first");
			app.WaitForLog("udp second");
		}

		[Fact]
		public void SendUdpSendsTrimmedTextToSetHost()
		{
			// The test expects the UDP send to go to the host named in this variable.
			Environment.SetEnvironmentVariable("BIZDEMO_UDP_HOST", "127.0.0.1");
			using (var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 9901)))
			{
				// Receive throws after 5 seconds if nothing arrives.
				listener.Client.ReceiveTimeout = 5000;
				app.Click("cbUDP", "  to device  ", "button1");
				var from = new IPEndPoint(IPAddress.Any, 0);
				Assert.Equal("to device", Encoding.UTF8.GetString(listener.Receive(ref from)));
			}
		}

		[Fact]
		public void TcpLinesAreLoggedWhetherWrittenAloneOrTogether()
		{
			var (client, reader, stream) = Connect();
			using (client)
			{
				Write(stream, "tcp one\n");
				app.WaitForLog("tcp one");
				// Two lines in one write check that the server splits a single read into separate
				// log lines.
				Write(stream, "tcp two\ntcp three\n");
				app.WaitForLog("tcp three");
				Assert.Contains("tcp two", app.Log);
				Write(stream, "tcp four\n");
				app.WaitForLog("tcp four");
			}
		}

		[Fact]
		public void SendTcpQueuesOneReplyAndABlankOneSendsNothing()
		{
			var (client, reader, _) = Connect();
			using (client)
			{
				// Before the client has written anything.
				app.Click("cbTCP", "   ", "button2");
				// If the blank click had sent anything, ReadLine would return that instead of "the
				// reply".
				Thread.Sleep(300);
				app.Click("cbTCP", " the reply ", "button2");
				Assert.Equal("the reply", reader.ReadLine());
			}
		}

		[Fact]
		public void NextClientIsServedAfterTheFirstCloses()
		{
			// Each client is disposed before the next connects, so the second connection only
			// works if the server accepts again.
			for (int i = 1; i <= 2; i++)
			{
				var (client, reader, stream) = Connect();
				using (client)
				{
					Write(stream, "client " + i + "\n");
					app.WaitForLog("client " + i);
					app.Click("cbTCP", "reply " + i, "button2");
					Assert.Equal("reply " + i, reader.ReadLine());
				}
			}
		}

		[Fact]
		public void RingsGiveEmptyWhenDrainedAndDropWhenFull()
		{
			// On the form's thread, so that its timer does not drain the rings meanwhile.
			app.OnForm(f =>
			{
				foreach (var (add, get, slots) in new (Action<string>, Func<string>, int)[] {
					(DebugLog.AddMsg, DebugLog.GetMsg, 1000), (NetMsg.Add, NetMsg.GetMsg, 10000) })
				{
					// An empty string from get means the ring is drained.
					while (get() != "") { }
					for (int i = 1; i <= slots; i++) add("m" + i);
					Assert.EndsWith("m1", get().TrimEnd());
					add("late");
					var left = Enumerable.Range(0, slots).Select(_ => get()).TakeWhile(s => s != "").ToList();
					// Slots-1 entries are left (m2 to m(slots-1), then "late"), so the ring keeps
					// at most slots-1 messages and "m"+slots was dropped when it was added.
					Assert.Equal(slots - 1, left.Count);
					Assert.EndsWith("m" + (slots - 1), left[slots - 3].TrimEnd());
					Assert.EndsWith("late", left.Last().TrimEnd());
				}
				DebugLog.Dump("rx", new byte[] { 0x0A, 0xFF, 0x01 }, 2);
				// Dump formats only the first 2 bytes, each as two hex digits followed by a space.
				Assert.EndsWith("  rx(2):0A FF \r\n", DebugLog.GetMsg());
				return 0;
			});
		}
	}
}

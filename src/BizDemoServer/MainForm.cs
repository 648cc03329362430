/*
 * A Windows Forms tool that logs text received over UDP on port 9900 and TCP on port 5555, and
 * sends operator-chosen lines back out. Load starts the UDP receiver and a background TCP thread,
 * then fills the two combo boxes from text files. The UI timer drains DebugLog into msgBox and
 * moves UDP text from NetMsg into DebugLog. SendMess is the only state shared with the TCP thread:
 * the UI thread sets it and the TCP thread takes it.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Net.Sockets;
using System.Text;


namespace BizDemoServer
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Holds one pending TCP line, and "" means nothing is queued; a second click before the
		/// thread takes it replaces the first.
		/// </summary>
		private string SendMess = "";

		public MainForm()
		{
			InitializeComponent();
		}
		void StartTcpServer()
		{
			TcpListener listener = null;
			NetworkStream stream = null;
			StreamReader reader = null;
			StreamWriter writer = null;
			TcpClient tcpClient = null;

			Int32 port = 5555;

			try
			{
				// Clients are served one at a time; the next AcceptTcpClient runs only after the
				// current connection ends.
				listener = new TcpListener(port);
				listener.Start();
				while (true)
				{
					tcpClient = listener.AcceptTcpClient();
					stream = tcpClient.GetStream();
					reader = new StreamReader(stream, Encoding.UTF8);
					writer = new StreamWriter(stream, Encoding.UTF8);
					string str = null;
					try
					{
						while (tcpClient.Connected)
						{
							// Poll (bytes on the socket, or the client closed) and Peek (lines already
							// buffered) gate ReadLine so the loop can keep coming back to check for a
							// queued reply. Peek is asked only once a line was read: on a fresh reader
							// it would wait for the client's first bytes.
							if(tcpClient.Client.Poll(0, SelectMode.SelectRead) || (str != null && reader.Peek()>0))
							{
								str = reader.ReadLine();
								// ReadLine returns null once the client has closed its side, so
								// the loop ends and the next client is accepted.
								if (str == null) break;
								Util.DebugLog.AddMsg(str);
							}
							if(SendMess!="")
							{
								// Exchange reads and clears the queued line in one step, so text
								// set by the UI thread is sent once.
								writer.WriteLine(System.Threading.Interlocked.Exchange(ref SendMess, ""));
								writer.Flush();
							}
						}
					}
					catch (IOException e)
					{
						Util.DebugLog.AddMsg(e.Message);
					}
					tcpClient.Close();
				}
			}
			catch (Exception e)
			{
				Util.DebugLog.AddMsg(e.Message);
			}
			finally
			{
				writer?.Close();
				reader?.Close();
				tcpClient?.Close();
				stream?.Close();
			}
		}
		void MainForm_Load(object sender, EventArgs e)
		{
			udpServer = new Util.UDPserver();
			udpServer.Start(9900);
			// A background thread keeps the blocking accept loop from holding the process open
			// after the form closes.
			new System.Threading.Thread(StartTcpServer) { IsBackground = true }.Start();

			// Paths are relative to the working directory, and each line becomes one preset entry.
			StreamReader fUdp = new StreamReader("./udp.txt");
			while (fUdp.EndOfStream == false)
				cbUDP.Items.Add(fUdp.ReadLine());
			fUdp.Close();
			StreamReader fTcp = new StreamReader("./tcp.txt");
			while (fTcp.EndOfStream == false)
				cbTCP.Items.Add(fTcp.ReadLine());
			fTcp.Close();
		}

		void tmrMain_Tick(object sender, EventArgs e)
		{
			// GetMsg returns "" when the queue is empty, so each tick shows every line that is
			// waiting.
			for (string str; (str = Util.DebugLog.GetMsg()) != "";)
			{
				if (msgBox != null)
				{
					int lines = msgBox.Lines.Length;
					if (lines > 10000) msgBox.Clear();
					msgBox.AppendText(str + "\n");
				}
				msgBox.SelectionStart = msgBox.Text.Length;
				msgBox.ScrollToCaret();
			}
			// UDP text reaches msgBox only through DebugLog, so it gets a timestamp and appears on
			// a later tick.
			for (string str; (str = Util.NetMsg.GetMsg()) != "";)
			{
				Util.DebugLog.AddMsg(str);
			}
		}
		void UdpSend(string str)
		{
			var udpClient = new UdpClient();
			var replyBytes = Encoding.UTF8.GetBytes(str);
			// Uses the BIZDEMO_UDP_HOST value when it is set, otherwise the limited broadcast
			// address, on port 9901.
			udpClient.Send(replyBytes, replyBytes.Length, Environment.GetEnvironmentVariable("BIZDEMO_UDP_HOST") ?? "255.255.255.255", 9901);
			udpClient.Dispose();
		}
		void button1_Click(object sender, EventArgs e)
		{
			UdpSend(cbUDP.Text.Trim());
		}

		void button2_Click(object sender, EventArgs e)
		{
			SendMess = cbTCP.Text.Trim();
		}
	}
}

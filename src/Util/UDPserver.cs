/*
 * Receives UDP datagrams asynchronously and queues their UTF-8 text in NetMsg for the form's
 * timer. Start binds the port with address reuse and begins a BeginReceive chain. Each callback
 * ends one receive, starts the next one, then raises OnReceiveMessage, whose handler adds the text
 * to NetMsg. NetMsg uses the same ring scheme as DebugLog, with 10000 slots and no timestamp.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Util
{
	public static class NetMsg
	{
		const int MAX_LINES = 10000;
		static string[] msg = new string[MAX_LINES];
		static int Wpos = 0;
		static int Rpos = 0;
		public static bool Relay = false;

		public static void Add(string str)
		{
			int p = Wpos;
			p++;
			if (p > MAX_LINES - 1) p = 0;
			// A full ring drops the new message, so at most 9999 messages wait.
			if (p == Rpos) return;
			msg[p] = str;
			Wpos = p;
		}
		public static string GetMsg()
		{
			if (Rpos == Wpos) return "";
			Rpos++;
			if (Rpos > MAX_LINES - 1) Rpos = 0;
			return msg[Rpos];
		}
	}

	class UDPserver
	{
		public delegate void ReceiveMessageHandler(string message);
		public event ReceiveMessageHandler OnReceiveMessage;
		/// <summary>
		/// ポート番号（適当なものを指定します。）
		/// </summary>
		private int PORT_NUMBER = 9901;
		/// <summary>
		/// ソケット
		/// </summary>
		private UdpClient udp = null;
		/// <summary>
		/// 非同期コールバックの結果
		/// </summary>
		private IAsyncResult ar_ = null;
		public UDPserver()
		{
		}
		public void Start(int port)
		{
			udp = new UdpClient();
			PORT_NUMBER = port;
			OnReceiveMessage += new ReceiveMessageHandler(udp_OnReceiveMessage);
			IPEndPoint localEP = new IPEndPoint(IPAddress.Any, PORT_NUMBER);
			//ソケットにオプションを設定
			udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			//アドレスとポートを結び付ける
			udp.ExclusiveAddressUse = false;
			// ReuseAddress is set before Bind so other sockets can share this port.
			udp.Client.Bind(localEP);
			//パケットの受信開始
			StartListening();
		}
		/// <summary>
		/// UDPリソースの解放
		/// </summary>
		public void Stop()
		{
			try
			{
				if (udp != null)
				{
					udp.Close();
					udp = null;
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// 非同期受信開始
		/// </summary>
		private void StartListening()
		{
			ar_ = udp.BeginReceive(Receive, new object());
		}
		/// <summary>
		/// 非同期受信のコールバック関数
		/// </summary>
		/// <param name="ar"></param>
		public void Receive(System.IAsyncResult ar)
		{
			//パケット受信
			try
			{
				// Once Stop has cleared udp, the callback returns without starting another
				// receive, which ends the chain.
				if (udp != null)
				{
					IPEndPoint remoteEP = new IPEndPoint(IPAddress.Any, PORT_NUMBER);
					byte[] rcvBytes = udp.EndReceive(ar, ref remoteEP);
					var receivedText = Encoding.UTF8.GetString(rcvBytes);
					// The next receive is started before the event is raised, so a slow handler
					// does not delay the next datagram. An exception thrown before this line is
					// swallowed and ends the chain.
					StartListening();

					//受信したので、次の非同期受信の受付開始

					if (OnReceiveMessage != null)
						OnReceiveMessage(receivedText);
				}
			}
			catch (SocketException)
			{
			}
			catch (Exception)
			{
			}
		}
		private void udp_OnReceiveMessage(string message)
		{
			NetMsg.Add(message);
		}
	}
}

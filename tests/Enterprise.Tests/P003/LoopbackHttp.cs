using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Enterprise.Tests.P003
{
	/// <summary>
	/// A minimal HTTP server or proxy on a loopback port picked at run time: records the head of
	/// every request and answers it with the status (and headers) its handler picks.
	/// </summary>
	internal sealed class LoopbackHttp : IDisposable
	{
		private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly Func<string, string> m_handler;
		public readonly List<string> Requests = new List<string>();

		/// <param name="handler">request head -> status line text plus any extra header lines, e.g. "200 OK"</param>
		public LoopbackHttp(Func<string, string> handler)
		{
			m_handler = handler;
			m_listener.Start();
			new Thread(run) { IsBackground = true }.Start();
		}

		public string Url
		{
			get { return "http://127.0.0.1:" + ((IPEndPoint)m_listener.LocalEndpoint).Port; }
		}

		private void run()
		{
			try
			{
				while (true)
				{
					using (TcpClient client = m_listener.AcceptTcpClient())
					using (NetworkStream stream = client.GetStream())
					{
						string head = readHead(stream);
						lock (Requests)
						{
							Requests.Add(head);
						}
						byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 " + m_handler(head)
							+ "\r\nContent-Type: text/plain\r\nContent-Length: 2\r\nConnection: close\r\n\r\nOK");
						stream.Write(reply, 0, reply.Length);
					}
				}
			}
			catch
			{
				// stopped
			}
		}

		private static string readHead(Stream stream)
		{
			StringBuilder head = new StringBuilder();
			while (!head.ToString().EndsWith("\r\n\r\n"))
			{
				int b = stream.ReadByte();
				if (b < 0)
				{
					break;
				}
				head.Append((char)b);
			}
			return head.ToString();
		}

		public void Dispose()
		{
			m_listener.Stop();
		}
	}
}

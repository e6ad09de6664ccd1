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
	/// An SMTP server on a loopback port picked at run time that accepts one mail and keeps its
	/// envelope and data.
	/// </summary>
	internal sealed class SmtpSink : IDisposable
	{
		private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly Thread m_thread;
		public readonly List<string> Recipients = new List<string>();
		public string Data;

		public SmtpSink()
		{
			m_listener.Start();
			m_thread = new Thread(run) { IsBackground = true };
			m_thread.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
		}

		private void run()
		{
			try
			{
				using (TcpClient client = m_listener.AcceptTcpClient())
				using (NetworkStream stream = client.GetStream())
				{
					StreamReader reader = new StreamReader(stream, Encoding.ASCII);
					StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
					writer.WriteLine("220 sink");
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						string command = line.ToUpperInvariant();
						if (command.StartsWith("RCPT TO:"))
						{
							Recipients.Add(line.Substring(8).Trim());
						}
						if (command == "DATA")
						{
							writer.WriteLine("354 end with .");
							StringBuilder data = new StringBuilder();
							while ((line = reader.ReadLine()) != null && line != ".")
							{
								data.AppendLine(line);
							}
							Data = data.ToString();
						}
						else if (command == "QUIT")
						{
							writer.WriteLine("221 bye");
							break;
						}
						writer.WriteLine("250 ok");
					}
				}
			}
			catch
			{
				// stopped
			}
		}

		/// <summary>
		/// Waits until the client has quit (or the time is up).
		/// </summary>
		public void Wait()
		{
			m_thread.Join(20000);
		}

		public void Dispose()
		{
			m_listener.Stop();
		}
	}
}

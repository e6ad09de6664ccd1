using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Enterprise.Tests
{
	/// <summary>
	/// An SMTP server on a loopback port (0: one picked at run time) that accepts every mail and keeps
	/// each one's whole dialogue (envelope and data) in Messages before it answers the final dot.
	/// </summary>
	internal sealed class SmtpSink : IDisposable
	{
		private readonly TcpListener m_listener;
		public readonly List<string> Messages = new List<string>();

		public SmtpSink(int port = 0)
		{
			m_listener = new TcpListener(IPAddress.Loopback, port);
			m_listener.Start();
			new Thread(run) { IsBackground = true }.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
		}

		private void run()
		{
			try
			{
				while (true)
				{
					using (TcpClient client = m_listener.AcceptTcpClient())
					{
						try { serve(client.GetStream()); }
						catch (IOException) { } // the client broke off: wait for the next one
					}
				}
			}
			catch
			{
				// stopped
			}
		}

		private void serve(NetworkStream stream)
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
			writer.WriteLine("220 sink");
			StringBuilder mail = new StringBuilder();
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				mail.AppendLine(line);
				string verb = line.Split(' ')[0].ToUpperInvariant();
				if (verb == "DATA")
				{
					writer.WriteLine("354 end with .");
					while ((line = reader.ReadLine()) != null && line != ".") mail.AppendLine(line);
					lock (Messages) Messages.Add(mail.ToString());
					mail.Clear();
					writer.WriteLine("250 queued");
				}
				else if (verb == "QUIT")
				{
					writer.WriteLine("221 bye");
					return;
				}
				else writer.WriteLine("250 ok");
			}
		}

		public void Dispose()
		{
			m_listener.Stop();
		}
	}
}

/*
 * Runs a throwaway HTTP server on the loopback interface for tests. The constructor takes a free
 * port, starts an HttpListener on it and starts a background thread that accepts requests. That
 * thread hands each request to the handler on a thread-pool thread. Reply sends a UTF-8 body and
 * closes the response.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Enterprise.Tests.P005
{
	/// <summary>HttpListener on a loopback port picked free at run time; each request goes to the handler.</summary>
	sealed class LoopbackHttp : IDisposable
	{
		readonly HttpListener m_listener = new HttpListener();
		readonly Action<HttpListenerContext> m_handler;
		public readonly string Url;

		public LoopbackHttp(Action<HttpListenerContext> handler)
		{
			m_handler = handler;
			// Port 0 lets the OS choose a free port; the probe is stopped at once so HttpListener
			// can bind the same number.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			m_listener.Prefixes.Add(Url);
			m_listener.Start();
			new Thread(serve) { IsBackground = true }.Start();
		}

		/// <summary>Serves fixed text for every request.</summary>
		public static LoopbackHttp Text(string contentType, Func<HttpListenerRequest, string> body)
		{
			return new LoopbackHttp(c => Reply(c, contentType, body(c.Request)));
		}

		public static void Reply(HttpListenerContext context, string contentType, string body)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.ContentType = contentType;
			// The length is set before the first write, because HttpListener sends the headers
			// when the body starts.
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		void serve()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				// GetContext blocks until a request arrives and throws once Dispose stops the
				// listener, which ends this thread.
				try { context = m_listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ =>
				{
					// A handler exception becomes a 500 reply; the inner try covers a response the
					// handler had already closed.
					try { m_handler(context); }
					catch (Exception) { try { context.Response.StatusCode = 500; context.Response.Close(); } catch (Exception) { } }
				});
			}
		}

		public void Dispose() { try { m_listener.Stop(); m_listener.Close(); } catch (Exception) { } }
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using Sollavo.Util.Configuration;
using Sollavo.Util.Web;
using Sollavo.Util.Web.AutoProxy;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class WebTests
	{
		class Item : URLLoader.IWebRequestItem
		{
			public int Id { get; set; }
			public string Url;
			public string Result;
			public WebRequest OnCreate(URLLoader.IWebRequestItem requestItem) { return WebRequest.Create(Url); }
			public void OnComplete(URLLoader.WebRequestCallbackState state)
			{
				if (state.Exception != null)
					Result = "error " + (int)((HttpWebResponse)((WebException)state.Exception).Response).StatusCode;
				else
					using (StreamReader reader = new StreamReader(state.ResponseStream)) Result = reader.ReadToEnd();
			}
		}

		[Fact]
		public void LoaderWaitsForEveryRequest()
		{
			using (LoopbackHttp server = new LoopbackHttp(c =>
			{
				if (c.Request.Url.AbsolutePath == "/missing") { c.Response.StatusCode = 404; c.Response.Close(); }
				else { Thread.Sleep(50); LoopbackHttp.Reply(c, "text/plain", "got " + c.Request.Url.AbsolutePath); }
			}))
			{
				List<Item> items = new List<Item>();
				foreach (string path in new[] { "a", "b", "missing", "c" })
					items.Add(new Item { Id = items.Count, Url = server.Url + path });
				URLLoader.Load(items);
				Assert.Equal(new[] { "got /a", "got /b", "error 404", "got /c" }, items.ConvertAll(i => i.Result));
				URLLoader.Load(new List<Item>());
			}
		}

		const string ECHO_CLIENT = @"using System.Web.Services; using System.Web.Services.Protocols;
			[WebServiceBinding(Name = ""Echo"", Namespace = ""urn:p005"")]
			public class EchoClient : Sollavo.Util.ServiceClient.ProxyClientBase {
				public EchoClient(Sollavo.Util.Configuration.UrlConfig config) : base(config, ""Echo.asmx"") { }
				[SoapDocumentMethod(""urn:p005/Echo"", RequestNamespace = ""urn:p005"", ResponseNamespace = ""urn:p005"")]
				public string Echo(string text) { return (string)Invoke(""Echo"", new object[] { text })[0]; }
			}";

		/// <summary>
		/// A generated SOAP proxy derives from ProxyClientBase; the test project has no System.Web.Services
		/// reference, so the proxy is compiled at run time.
		/// </summary>
		[Fact]
		public void SoapProxyCallsTheConfiguredService()
		{
			string seenPath = null, seenAction = null, seenBody = null;
			using (TempDir dir = new TempDir())
			using (LoopbackHttp server = new LoopbackHttp(c =>
			{
				seenPath = c.Request.Url.AbsolutePath;
				seenAction = c.Request.Headers["SOAPAction"];
				using (StreamReader reader = new StreamReader(c.Request.InputStream)) seenBody = reader.ReadToEnd();
				LoopbackHttp.Reply(c, "text/xml; charset=utf-8", "<soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body>"
					+ "<EchoResponse xmlns='urn:p005'><EchoResult>pong</EchoResult></EchoResponse></soap:Body></soap:Envelope>");
			}))
			{
				CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Xml.dll", "System.Web.Services.dll", typeof(UrlConfig).Assembly.Location },
					Path.Combine(dir.Path, "EchoClient.dll")) { TempFiles = new TempFileCollection(dir.Path) };
				CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, ECHO_CLIENT);
				Assert.False(compiled.Errors.HasErrors);
				dynamic client = Activator.CreateInstance(compiled.CompiledAssembly.GetType("EchoClient"), new UrlConfig(server.Url + "svc/"));
				Assert.Equal(240000, (int)client.Timeout);
				Assert.Equal("pong", (string)client.Echo("ping"));
				Assert.Equal("/svc/Echo.asmx", seenPath);
				Assert.Equal("\"urn:p005/Echo\"", seenAction);
				Assert.Contains("<text>ping</text>", seenBody);
			}
		}

		/// <summary>
		/// System.Web.Mail always talks to port 25, so the sink listens on 127.0.0.1:25 (this needs root
		/// or CAP_NET_BIND_SERVICE, which the CI container has).
		/// </summary>
		[Fact]
		public void EmailIsSentThroughSmtp()
		{
			List<string> messages = new List<string>();
			TcpListener listener = new TcpListener(IPAddress.Loopback, 25);
			listener.Start();
			Thread sink = new Thread(() =>
			{
				try
				{
					while (true)
					{
						using (TcpClient client = listener.AcceptTcpClient())
						using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
						using (StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
						{
							writer.WriteLine("220 sink");
							string line;
							while ((line = reader.ReadLine()) != null)
							{
								string verb = line.Split(' ')[0].ToUpperInvariant();
								if (verb == "DATA")
								{
									writer.WriteLine("354 go");
									StringBuilder data = new StringBuilder();
									while ((line = reader.ReadLine()) != null && line != ".") data.AppendLine(line);
									lock (messages) messages.Add(data.ToString());
									writer.WriteLine("250 queued");
								}
								else if (verb == "QUIT") { writer.WriteLine("221 bye"); break; }
								else writer.WriteLine("250 ok");
							}
						}
					}
				}
				catch (Exception) { }
			}) { IsBackground = true };
			sink.Start();
			try
			{
				Assert.True(Email.sendEmail("to@example.invalid", "from@example.invalid", null, null, "Plain subject", "plain body", "127.0.0.1"));
				// the test project has no System.Web reference, so the MailFormat overloads go through reflection
				MethodInfo[] overloads = typeof(Email).GetMethods().Where(m => m.Name == "sendEmail").OrderBy(m => m.GetParameters().Length).ToArray();
				Type mailFormat = overloads[1].GetParameters()[7].ParameterType;
				Assert.True((bool)overloads[1].Invoke(null, new object[] { "to@example.invalid", "from@example.invalid", null, null, "Html subject", "<b>html</b>", "127.0.0.1", Enum.Parse(mailFormat, "Html"), true }));
				Assert.False((bool)overloads[2].Invoke(null, new object[] { "to@example.invalid", "from@example.invalid", null, null, "Bad", "x", "127.0.0.1", Enum.Parse(mailFormat, "Text"), false,
					new ArrayList { "/nonexistent/attachment.txt" } }));
			}
			finally
			{
				listener.Stop();
			}
			Assert.Equal(2, messages.Count);
			Assert.Contains("Subject: Plain subject", messages[0]);
			Assert.Contains("plain body", messages[0]);
			Assert.Contains("This message is confidential", messages[0]);
			Assert.Contains("<br><br><br>This message is confidential", messages[1]);

			Assert.True(Email.isEmailSyntaxValid("first.last@mail.example.com"));
			Assert.False(Email.isEmailSyntaxValid("not an address"));
		}

		[Fact]
		public void PacLookupFailureIsAnAutoProxyException()
		{
			// without WinHTTP (as here) or with an unreachable PAC file the caller gets AutoProxyException, which 003's ProxyHelper catches
			Assert.Throws<AutoProxyException>(() => AutoProxy.GetProxyForUrlUsingPac("http://127.0.0.1:9/api", "http://127.0.0.1:9/proxy.pac"));
		}
	}
}

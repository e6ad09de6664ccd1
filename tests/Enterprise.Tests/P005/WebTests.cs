/*
 * Checks the web helpers against loopback servers and hand-built requests. URLLoader runs a batch
 * of request items and reports each result or error back to its own item. A ProxyClientBase proxy
 * posts SOAP to a path under its configured URL, and Email sends through an SMTP sink.
 * AuthenticationHelper keeps the sign-in mode in a cookie, and a PAC lookup that cannot run throws
 * AutoProxyException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Mail;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.UI;
using Sollavo.Util.Configuration;
using Sollavo.Util.ServiceClient;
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
			/// <summary>
			/// URLLoader calls OnCreate to get each item's request and OnComplete with its outcome.
			/// </summary>
			public WebRequest OnCreate(URLLoader.IWebRequestItem requestItem) { return WebRequest.Create(Url); }
			public void OnComplete(URLLoader.WebRequestCallbackState state)
			{
				// A failed request carries a WebException whose response holds the HTTP status, so
				// a 404 becomes "error 404"; otherwise the whole body is read.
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
				// Results match list order whatever order the replies arrived in, since each is
				// stored on its own item.
				URLLoader.Load(items);
				Assert.Equal(new[] { "got /a", "got /b", "error 404", "got /c" }, items.ConvertAll(i => i.Result));
				// An empty batch has to return rather than wait forever.
				URLLoader.Load(new List<Item>());
			}
		}

		/// <summary>A proxy as wsdl.exe generates it, on ProxyClientBase.</summary>
		[WebServiceBinding(Name = "Echo", Namespace = "urn:p005")]
		public class EchoClient : ProxyClientBase
		{
			/// <summary>
			/// The base joins the service file onto the UrlConfig address: "svc/" plus "Echo.asmx"
			/// gives the path /svc/Echo.asmx.
			/// </summary>
			public EchoClient(UrlConfig config) : base(config, "Echo.asmx") { }

			/// <summary>
			/// Invoke builds the request from this attribute, sends its action quoted in the
			/// SOAPAction header and returns the reply's values, of which EchoResult is the first.
			/// </summary>
			[SoapDocumentMethod("urn:p005/Echo", RequestNamespace = "urn:p005", ResponseNamespace = "urn:p005")]
			public string Echo(string text) { return (string)Invoke("Echo", new object[] { text })[0]; }
		}

		[Fact]
		public void SoapProxyCallsTheConfiguredService()
		{
			string seenPath = null, seenAction = null, seenBody = null;
			using (LoopbackHttp server = new LoopbackHttp(c =>
			{
				seenPath = c.Request.Url.AbsolutePath;
				seenAction = c.Request.Headers["SOAPAction"];
				using (StreamReader reader = new StreamReader(c.Request.InputStream)) seenBody = reader.ReadToEnd();
				LoopbackHttp.Reply(c, "text/xml; charset=utf-8", "<soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body>"
					+ "<EchoResponse xmlns='urn:p005'><EchoResult>pong</EchoResult></EchoResponse></soap:Body></soap:Envelope>");
			}))
			{
				EchoClient client = new EchoClient(new UrlConfig(server.Url + "svc/"));
				// 240000 ms, four minutes, is the Timeout that ProxyClientBase sets.
				Assert.Equal(240000, client.Timeout);
				Assert.Equal("pong", client.Echo("ping"));
				Assert.Equal("/svc/Echo.asmx", seenPath);
				Assert.Equal("\"urn:p005/Echo\"", seenAction);
				// The parameter name becomes the element that wraps the value in the request body.
				Assert.Contains("<text>ping</text>", seenBody);
			}
		}

		/// <summary>
		/// System.Web.Mail talks to port 25 unless the message's CDO "smtpserverport" field says otherwise
		/// (SmtpServer is a bare host name), and Email builds its MailMessage itself, so the sink listens on
		/// 127.0.0.1:25 (this needs root or CAP_NET_BIND_SERVICE, which the CI container has).
		/// </summary>
		[Fact]
		public void EmailIsSentThroughSmtp()
		{
			// Listens on port 25 of the loopback address and keeps each message it receives.
			SmtpSink sink = new SmtpSink(25);
			try
			{
				Assert.True(Email.sendEmail("to@example.invalid", "from@example.invalid", null, null, "Plain subject", "plain body", "127.0.0.1"));
				Assert.True(Email.sendEmail("to@example.invalid", "from@example.invalid", null, null, "Html subject", "<b>html</b>", "127.0.0.1", MailFormat.Html, true));
				// An attachment path that does not exist makes sendEmail return false, and that
				// message never reaches the sink, hence two messages.
				Assert.False(Email.sendEmail("to@example.invalid", "from@example.invalid", null, null, "Bad", "x", "127.0.0.1", MailFormat.Text, false,
					new ArrayList { "/nonexistent/attachment.txt" }));
			}
			finally
			{
				sink.Dispose();
			}
			List<string> messages = sink.Messages;
			Assert.Equal(2, messages.Count);
			Assert.Contains("Subject: Plain subject", messages[0]);
			Assert.Contains("plain body", messages[0]);
			// Email appends a confidentiality footer, and in the HTML message three <br> tags come
			// before it.
			Assert.Contains("This message is confidential", messages[0]);
			Assert.Contains("<br><br><br>This message is confidential", messages[1]);

			Assert.True(Email.isEmailSyntaxValid("first.last@mail.example.com"));
			Assert.False(Email.isEmailSyntaxValid("not an address"));
		}

		/// <summary>A page that reads the sign-in mode its request carries, then sets the one given.</summary>
		class ModePage : Page
		{
			/// <summary>
			/// Set, when given, is written as a cookie during OnLoad, and Read holds the mode found
			/// in the incoming request.
			/// </summary>
			public AuthenticationMode? Set;
			public AuthenticationMode Read;

			protected override void OnLoad(EventArgs e)
			{
				base.OnLoad(e);
				Read = AuthenticationHelper.GetAuthenticationMode(this);
				if (Set.HasValue) AuthenticationHelper.SetAuthenticationModeCookie(this, Set.Value);
			}

			public HttpResponse Serve(params HttpCookie[] cookies)
			{
				// Builds a request with an empty query string and the given cookies, then runs the
				// page's full life cycle against a response written to a throwaway StringWriter.
				// The response is returned so its cookies can be read.
				HttpRequest request = new HttpRequest("page.aspx", "http://127.0.0.1/page.aspx", "");
				foreach (HttpCookie cookie in cookies) request.Cookies.Add(cookie);
				HttpResponse response = new HttpResponse(new StringWriter());
				ProcessRequest(new HttpContext(request, response));
				return response;
			}
		}

		[Fact]
		public void AuthenticationModeTravelsInACookie()
		{
			ModePage first = new ModePage { Set = AuthenticationMode.SF };
			// With no cookie the fallback mode is read, and the cookie written carries the enum
			// member name.
			HttpCookie cookie = first.Serve().Cookies["AuthenticationMode"];
			Assert.Equal(AuthenticationMode.WELMEDEX_AS, first.Read);
			Assert.Equal("SF", cookie.Value);

			ModePage next = new ModePage();
			// Sending that cookie back on a new request makes the next page read SF.
			next.Serve(new HttpCookie(cookie.Name, cookie.Value));
			Assert.Equal(AuthenticationMode.SF, next.Read);
			// the value is parsed case-sensitively; one that is no member name falls back
			ModePage wrong = new ModePage();
			wrong.Serve(new HttpCookie("AuthenticationMode", "sf"));
			Assert.Equal(AuthenticationMode.WELMEDEX_AS, wrong.Read);
			// A null page also yields the fallback.
			Assert.Equal(AuthenticationMode.WELMEDEX_AS, AuthenticationHelper.GetAuthenticationMode(null));
		}

		[Fact]
		public void PacLookupFailureIsAnAutoProxyException()
		{
			// without WinHTTP (as here) or with an unreachable PAC file the caller gets AutoProxyException, which 003's ProxyHelper catches
			Assert.Throws<AutoProxyException>(() => AutoProxy.GetProxyForUrlUsingPac("http://127.0.0.1:9/api", "http://127.0.0.1:9/proxy.pac"));
		}
	}
}

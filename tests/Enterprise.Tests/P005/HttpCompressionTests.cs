/*
 * Round-trips compressed HTTP through a loopback listener. The client wraps its request in
 * HttpWebRequestCompressed, and echo asserts the body arrives with Content-Encoding DEFLATE and
 * inflates it. The reply goes out through a compressing filter chosen from an accept list. The
 * second test checks which filter CompressionHelper picks for a preference string, level and
 * preferred type.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using blowery.Web.HttpModules;
using Sollavo.Util.Web.HttpCompression;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class HttpCompressionTests
	{
		/// <summary>Answers "echo:" + the inflated request body, deflated by the blowery filter as the server module does.</summary>
		static void echo(HttpListenerContext context)
		{
			string body;
			Assert.Equal("DEFLATE", context.Request.Headers["Content-Encoding"]);
			using (StreamReader reader = new StreamReader(new DeflateStream(context.Request.InputStream, CompressionMode.Decompress)))
				body = reader.ReadToEnd();
			// "fail" gets status 500 and no Content-Encoding header, which the second post uses to
			// show the client still inflates the reply.
			if (body == "fail")
				context.Response.StatusCode = 500;
			else
				context.Response.AddHeader("Content-Encoding", "deflate");
			// The filter is chosen from "gzip, deflate"; its output is what the client must
			// inflate.
			HttpCompressingFilter filter = CompressionHelper.getFilterBasedOnCompressionPreferences(context.Response.OutputStream, "gzip, deflate");
			byte[] bytes = Encoding.UTF8.GetBytes("echo:" + body);
			filter.Write(bytes, 0, bytes.Length);
			// Closing the filter finishes the compressed data before the response closes;
			// otherwise the client would read an incomplete stream.
			filter.Close();
			context.Response.Close();
		}

		static string post(string url, string text)
		{
			// The wrapper is the part under test: it compresses the request body and inflates the
			// response.
			WebRequest request = new HttpWebRequestCompressed(WebRequest.Create(url));
			request.Method = "POST";
			request.ContentType = "text/xml";
			using (Stream stream = request.GetRequestStream())
			{
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				stream.Write(bytes, 0, bytes.Length);
			}
			using (WebResponse response = request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				return reader.ReadToEnd();
		}

		[Fact]
		public void CompressedRequestAndResponse()
		{
			using (LoopbackHttp server = new LoopbackHttp(echo))
			{
				Assert.Equal("echo:" + new string('q', 3000), post(server.Url, new string('q', 3000)));
				// a 500 without Content-Encoding is still read as deflate
				Assert.Equal("echo:fail", post(server.Url, "fail"));
			}
		}

		[Fact]
		public void FilterFollowsAcceptedSchemes()
		{
			MemoryStream sink = new MemoryStream();
			// "GZIP" alone wins over the Deflate preference, and matching ignores case. The bytes
			// read back as real gzip.
			HttpCompressingFilter gzip = CompressionHelper.getFilterBasedOnCompressionPreferences(sink, "GZIP", CompressionLevels.Low, CompressionTypes.Deflate);
			Assert.Equal("gzip", gzip.NameOfContentEncoding);
			byte[] bytes = Encoding.UTF8.GetBytes("zipped text");
			gzip.Write(bytes, 0, bytes.Length);
			gzip.Close();
			using (StreamReader reader = new StreamReader(new GZipStream(new MemoryStream(sink.ToArray()), CompressionMode.Decompress)))
				Assert.Equal("zipped text", reader.ReadToEnd());

			// With both schemes accepted the preferred type decides. "identity" alone gives null,
			// meaning no filter.
			Assert.Equal("deflate", CompressionHelper.getFilterBasedOnCompressionPreferences(new MemoryStream(), "gzip,deflate", CompressionLevels.High, CompressionTypes.Deflate).NameOfContentEncoding);
			Assert.Equal("gzip", CompressionHelper.getFilterBasedOnCompressionPreferences(new MemoryStream(), "gzip,deflate", CompressionLevels.High, CompressionTypes.GZip).NameOfContentEncoding);
			Assert.Null(CompressionHelper.getFilterBasedOnCompressionPreferences(new MemoryStream(), "identity"));
		}
	}
}

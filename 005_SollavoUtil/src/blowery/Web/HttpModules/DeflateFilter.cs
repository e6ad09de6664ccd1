using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace blowery.Web.HttpModules
{
	/// <summary>
	/// See <a href="http://weblogs.asp.net/scottgu/archive/2006/02/08/438038.aspx">Building a Compression Module Using ASP.NET 2.0</a> on the IIS.NET blog.
	/// </summary>
	public class DeflateFilter : HttpCompressingFilter
	{
		DeflaterOutputStream m_stream;

		public DeflateFilter(Stream baseStream) : this(baseStream, CompressionLevels.Normal) {}
		public DeflateFilter(Stream baseStream, CompressionLevels compressionLevel)
			: base(baseStream, compressionLevel)
		{
		}

		public override void Write(Byte[] buffer, Int32 offset, Int32 count)
		{
			// The deflater is created on the first Write, so a response with no body gets no
			// compressed output at all.
			if (m_stream == null)
			{
				Deflater deflator = null;
				switch(CompressionLevel)
				{
					case CompressionLevels.High:
						// The true argument gives raw deflate output, with no zlib header or
						// checksum.
						deflator = new Deflater(Deflater.BEST_COMPRESSION, true);
						break;
					case CompressionLevels.Low:
						deflator = new Deflater(Deflater.BEST_SPEED, true);
						break;
					default:
						//default == normal
						deflator = new Deflater(Deflater.DEFAULT_COMPRESSION, true);
						break;
				}
				m_stream = new DeflaterOutputStream(this.BaseStream, deflator);
			}
			m_stream.Write(buffer, offset, count);
		}

		/// <summary>
		/// Name of content encoding to output in HTTP response headers.
		/// </summary>
		/// <example>Name for GZip is "gzip", "deflate" for Deflate.</example>
		public override string NameOfContentEncoding
		{
			get { return "deflate"; }
		}

		public override void Close()
		{
			if (m_stream != null)
			{
				// Finish writes the final block without closing the sink, and base.Close then
				// closes the sink. Skipping Finish would truncate the data.
				m_stream.Finish();
			}
		
			base.Close();
		}
	}
}

using System;
using System.IO;
using ICSharpCode.SharpZipLib.GZip;

namespace blowery.Web.HttpModules
{
	/// <summary>
	/// See <a href="http://weblogs.asp.net/scottgu/archive/2006/02/08/438038.aspx">Building a Compression Module Using ASP.NET 2.0</a> on the IIS.NET blog.
	/// </summary>
	public class GZipFilter : HttpCompressingFilter
	{
		GZipOutputStream m_stream;
        
        /// <summary>
        /// The level is fixed at Normal, and GZipOutputStream uses its own default level.
        /// </summary>
        public GZipFilter(Stream baseStream) : base(baseStream, CompressionLevels.Normal) { }

        public override void Write(Byte[] buffer, Int32 offset, Int32 count)
		{
			if (m_stream == null)
			{
				// Created on the first Write, so an empty response gets no gzip header.
				m_stream = new GZipOutputStream(this.BaseStream);
			}
			m_stream.Write(buffer, offset, count);
		}

		/// <summary>
		/// Name of content encoding to output in HTTP response headers.
		/// </summary>
		/// <example>Name for GZip is "gzip", "deflate" for Deflate.</example>
		public override string NameOfContentEncoding
		{
			get { return "gzip"; }
		}

		public override void Close()
		{
			if (m_stream != null)
			{
				// Finish writes the remaining data and the gzip trailer before base.Close closes
				// the sink.
				m_stream.Finish();
			}
		
			base.Close();
		}
	}
}

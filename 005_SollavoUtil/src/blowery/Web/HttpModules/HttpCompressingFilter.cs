using System.IO;

namespace blowery.Web.HttpModules
{
	/// <summary>
	/// See <a href="http://weblogs.asp.net/scottgu/archive/2006/02/08/438038.aspx">Building a Compression Module Using ASP.NET 2.0</a> on the IIS.NET blog.
	/// </summary>
	public abstract class HttpCompressingFilter : HttpOutputFilter
	{
		/// <summary>
		/// Stored for subclasses to choose a compressor level. GZipFilter always passes Normal.
		/// </summary>
		CompressionLevels _compressionLevel;

		/// <summary>
		/// Name of content encoding to output in HTTP response headers.
		/// </summary>
		/// <example>Name for GZip is "gzip", "deflate" for Deflate.</example>
        public abstract string NameOfContentEncoding { get; }

        protected HttpCompressingFilter(Stream baseStream, CompressionLevels compressionLevel)
			: base(baseStream)
		{
			_compressionLevel = compressionLevel;
		}

		protected CompressionLevels CompressionLevel
		{
			get { return _compressionLevel; }
		}
	}
}

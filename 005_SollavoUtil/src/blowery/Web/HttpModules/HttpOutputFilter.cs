using System;
using System.IO;

namespace blowery.Web.HttpModules
{
	/// <summary>
	/// Provides a base class for implementing response filters.
	/// </summary>
	/// <remarks>On the IIS.NET blog is <a href="http://weblogs.asp.net/scottgu/archive/2006/02/08/438038.aspx">a comprehensive post</a> on how to write filter for ASP.NET. This class is provided to facilitate the conversion from a standard <see cref="System.IO.Stream">Stream</see> into a filter specific to ASP.NET.</remarks>
	public abstract class HttpOutputFilter : Stream
	{
		/// <summary>
		/// The final destination of the filtered bytes. Subclasses write to it through BaseStream.
		/// </summary>
		Stream _sink;

		/// <summary>
		/// Initializes a new instance of the <see cref="HttpOutputFilter">HttpOutputFilter</see> class.
		/// </summary>
		/// <param name="baseStream">The stream to which data is passed into or from.</param>
		protected HttpOutputFilter(Stream baseStream)
		{
			_sink = baseStream;
		}

		protected Stream BaseStream
		{
			get { return _sink; }
		}

		#region Stream methods and properties
		/// <summary>
		/// The filter is write-only and forward-only. Reading, seeking, Length and Position all
		/// throw NotSupportedException.
		/// </summary>
		public override bool CanRead
		{
			get { return false; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			// The filter is writable exactly when the sink is.
			get { return _sink.CanWrite; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override long Seek(long offset, SeekOrigin direction)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long length)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// This closes the sink, so subclasses must finish their own compressor before calling
		/// base.Close.
		/// </summary>
		public override void Close()
		{
			_sink.Close();
		}

		/// <summary>
		/// Flushes only the sink. Data still buffered in a subclass compressor is not pushed by
		/// this call.
		/// </summary>
		public override void Flush()
		{
			_sink.Flush();
        }
        
        public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}

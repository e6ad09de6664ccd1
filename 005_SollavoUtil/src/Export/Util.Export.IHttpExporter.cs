using System;
using System.IO;

namespace Sollavo.Util.Export {

	/// <summary>
	/// Writes a file to an HTTP response stream, with its MIME type and file extension.
	/// </summary>
	public interface IHttpExporter {
		string ContentMIMEType { get; }

		string FileExtension { get; }

		void export(Stream stream);
	}
}

using System;
using System.IO;

namespace Sollavo.Util.Export {

	/// <summary>
	/// Writes its content as text.
	/// </summary>
	public interface IExporter {
		void export(TextWriter writer);

		int ExportCount { get; }
	}
}

using System;
using System.IO;

namespace Sollavo.Util.Export {

	/// <summary>
	/// Writes the given objects to a binary stream.
	/// </summary>
	public interface IBinaryExporter {
		void export(Stream stream, object[] objects);
	}
}

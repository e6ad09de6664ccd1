using System;
using System.IO;

namespace Sollavo.Util.Export {

	/// <summary>
	/// Simple exporter that writes a single string as a line.
	/// </summary>
	public class StringExporter : IExporter {
		public StringExporter(string exportString) {
            m_exportString = exportString;
        }

		public void export(TextWriter writer) {
            // A null string writes only a line terminator.
            writer.WriteLine(m_exportString);
		}

		public int ExportCount {
			get {
				throw new Exception("The method or operation is not implemented.");
			}
		}

        private string m_exportString;
    }
}

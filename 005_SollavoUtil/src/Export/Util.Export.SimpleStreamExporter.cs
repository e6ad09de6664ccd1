using System;
using System.IO;

namespace Sollavo.Util.Export {

	/// <summary>
	/// Simple exporter that copies the lines of a stream to the writer.
	/// </summary>
	public class SimpleStreamExporter : IExporter {
		public SimpleStreamExporter(Stream streamIn) {
			m_reader = new StreamReader(streamIn);
		}

		public void export(TextWriter writer) {
			string line;
			// Line breaks are rewritten with the writer's NewLine, and the last line always gets
			// one.
			while ((line = m_reader.ReadLine()) != null) {
				writer.WriteLine(line);
			}

			// The source stream is closed, so a second export cannot reread it.
			m_reader.BaseStream.Close();
		}

		public int ExportCount {
			get {
				throw new Exception("The method or operation is not implemented.");
			}
		}

		private StreamReader m_reader;

	}
}

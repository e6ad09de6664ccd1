/*
 * Base for exporters that write indented plain text. A subclass implements export() and calls
 * output, beginSection and endSection, which indent each line with one tab per open section.
 */
using System;
using System.IO;

namespace Sollavo.Util.Export {
public abstract class FormattedTextExporter : IExporter {
    protected abstract void export();

    private TextWriter m_writer;
    private int m_level;

    public FormattedTextExporter() {
    }

    public void beginSection(string sectionName) {
        output("");
        output(sectionName);
        m_level++;
    }

    public void endSection() {
        m_level--;
        output("");
    }

    public void output(string item) {
        for (int i = 0; i < m_level; i++) {
            m_writer.Write('\t');
        }

        m_writer.Write(item);
        m_writer.WriteLine();
    }

    public void output(string name, object value) {
        output(name + "\t" + value.ToString());
    }

    /// <summary>
    /// The writer is stored before export() runs, because every output call writes through it.
    /// </summary>
    public void export(TextWriter writer) {
        m_writer = writer;
        export();
    }

	public int ExportCount {
		get {
			throw new Exception("The method or operation is not implemented.");
		}
	}
}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Sollavo.Util.Export {

	/// <summary>
	/// Simple file exporter that separates by the given character, can export values of properties,
	/// and can export enumerations/lists/arrays.
	/// </summary>
    public class SeparatedFileExporter : IExporter {
        public SeparatedFileExporter(Type itemType, char separator, IEnumerator itemEnumerator) {
            m_itemType = itemType;
            m_separator = separator;
            m_itemEnumerator = itemEnumerator;
        }
        public bool IncludeHeader {
            get { return m_includeHeaderLine; }
            set { m_includeHeaderLine = value; }
        }

        public bool DelimitValues {
            get { return m_delimitValues; }
            set { m_delimitValues = value; }
        }

        /// <summary>
        /// Adding a property to be added to the resulting document.
        /// </summary>
        /// <param name="propertyName"></param>
        public void addProperty(string propertyName) {
            // Names must match public properties of itemType. Unmatched names are dropped from the
            // header and the rows. Columns follow the order of calls, and repeated names give
            // repeated columns.
            m_exportProperties.Add(propertyName);
        }

        /// <summary>
        /// Inner double quotes become single quotes, then the value is wrapped, e.g. say "hi"
        /// becomes "say 'hi'".
        /// </summary>
        private string escapeValue(string val) {
            var ret = new StringBuilder(val);
            ret.Replace('\"', '\'');
            ret.Insert(0, "\"");
            ret.Append("\"");
            return ret.ToString();
        }

        /// <summary>
        /// Exports a Stream.
        /// </summary>
        /// <param name="writer"></param>
        public void export(TextWriter writer) {
            //one of the following PropertyInfo fields have to be
            //nonnull for every item in the exportProperties collection
            IList properties = new ArrayList();

            //bool flag to determine if we should be writing the separator
            bool firstColumn = true;

            //write out the headers to writer
            PropertyInfo property;
            foreach (string prop in m_exportProperties) {
                property = m_itemType.GetProperty(prop);
                if (property != null) {
                    if (m_includeHeaderLine) {
                        if (!firstColumn) {
                            writer.Write(m_separator);
                        }
                        writer.Write(prop);
                        firstColumn = false;
                    }
                    properties.Add(property);
                }
            }

            // The line break is written even when no property matched, giving an empty header
            // line.
            if (m_includeHeaderLine) {
                //write out the new line
                writer.WriteLine();
            }

            // Reset lets a second export start over. Enumerators that do not support Reset throw
            // here.
            m_itemEnumerator.Reset();
            while (m_itemEnumerator.MoveNext()) {
                object item = m_itemEnumerator.Current;
                firstColumn = true;

                foreach (PropertyInfo prop in properties) {
                    string value;

                    // Each item must be an instance of itemType, or GetValue throws.
                    object propValue = prop.GetValue(item, null);

                    if (!firstColumn) {
                        writer.Write(m_separator);
                    }

                    // A null value leaves the cell empty even with DelimitValues on, so null and
                    // "" stay distinguishable, as nothing versus "".
                    if (propValue != null) {
                        value = propValue.ToString();
                        if (m_delimitValues) {
                            value = escapeValue(value);
                        }
                        writer.Write(value);
                    }

                    firstColumn = false;
                }

                writer.WriteLine();
            }
        }

		public int ExportCount {
			get {
				throw new Exception("The method or operation is not implemented.");
			}
		}

        private Type m_itemType;

        private char m_separator;

        private IEnumerator m_itemEnumerator;

        private ArrayList m_exportProperties = new ArrayList();

        private bool m_includeHeaderLine = true;

        private bool m_delimitValues = true;

    }
}

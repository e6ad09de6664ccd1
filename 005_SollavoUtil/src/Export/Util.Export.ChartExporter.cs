/*
 * Packs each chart in values into one ZIP archive built in memory, then copies that archive to the
 * response stream. Each chart is saved to its own memory stream, read back into a byte array and
 * written as an entry named from its ID and image type, at compression level 9.
 */
using System.IO;

using Dundas.Charting.WebControl;
using ICSharpCode.SharpZipLib.Zip;

namespace Sollavo.Util.Export {
    /// <summary>
    /// Summary description for Chart Exporter
    /// </summary>
    public class ChartExporter : IBinaryExporter {

        /// <summary>
        /// Initialize a new instance of the <see cref="ChartExporter"/> class.
        /// </summary>
        public ChartExporter() {
        }

        #region IBinaryExporter Members

        /// <summary>
        /// Exports the specified response.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="values">The values.</param>
        public void export(Stream response, object[] values) {
            int totwritten = 2048;

            byte[] data;
            MemoryStream output = new MemoryStream();
            ZipOutputStream _ZipOutputStream = new ZipOutputStream(output);

            // Every element must be a Chart, because the foreach cast throws on any other type. An
            // empty array still yields a finished archive with no entries.
            foreach (Chart datum in values) {

                MemoryStream _MemoryStream = new MemoryStream();
                datum.Save(_MemoryStream);
                _MemoryStream.Position = 0;

                data = new byte[_MemoryStream.Length];

                _MemoryStream.Read(data, 0, data.Length);
                _ZipOutputStream.SetLevel(9);


                ZipEntry _ZipEntry = new ZipEntry(datum.ID + "." + datum.ImageType.ToString());
                _ZipOutputStream.PutNextEntry(_ZipEntry);
                _ZipOutputStream.Write(data, 0, data.Length);

            }
            // Finish writes the archive's closing directory, so the buffered archive is complete
            // before it is rewound and copied out in blocks of up to 2048 bytes.
            _ZipOutputStream.Finish();
            output.Position = 0;

            data = new byte[totwritten];
            while (true) {
                totwritten = output.Read(data, 0, totwritten);
                if (totwritten <= 0) {
                    break;
                }
                response.Write(data, 0, totwritten);
            }
            _ZipOutputStream.Close();
        }

        #endregion

    }
}

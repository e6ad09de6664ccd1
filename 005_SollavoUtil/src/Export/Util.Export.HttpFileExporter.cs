/*
 * Copies an input stream to an HTTP response stream, either as-is or as the single entry of a ZIP
 * archive, and exposes the MIME type and file extension a caller can use for the download. The
 * private constructor fixes those two values: zip mode forces application/zip and zip, and
 * otherwise the given type and extension are used, defaulting to application/text and TSV. export
 * picks the path from the zip flag. Both paths read the input in 1000-byte blocks until Read
 * returns 0 and then close the input, so one export call consumes the input.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Sollavo.Util.Export {
	/// <summary>
	/// Simple HTTP file exporter, can send out a textTable via HTTP as a file download.
	/// </summary>
    public class HttpFileExporter : IHttpExporter {

        public const string FILE_EXTENSION_TSV = "TSV";

        public HttpFileExporter(System.IO.Stream streamIn) : this(streamIn, "application/text", FILE_EXTENSION_TSV, false, null) {
        }

        public HttpFileExporter(System.IO.Stream streamIn, string contentMIMEType) : this(streamIn, contentMIMEType, FILE_EXTENSION_TSV, false, null) {
        }

        public HttpFileExporter(System.IO.Stream streamIn, bool embedInZipFile, string embeddedZipFileName) : this(streamIn, "application/text", FILE_EXTENSION_TSV, embedInZipFile, embeddedZipFileName) {
        }

        private HttpFileExporter(System.IO.Stream streamIn, string contentMIMEType, string fileExtension, bool embedInZipFile, string embeddedZipFileName) {
            m_dataIn = streamIn;
            m_embedInZipFile = embedInZipFile;
            m_embeddedZipFileName = embeddedZipFileName;
            // Zip mode overrides whatever MIME type and extension were passed in.
            if (m_embedInZipFile) {
                m_contentMIMEType = "application/zip";
                m_fileExtension = "zip";
            }
            else {
                m_contentMIMEType = contentMIMEType;
                m_fileExtension = fileExtension;
            }
        }

        #region IHttpExporter Members

        /// <summary>
        /// Setting this or FileExtension after construction does not change whether export zips the
        /// data.
        /// </summary>
        public string ContentMIMEType {
            get { return m_contentMIMEType; }
            set { m_contentMIMEType = value; }
        }

        public string FileExtension {
            get { return m_fileExtension; }
            set { m_fileExtension = value; }
        }

        private void exportInZipFile(System.IO.Stream response) {
            ZipOutputStream outPutZipStream = new ZipOutputStream(response);
            outPutZipStream.SetLevel(5); // 0-9, 9 being the highest level of compression, we'll use mid level
            outPutZipStream.UseZip64 = UseZip64.Off;
            ZipEntry entry = new ZipEntry(m_embeddedZipFileName);
            outPutZipStream.PutNextEntry(entry);

            byte[] buffer = new byte[1000];
            int totwrote = m_dataIn.Read(buffer, 0, 1000);
            while (totwrote > 0) {
                outPutZipStream.Write(buffer, 0, totwrote);
                totwrote = m_dataIn.Read(buffer, 0, 1000);
            }

            m_dataIn.Close();
            // Finish writes the archive's closing directory. Close then also closes the response
            // stream, since SharpZipLib's ZipOutputStream owns its base stream by default.
            outPutZipStream.Finish();
            outPutZipStream.Close();
        }

        public void export(System.IO.Stream response) {
            if (m_embedInZipFile) {
                exportInZipFile(response);
                return;
            }

            byte[] buffer = new byte[1000];
            int totwrote = m_dataIn.Read(buffer, 0, 1000);
            while (totwrote > 0) {
                response.Write(buffer, 0, totwrote);
                totwrote = m_dataIn.Read(buffer, 0, 1000);
            }

            m_dataIn.Close();
        }

        #endregion

        private System.IO.Stream m_dataIn;

        private string m_contentMIMEType = "application/text";
        private string m_fileExtension = FILE_EXTENSION_TSV;
        private bool m_embedInZipFile = false;
        /// <summary>
        /// Used as the entry name inside the archive; it is read only in zip mode.
        /// </summary>
        private string m_embeddedZipFileName = null;

    }

}

/*
 * Wraps an HttpWebRequest so that its body is written compressed and its response is read through
 * HttpWebResponseDecompressed. Method, Headers and ContentType pass straight through to the inner
 * request.
 */
using System.Net;
using System.IO;
using System.IO.Compression;


namespace Sollavo.Util.Web.HttpCompression
{
    public class HttpWebRequestCompressed : WebRequest
    {
        HttpWebRequest m_request;
        public HttpWebRequestCompressed(WebRequest request)
        {
            // Any request that is not an HttpWebRequest fails this cast with InvalidCastException.
            m_request = (HttpWebRequest)request;
        }

        public override WebResponse GetResponse()
        {
            // Each call sends the inner request and wraps its response anew.
            return new HttpWebResponseDecompressed(this.m_request);
        }

        /// <summary>
        /// Writing the compressed stream when compressed using the GZip and deflate, otherwise it should be
        /// the standard one
        /// </summary>
        /// <returns></returns>
        public override Stream GetRequestStream()
        {
            //get the compressed
            Stream probe = CompressionHelper.getStreamBasedOnCompressionPreferences(Stream.Null, CompressionMode.Compress);
            // A throwaway stream built the same way as the real one shows which encoding the
            // helper picks, so the Content-Encoding header matches the body (Deflate with this
            // overload). The header must be added before the inner request stream is opened.
            if (probe is GZipStream)
            {
                this.Headers.Add(CompressionHelper.CONTENT_ENCODING, CompressionHelper.GZIP);
            }
            else if (probe is DeflateStream)
            {
                this.Headers.Add(CompressionHelper.CONTENT_ENCODING, CompressionHelper.DEFLATE);
            }
            probe.Dispose();

            // Callers must close the returned stream so the compressor writes its final block.
            Stream stream = CompressionHelper.getStreamBasedOnCompressionPreferences( m_request.GetRequestStream(), CompressionMode.Compress);
            return stream;
        }

        public override string Method
        {
            get
            {
                return m_request.Method;
            }
            set
            {
                m_request.Method = value;
            }
        }


        public override System.Net.WebHeaderCollection Headers
        {
            get
            {
                return m_request.Headers;
            }
            set
            {
                m_request.Headers = value;
            }
        }

        public override string ContentType
        {
            get
            {
                return m_request.ContentType.ToString();
            }
            set
            {
                m_request.ContentType = value;
            }
        }
    }
}

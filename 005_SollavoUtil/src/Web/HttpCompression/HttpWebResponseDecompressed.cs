using System;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Web;


namespace Sollavo.Util.Web.HttpCompression
{
    /// <summary>
    /// Wraps an HttpWebResponse and decompresses its body according to Content-Encoding.
    /// </summary>
    public class HttpWebResponseDecompressed : WebResponse
    {
        private HttpWebResponse m_response;

        public HttpWebResponseDecompressed(WebRequest request)
        {
            try
            {
                // Error statuses that come with a response are kept instead of thrown, so callers
                // can read a failed request's status and body. Only failures with no response are
                // rethrown.
                m_response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException exception)
            {
                // Handle bad response code
                if (exception.Response == null)
                {
                    throw;
                }
                else
                {
                    this.m_response = exception.Response as HttpWebResponse;
                }
            }
        }

        public override void Close()
        {
            m_response.Close();
        }

        /// <summary>
        /// Work out which deprossor to use inside the response.
        /// In the case of document download the Content Type does not contain
        /// the correct message in this case
        /// </summary>
        /// <returns></returns>
        public override Stream GetResponseStream()
        {
            // Deflate is checked before gzip, so a header naming both is read as deflate.
            if (m_response.ContentEncoding.ToUpper().Contains(CompressionHelper.DEFLATE))
            {
                return new DeflateStream(m_response.GetResponseStream(), CompressionMode.Decompress);
            }
            if (m_response.ContentEncoding.ToUpper().Contains(CompressionHelper.GZIP))
            {
                return new GZipStream(m_response.GetResponseStream(), CompressionMode.Decompress);
            }


            //if this is this is the case then it must be a forceful compression from the 
            //download the document web page
            if (m_response.StatusCode == HttpStatusCode.InternalServerError)
            {
                // Reached only for a 500 response that has no Content-Encoding. Its body is read
                // as raw deflate.
                return new DeflateStream(m_response.GetResponseStream(), CompressionMode.Decompress);
            }

            // Any other response body is passed through unchanged.
            return m_response.GetResponseStream();
        }

        /// <summary>
        /// This is the length from the header, i.e. the compressed size, not the decompressed
        /// stream's length.
        /// </summary>
        public override long ContentLength
        {
            get
            {
                return m_response.ContentLength;
            }
        }

        public override string ContentType
        {
            get
            {
                return m_response.ContentType;
            }
        }

        public override WebHeaderCollection Headers
        {
            get
            {
                return m_response.Headers;
            }
        }

        public override Uri ResponseUri
        {
            get { return m_response.ResponseUri; }
        }
    }
}

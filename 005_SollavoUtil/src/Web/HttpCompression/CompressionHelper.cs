/*
 * Chooses compression for HTTP traffic. getStreamBasedOnCompressionPreferences wraps a stream in a
 * .NET Deflate or GZip stream for compressing or decompressing, and
 * getFilterBasedOnCompressionPreferences picks a blowery response filter from a client's accepted
 * encodings. Both shorter overloads default to Deflate.
 */
using System;
using System.IO;
using System.IO.Compression;
using blowery.Web.HttpModules;

namespace Sollavo.Util.Web.HttpCompression
{
    /// <summary>
    /// Used to both decompress incoming data and compress outgoing data 
    /// based on the scheme within the HTTP Headers of the request.
    /// </summary>
    public class CompressionHelper
    {
        /// <summary>
        /// Upper-case, so callers can test upper-cased header values with a plain Contains.
        /// </summary>
        public const string GZIP = "GZIP";
        public const string DEFLATE = "DEFLATE";

        public const string CONTENT_ENCODING = "Content-Encoding";
        public const string ACCEPT_ENCODING = "Accept-Encoding";

        #region Statics
        public static Stream getStreamBasedOnCompressionPreferences(Stream originalStream, CompressionMode compressionMode)
        {
            return getStreamBasedOnCompressionPreferences(originalStream, compressionMode, CompressionTypes.Deflate);
        }

        /// <summary>
        /// Closing the returned wrapper also closes originalStream, as DeflateStream and GZipStream
        /// do by default.
        /// </summary>
        public static Stream getStreamBasedOnCompressionPreferences(Stream originalStream, CompressionMode compressionMode, CompressionTypes compressionType)
        {
            Stream stream = null;

            switch (compressionType)
            {
                case CompressionTypes.Deflate:
                    stream = new DeflateStream(originalStream, compressionMode);
                    break;

                case CompressionTypes.GZip:
                    stream = new GZipStream(originalStream, compressionMode);
                    break;

                // Any other CompressionTypes value returns the input stream itself, unwrapped.
                default:
                    stream = originalStream;
                    break;
            }


            return stream;
        }

        public static HttpCompressingFilter getFilterBasedOnCompressionPreferences(Stream originalStream, string schemes)
        {
            return getFilterBasedOnCompressionPreferences(originalStream, schemes
                , CompressionLevels.High
                , CompressionTypes.Deflate);
        }

        public static HttpCompressingFilter getFilterBasedOnCompressionPreferences(Stream originalStream, string schemes
            , CompressionLevels compressionLevel
            , CompressionTypes compressionType)
        {

            HttpCompressingFilter filter = null;

            schemes = schemes.ToLower();

            // These are plain substring tests: "gzip, deflate" sets both flags. schemes must not
            // be null.
            bool isDeflate = schemes.IndexOf(DEFLATE, StringComparison.InvariantCultureIgnoreCase) < 0 ? false : true;
            bool isGzip = schemes.IndexOf(GZIP, StringComparison.InvariantCultureIgnoreCase) < 0 ? false : true;


            // The requested type is used only when the client accepts it; GZipFilter takes no
            // level, so compressionLevel applies to Deflate alone.
            if (isDeflate && compressionType == CompressionTypes.Deflate)
            {
                filter = new DeflateFilter(originalStream, compressionLevel);
            }
            else if (isGzip && compressionType == CompressionTypes.GZip)
            {
                filter = new GZipFilter(originalStream);
            }

            // The fallback prefers gzip, then deflate; e.g. schemes "gzip" with Deflate requested
            // yields a GZipFilter, and a list naming neither returns null.
            if (filter == null)
            {
                if (isGzip)
                {
                    filter = new GZipFilter(originalStream);
                }
                else if (isDeflate)
                {
                    filter = new DeflateFilter(originalStream, compressionLevel);
                }
            }

            return filter;
        }
        #endregion
    }
}

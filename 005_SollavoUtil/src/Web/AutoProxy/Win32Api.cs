/*
 * Declares the WinHTTP and kernel32 entry points, flag constants and struct layouts used to ask
 * Windows which proxy a URL should go through, plus a lookup that turns WinHTTP error codes into
 * readable text. A caller opens a session with WinHttpOpen, fills WINHTTP_AUTOPROXY_OPTIONS, calls
 * WinHttpGetProxyForUrl to receive a WINHTTP_PROXY_INFO, and closes the session with
 * WinHttpCloseHandle. Because the WinHTTP imports set SetLastError, a failure code can be read
 * afterwards through Marshal.GetLastWin32Error and passed to getErrorMessageFromCode.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollavo.Util.Web.AutoProxy
{
    /// <summary>
    /// Holds only static members and nested structs, with no instance state.
    /// </summary>
    public class Win32Api
    {
        // dwAccessType values
        public const int WINHTTP_ACCESS_TYPE_DEFAULT_PROXY = 0;
        /// <summary>
        /// Together with the default-proxy value above, these are the dwAccessType choices for
        /// WinHttpOpen; only one is passed at a time.
        /// </summary>
        public const int WINHTTP_ACCESS_TYPE_NO_PROXY = 1;
        public const int WINHTTP_ACCESS_TYPE_NAMED_PROXY = 3;

        // dwFlags values
        public const int WINHTTP_AUTOPROXY_AUTO_DETECT = 0x00000001;
        /// <summary>
        /// Bit flags for WINHTTP_AUTOPROXY_OPTIONS.dwFlags, combined with OR. CONFIG_URL makes the
        /// lookup use lpszAutoConfigUrl as the PAC location, while AUTO_DETECT above asks for
        /// discovery driven by dwAutoDetectFlags.
        /// </summary>
        public const int WINHTTP_AUTOPROXY_CONFIG_URL = 0x00000002;
        public const int WINHTTP_AUTOPROXY_RUN_INPROCESS = 0x00010000;
        public const int WINHTTP_AUTOPROXY_RUN_OUTPROCESS_ONLY = 0x00020000;

        // dwAutoDetectFlags values
        public const int WINHTTP_AUTO_DETECT_TYPE_DHCP = 0x00000001;
        /// <summary>
        /// Bits for dwAutoDetectFlags; DHCP | DNS_A gives 3, asking for both discovery methods.
        /// </summary>
        public const int WINHTTP_AUTO_DETECT_TYPE_DNS_A = 0x00000002;

        // Error codes for MS Win Http API
        public const int ERROR_WINHTTP_AUTO_PROXY_SERVICE_ERROR = 12178;
        /// <summary>
        /// WinHTTP failure codes as reported after a failed call; getErrorMessageFromCode matches
        /// on these exact values.
        /// </summary>
        public const int ERROR_WINHTTP_BAD_AUTO_PROXY_SCRIPT = 12166;
        public const int ERROR_WINHTTP_INCORRECT_HANDLE_TYPE = 12018;
        public const int ERROR_WINHTTP_INTERNAL_ERROR = 12004;
        public const int ERROR_WINHTTP_INVALID_URL = 12005;
        public const int ERROR_WINHTTP_LOGIN_FAILURE = 12015;
        public const int ERROR_WINHTTP_OPERATION_CANCELLED = 12017;
        public const int ERROR_WINHTTP_UNABLE_TO_DOWNLOAD_SCRIPT = 12167;
        public const int ERROR_WINHTTP_UNRECOGNIZED_SCHEME = 12006;
        /// <summary>
        /// A general Windows code outside the 12000 WinHTTP range, mapped alongside the WinHTTP
        /// codes.
        /// </summary>
        public const int ERROR_NOT_ENOUGH_MEMORY = 8;

        // Messages for MS Win Http API Error Codes
        private const string ERROR_MESSAGE_WINHTTP_AUTO_PROXY_SERVICE_ERROR = "Returned by WinHttpGetProxyForUrl when a proxy for the specified URL cannot be located.";
        /// <summary>
        /// Texts returned by getErrorMessageFromCode, one per code above, with
        /// ERROR_MESSAGE_UNKNOWN for any other value.
        /// </summary>
        private const string ERROR_MESSAGE_WINHTTP_BAD_AUTO_PROXY_SCRIPT = "An error occurred executing the script code in the Proxy Auto-Configuration (PAC) file.";
        private const string ERROR_MESSAGE_WINHTTP_INCORRECT_HANDLE_TYPE = "The type of handle supplied is incorrect for this operation.";
        private const string ERROR_MESSAGE_WINHTTP_INTERNAL_ERROR = "An internal error has occurred.";
        private const string ERROR_MESSAGE_WINHTTP_INVALID_URL = "The URL is invalid.";
        private const string ERROR_MESSAGE_WINHTTP_LOGIN_FAILURE = "The login attempt failed. When this error is encountered, close the request handle with WinHttpCloseHandle. A new request handle must be created before retrying the function that originally produced this error";
        private const string ERROR_MESSAGE_WINHTTP_OPERATION_CANCELLED = "The operation was canceled, usually because the handle on which the request was operating was closed before the operation completed.";
        private const string ERROR_MESSAGE_WINHTTP_UNABLE_TO_DOWNLOAD_SCRIPT = "The PAC file could not be downloaded. For example, the server referenced by the PAC URL may not have been reachable, or the server returned a 404 NOT FOUND response.";
        private const string ERROR_MESSAGE_WINHTTP_UNRECOGNIZED_SCHEME = "The URL of the PAC file specified a scheme other than 'http:' or 'https:'.";
        private const string ERROR_MESSAGE_NOT_ENOUGH_MEMORY = "Not enough memory was available to complete the requested operation. (Windows error code)";
        private const string ERROR_MESSAGE_UNKNOWN = "UNKNOWN ERROR";

        /// <summary>
        /// Attempts the auto configuration
        /// </summary>
        /// <param name="hSession"></param>
        /// <param name="lpcwszUrl"></param>
        /// <param name="pAutoProxyOptions"></param>
        /// <param name="pProxyInfo"></param>
        /// <returns></returns>
        [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool WinHttpGetProxyForUrl(IntPtr hSession, string lpcwszUrl, ref WINHTTP_AUTOPROXY_OPTIONS pAutoProxyOptions, ref WINHTTP_PROXY_INFO pProxyInfo);

        /// <summary>
        /// Opens the specified handle
        /// </summary>
        /// <param name="pwszUserAgent"></param>
        /// <param name="dwAccessType"></param>
        /// <param name="pwszProxyName"></param>
        /// <param name="pwszProxyBypass"></param>
        /// <param name="dwFlags"></param>
        /// <returns></returns>
        [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr WinHttpOpen(string pwszUserAgent, int dwAccessType, IntPtr pwszProxyName, IntPtr pwszProxyBypass, int dwFlags);

        /// <summary>
        /// Closes the winhttp handle
        /// </summary>
        /// <param name="hInternet"></param>
        /// <returns></returns>
        [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool WinHttpCloseHandle(IntPtr hInternet);

        /// <summary>
        /// Gets the last error
        /// </summary>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        public static extern int GetLastError();

        /// <summary>
        /// Winhttp structure with get/set properties
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WINHTTP_AUTOPROXY_OPTIONS
        {
            /// <summary>
            /// Field order and sizes must match the native struct exactly, since
            /// LayoutKind.Sequential lays fields out in declaration order; reordering or removing
            /// any field, including the reserved ones, shifts every later field.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int dwFlags;
            [MarshalAs(UnmanagedType.U4)]
            public int dwAutoDetectFlags;
            /// <summary>
            /// Marshalled as a Unicode string pointer because of the struct's CharSet.
            /// </summary>
            public string lpszAutoConfigUrl;
            /// <summary>
            /// Reserved members stay zero in a default-constructed struct.
            /// </summary>
            public IntPtr lpvReserved;
            [MarshalAs(UnmanagedType.U4)]
            public int dwReserved;
            /// <summary>
            /// A .NET bool marshals as a 4-byte Win32 BOOL by default, matching the native field.
            /// </summary>
            public bool fAutoLoginIfChallenged;
        }

        /// <summary>
        ///  Winhttp structure with get/set properties
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public struct WINHTTP_PROXY_INFO
        {
            /// <summary>
            /// Filled in by WinHttpGetProxyForUrl; the same field-order rule applies here.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int dwAccessType;
            /// <summary>
            /// Receives the proxy list chosen for the URL.
            /// </summary>
            public string lpszProxy;
            public string lpszProxyBypass;
        }

        /// <summary>
        /// Returns the error message using the error code
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public static string getErrorMessageFromCode(int errorCode)
        {
            string result = string.Empty;

            // Matches the code against the known values; e.g. 12005 yields "The URL is invalid.",
            // and any code without a case, such as 0, falls to the default.
            switch (errorCode)
            {
                // Cases are independent lookups, so their order does not matter; adding a code
                // needs a constant, a message and a case.
                case ERROR_WINHTTP_INTERNAL_ERROR:
                    result = ERROR_MESSAGE_WINHTTP_INTERNAL_ERROR;
                    break;

                case ERROR_WINHTTP_INVALID_URL:
                    result = ERROR_MESSAGE_WINHTTP_INVALID_URL;
                    break;

                case ERROR_WINHTTP_UNRECOGNIZED_SCHEME:
                    result = ERROR_MESSAGE_WINHTTP_UNRECOGNIZED_SCHEME;
                    break;

                case ERROR_WINHTTP_AUTO_PROXY_SERVICE_ERROR:
                    result = ERROR_MESSAGE_WINHTTP_AUTO_PROXY_SERVICE_ERROR;
                    break;

                case ERROR_WINHTTP_BAD_AUTO_PROXY_SCRIPT:
                    result = ERROR_MESSAGE_WINHTTP_BAD_AUTO_PROXY_SCRIPT;
                    break;

                case ERROR_WINHTTP_UNABLE_TO_DOWNLOAD_SCRIPT:
                    result = ERROR_MESSAGE_WINHTTP_UNABLE_TO_DOWNLOAD_SCRIPT;
                    break;

                case ERROR_NOT_ENOUGH_MEMORY:
                    result = ERROR_MESSAGE_NOT_ENOUGH_MEMORY;
                    break;

                case ERROR_WINHTTP_INCORRECT_HANDLE_TYPE:
                    result = ERROR_MESSAGE_WINHTTP_INCORRECT_HANDLE_TYPE;
                    break;

                case ERROR_WINHTTP_LOGIN_FAILURE:
                    result = ERROR_MESSAGE_WINHTTP_LOGIN_FAILURE;
                    break;

                case ERROR_WINHTTP_OPERATION_CANCELLED:
                    result = ERROR_MESSAGE_WINHTTP_OPERATION_CANCELLED;
                    break;

                // Every code not matched above returns ERROR_MESSAGE_UNKNOWN, so the result is
                // never empty.
                default:
                    result = ERROR_MESSAGE_UNKNOWN;
                    break;
            }

            return result;
        }
    }
}

using System;
using System.Runtime.InteropServices;

namespace Sollavo.Util.Web.AutoProxy
{
    public class AutoProxy
    {
        private const String USER_AGENT = "User";

        public AutoProxy() { }

        /// <summary>
        ///  This function uses PAC file to determine the proxy server
        /// </summary>
        /// <param name="DestinationUrl">Input URL for which you want to find the proxy</param>
        /// <param name="PacUri">Input URL containing the PAC file</param>
        /// <returns></returns>
        public static string GetProxyForUrlUsingPac(String DestinationUrl, String PacUri)
        {
            // Returns the proxy string that WinHTTP picks for DestinationUrl from the PAC script
            // at PacUri. Any failure throws AutoProxyException instead of returning.
            String retVal = null;

            //Step 1: Local variables
            IntPtr lpSession = IntPtr.Zero;

            try
            {
                //Step 2: Open API
                lpSession = Win32Api.WinHttpOpen(USER_AGENT,
                   0,
                    System.IntPtr.Zero,
                    System.IntPtr.Zero,
                    0);

                //Step 3: Initialize input and output structures
                Win32Api.WINHTTP_AUTOPROXY_OPTIONS lpOptions = new Win32Api.WINHTTP_AUTOPROXY_OPTIONS();

                Win32Api.WINHTTP_PROXY_INFO outputInfo = new Win32Api.WINHTTP_PROXY_INFO();

                // initialize lpOptions structure
                lpOptions.dwFlags = Win32Api.WINHTTP_AUTOPROXY_CONFIG_URL;
                lpOptions.dwAutoDetectFlags = Win32Api.WINHTTP_AUTO_DETECT_TYPE_DHCP | Win32Api.WINHTTP_AUTO_DETECT_TYPE_DNS_A;
                lpOptions.lpszAutoConfigUrl = PacUri;
                // Lets WinHTTP send the process credentials if the server holding the PAC file
                // asks for authentication.
                lpOptions.fAutoLoginIfChallenged = true;

                //Step 4: Call the function
                bool okReturn = Win32Api.WinHttpGetProxyForUrl(lpSession, DestinationUrl, ref lpOptions, ref outputInfo);

                //Step 5: Fetch proxy data if the returned value is ok
                if (okReturn)
                {
                    retVal = outputInfo.lpszProxy;
                }
                else
                {
                    // The WinHTTP error must be read before any other native call, because
                    // SetLastError = true keeps only the most recent code.
                    throw new AutoProxyException(GetLastApiError());
                }
            }
            catch (Exception ex)
            {
                // Exceptions that are already AutoProxyException are rethrown. Anything else is
                // wrapped, with the last Win32 error as its message.
                if (ex is AutoProxyException)
                {
                    throw ex;
                }
                throw new AutoProxyException(GetLastApiError(), ex);
            }
            finally
            {
                //Step 6:Close the session (none is open when WinHttpOpen failed or could not be called)
                if (lpSession != IntPtr.Zero) Win32Api.WinHttpCloseHandle(lpSession);
            }
            return retVal;
        }

        /// <summary>
        /// Formats the last Win32 error as the code plus its text. Codes without a case in
        /// getErrorMessageFromCode read UNKNOWN ERROR.
        /// </summary>
        public static string GetLastApiError()
        {
            int val = Marshal.GetLastWin32Error();
            return string.Format(@"Auto Proxy Win32Api Error: Get Last Error code = {0}, Description : {1}",
                val, Win32Api.getErrorMessageFromCode(val));
        }
    }
}

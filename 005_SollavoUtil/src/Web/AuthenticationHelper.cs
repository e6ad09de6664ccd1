using System;

namespace Sollavo.Util.Web
{
    public static class AuthenticationHelper
    {
        /// <summary>
        /// Add the cookie to the reponse so that it can be retrieved when client asking for the resource such as document or CI
        /// </summary>
        /// <param name="page">Current page</param>
        /// <param name="authenticationMode">The authentication used for either WELMEDEX or SF then store into cookie as a Cookie</param>
        public static void SetAuthenticationModeCookie(System.Web.UI.Page page, Sollavo.Util.Web.AuthenticationMode authenticationMode = AuthenticationMode.WELMEDEX_AS)
        {
            try
            {
                if (page != null && page.Response != null)
                {
                    // The cookie name is the enum type name and the value is the member name, so
                    // GetAuthenticationMode can read it back with Enum.TryParse.
                    var eType = authenticationMode.GetType();
                    page.Response.Cookies.Add(new System.Web.HttpCookie(eType.Name, Enum.GetName(eType, authenticationMode)));
                }
            }
            catch 
            {
                
            }
            // If adding the cookie throws, the exception is swallowed and the response simply
            // carries no cookie.
            return;
        }

        /// <summary>
        /// Falls back to WELMEDEX_AS when the page, request or cookie is absent, when the value does not
        /// parse, or when anything throws.
        /// </summary>
        public static Sollavo.Util.Web.AuthenticationMode GetAuthenticationMode(System.Web.UI.Page page)
        {
            var defaultAuthenticationMode = AuthenticationMode.WELMEDEX_AS;

            try
            {
                string authenticationModeName = defaultAuthenticationMode.GetType().Name;
                if (page != null && page.Request != null)
                {
                    foreach(string cookieKey in page.Request.Cookies)
                    {
                        if (!string.IsNullOrEmpty(cookieKey) && cookieKey.Equals(authenticationModeName))
                        {
                            var cookie = page.Request.Cookies[cookieKey];
                            // TryParse writes default(AuthenticationMode) to the out variable on
                            // failure, so the fallback must be assigned again here. Parsing is
                            // case-sensitive, and numeric strings also parse.
                            if (!Enum.TryParse( cookie.Value, out defaultAuthenticationMode))
                            {
                                defaultAuthenticationMode = AuthenticationMode.WELMEDEX_AS;
                            }
                        }
                    }
                }
            }
            catch { }
            return defaultAuthenticationMode;
        }
    }
}

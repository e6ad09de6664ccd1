using System;

namespace Sollavo.Util.Web
{
    /// <summary>
    /// Which sign-in a user came through: WELMEDEX or SF. Stored by name in a cookie.
    /// </summary>
    public enum AuthenticationMode
    {
        WELMEDEX_AS,
        SF
    }
}

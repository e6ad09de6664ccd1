/*
 * Decides whether a configured element applies to a given client type.
 */
using System;
using Sollavo.Util.Properties;

namespace Sollavo.TalvelixApiCommon
{
    public class FieldConfigHelper
    {
	    public const string CLIENT_TYPE_NONE  = "NONE";
	
	    public static bool isElementApplicable( string clientType, IElement element  )
	    {
		    // An element with no ClientType applies to every caller. Otherwise the caller's type
		    // must be non-empty, must not be NONE in any case, and must appear exactly as a
		    // substring of the upper-cased ClientType: "WEB" passes against "web,desktop", but
		    // "web" fails.
		    bool res = false;
		    bool hasClientType = !string.IsNullOrEmpty(clientType);
		    if( !string.IsNullOrEmpty( element.ClientType ) )
		    {
			    if( !hasClientType || ( hasClientType && string.Compare( clientType, CLIENT_TYPE_NONE, StringComparison.InvariantCultureIgnoreCase ) != 0 ) )
			    {
				    if( hasClientType )
				    {
					    string clientTypePermitted = element.ClientType.ToUpper();
					    res = clientTypePermitted.Contains( clientType );
                    }
			    }
		    }
		    else
		    {
			    res = true;
		    }

		    return res;
	    }
    }
}

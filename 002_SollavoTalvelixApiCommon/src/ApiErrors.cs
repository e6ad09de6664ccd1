using System;

using System.Collections.Generic;
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon
{
    /// <summary>
    /// Represents an error in the ApiResult.ErrorCodes class. This is a tiny wrapper class so that we can use 
    /// Generic of List&lt;int&gt;. 
    /// </summary>
    /// <remarks>
    /// A single ApiErrorInfo can have multiple error codes. This happens is situations
    /// where the error codes are redundant; we can have a list of error codes to represent this.
    /// </remarks>
    public class ApiErrorList : List<int>
    {
        /// <summary>
        /// Formats every code followed by a semicolon, so the codes 3 and 7 become "3;7;" and an
        /// empty list becomes an empty string. FromString reads this format back.
        /// </summary>
        public override string ToString()
        {
            string result = "";
            foreach (int i in this)
            {
                result += i.ToString();
                result += ";";
            }
            return result;
        }
        /// <summary>
        /// This hides List&lt;int&gt;.Add rather than overriding it, so duplicates are skipped only
        /// when the call is made through an ApiErrorList reference. A call through List&lt;int&gt;
        /// or ICollection&lt;int&gt; still adds the duplicate.
        /// </summary>
        public void Add(int errorCode)
        {
            if (!this.Contains(errorCode))
                base.Add(errorCode);
        }
        /// <summary>
        /// Empty segments are skipped, so the trailing semicolon from ToString and an empty input
        /// both parse cleanly, giving an empty list for an empty input. A non-numeric segment makes
        /// int.Parse throw a FormatException, and a null input throws before any split happens.
        /// </summary>
        public static ApiErrorList FromString(string val)
        {
            ApiErrorList result = new ApiErrorList();
            foreach (string s in val.Split(';'))
            {
                if (s.Length > 0)
                {
                    int i = int.Parse(s);
                    // This goes through the hiding Add, so a repeated code in the string is stored
                    // only once.
                    result.Add(i);
                }
            }
            return result;
        }
    }

   
    /// <summary>
    /// So that the client has some idea of what to expect from the server, we should
    /// maintain a list of error codes and their application to the ApiBrowserInterface library,
    /// specifically related to the <see cref="ApiError"/> class.
    /// </summary>
    public class ApiErrors
    {
        /// <summary>
        /// Used for a non-existent field in a valid selection.
        /// </summary>
        /// <remarks>
        /// Left INVALID_FIELD in utils version because the webservice needs to check it.
        /// </remarks>
        public const int ERROR_CODE_INVALID_FIELD = 0;

        /// <summary>
        /// Used for a bad filter value, or an invalid property set for a filter.
        /// </summary>
        /// <remarks>
        /// Left INVALID_FILTER in utils version because the webservice needs to check it.
        /// </remarks>
        public const int ERROR_CODE_INVALID_FILTER = 1;

        /// <summary>
        /// Used for an empty result sent back to the client.
        /// </summary>
        /// <remarks>
        /// Left NO_DATA in utils version because the webservice needs to check it.
        /// </remarks>
        public const int ERROR_CODE_NO_DATA = 2;

        /// <summary>
        /// Used for a security error, where a user is unauthorised to
        /// receive data for a certain issuer.
        /// </summary>
        /// <remarks>
        /// Left NO_PERMISSION in utils version because the webservice needs to check it.
        /// </remarks>
        public const int ERROR_CODE_NO_PERMISSION = 3;

        /// <summary>
        /// Used for an invalid issuer in issuer list, or for a date out of range.
        /// </summary>
        /// <remarks>
        /// Left NOT_FOUND in utils version because the webservice needs to check it.
        /// </remarks>
        public const int ERROR_CODE_NOT_FOUND = 4;

        /// <summary>
        /// Used when providing an unrecognised @idType parameter value
        /// </summary>
        public const int ERROR_CODE_INVALID_ID_TYPE = 5;

        /// <summary>
        /// Used when the an invalid modifier is applied to a field
        /// </summary>
        public const int ERROR_CODE_INVALID_MODIFIER = 6;

        /// <summary>
        /// Used when an invalid date is requested
        /// </summary>
        public const int ERROR_CODE_INVALID_DATE = 7;

        /// <summary>
        /// Used when late dates are requested for a property that only contains the latest
        /// value, such as Exchange Rate.
        /// </summary>
        public const int ERROR_CODE_LATEST_DATA_ONLY = 8;

        /// <summary>
        /// Used when the field modifier is accessed as invalid against the request.
        /// </summary>
        public const int ERROR_CODE_INAPPLICABLE_FIELD = 9;

        /// <summary>
        /// Used when the result index exceeds the bounds of the available entries
        /// </summary>
        public const int ERROR_CODE_INVALID_MODIFIER_INDEX = 10;

        /// <summary>
        /// Used when the method being called is not valid in context.
        /// </summary>
        public const int ERROR_CODE_INAPPLICABLE_METHOD = 11;

        /// <summary>
        /// Used when a filter has been applied more than once.
        /// </summary>
        public const int ERROR_CODE_DUPLICATE_FILTER = 12;

        /// <summary>
        /// Used when providing an unrecognised @OrderType parameter value in the Search API
        /// </summary>
        public const int ERROR_CODE_INVALID_ORDER_TYPE = 13;

        /// <summary>
        /// Used when a rank filter is invalid
        /// </summary>
        public const int ERROR_CODE_INVALID_RANK = 14;

        /// <summary>
        /// Used when a request contains identifier that's accessible to the user,
        /// but it isn't specific to the legal entity.
        /// </summary>
        public const int ERROR_CODE_AMBIGUOUS_IDENTIFIER = 15;

        /// <summary>
        /// Used when a filter value is invalid.
        /// </summary>
        public const int ERROR_CODE_INVALID_FILTER_VALUE = 16;

        /// <summary>
        /// Used when a request contains an ID type that's listed under the mandatory ID types
        /// on the same dataset.
        /// </summary>
        public const int ERROR_CODE_DUPLICATE_ID_TYPE = 17;

        /// <summary>
        /// Used when only a single date can be requested.
        /// </summary>
        public const int ERROR_CODE_SINGLE_DATE_ONLY = 18;

        /// <summary>
        /// Used when the ID value provided for a specific ID type aren't valid within the environment.
        /// </summary>
        public const int ERROR_CODE_INAPPLICABLE_ID_VALUE = 19;

        /// <summary>
        /// Used when the the requested data is not available
        /// </summary>
        public const int ERROR_CODE_NOT_AVAILABLE = 20;

        /// <summary>
        /// These texts are what getErrorMessageFromCode returns to the client. Changing one changes
        /// the text the client receives for that code.
        /// </summary>
        private const string ERROR_MESSAGE_INVALID_FIELD = "INVALID FIELD";
        private const string ERROR_MESSAGE_INVALID_FILTER = "INVALID FILTER";
        private const string ERROR_MESSAGE_NO_DATA = "NO DATA";
        private const string ERROR_MESSAGE_NO_PERMISSION = "NO PERMISSION";
        private const string ERROR_MESSAGE_NOT_FOUND = "NOT FOUND";
        private const string ERROR_MESSAGE_INVALID_ID_TYPE = "INVALID IDENTIFIER TYPE";
        private const string ERROR_MESSAGE_INVALID_MODIFIER = "INVALID FIELD MODIFIER";
        private const string ERROR_MESSAGE_INVALID_DATE = "INVALID DATE";
        private const string ERROR_MESSAGE_LATEST_DATA_ONLY = "LATEST DATA ONLY";
        private const string ERROR_MESSAGE_UNKNOWN = "UNKNOWN ERROR";
        private const string ERROR_MESSAGE_INAPPLICABLE_FIELD = "INAPPLICABLE FIELD";
        private const string ERROR_MESSAGE_INVALID_MODIFIER_INDEX = "INVALID FIELD MODIFIER INDEX";
        private const string ERROR_MESSAGE_INAPPLICABLE_METHOD = "INAPPLICABLE METHOD";
        private const string ERROR_MESSAGE_DUPLICATE_FILTER = "DUPLICATE FILTER";
        private const string ERROR_MESSAGE_INVALID_ORDER_TYPE = "INVALID ORDER TYPE";
        private const string ERROR_MESSAGE_INVALID_RANK = "INVALID RANK";
        private const string ERROR_MESSAGE_AMBIGUOUS_IDENTIFIER = "AMBIGUOUS IDENTIFIER VALUE";
        private const string ERROR_MESSAGE_INVALID_FILTER_VALUE = "INVALID FILTER VALUE";
        private const string ERROR_MESSAGE_DUPLICATE_ID_TYPE = "DUPLICATE IDENTIFIER TYPE";
        private const string ERROR_MESSAGE_SINGLE_DATE_ONLY = "SINGLE DATE ONLY";
        private const string ERROR_MESSAGE_INAPPLICABLE_ID_VALUE = "INAPPLICABLE ID VALUE";
        private const string ERROR_MESSAGE_NOT_AVAILABLE = "NOT AVAILABLE";

        /// <summary>
        /// Generated when a WRAPPER_INVALID_ID_TYPE ApiErrorCode is encountered when
        /// analysing WS Exceptions. This is a special case since we need to wire up the 
        /// MandatoryIDType results.
        /// </summary>
        public const string WRAPPER_INVALID_ID_TYPE = "WRAPPER_INVALID_ID_TYPE";

        /// <summary>
        /// Given an API error code provided by the webservice, this 
        /// function provides the correct "localalised" error message
        /// equivalent. This should be one string, so a delimeter is 
        /// needed if more than one error message is returned.
        /// </summary>
        /// <remarks>
        /// I wish there was an easier mechanism for doing this (a static dictionary would have been
        /// good, but c'est la vie), but it is what it is.
        /// </remarks>
        public static string getErrorMessageFromCode(int errorCode)
        {
            // The case labels repeat the ERROR_CODE values as literals. Renumbering a constant
            // without changing its case here would pair the code with the wrong message.
            string localisedErrorMessage = string.Empty;

            switch (errorCode)
            {
                case 0:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_INVALID_FIELD;
                        break;
                    }
                case 1:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_INVALID_FILTER;
                        break;
                    }
                case 2:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_NO_DATA;
                        break;
                    }
                case 3:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_NO_PERMISSION;
                        break;
                    }
                case 4:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_NOT_FOUND;
                        break;
                    }
                case 5:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_INVALID_ID_TYPE;
                        break;
                    }
                case 6:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_INVALID_MODIFIER;
                        break;
                    }
                case 7:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_INVALID_DATE;
                        break;
                    }
                case 8:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_LATEST_DATA_ONLY;
                        break;
                    }
                case 9:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_INAPPLICABLE_FIELD;
                        break;
                    }
                case 10:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_INVALID_MODIFIER_INDEX;
                        break;
                    }
                case 11:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_INAPPLICABLE_METHOD;
                        break;
                    }
                case 12:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_DUPLICATE_FILTER;
                        break;
                    }
                case 13:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_INVALID_ORDER_TYPE;
                        break;
                    }
                case 14:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_INVALID_RANK;
                        break;
                    }
                case 15:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_AMBIGUOUS_IDENTIFIER;
                        break;
                    }
                case 16:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_INVALID_FILTER_VALUE;
                        break;
                    }
                case 17:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_DUPLICATE_ID_TYPE;
                        break;
                    }
                case 18:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_SINGLE_DATE_ONLY;
                        break;
                    }
                case 19:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_INAPPLICABLE_ID_VALUE;
                        break;
                    }
                case 20:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_NOT_AVAILABLE;
                        break;
                    }
                // Any code outside 0 to 20, including a negative code, maps to UNKNOWN ERROR
                // rather than throwing.
                default:
                    {
                        localisedErrorMessage = ERROR_MESSAGE_UNKNOWN;
                        break;
                    }
            }

            return localisedErrorMessage;
        }
    }
}

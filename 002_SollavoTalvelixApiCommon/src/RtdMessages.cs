namespace Sollavo.TalvelixApiCommon
{
    /// <summary>
    /// Texts placed in spreadsheet cells while data loads or when a request is rejected. All share
    /// the "#DX: ...#" form, so a cell's status can be told apart from real data.
    /// </summary>
    public class RtdMessages
    {
        /// <summary>
        /// The Pending message to be shown on data that has not yet been fetched.
        /// </summary>
        public const string MESSAGE_PENDING = "#DX: PENDING#";

        /// <summary>
        /// The message to be shown when the number of parameters user specified is not enough.
        /// </summary>
        public const string TOO_FEW_PARAMETERS = "#DX: INSUFFICIENT PARAMETERS SPECIFIED#";


        /// <summary>
        /// The message to be shown when an invalid method is specified.
        /// </summary>
        public const string INVALID_METHOD = "#DX: INVALID FUNCTION SPECIFIED#";
        
        /// <summary>
        /// The message to be shown when no field name is specified.
        /// </summary>
        public const string NO_FIELD_NAME = "#DX: NO FIELD NAME SPECIFIED#";

        /// <summary>
        /// The message to be shown when no identifier is specified.
        /// </summary>
        public const string NO_ID = "#DX: NO IDENTIFIER SPECIFIED#";

        /// <summary>
        /// The message to be shown when a wrong namespace is specified.
        /// </summary>
        public const string INVALID_NAMESPACE = "#DX: INVALID NAMESPACE SPECIFIED#";

        /// <summary>
        /// The message to be shown when no identifier type is specified.
        /// </summary>
        public const string NO_ID_TYPE = "#DX: NO IDENTIFIER TYPE SPECIFIED#";

        /// <summary>
        /// The message to be shown when an invalid date format is used.
        /// </summary>
        public const string INVALID_DATE_FORMAT = "#DX: INVALID DATE SPECIFIED#";

        /// <summary>
        /// Status texts for offline running, a method that returns no data, system information
        /// requests and a data refresh.
        /// </summary>
        public const string OFFLINE_MODE = "#DX: OFFLINE MODE#";
        public const string NON_DATA_METHOD = "#DX: NON-DATA METHOD#";
        public const string INVALID_SYSINFO_FIELD = "#DX: INVALID SYSTEM INFO FIELD#";
        public const string SYSTEM_INFO_UNAVAILABLE = "#DX: SYSTEM INFO UNAVAILABLE#";
        public const string DATA_REFRESH = "#DX: DATA REFRESH#";

    }
}

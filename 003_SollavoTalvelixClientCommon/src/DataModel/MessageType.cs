/*
 * Message categories numbered from one, where General and Error are aliases of INFO and ERROR.
 */
namespace Sollavo.TalvelixClientCommon.DataModel
{
    public enum MessageType
    {
        INFO = 1,
        TEST = 2,
        FAIL = 3,
        ERROR = 4,
        SUCCESS = 5,
        General = INFO,
        Error = ERROR,
    }
}

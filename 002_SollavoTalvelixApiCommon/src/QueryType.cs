/*
 * Tells whether a query asks for data or a refresh.
 */
namespace Sollavo.TalvelixApiCommon
{
    public enum QueryType
    {
        Data = 0,
        Refresh = 1
    };
}

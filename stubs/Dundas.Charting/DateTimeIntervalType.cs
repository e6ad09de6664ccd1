// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// Unit of an axis interval or view size.
    /// </summary>
    public enum DateTimeIntervalType
    {
        Auto, Number, Years, Months, Weeks, Days, Hours, Minutes, Seconds
    }
}

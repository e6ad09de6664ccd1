// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// The selection cursor of an axis direction; UserEnabled allows zooming by selection.
    /// </summary>
    public class Cursor
    {
        public bool UserEnabled { get; set; }
    }
}

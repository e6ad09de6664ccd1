// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// A chart element found by name in its collection.
    /// </summary>
    public abstract class ChartNamedElement
    {
        private string m_name = "";

        public string Name
        {
            get { return m_name; }
            set { m_name = value ?? ""; }
        }
    }
}

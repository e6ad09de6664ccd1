// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
using System.Collections;
using System.Collections.Generic;

namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// The points of a series, in order.
    /// </summary>
    public class DataPointCollection : IEnumerable<DataPoint>
    {
        private readonly List<DataPoint> m_points = new List<DataPoint>();

        public int Count
        {
            get { return m_points.Count; }
        }

        /// <summary>
        /// Appends a point with these Y values; a string X value becomes its axis label.
        /// Returns the new point's index.
        /// </summary>
        public int AddXY(object xValue, params double[] yValues)
        {
            DataPoint point = new DataPoint();
            point.YValues = yValues;
            point.AxisLabel = xValue as string;
            m_points.Add(point);
            return m_points.Count - 1;
        }

        public IEnumerator<DataPoint> GetEnumerator()
        {
            return m_points.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_points.GetEnumerator();
        }
    }
}

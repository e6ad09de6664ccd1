// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a simple bitmap renderer for Chart.Save.
using System;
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

        public DataPoint this[int index]
        {
            get { return m_points[index]; }
        }

        public void Add(DataPoint point)
        {
            m_points.Add(point);
        }

        /// <summary>Adds a point whose X value is its position; returns its index.</summary>
        public int AddY(params double[] yValues)
        {
            m_points.Add(new DataPoint(m_points.Count + 1, yValues));
            return m_points.Count - 1;
        }

        /// <summary>Adds a point; a DateTime X is stored as an OLE date, a string X as the axis label.</summary>
        public int AddXY(object xValue, params double[] yValues)
        {
            DataPoint point = new DataPoint(m_points.Count + 1, yValues);
            if (xValue is DateTime)
            {
                point.XValue = ((DateTime)xValue).ToOADate();
            }
            else if (xValue is string)
            {
                point.AxisLabel = (string)xValue;
            }
            else if (xValue != null)
            {
                point.XValue = Convert.ToDouble(xValue);
            }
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

using System;
using System.Collections;

namespace Sollavo.Util.Statistics
{
	/// <summary>
	/// A set of line segments that joins a set of data points
	/// </summary>
	public class InterpolatedSet: ICurve 
	{
		
		/// <summary>
		/// Sorted list (on X axis) of points
		/// </summary>
		private SortedList m_points = new SortedList();

		public InterpolatedSet()
		{}

		/// <summary>
		/// SortedList.Add throws on a duplicate X, so each X holds only one point.
		/// </summary>
		public void addPoint(double x, double y) 
		{
			m_points.Add(x,y);
		}

		public double getYValue(double xValue)
		{
			// The X point for the two segments
			double x0 = double.MinValue;
			double x1 = double.MinValue;

			// Check for a point with the same X value
			if (m_points.Contains(xValue)) 
			{
				return (double) m_points[xValue];
			}

			// Work out where the Y value lies within the list
			double xtemp;
			// Keys arrive in ascending order, so x0 ends as the last key below xValue and x1 as
			// the first key above it.
			foreach (DictionaryEntry xPtr in m_points)
			{
				xtemp = (double) xPtr.Key;
				if (xtemp < xValue)
				{
					if (xtemp > x0)
					{
						x0 = xtemp;
					}
				}
				if (xtemp > xValue)
				{
					x1 = xtemp;
					break;
				}
			}

			//If we are beyond the limits of the series, return the closest Y value
			if (x0 == double.MinValue)
			{
				// xValue lies below every point, so the lowest point's Y is returned.
				return (double) m_points[x1];
			}
			
			if (x1 == double.MinValue)
			{
				// xValue lies above every point, so the highest point's Y is returned.
				return (double) m_points[x0];
			}

			//Work out the value to return by interpolating between the line segment
			double difference = (xValue - x0)/ (x1 -x0);
			// Points (1,10) and (3,30) at x=2 give difference 0.5 and 10 + 20·0.5 = 20.
			double y0Value = (double) m_points[x0];
			double y1Value = (double) m_points[x1];
			return y0Value + ((y1Value - y0Value)*difference);
		}
		
	}
}

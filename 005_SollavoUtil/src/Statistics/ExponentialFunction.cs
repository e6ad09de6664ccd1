/*
 * Curve y = a + b·e^(c·x), with its three factors fixed at construction and exposed read-only;
 * getYValue evaluates it for any x.
 */
using System;


namespace Sollavo.Util.Statistics
{
	/// <summary>
	/// A exponential function
	/// </summary>
    [Serializable]
	public class ExponentialFunction: ICurve
	{	
		private double m_aFactor;
		private double m_bFactor;
		private double m_cFactor;

		public ExponentialFunction(double aFactor, double bFactor, double cFactor)
		{
			m_aFactor = aFactor;
			m_bFactor = bFactor;
			m_cFactor = cFactor;
		}

		public double AFactor
		{get{return m_aFactor;}}

		public double BFactor
		{get{return m_bFactor;}}
		
		public double CFactor
		{get{return m_cFactor;}}

		
		public double getYValue(double xValue)
		{
			// Example: a=1, b=2, c=0 gives 1 + 2·1 = 3 for every x, while a negative c makes y
			// approach a as x grows.
			return m_aFactor + (m_bFactor * Math.Exp(m_cFactor* xValue));
		}
	}
}

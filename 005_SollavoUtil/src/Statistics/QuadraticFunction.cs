/*
 * Curve y = a + b·x + c·x², with factors fixed at construction and exposed read-only; a is the
 * constant term, not the x² coefficient.
 */
using System;


namespace Sollavo.Util.Statistics
{
	/// <summary>
	/// A quadratic function
	/// </summary>
    [Serializable]
	public class QuadraticFunction: ICurve
	{	
		private double m_aFactor;
		private double m_bFactor;
		private double m_cFactor;

		public QuadraticFunction(double aFactor, double bFactor, double cFactor)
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
			// Example: a=1, b=2, c=3 at x=2 gives 1 + 4 + 12 = 17.
			return m_aFactor + (m_bFactor*xValue) + (m_cFactor*xValue*xValue);
		}
	}
}

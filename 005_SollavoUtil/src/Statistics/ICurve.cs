using System;

namespace Sollavo.Util.Statistics
{
	/// <summary>
	/// A function of one variable: gives y for x.
	/// </summary>
	public interface ICurve
	{
		double getYValue(double xValue);
	}
}

/*
 * Checks the Statistics routines and curve types against known values. It covers the standard
 * normal distribution and its inverse, the general normal distribution and density, and the mean,
 * sample deviation and covariance. It also covers quadratic, exponential and interpolated curves.
 */
using System;
using Sollavo.Util.Statistics;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class StatisticsTests
	{
		[Fact]
		public void DistributionsMomentsAndCurves()
		{
			Assert.Equal(0.5, Statistics.normSDist(0), 4);
			Assert.Equal(0.975, Statistics.normSDist(1.959964), 4);
			Assert.Equal(0.0228, Statistics.distributionFunction(80, 100, 10, true), 3);
			// With the flag false the density is returned: at the mean that is 1/(10·√(2π)) ≈
			// 0.0399, while 80 lies two deviations below and gives 0.0228.
			Assert.Equal(0.0399, Statistics.distributionFunction(100, 100, 10, false), 4);
			Assert.Equal(1.959964, Statistics.normSInv(0.975), 4);
			Assert.Equal(-2.326348, Statistics.normSInv(0.01), 4);
			Assert.Equal(2.326348, Statistics.normSInv(0.99), 4);

			double[] x = { 2, 4, 4, 4, 5, 5, 7, 9 };
			Assert.Equal(5, Statistics.mean(x));
			// The squared deviations sum to 32 over eight values, divided by n − 1 = 7, so this is
			// the sample form.
			Assert.Equal(Math.Sqrt(32.0 / 7), Statistics.standardDeviation(x), 10);
			Assert.Equal(32.0 / 7, Statistics.covariance(x, x), 10);
			Assert.Throws<Exception>(() => Statistics.covariance(x, new double[] { 1 }));

			ICurve[] curves = { new QuadraticFunction(1, 2, 3), new ExponentialFunction(1, 2, 0.5) };
			Assert.Equal(1 + 2 * 2 + 3 * 4, curves[0].getYValue(2));
			// The exponential evaluates as a + b·e^(c·x): 1 + 2·e^(0.5·2) = 1 + 2e.
			Assert.Equal(1 + 2 * Math.E, curves[1].getYValue(2), 10);

			InterpolatedSet set = new InterpolatedSet();
			set.addPoint(3, 30);
			set.addPoint(1, 10);
			// The points are sorted even though they were added out of order: 2 lies midway
			// between them and gives 20, and inputs outside the points clamp to the nearest end.
			Assert.Equal(20, set.getYValue(2));
			Assert.Equal(10, set.getYValue(0));
			Assert.Equal(30, set.getYValue(5));
			Assert.Equal(30, set.getYValue(3));
		}
	}
}

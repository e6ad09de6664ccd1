/*
 * Static numeric helpers for the normal distribution and for sample arrays: density and cumulative
 * probability, an inverse of the standard cumulative probability, and the sample mean, standard
 * deviation and covariance. normSDist is distributionFunction fixed to mean 0, standard deviation
 * 1 and the cumulative branch. standardDeviation and covariance both build on mean. Distribution
 * results are narrowed to float before they are returned.
 */
using System;

namespace Sollavo.Util.Statistics
{
    ///<summary>
	/// Statistics tools.
	/// </summary>
	public class Statistics 
	{
		public Statistics(){}

		/// <summary>
		/// Calculates the normal cumulative or probability distribution.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="mean"></param>
		/// <param name="stddev"></param>
		/// <param name="cumulative">the desired distribution function S (cumulative) or f (non-cumulative) - true = S (cumulative), false = f (non-cumulative)</param>
		/// <returns></returns>
		public static float distributionFunction(double x, double mean, double stddev, bool cumulative)
		{		
			double returnValue = 0;
			double t = 0;
			double itemExp = 0;
			double sqrt2 = Math.Sqrt(2);
			double sqrt2PI = Math.Sqrt(2 * Math.PI);

			if (cumulative == true)
			{
				// Only the cumulative branch standardises x; the density branch below uses the raw
				// x, mean and stddev directly.
				x = (x - mean) / stddev;
				t = 1 / (1 + 0.5 * ( Math.Abs(x) / sqrt2));
				// t and the polynomial in t depend only on |x|, so after halving itemExp is the
				// area of one tail beyond |x|, the same for x and -x.
				itemExp = t * Math.Exp(-(Math.Abs(x) / sqrt2) * (Math.Abs(x) / sqrt2) - 1.26551223 + t * (1.00002368 + t * (0.37409196 + t * (0.09678418 + t * (-0.18628806 + t * (0.27886807 + t * (-1.13520398 + t * (1.48851587 + t * (-0.82215223 + t * 0.17087277)))))))));
				itemExp = itemExp / 2;

				// Symmetry picks the side: for x = -1 that tail area is returned as is, and for x
				// = +1 it is subtracted from 1.
				if (x <= 0)
				{
					returnValue = itemExp;
				}
				else
				{
					returnValue = 1 - itemExp;
				}
			}
			else
			{
				// Density 1/(σ√(2π))·e^(-(x-μ)²/(2σ²)); at x = mean with stddev 1 this is 1/√(2π),
				// about 0.399.
				returnValue = Math.Exp(-(Math.Pow(x - mean,2) / (2 * Math.Pow(stddev, 2)))) / (stddev * sqrt2PI);
			}
			return Convert.ToSingle(returnValue);		
		}

		public static float normSDist(double x)
		{
			return distributionFunction(x, 0, 1, true);
		}

		public static float normSInv(double p)
		{
			// Coefficients in rational approximations.
			double[] a = new double[] { -3.969683028665376e+01,
				   2.209460984245205e+02,
				   -2.759285104469687e+02,
				   1.383577518672690e+02,
				   -3.066479806614716e+01,
				   2.506628277459239e+00 };

			double[] b = new double[] { -5.447609879822406e+01,
			   1.615858368580409e+02,
			   -1.556989798598866e+02,
			   6.680131188771972e+01,
			   -1.328068155288572e+01 };

			double[] c = new double[] { -7.784894002430293e-03,
			   -3.223964580411365e-01,
			   -2.400758277161838e+00,
			   -2.549732539343734e+00,
			   4.374664141464968e+00,
			   2.938163982698783e+00 };

			double[] d = new double[] { 7.784695709041462e-03,
				   3.224671290700398e-01,
					 2.445134137142996e+00,
					 3.754408661907416e+00 };

			// Define break-points.
			double p_low = 0.02425;
			// Probabilities below p_low or above p_high use the tail formulas with the c and d
			// coefficients; the central band between them uses a and b.
			double p_high = 1 - p_low;

			double x = 0;
			double p0 = 0;

			// Rational approximation for lower region
			if (p < p_low)
			{
				p0 = Math.Sqrt(-2 * Math.Log(p));
				x = (((((c[0] * p0 + c[1]) * p0 + c[2]) * p0 + c[3]) * p0 + c[4]) * p0 + c[5]) / ((((d[0] * p0 + d[1]) * p0 + d[2]) * p0 + d[3]) * p0 + 1);
			}
			// Rational approximation for upper region

			else if(p_high < p)
			{
				// The upper tail reuses the lower-tail formula on 1 - p and negates it, so
				// normSInv(1 - p) equals -normSInv(p) for p < p_low.
				p0 = Math.Sqrt(-2 * Math.Log(1 - p));
				x= -(((((c[0] * p0 + c[1]) * p0 + c[2]) * p0 + c[3]) * p0 + c[4]) * p0 + c[5]) / ((((d[0] * p0 + d[1]) * p0 + d[2]) * p0 + d[3]) * p0 + 1);
			}
			// Rational approximation for central region
			else
			{
				// The central formula is centred on 0.5, so p = 0.5 gives p0 = 0 and a result of
				// 0.
				p0 = p - 0.5;
				double r = p0 * p0;
				x = (((((a[0] * r + a[1]) * r + a[2]) * r + a[3]) * r + a[4]) * r + a[5]) * p0 / (((((b[0] * r + b[1]) * r + b[2]) * r + b[3]) * r + b[4]) * r + 1);
			}
			return float.Parse(x.ToString());
		}
		public static double mean(double[] samples)
		{
			int numSamples = samples.Length;

			double mean = 0;

			for(int sampleNum = 0; sampleNum < numSamples; sampleNum++)
			{
				mean += samples[sampleNum];
			}

			// An empty array gives 0/0, which is NaN.
			return (mean / numSamples);
		}

		public static double standardDeviation(double[] samples)
		{
			int numSamples = samples.Length;

			double mean = Statistics.mean(samples);

			double sum = 0;

			for(int sampleNum = 0; sampleNum < numSamples; sampleNum++)
			{
				double a = Math.Pow(samples[sampleNum] - mean, 2);
				sum+=a;
			}

			// Divides by n - 1 (sample form). Example: {2, 4, 6} has mean 4 and squared deviations
			// 4+0+4 = 8; 8/2 = 4, so the result is 2. A single sample gives 0/0, which is NaN.
			double returnValue = Math.Sqrt(sum / (numSamples-1));

			return returnValue;
		}

		public static double covariance(double[] samples1, double[] samples2)
		{
			int n = samples1.Length;

			if (samples2.Length != n)
			{
				throw new Exception("Cannot calculate covariance as size of samples does not match");
			}

			double coVariance = 0;
			double x_bar, y_bar;

			x_bar = mean(samples1);
			y_bar = mean(samples2);

			for(int i = 0; i < n; i++)
			{
				coVariance += (samples1[i] - x_bar) * (samples2[i] - y_bar);
			}

			// Also divides by n - 1. The two arrays are paired by index, which is why their
			// lengths must match as checked above.
			return coVariance / (n-1);
		}
	}
}

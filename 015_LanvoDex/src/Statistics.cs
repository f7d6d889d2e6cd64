/*
 * Computes the mean, sample standard deviation and coefficient of variation of an ArrayList whose
 * elements must be boxed doubles, since each element is unboxed with a direct cast.
 */
using System;
using System.Collections;

internal class Statistics
{
	internal static double Mean(ArrayList values)
	{
		ListStatistics.EnsureNotEmpty(values);
		double result = 0.0;
		foreach (object obj in values)
		{
			double num = (double)obj;
			result += num;
		}
		return result / values.Count;
	}

	internal static void MeanAndStdDev(ArrayList values, out double mean, out double stdDev)
	{
		ListStatistics.EnsureNotEmpty(values);
		ArrayList arrayList = new ArrayList(values.Count);
		foreach (object obj in values)
		{
			double num = (double)obj;
			arrayList.Add(num * num);
		}
		mean = Statistics.Mean(values);
		double num2;
		if (values.Count - 1 != 0)
		{
			// The factor n/(n-1) turns the population variance, mean of squares minus squared
			// mean, into the sample variance; for 2 and 4 this gives (10 − 9) × 2 = 2, so the
			// result is about 1.414.
			num2 = (double)values.Count / (double)(values.Count - 1);
		}
		else
		{
			num2 = double.MaxValue;
		}
		double d = num2;
		stdDev = Math.Sqrt((Statistics.Mean(arrayList) - mean * mean) * d);
	}

	internal static double CoefficientOfVariation(ArrayList values, out double mean, out double stdDev)
	{
		Statistics.MeanAndStdDev(values, out mean, out stdDev);
		if (mean != 0.0)
		{
			return stdDev / mean;
		}
		// A zero mean yields 1.0 instead of dividing by zero.
		return 1.0;
	}
}

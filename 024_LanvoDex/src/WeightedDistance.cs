/*
 * Weighted Manhattan distance between two numeric rows, exposed through IDistanceMetric.
 */
using System;

internal class WeightedDistance : IDistanceMetric
{
	private readonly NumericRow weights;

	internal WeightedDistance(NumericRow weights)
	{
		this.weights = weights;
	}

	double IDistanceMetric.Distance(NumericRow left, NumericRow right)
	{
		double num = 0.0;
		// For example, (1,4) and (3,1) with weights (2,1) give 2·2 + 3·1 = 7.
		for (int i = 0; i < left.Count(); i++)
		{
			num += Math.Abs(left[i] - right[i]) * weights[i];
		}
		return num;
	}
}

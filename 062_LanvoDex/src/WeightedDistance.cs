/*
 * Computes a weighted Manhattan distance over the first vector's components.
 */
using System;

internal class WeightedDistance : IDistanceMetric
{
    private FeatureVector weights;

    internal WeightedDistance(FeatureVector weights)
    {
        this.weights = weights;
    }

    double IDistanceMetric.Distance(FeatureVector first, FeatureVector second)
    {
        double num = 0.0;
        int num2 = 0;
        while (num2 < first.Count())
        {
            // Example: (1,4) vs (3,1), weights (2,0.5), gives 2·2 + 3·0.5 = 5.5.
            num += Math.Abs(first.ValueAt(num2) - second.ValueAt(num2)) * this.weights.ValueAt(num2);
            num2++;
        }
        return num;
    }
}

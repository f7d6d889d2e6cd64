/*
 * Computes a weighted Manhattan distance, where each index adds its absolute difference times its
 * weight.
 */
using System;
internal class WeightedDistance : IDistanceMetric {
    private SampleSeries weights;
    internal WeightedDistance(SampleSeries weights) {
        this.weights = weights;
    }
    double IDistanceMetric.Distance(SampleSeries first, SampleSeries second) {
        double sum = 0;
        // The count comes from first alone; second and weights are read at the same indices.
        for (int i = 0; i < first.GetCount(); i++) {
            sum += Math.Abs(first.GetValue(i) - second.GetValue(i)) * weights.GetValue(i);
        }
        return sum;
    }
}

/*
 * Computes a weighted Manhattan distance by summing each coordinate's absolute difference times
 * the weight at that index.
 */
using System;

internal class WeightedManhattanDistance : IDistanceMetric {
    private VectorRecord weights;

    internal WeightedManhattanDistance(VectorRecord weights) {
        this.weights = weights;
    }

    double IDistanceMetric.Distance(VectorRecord first, VectorRecord second) {
        double sum = 0.0;
        // The first vector's count sets the range; the second vector and weights are read at the
        // same indexes.
        for (int i = 0; i < first.Count(); i++) {
            // For example, values 1 and 4 with weight 2 add 6.
            sum += Math.Abs(first.GetValue(i) - second.GetValue(i)) * this.weights.GetValue(i);
        }
        return sum;
    }
}

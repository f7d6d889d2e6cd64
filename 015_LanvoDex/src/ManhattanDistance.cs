/*
 * Sums absolute per-index differences over first's length, so second must be at least as long.
 */
using System;

internal class ManhattanDistance : IDistanceMetric
{
    double IDistanceMetric.Distance(DoubleVector first, DoubleVector second)
    {
        double sum = 0.0;
        for (int i = 0; i < first.Count(); i++)
        {
            sum += Math.Abs(first.Get(i) - second.Get(i));
        }
        return sum;
    }
}

/// <summary>
/// Computes an L1 (Manhattan) distance: sums the absolute per-index differences over the first
/// row's length, so the second row must be at least as long.
/// </summary>
internal class ManhattanMetric : IDistanceMetric {
    double IDistanceMetric.__n5feceb66ffc86f38d952786c(NumericRow first, NumericRow second) {
        double sum = 0.0;
        int i = 0;
        while (i < first.Length()) {
            sum += System.Math.Abs(first.apcu(i) - second.apcu(i));
            i++;
        }
        return sum;
    }
}

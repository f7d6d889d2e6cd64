/// <summary>
/// Computes the mean, sample standard deviation and coefficient of variation of an ArrayList whose
/// elements must be boxed doubles; any other element type fails at the unboxing cast.
/// </summary>
internal class Statistics {
    internal static double Mean(System.Collections.ArrayList values) {
        ArrayStatistics.ValidateNotEmpty(values);
        double num = 0.0;
        System.Collections.IEnumerator enumerator = values.GetEnumerator();
        while (enumerator.MoveNext()) {
            double num2 = (double)enumerator.Current;
            num += num2;
        }
        return num / (double)values.Count;
    }
    internal static void MeanAndDeviation(System.Collections.ArrayList values, out double mean, out double deviation) {
        ArrayStatistics.ValidateNotEmpty(values);
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList(values.Count);
        System.Collections.IEnumerator enumerator = values.GetEnumerator();
        while (enumerator.MoveNext()) {
            double num = (double)enumerator.Current;
            arrayList.Add(num * num);
        }
        mean = Statistics.Mean(values);
        // The n/(n-1) factor turns population variance into sample variance. For values 1 and 3
        // the squares average 5 and the mean is 2, so 5 - 4 = 1, times 2, gives a deviation of
        // about 1.414. A single value gets double.MaxValue as its factor.
        double num2 = (values.Count - 1 != 0) ? (1.0 * values.Count / (double)(values.Count - 1)) : double.MaxValue;
        deviation = System.Math.Sqrt((Statistics.Mean(arrayList) - mean * mean) * num2);
    }
    internal static double CoefficientOfVariation(System.Collections.ArrayList values, out double mean, out double deviation) {
        Statistics.MeanAndDeviation(values, out mean, out deviation);
        // A zero mean returns 1.0 instead of dividing by zero.
        if (mean != 0.0) {
            return deviation / mean;
        }
        return 1.0;
    }
}

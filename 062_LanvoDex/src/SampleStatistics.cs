/// <summary>
/// Computes the mean, the sample standard deviation and the coefficient of variation of an
/// ArrayList of boxed doubles, each method first passing the list to CollectionGuard.Validate.
/// </summary>
internal class SampleStatistics
{
    internal static double Mean(System.Collections.ArrayList values)
    {
        CollectionGuard.Validate(values);
        double sum = 0.0;
        // Each element must be a boxed double; a boxed int makes this unboxing cast throw
        // InvalidCastException.
        foreach (double value in values)
        {
            sum += value;
        }
        return sum / values.Count;
    }

    internal static void StandardDeviation(System.Collections.ArrayList values, out double mean, out double standardDeviation)
    {
        CollectionGuard.Validate(values);
        System.Collections.ArrayList squares = new System.Collections.ArrayList(values.Count);
        foreach (double value in values)
        {
            squares.Add(value * value);
        }
        mean = Mean(values);
        double correction;
        if (values.Count - 1 != 0)
        {
            correction = (double)values.Count / (values.Count - 1);
        }
        else
        {
            correction = double.MaxValue;
        }
        // Variance is the mean of squares minus the squared mean, scaled by n/(n-1): for 1, 2, 3
        // that is (14/3 - 4) * 3/2 = 1, so the result is 1.
        standardDeviation = System.Math.Sqrt((Mean(squares) - mean * mean) * correction);
    }

    internal static double CoefficientOfVariation(System.Collections.ArrayList values,
        out double mean, out double standardDeviation)
    {
        StandardDeviation(values, out mean, out standardDeviation);
        if (mean != 0)
        {
            return standardDeviation / mean;
        }
        // A zero mean returns 1.0 instead of dividing by zero.
        return 1.0;
    }
}

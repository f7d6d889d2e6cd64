/*
 * Computes Student's t statistics and turns them into a tail probability for a two-sample t-test.
 * RunTTest picks the paired, pooled-variance or Welch form by type, computes t and its degrees of
 * freedom, and passes both with tails to DistributionMath.StudentTTail. The helpers read element i
 * of an array at index i * stride, so a stride of 1 walks the array in order.
 */
using System;

internal class StatTests
{
    internal static object TwoSampleT(double[] first, int firstStride, int firstCount, double[] second, int secondStride, int secondCount)
    {
        double firstMean = Mean(first, firstStride, firstCount);
        double secondMean = Mean(second, secondStride, secondCount);
        double pooled = PooledVariance(first, firstStride, firstCount, second, secondStride, secondCount);
        // Uses the pooled standard error, which assumes equal variances. Unlike PairedT, the sign
        // is kept, so t is negative when the first mean is smaller.
        double t = (firstMean - secondMean) / Math.Sqrt(pooled * (1d / firstCount + 1d / secondCount));
        return t;
    }

    internal static object WelchT(double firstMean, double secondMean, double firstVariance, double secondVariance, int firstCount, int secondCount)
    {
        double t = (firstMean - secondMean) / Math.Sqrt(firstVariance / firstCount + secondVariance / secondCount);
        return t;
    }

    internal static object WelchDegreesOfFreedom(double firstVariance, int firstCount, double secondVariance, int secondCount)
    {
        double firstPart = firstVariance / firstCount;
        double secondPart = secondVariance / secondCount;
        // Welch–Satterthwaite estimate: variances 4 and 9 with counts 5 and 10 give parts 0.8 and
        // 0.9, so the result is 2.89 / (0.16 + 0.09) = 11.56.
        double degrees = (firstPart + secondPart) * (firstPart + secondPart)
            / (firstPart * firstPart / (firstCount - 1) + secondPart * secondPart / (secondCount - 1));
        return degrees;
    }

    internal static double Mean(double[] values, int stride, int count)
    {
        double mean = 0d;
        for (int i = 0; i < count; i++)
        {
            // A running mean avoids a large intermediate sum: for 2, 4, 6 it goes 2, 3, 4. A count
            // of zero returns 0.
            mean += (values[i * stride] - mean) / (i + 1);
        }
        return mean;
    }

    internal static double PooledVariance(double[] first, int firstStride, int firstCount, double[] second, int secondStride, int secondCount)
    {
        double firstVariance = Variance(first, firstStride, firstCount);
        double secondVariance = Variance(second, secondStride, secondCount);
        return ((firstCount - 1) * firstVariance + (secondCount - 1) * secondVariance) / (firstCount + secondCount - 2);
    }

    internal static double Variance(double[] values, int stride, int count)
    {
        double mean = Mean(values, stride, count);
        return SampleVariance(values, stride, count, mean);
    }

    internal static double SampleVariance(double[] values, int stride, int count, double mean)
    {
        double deviation = MeanSquaredDeviation(values, stride, count, mean);
        // Scales the population mean square by n / (n - 1) to get the unbiased sample variance.
        return deviation * ((double)count / (double)(count - 1));
    }

    internal static double MeanSquaredDeviation(double[] values, int stride, int count, double mean)
    {
        double result = 0d;
        for (int i = 0; i < count; i++)
        {
            double difference = values[i * stride] - mean;
            result += (difference * difference - result) / (i + 1);
        }
        return result;
    }

    internal static object PairedT(double[] first, double[] second)
    {
        double sum = 0d;
        double sumOfSquares = 0d;
        int count = first.Length;
        for (int i = 0; i < count; i++)
        {
            double difference = first[i] - second[i];
            sum += difference;
            sumOfSquares += difference * difference;
        }
        // Divides the mean difference by its standard error, rearranged into sums. Differences 1,
        // 2, 3 give sum 6, sum of squares 14 and t = 6 / (3 * sqrt(6 / 18)) ≈ 3.464.
        double t = sum / (count * Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * count * (count - 1))));
        return Math.Abs(t);
    }

    internal static object RunTTest(double[] first, double[] second, int tails, int type)
    {
        bool failed;
        object t;
        double degrees;
        if (type == 1)
        {
            // Pairing needs equal lengths because PairedT reads second at every index of first.
            if (first.Length != second.Length)
            {
                return ErrorValue2.Value;
            }
            t = PairedT(first, second);
            degrees = first.Length - 1;
        }
        else if (type == 2)
        {
            t = TwoSampleT(first, 1, first.Length, second, 1, second.Length);
            degrees = first.Length + second.Length - 2;
        }
        else if (type == 3)
        {
            double firstVariance = Variance(first, 1, first.Length);
            double secondVariance = Variance(second, 1, second.Length);
            double firstMean = Mean(first, 1, first.Length);
            double secondMean = Mean(second, 1, second.Length);
            t = WelchT(firstMean, secondMean, firstVariance, secondVariance, first.Length, second.Length);
            degrees = (double)WelchDegreesOfFreedom(firstVariance, first.Length, secondVariance, second.Length);
        }
        else
        {
            // Any type other than 1, 2 or 3 yields the Num error value instead of a probability.
            return ErrorValue2.Num;
        }
        double result = DistributionMath.StudentTTail((double)t, degrees, tails, out failed);
        return result;
    }
}

/*
 * Computes spreadsheet summary statistics over an ArrayList of boxed doubles. ComputeStatistic
 * picks a helper by CellKind2 and returns its result boxed as object, or null when there is
 * nothing to summarize. Each helper reads the list once. The variance and standard deviation
 * helpers build the sum and the sum of squares in a single pass and apply the shortcut formula.
 * Helpers that cannot produce a number from too few values return an object from
 * RecordTableEnumerator.b instead. No state is kept between calls.
 */
using System;
using System.Collections;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Statistic helpers for summarized values
/// </summary>
internal class Statistics
{
    /// <summary>
    /// Computes the statistic of the given kind over a list of values
    /// </summary>
    internal static object ComputeStatistic(CellKind2 kind, int count, ArrayList aFunctionParams, bool bIsText)
    {
        // With no counted cells and no text flag the result is null. When bIsText is set the
        // switch still runs, so Average and the variance helpers choose their own fallback
        // objects.
        if (count == 0 && !bIsText)
            return null;

        switch (kind)
        {
            case CellKind2.Sum:
                return Sum(aFunctionParams);
            // Count returns the caller's count argument, while CountNums returns how many values
            // are in the list; the two can differ.
            case CellKind2.Count:
                return count;
            case CellKind2.Average:
                return Average(aFunctionParams, bIsText);
            case CellKind2.Max:
                return Max(aFunctionParams);
            case CellKind2.Min:
                return Min(aFunctionParams);
            case CellKind2.Product:
                return Product(aFunctionParams);
            case CellKind2.CountNums:
                return aFunctionParams.Count;
            case CellKind2.StdDev:
                return StdDeviation(aFunctionParams);
            case CellKind2.StdDevp:
                return StdDeviationP(aFunctionParams);
            case CellKind2.Var:
                return SampleVariance(aFunctionParams);
            case CellKind2.Varp:
                return Variance(aFunctionParams);
        }

        // Kinds not handled in the switch yield null.
        return null;
    }

    /// <summary>
    /// Returns maxinum in a list
    /// </summary>
    private static double Max(ArrayList aFunctionParams)
    {
        double dblMax;

        // Element 0 seeds the running maximum, so the list must hold at least one value. Every
        // element is unboxed as double, so a boxed int would throw InvalidCastException.
        dblMax = (double)aFunctionParams[0];

        for (int i = 1; i < aFunctionParams.Count; ++i)
        {
            if ((double)aFunctionParams[i] > dblMax)
            {
                dblMax = (double)aFunctionParams[i];
            }
        }

        return dblMax;
    }

    /// <summary>
    /// Returns minimun in a list
    /// </summary>
    private static double Min(ArrayList aFunctionParams)
    {
        double dblMin;

        // Like Max, this needs a non-empty list of boxed doubles, with element 0 as the starting
        // minimum.
        dblMin = (double)aFunctionParams[0];

        for (int i = 1; i < aFunctionParams.Count; ++i)
        {
            if ((double)aFunctionParams[i] < dblMin)
            {
                dblMin = (double)aFunctionParams[i];
            }
        }

        return dblMin;
    }

    /// <summary>
    /// Gets sum of list
    /// </summary>
    private static double Sum(ArrayList aFunctionParams)
    {
        // An empty list sums to 0.0.
        double dblSum = 0.0;
        for (int i = 0; i < aFunctionParams.Count; ++i)
        {
            dblSum += (double)aFunctionParams[i];
        }

        return dblSum;
    }

    /// <summary>
    /// Returns average of a list
    /// </summary>
    private static Object Average(ArrayList aFunctionParams, bool bIsText)
    {
        double dblSum = 0.0;

        // For an empty list the result is RecordTableEnumerator's object when the input is text,
        // and otherwise a boxed int 0 rather than a double.
        if (aFunctionParams.Count == 0)
        {
            if (bIsText)
                return RecordTableEnumerator.b("", 4);
            return 0;
        }
        else
        {
            for (int i = 0; i < aFunctionParams.Count; ++i)
            {
                dblSum += (double)aFunctionParams[i];
            }
            // For 1, 2 and 6 the sum is 9 and the average is 3.0.
            return dblSum / aFunctionParams.Count;
        }
    }

    /// <summary>
    /// Return product of all elements in list
    /// </summary>
    private static double Product(ArrayList aFunctionParams)
    {
        // An empty list gives 0.0, not the empty product 1.0.
        if (aFunctionParams.Count == 0)
            return 0.0;

        double dblProd = 1.0;

        for (int i = 0; i < aFunctionParams.Count; ++i)
        {
            dblProd *= (double)aFunctionParams[i];
        }

        return dblProd;
    }

    /// <summary>
    /// Returns StdDeviation of a population
    /// </summary>
    private static Object StdDeviationP(ArrayList aFunctionParams)
    {
        double dblSum = 0.0;
        double dblSum2 = 0.0;
        int iCount = aFunctionParams.Count;

        // A single value is enough for the population form; an empty list returns an object from
        // RecordTableEnumerator.b.
        if (iCount >= 1)
        {
            dblSum = 0.0;
            dblSum2 = 0.0;
            iCount = aFunctionParams.Count;

            for (int i = 0; i < aFunctionParams.Count; ++i)
            {
                double dblValue = (double)aFunctionParams[i];
                dblSum += dblValue;
                dblSum2 += dblValue * dblValue;
            }

            // Population variance is (n·Σx² − (Σx)²)/n². For 1, 2, 3 that is (3·14 − 36)/9 ≈
            // 0.667, whose square root is about 0.816.
            return Math.Sqrt(((double)iCount * dblSum2 - dblSum * dblSum) / ((double)iCount * (double)iCount));
        }
        else
        {
            return RecordTableEnumerator.b("", 0);
        }
    }

    /// <summary>
    /// Returns StdDeviation of a sample
    /// </summary>
    private static Object StdDeviation(ArrayList aFunctionParams)
    {
        double dblSum = 0.0;
        double dblSum2 = 0.0;
        int iCount = aFunctionParams.Count;

        // The sample form divides by n − 1, so it needs at least two values.
        if (iCount >= 2)
        {
            dblSum = 0.0;
            dblSum2 = 0.0;
            iCount = aFunctionParams.Count;

            for (int i = 0; i < aFunctionParams.Count; ++i)
            {
                double dblValue = (double)aFunctionParams[i];
                dblSum += dblValue;
                dblSum2 += dblValue * dblValue;
            }

            // Uses the same sums as the population form but divides by n(n − 1). For 1, 2, 3 this
            // gives 6/6 = 1, so the deviation is 1.0.
            return Math.Sqrt(((double)iCount * dblSum2 - dblSum * dblSum) / ((double)iCount * ((double)iCount - 1.0)));
        }
        else
        {
            return RecordTableEnumerator.b("", 18);
        }
    }

    /// <summary>
    /// Returns variance of a population in a list
    /// </summary>
    private static Object Variance(ArrayList aFunctionParams)
    {
        double dblSum = 0.0;
        double dblSum2 = 0.0;
        int iCount = aFunctionParams.Count;

        if (iCount >= 1)
        {
            dblSum = 0.0;
            dblSum2 = 0.0;
            iCount = aFunctionParams.Count;

            for (int i = 0; i < aFunctionParams.Count; ++i)
            {
                double dblValue = (double)aFunctionParams[i];
                dblSum += dblValue;
                dblSum2 += dblValue * dblValue;
            }

            // This is the quantity StdDeviationP takes the square root of; for 1, 2, 3 it is 6/9 ≈
            // 0.667.
            return ((double)iCount * dblSum2 - dblSum * dblSum) / ((double)iCount * (double)iCount);
        }
        else
        {
            return RecordTableEnumerator.b("", 6);
        }

    }

    /// <summary>
    /// Returns variance of a sample in list
    /// </summary>
    private static Object SampleVariance(ArrayList aFunctionParams)
    {
        double dblSum = 0.0;
        double dblSum2 = 0.0;
        int iCount = aFunctionParams.Count;

        if (iCount >= 2)
        {
            dblSum = 0.0;
            dblSum2 = 0.0;
            iCount = aFunctionParams.Count;
            double dblValue = 0.0;

            for (int i = 0; i < aFunctionParams.Count; ++i)
            {
                dblValue = (double)aFunctionParams[i];
                dblSum += dblValue;
                dblSum2 += dblValue * dblValue;
            }

            // For 1, 2, 3 this yields 6/(3·2) = 1.0. A single value goes to the else branch
            // instead of dividing by zero.
            return ((double)iCount * dblSum2 - dblSum * dblSum) / ((double)iCount * ((double)iCount - 1.0));
        }
        else
        {
            return RecordTableEnumerator.b("", 4);
        }
    }
}

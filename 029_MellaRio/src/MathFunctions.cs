/*
 * Wraps statistical routines for use as spreadsheet formula results, mostly by calling one
 * DistributionMath routine and replacing a failed result with the value RecordTableEnumerator.b
 * returns for a per-method error code. ExponentialWeight computes its result directly, as a
 * Poisson probability, instead of calling a helper. CoerceOperand and ReduceArguments take a
 * scalar or a jagged array of cell values. They validate the second argument, then use
 * CollectSortedValues to gather the numeric and date cells into a sorted list. Percentile
 * interpolates over that list. The same options.IsReadOnly() flag is passed both to number parsing
 * and to date-to-serial conversion, so scalars and array items are converted the same way.
 */
using System;
using System.Collections;

internal class MathFunctions
{
    public static object EvaluateIntPair(int successes, int trials, double probability, bool cumulative)
    {
        int errorCode = 16;
        bool isError = true;
        // isError is an out argument, so its initial true is always overwritten by the callee; the
        // methods without a pre-check trust the callee to reject bad arguments.
        object result = DistributionMath.BinomialProbability(successes, trials, probability, cumulative, out isError);
        if (isError)
        {
            // Each wrapper uses its own fixed code (16 here, 11 in the next method), so changing a
            // code changes what the caller reports for that function only.
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return result;
    }

    public static object EvaluatePairFlag(double x, double lambda, bool cumulative)
    {
        int errorCode = 11;
        bool isError = true;
        object result = DistributionMath.ExponentialFunction(x, lambda, cumulative, out isError);
        if (isError)
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return result;
    }

    /// <summary>
    /// Computes the Poisson probability e^-mean * mean^count / count!, or the cumulative sum of
    /// that term for 0..count. For example, cumulative with count 2 and mean 1 gives (1 + 1 + 0.5)
    /// / e, which is about 0.920.
    /// </summary>
    internal static double ExponentialWeight(int count, double mean, bool cumulative)
    {
        if (cumulative)
        {
            if (count == 0)
            {
                return Math.Exp(-mean);
            }
            // The factorial and the power are built up term by term, which avoids recomputing
            // mean^i and i! on each pass; sum starts at 1 for the i = 0 term.
            double factorial = 1.0;
            double power = 1.0;
            double sum = 1.0;
            for (int i = 1; i <= count; i++)
            {
                factorial *= i;
                power *= mean;
                sum += power / factorial;
            }
            return sum / Math.Exp(mean);
        }

        // Builds count! downward from count, for example 3 then 3*2 = 6; for count 1 or 2 the loop
        // does not run because 1 and 2 are already their own factorials.
        double denominator = count;
        if (count != 0)
        {
            for (int i = count - 1; i > 1; i--)
            {
                denominator *= i;
            }
        }
        else
        {
            // 0! is 1, and without this branch the denominator would stay 0 and the division would
            // fail.
            denominator = 1.0;
        }
        return ApproximateMath.IntegerPower(mean, count) / (Math.Exp(mean) * denominator);
    }

    internal static object ClampedEvaluation(double x, double alpha, double beta, double lower, double upper)
    {
        int errorCode = 1;
        bool isError = true;
        // The domain is checked here before the call, so bounds that are empty or reversed and
        // shape parameters that are not positive never reach BoundedBetaCdf.
        if (x < lower || x > upper || upper <= lower || alpha <= 0.0 || beta <= 0.0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        object result = DistributionMath.BoundedBetaCdf(x, alpha, beta, lower, upper, out isError);
        if (isError)
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return result;
    }

    internal static object EvaluateQuintuple(double probability, double alpha, double beta, double lower, double upper)
    {
        int errorCode = 3;
        bool isError = true;
        object result = DistributionMath.BoundedBetaQuantile(probability, alpha, beta, lower, upper, out isError);
        if (isError)
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return result;
    }

    internal static object EvaluateQuadFlag(double x, double alpha, double beta, bool cumulative)
    {
        int errorCode = 15;
        object result = DistributionMath.ScaledGammaDensity(x, alpha, beta, cumulative);
        // The density routine reports failure as NaN rather than through a flag, so the boxed
        // result is unboxed as a double to test it.
        if (double.IsNaN((double)result))
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return result;
    }

    internal static object EvaluateTriple(double x, double alpha, double beta)
    {
        int errorCode = 12;
        object result = DistributionMath.GeneralizedGammaDensity(x, alpha, beta);
        if (double.IsNaN((double)result))
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return result;
    }

    internal static object EvaluateMixedCount(double x, double degreesOfFreedom, int tails)
    {
        int errorCode = 16;
        bool isError = true;
        // Degrees of freedom are truncated toward zero through the long cast, so 2.9 becomes 2 and
        // -2.9 becomes -2 before the callee sees them.
        object result = DistributionMath.StudentTTail(x, (double)((long)degreesOfFreedom), tails, out isError);
        if (isError)
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return result;
    }

    internal static object EvaluatePairSimple(double probability, double degreesOfFreedom)
    {
        int errorCode = 8;
        bool isError = true;
        object result = DistributionMath.StudentTQuantile(probability, (double)((long)degreesOfFreedom), out isError);
        if (isError)
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return result;
    }

    internal static object EvaluateBounded(double x, double degreesOfFreedom)
    {
        int errorCode = 1;
        bool isError = true;
        // The range is checked before truncation, so 1.5 passes and is then used as 1, while 0.9
        // is rejected.
        if (x < 0.0 || degreesOfFreedom < 1.0 || degreesOfFreedom > 10000000000.0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        object result = DistributionMath.ChiSquareUpperTail(x, (double)((long)degreesOfFreedom), out isError);
        if (isError)
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return result;
    }

    internal static object EvaluateDoublePair(double probability, double degreesOfFreedom)
    {
        int errorCode = 5;
        bool isError = true;
        object result = DistributionMath.ChiSquareQuantile(probability, (double)((long)degreesOfFreedom), out isError);
        if (isError)
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return result;
    }

    internal static object EvaluateTripleFlag(double x, double numeratorDegrees, double denominatorDegrees)
    {
        int errorCode = 17;
        bool isError = true;
        object result = DistributionMath.FCdf(x, (double)((long)numeratorDegrees), (double)((long)denominatorDegrees), out isError);
        if (isError)
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return result;
    }

    internal static object EvaluateTripleNoFlag(double probability, double numeratorDegrees, double denominatorDegrees)
    {
        int errorCode = 18;
        bool isError = true;
        object result = DistributionMath.FQuantile(probability, (double)((long)numeratorDegrees), (double)((long)denominatorDegrees), out isError);
        if (isError)
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return result;
    }

    /// <summary>
    /// Expects an array of arrays. Null rows and null cells are skipped, and the first ErrorValue2
    /// found is returned at once in place of the list. Only double and DateTime cells are kept,
    /// with dates turned into serial numbers, so strings, booleans and other types are ignored
    /// rather than rejected.
    /// </summary>
    private static object CollectSortedValues(object values, bool dateMode)
    {
        ArrayList list = new ArrayList();
        Array rows = (Array)values;
        for (int row = 0; row < rows.Length; row++)
        {
            Array items = (Array)rows.GetValue(row);
            if (items == null)
            {
                continue;
            }
            for (int index = 0; index < items.Length; index++)
            {
                object item = items.GetValue(index);
                if (item == null)
                {
                    continue;
                }
                if (item is ErrorValue2)
                {
                    return item;
                }
                switch (Type.GetTypeCode(item.GetType()))
                {
                    case TypeCode.Double:
                        list.Add(item);
                        break;
                    case TypeCode.DateTime:
                        list.Add((object)FormatDetector.ToSerialDate((DateTime)item, dateMode));
                        break;
                }
            }
        }
        // Sorting is required because Percentile reads positions in rank order; it relies on every
        // element being comparable with the default comparer.
        list.Sort();
        return list;
    }

    /// <summary>
    /// Uses linear interpolation at position (n - 1) * fraction; for [1, 2, 3, 4] and 0.25 the
    /// position is 0.75, giving 0.25*1 + 0.75*2 = 1.75. The caller must pass a non-empty list.
    /// </summary>
    internal static object Percentile(ArrayList values, double fraction)
    {
        double position = (values.Count - 1) * fraction;
        int index = (int)position;
        double remainder = position - index;
        // An exact position is returned directly, which is also what keeps fraction 1 from reading
        // index + 1 past the end.
        if (remainder == 0.0)
        {
            return values[index];
        }
        return (1.0 - remainder) * (double)values[index] + remainder * (double)values[index + 1];
    }

    /// <summary>
    /// Returns a percentile of the values at the given fraction in [0, 1]. A single number is
    /// returned unchanged and a single date as its serial number, once any fraction given is valid.
    /// Null, boolean and string inputs fail with code 8.
    /// </summary>
    internal static object CoerceOperand(object values, object fraction, WorkbookOptions2 options)
    {
        int errorCode = 8;
        if (values == null)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        TypeCode typeCode = Type.GetTypeCode(values.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                {
                    if (fraction == null)
                    {
                        return values;
                    }
                    fraction = FormulaHelper.ParseNumericText(fraction, options.IsReadOnly());
                    // A result from ParseNumericText that is not a double is passed back
                    // unchanged, so its own error or value is what the caller sees.
                    if (!(fraction is double))
                    {
                        return fraction;
                    }
                    double number = (double)fraction;
                    if (number < 0.0 || number > 1.0)
                    {
                        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
                    }
                    return values;
                }
            case TypeCode.DateTime:
                {
                    if (fraction == null)
                    {
                        return FormatDetector.ToSerialDate((DateTime)values, options.IsReadOnly());
                    }
                    fraction = FormulaHelper.ParseNumericText(fraction, options.IsReadOnly());
                    if (!(fraction is double))
                    {
                        return fraction;
                    }
                    double number = (double)fraction;
                    if (number < 0.0 || number > 1.0)
                    {
                        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
                    }
                    return FormatDetector.ToSerialDate((DateTime)values, options.IsReadOnly());
                }
            case TypeCode.String:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }

        if (!(values is Array))
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        // A missing fraction defaults to 0, which returns the smallest collected value.
        double k = 0.0;
        if (fraction != null)
        {
            fraction = FormulaHelper.ParseNumericText(fraction, options.IsReadOnly());
            if (!(fraction is double))
            {
                return fraction;
            }
            k = (double)fraction;
        }
        if (k < 0.0 || k > 1.0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        object collected = CollectSortedValues(values, options.IsReadOnly());
        if (collected is ErrorValue2)
        {
            return collected;
        }
        if (collected is string)
        {
            return collected;
        }
        ArrayList list = (ArrayList)collected;
        // Fails when no cell is numeric or a date, for example an array holding only text, because
        // Percentile cannot work on an empty list.
        if (list.Count == 0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        return Percentile(list, k);
    }

    /// <summary>
    /// Returns the quartile selected by quart (0 = minimum, 4 = maximum) of the collected values. A
    /// scalar number or date is returned as is, without any check of quart.
    /// </summary>
    internal static object ReduceArguments(object values, object quart, WorkbookOptions2 options)
    {
        int errorCode = 19;
        if (values == null)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        TypeCode typeCode = Type.GetTypeCode(values.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                return values;
            case TypeCode.DateTime:
                return FormatDetector.ToSerialDate((DateTime)values, options.IsReadOnly());
            case TypeCode.String:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }

        if (!(values is Array))
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        double number = 0.0;
        if (quart != null)
        {
            quart = FormulaHelper.ParseNumericText(quart, options.IsReadOnly());
            if (!(quart is double))
            {
                return quart;
            }
            number = (double)quart;
        }
        // The range test runs before truncation, so 3.9 passes and selects quartile 3, while 4.5
        // is rejected.
        if (number < 0.0 || number > 4.0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        object collected = CollectSortedValues(values, options.IsReadOnly());
        if (collected is ErrorValue2)
        {
            return collected;
        }
        if (collected is string)
        {
            return collected;
        }
        ArrayList list = (ArrayList)collected;
        if (list.Count == 0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
        }
        // Quart is truncated, so 2.7 selects the median; for [1, 2, 3, 4, 5], quart 1 gives
        // position 1 and returns 2.
        switch ((int)number)
        {
            case 0:
                return list[0];
            case 1:
                return Percentile(list, 0.25);
            case 2:
                return Percentile(list, 0.5);
            case 3:
                return Percentile(list, 0.75);
            case 4:
                return list[list.Count - 1];
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
    }
}

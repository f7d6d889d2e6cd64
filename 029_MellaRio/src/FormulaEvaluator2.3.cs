/*
 * Spreadsheet worksheet functions that each take the raw argument text, split it with
 * SplitArguments, run each piece through EvaluateFormula and parse the results as numbers before
 * computing. Most numeric functions return "0" when a piece fails to parse, and the ErrorMessages
 * entry at DefaultErrorIndex when the argument count is wrong. When an argument is out of range,
 * IsLenient chooses between an ErrorMessages entry and a fixed string from
 * RecordTableEnumerator.b. Parsing uses NumberStyles.Any with a null provider, so the current
 * culture decides separators, and results are formatted with the current culture too.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class FormulaEvaluator2 : IDisposable
{
    public string FloorToSignificance(string args)
    {
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count != 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        double result = 0d;
        double number;
        double significance;
        // Zero as the number short-circuits to "0" before the sign check, so FLOOR-style input of
        // 0 never reaches the error branch.
        if (!double.TryParse(EvaluateFormula(parts[0]), NumberStyles.Any, null, out number)
            || !double.TryParse(EvaluateFormula(parts[1]), NumberStyles.Any, null, out significance)
            || number == 0d)
        {
            return result.ToString();
        }

        // A product of zero or less means zero significance or opposite signs, which the rounding
        // below cannot handle.
        if (number * significance <= 0d)
        {
            if (!IsLenient)
            {
                return ErrorMessages[InvalidValueIndex];
            }
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        }

        // After the floor step, the loops move the result by significance until it reaches the
        // number from the side significance points to; for 7 and 2, floor(3.5)*2 gives 6, which is
        // below 7, so one step gives 8.
        result = Math.Floor(number / significance) * significance;
        if (significance > 0d)
        {
            while (result < number)
            {
                result += significance;
            }
        }
        else
        {
            while (result > number)
            {
                result += significance;
            }
        }
        return result.ToString();
    }

    public string CodeToChar(string args)
    {
        string text = EvaluateFormula(args);
        int code;
        // Only codes 1 through 255 are accepted, and the cast yields the UTF-16 character with
        // that code; 0, negatives, 256 and above, and non-integer text fall through to the fixed
        // string.
        if (int.TryParse(text, out code) && code > 0 && code < 256)
        {
            char character = (char)code;
            return character.ToString();
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
    }

    public string ComplementaryProbability(string args)
    {
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count != 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        double result = 0d;
        for (int index = 0; index < count; index++)
        {
            parts[index] = EvaluateFormula(parts[index]);
        }

        double x;
        double degrees;
        if (!double.TryParse(parts[0], NumberStyles.Any, null, out x)
            || !double.TryParse(parts[1], NumberStyles.Any, null, out degrees))
        {
            return result.ToString();
        }

        // Degrees below one are rejected before the integration is attempted; fractional values of
        // one or more pass.
        if (degrees < 1d)
        {
            if (!IsLenient)
            {
                return ErrorMessages[InvalidValueIndex];
            }
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
        }

        // The answer is one minus whatever IntegrateChiSquareTail returns for the statistic and
        // degrees.
        result = 1d - IntegrateChiSquareTail(x, degrees);
        return result.ToString();
    }

    public string PairwiseOperation(string args)
    {
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count != 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        double result = 0d;
        for (int index = 0; index < count; index++)
        {
            parts[index] = EvaluateFormula(parts[index]);
        }

        double first;
        double second;
        if (!double.TryParse(parts[0], NumberStyles.Any, null, out first)
            || !double.TryParse(parts[1], NumberStyles.Any, null, out second))
        {
            return result.ToString();
        }

        result = FindQuantile(first, second);
        return result.ToString();
    }

    public string ChiSquareTest(string args)
    {
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count != 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        string actualRange = parts[0];
        // A first argument with no colon is not a range; in lenient mode that returns a fixed
        // string at once, otherwise it still goes on to ParseNumericValues.
        if (actualRange.IndexOf(':') <= -1 && IsLenient)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }

        double degrees = 0.99555;
        double[] actual = ParseNumericValues(parts[0]);
        double[] expected = ParseNumericValues(parts[1]);
        int length = expected.GetLength(0);
        // Both series must be non-empty and equal in length, since values are paired by position.
        if (length <= 0 || length != actual.GetLength(0))
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        double statistic = 0d;
        for (int index = 0; index < length; index++)
        {
            double difference = actual[index] - expected[index];
            // Each term is the squared difference over the expected value; actual 10 against
            // expected 8 adds 4 / 8 = 0.5.
            statistic += difference * difference / expected[index];
        }

        double probability = 1d - IntegrateChiSquareTail(statistic, degrees);
        return probability.ToString();
    }

    public string GetArgumentAt(string args)
    {
        string[] parts = SplitArguments(args);
        if (parts.Length < 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        string indexText = EvaluateFormula(parts[0]);
        int index;
        // The index is one-based over the arguments after the first, so "2, a, b" picks b; zero,
        // negatives, text and indexes past the last argument return the fixed string.
        if (!int.TryParse(indexText, out index) || index > parts.Length - 1 || index < 1)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
        }
        // Only the chosen argument is evaluated, so the others are never computed.
        return EvaluateFormula(parts[index]);
    }

    public string ParseIntegerArgument(string args)
    {
        // With no argument text, the current cell's key is passed to afso instead.
        if (args != null && args.Length != 0)
        {
            int value = afso(args);
            return value.ToString();
        }
        int current = afso(CurrentCellKey);
        return current.ToString();
    }

    public string ComputeRatio2(string args)
    {
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count != 2)
        {
            return ErrorMessages[afop];
        }

        double result = 0d;
        double first;
        double second;
        if (!double.TryParse(EvaluateFormula(parts[0]), NumberStyles.Any, null, out first)
            || !double.TryParse(EvaluateFormula(parts[1]), NumberStyles.Any, null, out second))
        {
            return ErrorMessages[InvalidValueIndex];
        }

        // Adding 0.1 before truncating absorbs small floating error, so 4.95 becomes 5, while 4.8
        // still truncates to 4.
        int total = (int)(second + 0.1);
        int chosen = (int)(first + 0.1);
        // In lenient mode, a first value smaller than the second is turned away before afqu is
        // called.
        if (chosen < total && IsLenient)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        }

        result = afqu(total, chosen);
        return result.ToString();
    }

    public string UnquoteDelimited(string args)
    {
        string result = "";
        // The builder starts with one delimiter, so it is never empty and the last-character check
        // after the loop is always valid.
        StringBuilder builder = new StringBuilder(Delimiter);
        string[] parts;
        if (ContainsSheetDelimiter(args))
        {
            parts = SplitBySeparator(args);
        }
        else
        {
            parts = SplitArguments(args);
        }

        for (int index = 0; index < parts.Length; index++)
        {
            string part = parts[index];
            string value = part;
            // A piece that already starts with the delimiter is taken as literal text; anything
            // else, including an empty piece, is evaluated first.
            if (part.Length == 0 || part[0] != Delimiter[0])
            {
                value = EvaluateFormula(part);
            }

            // Dropping the builder's trailing delimiter before each append joins pieces into one
            // delimited run; with delimiter q, qabq then qcdq gives qab, then qabcdq.
            if (builder.Length > 1 && builder[builder.Length - 1] == Delimiter[0])
            {
                builder.Length -= 1;
            }

            // The value's own leading delimiter is skipped because the builder already holds one.
            if (value.Length > 0 && value[0] == Delimiter[0])
            {
                builder.Append(value.Substring(1));
            }
            else
            {
                builder.Append(value);
            }
        }

        // A closing delimiter is added only if the last appended value did not end with one.
        if (builder[builder.Length - 1] != Delimiter[0])
        {
            builder.Append(Delimiter);
        }

        result = builder.ToString();
        // If the joined text contains this fixed string anywhere, the whole result is replaced by
        // it.
        if (result.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)) > -1)
        {
            result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        }

        // Only in lenient mode are the outer delimiters cut away; otherwise the delimited form is
        // returned.
        if (!IsLenient)
        {
            return result;
        }

        string inner = result.Substring(result.IndexOf(Delimiter) + 1, result.LastIndexOf(Delimiter) - 1);
        return inner;
    }

    public string ComputeZScore(string args)
    {
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count != 3)
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        double result = 0d;
        for (int index = 0; index < count; index++)
        {
            parts[index] = EvaluateFormula(parts[index]);
        }

        double alpha;
        double deviation;
        double size;
        if (!double.TryParse(parts[0], NumberStyles.Any, null, out alpha)
            || !double.TryParse(parts[1], NumberStyles.Any, null, out deviation)
            || !double.TryParse(parts[2], NumberStyles.Any, null, out size))
        {
            return result.ToString();
        }

        if (afqr())
        {
            // 1 - alpha + alpha / 2 equals 1 - alpha / 2, the upper point of a two-sided interval;
            // alpha 0.05 gives 0.975.
            result = InverseNormalCdf(1d - alpha + alpha / 2d);
        }
        else
        {
            result = InverseRootSolve(1d - alpha + alpha / 2d, 0d, 1d);
        }

        // The standard-normal point is scaled by the standard error, deviation over the square
        // root of the size; 1.96 with deviation 2 and size 4 gives 1.96.
        result = result * deviation / Math.Sqrt(size);
        return result.ToString();
    }

    public string ComputePearsonCorrelation(string args)
    {
        string[] parts = SplitArguments(args);
        int count = parts.GetLength(0);
        if (count != 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        double[] first = ParseNumericValues(parts[0]);
        double[] second = ParseNumericValues(parts[1]);
        int length = second.GetLength(0);
        if (length <= 0 || length != first.GetLength(0))
        {
            return ErrorMessages[DefaultErrorIndex];
        }

        double meanSecond = 0d;
        double meanFirst = 0d;
        // The first pass finds both means, so the second pass can sum centred products and
        // squares.
        for (int index = 0; index < length; index++)
        {
            meanSecond += second[index];
            meanFirst += first[index];
        }
        meanSecond /= length;
        meanFirst /= length;

        double covariance = 0d;
        double varianceSecond = 0d;
        double varianceFirst = 0d;
        for (int index = 0; index < length; index++)
        {
            double deltaSecond = second[index] - meanSecond;
            double deltaFirst = first[index] - meanFirst;
            covariance += deltaSecond * deltaFirst;
            varianceSecond += deltaSecond * deltaSecond;
            varianceFirst += deltaFirst * deltaFirst;
        }

        // When either series is constant, its squared deviations sum to zero and the double
        // division yields NaN or infinity rather than an error string.
        double correlation = covariance / Math.Sqrt(varianceSecond * varianceFirst);
        return correlation.ToString();
    }

    public string ApplyCosine(string args)
    {
        // The shared helper parses and evaluates the argument, then applies the delegate; the
        // result is formatted with the current culture.
        return ApplyNumericFunction(args, new UnaryFunction(Math.Cos)).ToString();
    }

    public string ApplyHyperbolicCosine(string args)
    {
        return ApplyNumericFunction(args, new UnaryFunction(Math.Cosh)).ToString();
    }

    public string SumNumericValues(string args)
    {
        int counted = 0;
        // UnquoteName may rewrite args in place before it is split.
        UnquoteName(ref args);
        string[] parts = SplitArguments(args);
        double number;

        for (int index = 0; index < parts.Length; index++)
        {
            string part = parts[index];
            string value;
            // A piece containing a colon is treated as a range and expanded to individual cells,
            // each counted on its own.
            if (part.IndexOf(':') > -1)
            {
                string[] cells = ExpandRange(part);
                for (int cellIndex = 0; cellIndex < cells.Length; cellIndex++)
                {
                    string cell = cells[cellIndex];
                    try
                    {
                        value = EvaluateFormula(cell);
                    }
                    catch (Exception ex)
                    {
                        // When propagateErrors is set and a last error is recorded, that error is
                        // rethrown; otherwise the exception text becomes the function's result,
                        // ending the count early.
                        if (propagateErrors && GetLastError() != null)
                        {
                            throw GetLastError();
                        }
                        return ex.Message;
                    }

                    // Each cell counts once when its evaluated text is non-empty and parses as a
                    // number; its value is not added, only the tally grows.
                    if (value.Length > 0 && double.TryParse(value, NumberStyles.Any, null, out number))
                    {
                        counted++;
                    }
                }
            }
            else
            {
                try
                {
                    value = EvaluateFormula(part);
                }
                catch (Exception ex)
                {
                    if (propagateErrors && GetLastError() != null)
                    {
                        throw GetLastError();
                    }
                    return ex.Message;
                }

                if (value.Length > 0 && double.TryParse(value, NumberStyles.Any, null, out number))
                {
                    counted++;
                }
            }
        }

        // The result is the number of numeric entries found, so empty cells and text do not raise
        // it.
        return counted.ToString();
    }
}

/*
 * Implements a set of spreadsheet formula functions, each taking the raw argument text and
 * returning its result as a string. Most split the text with SplitDelimitedText, resolve each
 * token through ParseCellToken, and parse numbers with double.TryParse under NumberStyles.Any and
 * the current culture, then pass the numbers to shared helpers such as IntegrateGaussian,
 * Combination, SolveByBisection or SolveRoot. A wrong argument count usually yields
 * afpl[ResultIndex], and an unparsable number usually yields "0". In several places SkipEmptyCells
 * decides between afpl[ErrorIndex] and the RecordTableEnumerator.b result.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions
{
    /// <summary>
    /// Rounds the first argument away from zero to a multiple of the second. For "7,3",
    /// Math.Floor(7/3)*3 is 6, which is below 7, so one step gives 9. For "-7,-3" the start is -6,
    /// which is above -7, so one step gives -9.
    /// </summary>
    public string ComputeRangeLabel(string arguments)
    {
        double number;
        double significance;
        double result;
        int key = 3;
        string[] args = SplitDelimitedText(arguments);
        int count = args.GetLength(0);
        if (count != 2)
        {
            return afpl[ResultIndex];
        }
        result = 0d;
        if (!double.TryParse(ParseCellToken(args[0]), NumberStyles.Any, null, out number))
        {
            return result.ToString();
        }
        if (!double.TryParse(ParseCellToken(args[1]), NumberStyles.Any, null, out significance))
        {
            return result.ToString();
        }
        // A zero number returns "0" before the sign check, so it never reaches the division, even
        // when the significance is zero too.
        if (number == 0d)
        {
            return result.ToString();
        }
        // A zero significance or opposite signs land here; with SkipEmptyCells off the result is
        // afpl[ErrorIndex], otherwise the RecordTableEnumerator.b result.
        if (number * significance <= 0d)
        {
            if (!SkipEmptyCells)
            {
                return afpl[ErrorIndex];
            }
            if (number * significance != 0d)
            {
                return RecordTableEnumerator.b("", key);
            }
            return RecordTableEnumerator.b("", key);
        }
        // The loops step by significance until result is no longer on the near side of number, so
        // an exact multiple such as 6 with significance 3 stays 6.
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

    /// <summary>
    /// Turns an integer code into a one-character string, so "65" gives "A". Only codes 1 through
    /// 255 are accepted; any other code, or text that is not an integer, returns the
    /// RecordTableEnumerator.b result.
    /// </summary>
    public string ParseByteChar(string arguments)
    {
        int code;
        int key = 7;
        string text = ParseCellToken(arguments);
        if (!int.TryParse(text, out code))
        {
            return RecordTableEnumerator.b("", key);
        }
        if (code <= 0 || code >= 256)
        {
            return RecordTableEnumerator.b("", key);
        }
        char character = (char)code;
        return character.ToString();
    }

    /// <summary>
    /// Returns 1 minus IntegrateGaussian of the two parsed values, where the second value must be
    /// at least 1.
    /// </summary>
    public string ComputeSimilarity(string arguments)
    {
        double x;
        double degrees;
        double result;
        int key = 15;
        string[] args = SplitDelimitedText(arguments);
        int count = args.GetLength(0);
        if (count != 2)
        {
            return afpl[ResultIndex];
        }
        result = 0d;
        for (int index = 0; index < count; index++)
        {
            args[index] = ParseCellToken(args[index]);
        }
        if (!double.TryParse(args[0], NumberStyles.Any, null, out x))
        {
            return result.ToString();
        }
        if (!double.TryParse(args[1], NumberStyles.Any, null, out degrees))
        {
            return result.ToString();
        }
        // Values below 1, including 0 and negatives, are rejected: afpl[ErrorIndex] when
        // SkipEmptyCells is off, otherwise the RecordTableEnumerator.b result.
        if (degrees < 1d)
        {
            if (!SkipEmptyCells)
            {
                return afpl[ErrorIndex];
            }
            return RecordTableEnumerator.b("", key);
        }
        result = 1d - IntegrateGaussian(x, degrees);
        return result.ToString();
    }

    /// <summary>
    /// Parses exactly two numbers and returns whatever SolveByBisection computes from them; no
    /// range check happens here.
    /// </summary>
    public string ComputeRatio(string arguments)
    {
        double first;
        double second;
        double result;
        string[] args = SplitDelimitedText(arguments);
        int count = args.GetLength(0);
        if (count != 2)
        {
            return afpl[ResultIndex];
        }
        result = 0d;
        for (int index = 0; index < count; index++)
        {
            args[index] = ParseCellToken(args[index]);
        }
        if (!double.TryParse(args[0], NumberStyles.Any, null, out first))
        {
            return result.ToString();
        }
        if (!double.TryParse(args[1], NumberStyles.Any, null, out second))
        {
            return result.ToString();
        }
        result = SolveByBisection(first, second);
        return result.ToString();
    }

    /// <summary>
    /// Sums (actual - expected)^2 / expected over two equal-length value lists and returns 1 minus
    /// IntegrateGaussian of that sum. Actual {3,5} against expected {4,4} gives 0.25 + 0.25 = 0.5.
    /// </summary>
    public string ComputeChiSquare(string arguments)
    {
        int key = 6;
        string[] args = SplitDelimitedText(arguments);
        int count = args.GetLength(0);
        if (count != 2)
        {
            return afpl[ResultIndex];
        }
        string range = args[0];
        double difference = 0d;
        double degrees = 0d;
        // When the first argument contains a colon, its two corner cells are split there and
        // parsed into column and row. Without a colon, and with SkipEmptyCells on, the
        // RecordTableEnumerator.b result is returned.
        if (range.IndexOf(':') > -1)
        {
            string cell = range.Substring(0, range.IndexOf(':'));
            int startColumn = ParseColumnIndex(cell);
            int startRow = ParseIndexSuffix(cell);
            cell = range.Substring(range.IndexOf(':') + 1);
            int endColumn = ParseColumnIndex(cell);
            int endRow = ParseIndexSuffix(cell);
            degrees = Math.Abs(startColumn - endColumn) * Math.Abs(startRow - endRow);
            degrees = 1.0001;
            if (degrees < 1d)
            {
                return afpl[AltLabelIndex];
            }
        }
        else if (SkipEmptyCells)
        {
            return RecordTableEnumerator.b("", key);
        }
        degrees = 0.99555;
        double[] actual = ParseNumericValues(args[0]);
        double[] expected = ParseNumericValues(args[1]);
        int length = expected.GetLength(0);
        // An empty expected list or a length mismatch returns afpl[ResultIndex] before any
        // division happens.
        if (length <= 0)
        {
            return afpl[ResultIndex];
        }
        if (length != actual.GetLength(0))
        {
            return afpl[ResultIndex];
        }
        double sum = 0d;
        for (int index = 0; index < length; index++)
        {
            difference = actual[index] - expected[index];
            sum += difference * difference / expected[index];
        }
        double result = 1d - IntegrateGaussian(sum, degrees);
        return result.ToString();
    }

    /// <summary>
    /// Uses the first argument as a 1-based index into the arguments after it, so "2,x,y" returns
    /// the resolved token y. A non-integer index, or one outside 1 through args.Length - 1, returns
    /// the RecordTableEnumerator.b result.
    /// </summary>
    public string GetArgument(string arguments)
    {
        int position;
        int key = 6;
        string[] args = SplitDelimitedText(arguments);
        if (args.Length < 2)
        {
            return afpl[ResultIndex];
        }
        string text = ParseCellToken(args[0]);
        if (!int.TryParse(text, out position))
        {
            return RecordTableEnumerator.b("", key);
        }
        if (position > args.Length - 1 || position < 1)
        {
            return RecordTableEnumerator.b("", key);
        }
        return ParseCellToken(args[position]);
    }

    /// <summary>
    /// Returns, as a decimal string, the column index parsed from the argument text, or from afok
    /// when the text is null or empty.
    /// </summary>
    public string ConvertSource(string arguments)
    {
        if (arguments != null && arguments.Length != 0)
        {
            int column = ParseColumnIndex(arguments);
            return column.ToString();
        }
        int current = ParseColumnIndex(afok);
        return current.ToString();
    }

    /// <summary>
    /// Parses a total and a chosen count and returns Combination(chosenCount, total). Unlike its
    /// neighbours, an unparsable argument yields afpl[ErrorIndex] and a wrong count yields
    /// afpl[afrd].
    /// </summary>
    public string ComputeInterpolation(string arguments)
    {
        double number;
        double chosen;
        double result;
        int key = 11;
        string[] args = SplitDelimitedText(arguments);
        int count = args.GetLength(0);
        if (count != 2)
        {
            return afpl[afrd];
        }
        result = 0d;
        if (!double.TryParse(ParseCellToken(args[0]), NumberStyles.Any, null, out number))
        {
            return afpl[ErrorIndex];
        }
        if (!double.TryParse(ParseCellToken(args[1]), NumberStyles.Any, null, out chosen))
        {
            return afpl[ErrorIndex];
        }
        // Adding 0.1 before the truncating cast absorbs small floating error, so 2.9999 becomes 3,
        // while 5.7 still becomes 5.
        int chosenCount = (int)(chosen + 0.1);
        int total = (int)(number + 0.1);
        // Choosing more than the total is rejected only when SkipEmptyCells is on; otherwise both
        // counts go to Combination unchanged.
        if (total < chosenCount && SkipEmptyCells)
        {
            return RecordTableEnumerator.b("", key);
        }
        result = Combination(chosenCount, total);
        return result.ToString();
    }

    /// <summary>
    /// Builds one string that starts with afsh. Each argument's value is appended with its leading
    /// afsh character dropped, and any trailing afsh character already in the builder is removed
    /// first, so pieces that arrive already wrapped merge into a single wrapped run.
    /// </summary>
    public string TrimSeparators(string arguments)
    {
        int key = 12;
        string text = "";
        StringBuilder builder = new StringBuilder(afsh);
        string[] parts;
        // Text with a separator outside quotes goes through SplitArguments; all other text goes
        // through SplitDelimitedText.
        if (ContainsUnquotedSeparator(arguments))
        {
            parts = SplitArguments(arguments);
        }
        else
        {
            parts = SplitDelimitedText(arguments);
        }
        for (int index = 0; index < parts.Length; index++)
        {
            string part = parts[index];
            string value = part;
            // Parts that already begin with the afsh character are kept as they are; all others,
            // empty parts included, are resolved through ParseCellToken.
            if (part.Length == 0 || part[0] != afsh[0])
            {
                value = ParseCellToken(part);
            }
            // The Length > 1 test keeps the opening character in place while nothing has been
            // appended yet.
            if (builder.Length > 1 && builder[builder.Length - 1] == afsh[0])
            {
                builder.Length -= 1;
            }
            if (value.Length > 0 && value[0] == afsh[0])
            {
                builder.Append(value.Substring(1));
            }
            else
            {
                builder.Append(value);
            }
        }
        // Makes sure the text ends with afsh, which the final Substring relies on.
        if (builder[builder.Length - 1] != afsh[0])
        {
            builder.Append(afsh);
        }
        text = builder.ToString();
        // If the joined text contains the RecordTableEnumerator.b text anywhere, that text
        // replaces the whole result.
        if (text.IndexOf(RecordTableEnumerator.b("", key)) > -1)
        {
            text = RecordTableEnumerator.b("", key);
        }
        if (!SkipEmptyCells)
        {
            return text;
        }
        // Because the builder starts with afsh, IndexOf returns 0. This keeps the characters after
        // the first character and before the last occurrence of afsh.
        return text.Substring(text.IndexOf(afsh) + 1, text.LastIndexOf(afsh) - 1);
    }

    /// <summary>
    /// Computes the value for probability 1 - alpha/2 and scales it by deviation / sqrt(size);
    /// alpha 0.05 asks for 0.975.
    /// </summary>
    public string ComputeStatistic(string arguments)
    {
        double alpha;
        double deviation;
        double size;
        string[] args = SplitDelimitedText(arguments);
        int count = args.GetLength(0);
        if (count != 3)
        {
            return afpl[ResultIndex];
        }
        double result = 0d;
        for (int index = 0; index < count; index++)
        {
            args[index] = ParseCellToken(args[index]);
        }
        if (!double.TryParse(args[0], NumberStyles.Any, null, out alpha))
        {
            return result.ToString();
        }
        if (!double.TryParse(args[1], NumberStyles.Any, null, out deviation))
        {
            return result.ToString();
        }
        if (!double.TryParse(args[2], NumberStyles.Any, null, out size))
        {
            return result.ToString();
        }
        // IsCalculationSuspended picks the path: InverseStandardNormal when it is true, otherwise
        // SolveRoot with arguments 0 and 1.
        if (IsCalculationSuspended())
        {
            result = InverseStandardNormal(1d - alpha + alpha / 2d);
        }
        else
        {
            result = SolveRoot(1d - alpha + alpha / 2d, 0d, 1d);
        }
        result = result * deviation / Math.Sqrt(size);
        return result.ToString();
    }

    /// <summary>
    /// Computes the Pearson correlation of two equal-length lists. For first {1,2,3} and second
    /// {2,4,6} the deviations are (-1,0,1) and (-2,0,2), giving 4 / sqrt(2*8) = 1. A constant list
    /// makes both numerator and denominator zero, so the result is NaN.
    /// </summary>
    public string ComputeCorrelation(string arguments)
    {
        string[] args = SplitDelimitedText(arguments);
        int count = args.GetLength(0);
        if (count != 2)
        {
            return afpl[ResultIndex];
        }
        double[] first = ParseNumericValues(args[0]);
        double[] second = ParseNumericValues(args[1]);
        int length = second.GetLength(0);
        if (length <= 0)
        {
            return afpl[ResultIndex];
        }
        if (length != first.GetLength(0))
        {
            return afpl[ResultIndex];
        }
        // The first pass computes both means; the second pass accumulates the cross products and
        // the two sums of squared deviations around those means.
        double meanSecond = 0d;
        double meanFirst = 0d;
        for (int index = 0; index < length; index++)
        {
            meanSecond += second[index];
            meanFirst += first[index];
        }
        meanSecond /= length;
        meanFirst /= length;
        double covariance = 0d;
        double squaresSecond = 0d;
        double squaresFirst = 0d;
        double deltaSecond = 0d;
        double deltaFirst = 0d;
        for (int index = 0; index < length; index++)
        {
            deltaSecond = second[index] - meanSecond;
            deltaFirst = first[index] - meanFirst;
            covariance += deltaSecond * deltaFirst;
            squaresSecond += deltaSecond * deltaSecond;
            squaresFirst += deltaFirst * deltaFirst;
        }
        double result = covariance / Math.Sqrt(squaresSecond * squaresFirst);
        return result.ToString();
    }

    public string ComputeCosine(string arguments)
    {
        // Formats the result of ApplyDoubleFunction called with Math.Cos.
        return ApplyDoubleFunction(arguments, new DoubleFunction(Math.Cos)).ToString();
    }

    public string ComputeHyperbolicCosine(string arguments)
    {
        // Formats the result of ApplyDoubleFunction called with Math.Cosh.
        return ApplyDoubleFunction(arguments, new DoubleFunction(Math.Cosh)).ToString();
    }

    /// <summary>
    /// Counts the tokens, and the cells of any colon range expanded by ParseCellRange, whose
    /// resolved text is non-empty and parses as a number. The count comes back as a string.
    /// </summary>
    public string CountParsableValues(string arguments)
    {
        int count = 0;
        double value;
        string text;
        // UnquoteText takes arguments by ref, so splitting works on whatever text it leaves
        // behind.
        UnquoteText(ref arguments);
        string[] parts = SplitDelimitedText(arguments);
        for (int index = 0; index < parts.Length; index++)
        {
            string part = parts[index];
            if (part.IndexOf(':') > -1)
            {
                string[] cells = ParseCellRange(part);
                for (int cellIndex = 0; cellIndex < cells.Length; cellIndex++)
                {
                    string cell = cells[cellIndex];
                    try
                    {
                        text = ParseCellToken(cell);
                    }
                    catch (Exception exception)
                    {
                        // If resolving a cell throws, counting stops. LastError() is thrown when
                        // rethrowErrors is set and LastError() is not null; otherwise the
                        // exception message becomes the function's result.
                        if (rethrowErrors && LastError() != null)
                        {
                            throw LastError();
                        }
                        return exception.Message;
                    }
                    if (text.Length > 0 && double.TryParse(text, NumberStyles.Any, null, out value))
                    {
                        count++;
                    }
                }
            }
            else
            {
                try
                {
                    text = ParseCellToken(part);
                }
                catch (Exception exception)
                {
                    // A single token follows the same error rule as range cells: LastError() is
                    // rethrown when allowed, otherwise the message is returned in place of a
                    // count.
                    if (rethrowErrors && LastError() != null)
                    {
                        throw LastError();
                    }
                    return exception.Message;
                }
                if (text.Length > 0 && double.TryParse(text, NumberStyles.Any, null, out value))
                {
                    count++;
                }
            }
        }
        return count.ToString();
    }
}

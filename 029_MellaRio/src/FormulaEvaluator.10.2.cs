/*
 * Implements spreadsheet-style functions that each take a call's raw argument text and return the
 * result as a string. Most split the text with SplitArguments, resolve each piece through
 * EvaluateToken (a cell reference, nested expression or literal), then parse numbers or dates with
 * the .NET parsers. Arguments containing ':' are expanded into cell lists by
 * ExpandRangeReferences. Wrong argument counts and bad values come back as entries of
 * ErrorMessages or values from CellsColor.b rather than exceptions. Where exceptions are caught,
 * ThrowOnError and GetLastError decide whether the stored error is rethrown or the exception
 * message is returned.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Takes source text, a start position and a length. When the evaluated source is wrapped in
    /// Delimiter on both ends, index 0 holds the delimiter, so the 1-based start needs no shift.
    /// Example: unquoted "hello" with start 2 and length 3 gives start index 1 and "ell". The
    /// quoted form gives the same characters, then re-wrapped in Delimiter.
    /// </summary>
    public string ResolveAddress(string text)
    {
        string source;
        bool quoted;
        string token;
        int length, start;
        string[] args;
        int count;
        args = SplitArguments(text);
        count = args.GetLength(0);
        if (count != 3)
        {
            return ErrorMessages[CurrentIndex2];
        }
        source = args[0];
        source = EvaluateToken(source);
        quoted = source.StartsWith(Delimiter) ? source.EndsWith(Delimiter) : false;
        token = EvaluateToken(args[2]);
        // The length must parse as an integer or int.Parse throws.
        length = int.Parse(token);
        // If the raw start argument contains the value CellsColor.b gives for index 12, that same
        // value is returned before the start is parsed.
        if (args[1].IndexOf(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12)) > -1)
        {
            return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12);
        }
        token = EvaluateToken(args[1]);
        start = int.Parse(token) + (quoted ? 0 : -1);
        // Only an overrun past the end is checked here; the substring must fit inside source,
        // delimiters included.
        if (start + length > source.Length)
        {
            return ErrorMessages[ValueErrorIndex];
        }
        source = source.Substring(start, length);
        // Puts back a leading or trailing Delimiter that the substring cut off, so quoted input
        // stays quoted.
        if (quoted)
        {
            if (!source.StartsWith(Delimiter))
            {
                source = Delimiter + source;
            }
            if (source.EndsWith(Delimiter))
            {
                return source;
            }
            source += Delimiter;
        }
        return source;
    }

    /// <summary>
    /// Scans every argument, expanding ranges cell by cell, and keeps the smallest value that
    /// parses as a number. Non-numeric and empty results are skipped.
    /// </summary>
    public string FindMinimum(string text)
    {
        double minimum;
        double value;
        string evaluated, argument, cell;
        string[] args;
        string[] cells;
        int i, j;
        minimum = double.MaxValue;
        // Strips quoting from the whole argument text before splitting.
        this.UnquoteText(ref text);
        args = SplitArguments(text);
        for (i = 0; i < args.Length; i++)
        {
            argument = args[i];
            if (argument.IndexOf(':') > -1)
            {
                cells = ExpandRangeReferences(argument);
                for (j = 0; j < cells.Length; j++)
                {
                    cell = cells[j];
                    try
                    {
                        evaluated = EvaluateToken(cell);
                    }
                    catch (Exception ex)
                    {
                        // With ThrowOnError set and an error recorded, that stored error is
                        // rethrown. Otherwise the caught exception's message becomes the
                        // function's result.
                        if (ThrowOnError && GetLastError() != null)
                        {
                            throw GetLastError();
                        }
                        return ex.Message;
                    }
                    if (evaluated.Length > 0 && double.TryParse(evaluated, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value))
                    {
                        minimum = Math.Min(minimum, value);
                    }
                }
            }
            else
            {
                try
                {
                    // An empty argument is not evaluated; it is replaced by the value CellsColor.b
                    // gives for index 6, which then goes through the same numeric test.
                    evaluated = argument == "" ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6) : EvaluateToken(argument);
                }
                catch (Exception ex)
                {
                    if (ThrowOnError && GetLastError() != null)
                    {
                        throw GetLastError();
                    }
                    return ex.Message;
                }
                if (evaluated.Length > 0 && double.TryParse(evaluated, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value))
                {
                    minimum = Math.Min(minimum, value);
                }
            }
        }
        // MaxValue doubles as the "nothing found" marker, so no numeric input yields an empty
        // string rather than a number.
        if (minimum == double.MaxValue)
        {
            return "";
        }
        return minimum.ToString();
    }

    /// <summary>
    /// Same scan as FindMinimum, but non-empty text also counts. A value whose upper-cased form
    /// equals trueText is 1. Any other unparsable text is 0, because TryParse writes 0 to its out
    /// value on failure. Example: cells "abc" and "5" give a minimum of 0.
    /// </summary>
    public string FindMinimumMatching(string text)
    {
        double minimum;
        double value;
        string evaluated, argument, cell;
        string[] args;
        string[] cells;
        int i, j;
        minimum = double.MaxValue;
        this.UnquoteText(ref text);
        args = SplitArguments(text);
        for (i = 0; i < args.Length; i++)
        {
            argument = args[i];
            if (argument.IndexOf(':') > -1)
            {
                cells = ExpandRangeReferences(argument);
                for (j = 0; j < cells.Length; j++)
                {
                    cell = cells[j];
                    try
                    {
                        evaluated = EvaluateToken(cell);
                    }
                    catch (Exception ex)
                    {
                        if (ThrowOnError && GetLastError() != null)
                        {
                            throw GetLastError();
                        }
                        return ex.Message;
                    }
                    // Empty results are skipped, so a range of blank cells still returns an empty
                    // string.
                    if (evaluated.Length <= 0)
                    {
                        continue;
                    }
                    value = 0;
                    if (evaluated.ToUpper() == trueText)
                    {
                        value = 1;
                    }
                    else
                    {
                        double.TryParse(evaluated, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value);
                    }
                    minimum = Math.Min(minimum, value);
                }
            }
            else
            {
                try
                {
                    // Unlike FindMinimum, an empty argument is passed to EvaluateToken as is.
                    evaluated = EvaluateToken(argument);
                }
                catch (Exception ex)
                {
                    if (ThrowOnError && GetLastError() != null)
                    {
                        throw GetLastError();
                    }
                    return ex.Message;
                }
                if (evaluated.Length <= 0)
                {
                    continue;
                }
                value = 0;
                if (evaluated.ToUpper() == trueText)
                {
                    value = 1;
                }
                else
                {
                    double.TryParse(evaluated, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value);
                }
                minimum = Math.Min(minimum, value);
            }
        }
        if (minimum == double.MaxValue)
        {
            return "";
        }
        return minimum.ToString();
    }

    /// <summary>
    /// Returns the minute part of a date given as text or as an OLE Automation serial number.
    /// Example: serial 0.5104166667 is 12:15, giving "15".
    /// </summary>
    public string ExtractMinute(string text)
    {
        DateTime date;
        double serial;
        int minute;
        // Stays the current time if the text is neither a parsable date nor a number, so such
        // input returns the current minute.
        date = DateTime.Now;
        text = EvaluateToken(text);
        if (text.IndexOf(Delimiter) > -1)
        {
            // Text carrying Delimiter is treated as a literal date; after stripping it
            // DateTime.Parse must succeed or the exception propagates.
            text = text.Replace(Delimiter, "");
            date = DateTime.Parse(text);
        }
        else
        {
            try
            {
                date = DateTime.Parse(text);
            }
            catch
            {
                if (double.TryParse(text, NumberStyles.Any, null, out serial))
                {
                    date = DateTime.FromOADate(serial);
                }
            }
        }
        minute = date.Minute;
        return minute.ToString();
    }

    /// <summary>
    /// Takes a range, a finance rate and a reinvest rate, in that order. Negative cells are
    /// discounted at the finance rate to a present value. Positive cells are compounded at the
    /// reinvest rate to the end of the series. The return is (-future / present)^(1/(n-1)) - 1 for
    /// n cells.
    /// </summary>
    public string CalculateGrowthRate(string text)
    {
        string[] args;
        int count;
        double result;
        double financeRate;
        double reinvestRate;
        string range;
        string[] cells;
        double[] values;
        double parsed;
        double positive, negative, reinvestFactor, financeFactor;
        int k;
        args = SplitArguments(text);
        count = args.GetLength(0);
        if (count != 3)
        {
            return ErrorMessages[CurrentIndex2];
        }
        result = 0;
        financeRate = 0.1;
        reinvestRate = 0.1;
        // A rate that fails to parse becomes 0, since TryParse overwrites the 0.1 start value with
        // 0 on failure.
        double.TryParse(EvaluateToken(args[1]), NumberStyles.Any, null, out financeRate);
        double.TryParse(EvaluateToken(args[2]), NumberStyles.Any, null, out reinvestRate);
        range = args[0];
        cells = ExpandRangeReferences(range);
        count = cells.GetLength(0);
        values = new double[count];
        for (k = 0; k < cells.Length; k++)
        {
            // Cells that don't parse stay 0 and add nothing to either sum.
            if (double.TryParse(EvaluateToken(cells[k]), NumberStyles.Any, null, out parsed))
            {
                values[k] = parsed;
            }
        }
        positive = 0;
        negative = 0;
        reinvestFactor = 1;
        financeFactor = 1 + financeRate;
        // At step k, reinvestFactor is (1+r)^(k+1) and financeFactor is (1+f)^(k+1). Example:
        // -100, 121 with both rates 0.1 gives negative -90.909 and positive 100 before scaling.
        for (k = 0; k < count; k++)
        {
            reinvestFactor *= 1 + reinvestRate;
            if (values[k] > 0)
            {
                positive += values[k] / reinvestFactor;
            }
            else
            {
                negative += values[k] / financeFactor;
            }
            financeFactor *= 1 + financeRate;
        }
        // Scaling by (1+r)^n and (1+f) finishes the example: positive -121, negative -100, ratio
        // 1.21, power 1, result 0.21.
        positive = -positive * reinvestFactor;
        negative *= 1 + financeRate;
        result = Math.Pow(positive / negative, 1d / (count - 1d)) - 1d;
        return result.ToString();
    }

    /// <summary>
    /// Integer remainder of the first two arguments. Both must parse as int, and a zero divisor
    /// throws DivideByZeroException. C# % takes the dividend's sign, so -7 and 3 give -1.
    /// </summary>
    public string ComputeRemainder(string text)
    {
        string[] args = SplitArguments(text);
        string dividend = args[0];
        string divisor = args[1];
        dividend = EvaluateToken(dividend);
        divisor = EvaluateToken(divisor);
        return (int.Parse(dividend) % int.Parse(divisor)).ToString();
    }

    /// <summary>
    /// Returns the most repeated value. When several values tie, the one that appears first in the
    /// original order wins. Example: 3,1,3,1,2 sorts to 1,1,2,3,3; 1 and 3 tie with one repeat
    /// each, and 3 comes first in the input.
    /// </summary>
    public string FindMode(string text)
    {
        double mode;
        int run, bestRun, index, position;
        double candidate;
        double[] sorted;
        double[] original;
        int count;
        ArrayList modes;
        int errorIndex = 2;
        sorted = ParseNumericValues(text);
        // The unsorted copy is kept to break ties by input order.
        original = (sorted.Clone()) as double[];
        count = sorted.GetLength(0);
        if (count <= 1)
        {
            return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", errorIndex);
        }
        Array.Sort<double>(sorted);
        modes = new ArrayList();
        // NaN marks that no mode has been chosen yet.
        mode = 0.0 / 0.0;
        run = 0;
        bestRun = 0;
        for (index = 1; index < count; index++)
        {
            // run counts repeats beyond the first occurrence, so a value seen twice has run 1.
            if (sorted[index] == sorted[index - 1])
            {
                run++;
                continue;
            }
            if (run > bestRun)
            {
                bestRun = run;
                mode = sorted[index - 1];
                modes.Clear();
                modes.Add(mode);
            }
            else if (run == bestRun)
            {
                modes.Add(sorted[index - 1]);
            }
            run = 0;
        }
        // The last group has no following different value, so it is checked after the loop.
        if (run > bestRun)
        {
            bestRun = run;
            mode = sorted[count - 1];
            modes.Clear();
            modes.Add(mode);
        }
        // No value repeats at all, or there were fewer than two values; both give the CellsColor.b
        // index-2 value.
        if (bestRun <= 0)
        {
            return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", errorIndex);
        }
        // A last group tying the best is added here; if it just became the best it is added twice,
        // which IndexOf below tolerates.
        if (run == bestRun)
        {
            modes.Add(sorted[count - 1]);
        }
        if (modes.Count > 1)
        {
            for (position = 0; position < original.Length; position++)
            {
                candidate = original[position];
                // ArrayList.IndexOf compares with Equals on the boxed doubles, so exact value
                // matches are found.
                if (modes.IndexOf(candidate) > -1)
                {
                    mode = candidate;
                    break;
                }
            }
        }
        return mode.ToString();
    }

    /// <summary>
    /// Month of a date string, or of a serial number via ToDateFromSerial. Serials below 1 return
    /// month 1, and a non-date non-number returns the value error.
    /// </summary>
    public string GetMonthOfDate(string text)
    {
        double month;
        DateTime date;
        double serial;
        string evaluated;
        month = 1;
        evaluated = EvaluateToken(text);
        if (DateTime.TryParse(evaluated.Replace(Delimiter, ""), out date) == false)
        {
            if (double.TryParse(EvaluateToken(text), NumberStyles.Any, null, out serial) == false)
            {
                return ErrorMessages[ValueErrorIndex];
            }
            if (serial < 1)
            {
                month = 1;
            }
            else
            {
                // The fractional time part is dropped by the int cast.
                date = this.ToDateFromSerial((int)serial);
                month = date.Month;
            }
        }
        else
        {
            month = date.Month;
        }
        return month.ToString();
    }

    /// <summary>
    /// Evaluates successes, trials and probability in that order and passes them to
    /// BinomialProbability. Any argument that fails to parse returns "0". Counts are truncated, so
    /// 2.9 becomes 2.
    /// </summary>
    public string ComputeWeightedValue(string text)
    {
        double trials, successes, probability;
        double result;
        int i;
        string[] args;
        int count;
        args = SplitArguments(text);
        count = args.GetLength(0);
        if (count != 3)
        {
            return ErrorMessages[CurrentIndex2];
        }
        result = 0d;
        for (i = 0; i < count; i = i + 1)
        {
            args[i] = EvaluateToken(args[i]);
        }
        if (double.TryParse(args[0], NumberStyles.Any, null, out successes) == false)
        {
            return result.ToString();
        }
        if (double.TryParse(args[1], NumberStyles.Any, null, out trials) == false)
        {
            return result.ToString();
        }
        if (double.TryParse(args[2], NumberStyles.Any, null, out probability) == false)
        {
            return result.ToString();
        }
        result = this.BinomialProbability((int)successes, (int)trials, probability);
        return result.ToString();
    }
#pragma warning disable
    /// <summary>
    /// Three or four arguments: x, mean, deviation and an optional flag. RombergIntegrate is used
    /// only when a fourth argument exactly equals trueText. Otherwise NormalDensity is used.
    /// </summary>
    public string ComputeStatistic(string text)
    {
        int flag;
        double cumulative = 0d;
        double x, mean, deviation, result = 0d;
        int i;
        string[] args;
        int count;
        args = SplitArguments(text);
        count = args.GetLength(0);
        if (count != 3 && count != 4)
        {
            return ErrorMessages[CurrentIndex2];
        }
        for (i = 0; i < count; i = i + 1)
        {
            args[i] = EvaluateToken(args[i]);
        }
        // Any unparsable number returns "0" instead of an error message.
        if (double.TryParse(args[0], NumberStyles.Any, null, out x) == false)
        {
            return result.ToString();
        }
        if (double.TryParse(args[1], NumberStyles.Any, null, out mean) == false)
        {
            return result.ToString();
        }
        if (double.TryParse(args[2], NumberStyles.Any, null, out deviation) == false)
        {
            return result.ToString();
        }
        if (count != 3)
        {
            // Compared case-sensitively, unlike FindMinimumMatching, which upper-cases before
            // comparing with trueText.
            if (args[3] == trueText)
            {
                flag = 1;
            }
            else
            {
                flag = 0;
            }
            cumulative = flag;
        }
        if (cumulative != 0)
        {
            result = this.RombergIntegrate(x, mean, deviation);
        }
        else
        {
            result = this.NormalDensity(x, mean, deviation);
        }
        return result.ToString();
    }
#pragma warning restore
}

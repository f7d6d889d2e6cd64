/*
 * Spreadsheet-style worksheet functions, each taking the raw argument text of one call and
 * returning its result as a string. Most split the text with SplitArguments or gather numbers with
 * ParseNumericValues, evaluate each argument through EvaluateFormula and parse the results as
 * doubles. They return either the number as text or an entry from ErrorMessages chosen by an index
 * field. The statistical methods share ComputeStdDev, which returns a deviation and hands back the
 * mean through its out parameter. ReplaceText wraps its text result in Delimiter, and
 * ExtractSecond strips that same delimiter before parsing a date.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

internal partial class FormulaEvaluator2 : IDisposable
{
    #region Conversions
    /// <summary>
    /// Rounds half away from zero. With one argument it rounds to a whole number; with two, the
    /// second sets the number of digits, and negative digits round to the left of the decimal
    /// point. Unparseable values count as 0 because TryParse sets its out value to 0 on failure.
    /// </summary>
    public string RoundValue(string args)
    {
        double d = 0;
        double x;
        string[] str;
        int len;
        x = 0;
        str = SplitArguments(args);
        len = str.GetLength(0);
        // A single argument is evaluated as the whole args text rather than as str[0].
        if (len == 1)
        {
            double.TryParse(EvaluateFormula(args), System.Globalization.NumberStyles.Any, null, out x);
            if (x > 0)
            {
                // The offset moves the value away from zero before Math.Round, so 2.5 becomes
                // 2.9999999999 and rounds to 3; zero gets no offset.
                x += 0.4999999999;
            }
            else if (x < 0)
            {
                x -= 0.4999999999;
            }
            x = Math.Round(x, 0, MidpointRounding.AwayFromZero);
            return String.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), x);
        }
        if (len != 2)
        {
            return ErrorMessages[InvalidValueIndex];
        }
        d = 0;
        double.TryParse(EvaluateFormula(str[0]), System.Globalization.NumberStyles.Any, null, out x);
        double.TryParse(EvaluateFormula(str[1]), System.Globalization.NumberStyles.Any, null, out d);
        // Fractional digit counts are raised to the next integer, so 1.2 becomes 2. Math.Round
        // accepts only 0 to 15 digits, so the cast value must stay in that range.
        d = Math.Ceiling(d);
        if (d >= 0)
        {
            if (x > 0)
            {
                // The offset is scaled to the last kept digit, so with 2 digits it is about 0.005.
                x += 0.4999999999 / Math.Pow(10, d);
            }
            else if (x < 0)
            {
                x -= 0.4999999999 / Math.Pow(10, d);
            }
            x = Math.Round(x, (int)d, MidpointRounding.AwayFromZero);
        }
        else
        {
            if (x > 0)
            {
                // Negative digits shift the value right by 10^-d, round it to a whole number and
                // shift it back. With d = -2, 1250 becomes 12.5, then 12.99999, then 13, and
                // finally 1300.
                x = x / Math.Pow(10, -d) + 0.49999;
            }
            else if (x < 0)
            {
                x = x / Math.Pow(10, -d) - 0.49999;
            }
            x = Math.Round(x, 0, MidpointRounding.AwayFromZero) * Math.Pow(10, -d);
        }
        return String.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), x);
    }
    public string SquareValue(string args)
    {
        string str;
        double x = 0;
        // The argument goes through ComputeSumProduct before squaring, and a result that fails to
        // parse squares as 0.
        str = ComputeSumProduct(args);
        double.TryParse(str, System.Globalization.NumberStyles.Any, null, out x);
        x *= x;
        return x.ToString();
    }
    /// <summary>
    /// Returns the seconds part of a date argument. Text containing Delimiter has it stripped and
    /// is parsed with DateTime.Parse, with no catch on that path. Other text is tried as a date and
    /// then as an OLE Automation date number.
    /// </summary>
    public string ExtractSecond(string args)
    {
        double d;
        DateTime a;
        // If neither parse on the catch path succeeds, the current time's second is returned.
        a = DateTime.Now;
        args = EvaluateFormula(args);
        if (args.IndexOf(Delimiter) > -1)
        {
            args = args.Replace(Delimiter, "");
            a = DateTime.Parse(args);
        }
        else
        {
            try
            {
                a = DateTime.Parse(args);
            }
            catch
            {
                if (double.TryParse(args, System.Globalization.NumberStyles.Any, null, out d))
                {
                    a = DateTime.FromOADate(d);
                }
            }
        }
        return a.Second.ToString();
    }
    /// <summary>
    /// Returns -1, 0 or 1 for the argument's sign by one of three routes: a plain number literal, a
    /// single expression, or a list or range whose first numeric entry decides.
    /// </summary>
    public string ParseSign(string args)
    {
        int sign = 0;
        double x;
        string temp;
        // Only text that does not start with a letter and has no list separator or colon is read
        // as a lone literal; anything else may be a reference or range.
        if (args.Length > 0 && !char.IsLetter(args[0]) && args.IndexOfAny(new char[] { GetListSeparator(), ':' }) == -1)
        {
            // The styles accept signs, thousands separators, exponents and surrounding spaces but
            // no currency symbol or parentheses. Parsing uses the current culture because the
            // provider is null.
            if (!double.TryParse(args, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowTrailingSign |
                System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowThousands |
                System.Globalization.NumberStyles.AllowExponent | System.Globalization.NumberStyles.AllowLeadingWhite |
                System.Globalization.NumberStyles.AllowTrailingWhite, null, out x))
                return ErrorMessages[ParseErrorIndex];
            sign = Math.Sign(x);
            return sign.ToString();
        }
        // Text starting with one of these characters, or containing any of OperatorChars, is
        // evaluated as one expression, with braces turned into parentheses first.
        if (args.Length > 0 && (args[0] == '\u0092' || args[0] == 'u' || args[0] == 'n' || args.IndexOfAny(OperatorChars) > -1))
        {
            args = args.Replace('{', '(');
            args = args.Replace('}', ')');
            try
            {
                temp = EvaluateExpression(args);
            }
            catch (Exception ex)
            {
                // When propagateErrors is set, the stored last error is rethrown instead of
                // returning the exception message.
                if (propagateErrors)
                {
                    if (GetLastError() != null)
                        throw GetLastError();
                }
                return ex.Message;
            }
            if (!double.TryParse(temp, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowTrailingSign |
                System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowThousands |
                System.Globalization.NumberStyles.AllowExponent | System.Globalization.NumberStyles.AllowLeadingWhite |
                System.Globalization.NumberStyles.AllowTrailingWhite, null, out x))
                return ErrorMessages[ParseErrorIndex];
            sign = Math.Sign(x);
            return sign.ToString();
        }
        // Each item from ExpandRange is evaluated in turn. Empty and non-numeric results are
        // skipped and the first numeric one ends the loop, so a range with no numbers returns 0.
        string[] words = ExpandRange(args);
        for (int kk = 0; kk < words.Length; kk++)
        {
            try
            {
                temp = EvaluateFormula(words[kk]);
            }
            catch (Exception ex)
            {
                if (propagateErrors)
                {
                    if (GetLastError() != null)
                        throw GetLastError();
                }
                return ex.Message;
            }
            if (temp.Length <= 0)
                continue;
            if (!double.TryParse(temp, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowTrailingSign |
                System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowThousands |
                System.Globalization.NumberStyles.AllowExponent | System.Globalization.NumberStyles.AllowLeadingWhite |
                System.Globalization.NumberStyles.AllowTrailingWhite, null, out x))
                continue;
            sign = Math.Sign(x);
            break;
        }

        return sign.ToString();
    }

    #endregion
    #region Trigonometric Fuctions
    /// <summary>
    /// Passes Math.Sin as the delegate to ApplyNumericFunction and returns its result as text; the
    /// other one-line wrappers follow the same pattern with their own Math method.
    /// </summary>
    public string ApplySine(string args)
    {
        return ApplyNumericFunction(args,
            new UnaryFunction(Math.Sin)).ToString();
    }

    public string ApplyHyperbolicSine(string args)
    {
        return ApplyNumericFunction(args,
            new UnaryFunction(Math.Sinh)).ToString();
    }

    #endregion
    #region Statistical Fuctions
    /// <summary>
    /// Computes n times the sum of cubed standardized deviations, divided by (n - 1)(n - 2). Fewer
    /// than three values return the invalid-value message, which also keeps both divisors nonzero.
    /// </summary>
    public string Skewness(string args)
    {
        double x;
        double y;
        double result;
        int i;
        double n;
        x = 0;
        y = 0;
        double[] data = ParseNumericValues(args);
        int len = data.GetLength(0);
        if (len >= 3)
        {
            // ComputeStdDev returns the deviation and writes the mean into x, which each term of
            // the loop needs.
            y = ComputeStdDev(data, out x);
            n = 0;
            for (i = 0; i < len; i++)
            {
                n += Math.Pow((data[i] - x) / y, 3);
            }
            result = len * n / (len - 1) / (len - 2);
            return result.ToString();
        }
        else
        {
            return ErrorMessages[InvalidValueIndex];
        }
    }

    /// <summary>
    /// Returns (first - second) / third after evaluating all three arguments. Any argument that
    /// does not parse gives the invalid-value message, and a third argument of 0 yields an infinity
    /// or NaN text from double division.
    /// </summary>
    public string ComputeRatio(string args)
    {
        string[] str;
        int len;
        str = SplitArguments(args);
        len = str.GetLength(0);
        if (len != 3)
        {
            return ErrorMessages[ArgumentErrorIndex2];
        }
        double x;
        double y;
        double n;
        double result;
        int i;
        result = 0;
        i = 0;
        while (i < len)
        {
            str[i] = EvaluateFormula(str[i]);
            i++;
        }
        if (!double.TryParse(str[0], System.Globalization.NumberStyles.Any, null, out x))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        if (!double.TryParse(str[1], System.Globalization.NumberStyles.Any, null, out y))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        if (!double.TryParse(str[2], System.Globalization.NumberStyles.Any, null, out n))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        result = (x - y) / n;
        return result.ToString();
    }
    /// <summary>
    /// Least-squares slope with y values first and x values second: the sum of (x - mean x)(y -
    /// mean y) over the sum of (x - mean x) squared. Both lists must be the same length and hold at
    /// least three values. If every x is equal, both sums are 0 and the result is NaN.
    /// </summary>
    public string RegressionSlope(string args)
    {
        double[] y;
        double[] x;
        int n;
        double num1, num2;
        double ex, ey, r;
        int i;
        string[] str;
        int len;
        str = SplitArguments(args);
        len = str.GetLength(0);
        if (len != 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        y = ParseNumericValues(str[0]);
        x = ParseNumericValues(str[1]);
        n = x.GetLength(0);
        if (n != y.GetLength(0))
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        if (n <= 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        ey = 0;
        ex = 0;
        for (i = 0; i < n; i++)
        {
            ey += y[i];
            ex += x[i];
        }
        ey /= n;
        ex /= n;
        num1 = 0;
        num2 = 0;
        for (i = 0; i < n; i++)
        {
            r = x[i] - ex;
            num1 += r * (y[i] - ey);
            num2 += r * r;
        }
        r = num1 / num2;
        return r.ToString();
    }
    /// <summary>
    /// Returns the k-th smallest value, where k is the second argument and must be a whole number
    /// from 1 to the count of values. For values 5, 1, 3 and k = 2 the sorted array is 1, 3, 5 and
    /// the result is 3.
    /// </summary>
    public string KthSmallest(string args)
    {
        string[] str;
        int len;
        double y;
        double[] x;
        int n;
        str = SplitArguments(args);
        len = str.GetLength(0);
        if (len != 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        string temp = EvaluateFormula(str[1]);
        n = 1;
        // NumberStyles.Integer rejects a decimal point, so 2.5 gives the invalid-value message
        // instead of being truncated.
        if (!double.TryParse(temp, System.Globalization.NumberStyles.Integer, null, out y))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        n = (int)y;
        x = ParseNumericValues(str[0]);
        if (n < 1)
        {
            return ErrorMessages[InvalidValueIndex];
        }
        if (n > x.GetLength(0))
        {
            return ErrorMessages[InvalidValueIndex];
        }
        // Sorting the parsed array in place is what makes index n - 1 the k-th smallest.
        Array.Sort(x);
        return x[n - 1].ToString();
    }

    public string ApplySquareRoot(string args)
    {
        return ApplyNumericFunction(args,
            new UnaryFunction(Math.Sqrt)).ToString();
    }

    /// <summary>
    /// Same arithmetic as ComputeRatio, (x - m) / s, but a failed parse returns 0 instead of an
    /// error message.
    /// </summary>
    public string ComputeRatioOfSums(string args)
    {
        double x, m, s;
        int i;
        string[] str;
        int len;
        str = SplitArguments(args);
        len = str.GetLength(0);
        if (len != 3)
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        double result = 0;
        for (i = 0; i < len; i++)
        {
            str[i] = EvaluateFormula(str[i]);
        }
        if (!double.TryParse(str[0], System.Globalization.NumberStyles.Any, null, out x))
        {
            return result.ToString();
        }
        if (!double.TryParse(str[1], System.Globalization.NumberStyles.Any, null, out m))
        {
            return result.ToString();
        }
        if (!double.TryParse(str[2], System.Globalization.NumberStyles.Any, null, out s))
        {
            return result.ToString();
        }
        result = (x - m) / s;
        return result.ToString();
    }

    /// <summary>
    /// With two or more values, the deviation from ComputeStdDev is returned and the mean it writes
    /// out is discarded.
    /// </summary>
    public string StandardDeviation(string args)
    {
        double[] values = ParseNumericValues(args);

        if (values.GetLength(0) < 2)
        {
            return ErrorMessages[InvalidValueIndex];
        }

        double mean = 0;

        return this.ComputeStdDev(values,
                out mean).ToString();
    }

    /// <summary>
    /// Differs from StandardDeviation only in reading values through ParseValuesWithBooleans.
    /// </summary>
    public string SampleStandardDeviation(string args)
    {
        double[] values = ParseValuesWithBooleans(args);

        if (values.GetLength(0) < 2)
        {
            return ErrorMessages[InvalidValueIndex];
        }

        double mean = 0;

        return this.ComputeStdDev(values,
                out mean).ToString();
    }

    /// <summary>
    /// Scales the ComputeStdDev result by sqrt(n - 1) / sqrt(n); with four values the factor is
    /// sqrt(3) / 2, about 0.866.
    /// </summary>
    public string StandardError(string args)
    {
        double[] values = ParseNumericValues(args);

        int len = values.GetLength(0);

        if (len < 2)
        {
            return ErrorMessages[InvalidValueIndex];
        }

        double mean = 0;

        double deviation = this.ComputeStdDev(values,
                out mean
                );

        return (deviation * Math.Sqrt(len - 1) / Math.Sqrt(len))
            .ToString();
    }

    /// <summary>
    /// Same scaling as StandardError, with values read through ParseValuesWithBooleans.
    /// </summary>
    public string SampleStandardError(string args)
    {
        double[] values = ParseValuesWithBooleans(args);

        int len = values.GetLength(0);

        if (len < 2)
        {
            return ErrorMessages[InvalidValueIndex];
        }

        double mean = 0;

        double deviation = this.ComputeStdDev(values,
                out mean
                );

        return (deviation * Math.Sqrt(len - 1) / Math.Sqrt(len))
            .ToString();
    }
    #endregion
    #region Function Library
    /// <summary>
    /// Standard error of a least-squares fit, with y values first and x values second: sqrt((Syy -
    /// Sxy squared / Sxx) / (n - 2)), where the sums are products of deviations from the means. At
    /// least three values are required so that n - 2 is positive, and both lists must be the same
    /// length.
    /// </summary>
    public string RegressionStandardError(string args)
    {
        double[] y;
        double[] x;
        int n;
        double sxy, sxx, syy;
        double ex, ey, dx, dy, result;
        int i;
        string[] str;
        int len;
        str = SplitArguments(args);
        len = str.GetLength(0);
        if (len != 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        y = ParseNumericValues(str[0]);
        x = ParseNumericValues(str[1]);
        n = x.GetLength(0);
        if (n <= 2)
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        if (n != y.GetLength(0))
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        ex = 0;
        ey = 0;
        for (i = 0; i < n; i++)
        {
            ex += x[i];
            ey += y[i];
        }
        ex /= n;
        ey /= n;
        sxy = 0;
        sxx = 0;
        syy = 0;
        for (i = 0; i < n; i++)
        {
            dx = x[i] - ex;
            dy = y[i] - ey;
            sxy += dx * dy;
            sxx += dx * dx;
            syy += dy * dy;
        }
        result = Math.Sqrt((syy - sxy * sxy / sxx) / (n - 2));
        return result.ToString();
    }
    /// <summary>
    /// With three arguments, every occurrence of the second text in the first is replaced by the
    /// third; a fourth argument n replaces only the n-th occurrence. Each text is evaluated and
    /// passed through UnwrapName, and the result is wrapped in Delimiter.
    /// </summary>
    public string ReplaceText(string args)
    {
        string x;
        string y;
        string r;
        string temp;
        double d;
        int i, j;

        string[] str = SplitArguments(args);
        if (str.Length != 3 && str.Length != 4)
        {
            return ErrorMessages[DefaultErrorIndex];
        }
        x = UnwrapName(EvaluateFormula(str[0]));
        y = UnwrapName(EvaluateFormula(str[1]));
        r = UnwrapName(EvaluateFormula(str[2]));
        if (str.Length == 3)
        {
            x = x.Replace(y, r);
            return Delimiter + x + Delimiter;
        }
        temp = EvaluateFormula(str[3]);
        d = 0;
        // A fourth argument that is not a whole number leaves the text unchanged.
        if (double.TryParse(temp, System.Globalization.NumberStyles.Integer, null, out d))
        {
            i = (int)d;
            j = -1;
            // Each search starts one character after the last match, so overlapping matches count.
            // For text aaa, search aa and n = 2, matches are found at 0 and 1 and the replacement
            // goes at 1.
            while (i > 0 && (j = x.IndexOf(y, j + 1)) > -1)
            {
                i--;
            }
            // If n is 0 or less, or there are fewer than n matches, the text is returned
            // unchanged.
            if (i == 0 && j > -1)
            {
                x = x.Substring(0, j) + r + x.Substring(j + y.Length);
            }
        }
        return Delimiter + x + Delimiter;
    }
    #endregion
}

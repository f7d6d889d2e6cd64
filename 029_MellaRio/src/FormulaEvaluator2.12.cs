/*
 * Evaluates spreadsheet-style worksheet functions, each taking its raw argument text in A_0 and
 * returning its result as a string. Most methods split that text with SplitArguments and pass each
 * piece through EvaluateFormula, which may recurse back into these functions. Arguments containing
 * a colon are expanded with ExpandRange into cell references, which are evaluated one at a time.
 * Failures come back as strings, either an entry from ErrorMessages or an exception message,
 * unless propagateErrors is set and GetLastError holds an exception to rethrow. The results rely
 * on the shared members Delimiter, TrueText and the ErrorMessages table.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator2: IDisposable {
    /// <summary>
    /// Returns the largest value among all arguments and range cells, or an empty string when none
    /// produced non-empty text.
    /// </summary>
    public string EvaluateMaximum(string A_0) {
        // Float plus these flags accepts thousands separators and a trailing sign under the
        // current culture, so "1,200-" parses as -1200.
        NumberStyles styles = NumberStyles.Float | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands;
        // double.MinValue works as a "nothing counted yet" sentinel, which is tested after the
        // loop.
        double maximum = double.MinValue;
        this.UnquoteName(ref A_0);
        string[] arguments = SplitArguments(A_0);
        foreach (string argument in arguments) {
            string text;
            double value;
            // A colon marks a range such as A1:B3, which is expanded into individual cell
            // references.
            if (argument.IndexOf(':') > -1) {
                string[] cells = ExpandRange(argument);
                foreach (string cell in cells) {
                    try {
                        text = EvaluateFormula(cell);
                    }
                    catch (Exception ex) {
                        // With propagateErrors on and a recorded error, that error is rethrown;
                        // otherwise the exception message becomes the whole function's result and
                        // stops the scan.
                        if (propagateErrors && GetLastError() != null) {
                            throw GetLastError();
                        }
                        return ex.Message;
                    }
                    if (text.Length > 0) {
                        // Non-empty text counts even when it is not numeric: TryParse leaves 0 on
                        // failure, so "abc" counts as 0 and TrueText counts as 1.
                        value = 0d;
                        if (text.ToUpper() == TrueText) {
                            value = 1d;
                        }
                        else {
                            double.TryParse(text, styles, null, out value);
                        }
                        maximum = Math.Max(maximum, value);
                    }
                }
            }
            else {
                try {
                    text = EvaluateFormula(argument);
                }
                catch (Exception ex) {
                    if (propagateErrors && GetLastError() != null) {
                        throw GetLastError();
                    }
                    return ex.Message;
                }
                if (text.Length > 0) {
                    value = 0d;
                    if (text.ToUpper() == TrueText) {
                        value = 1d;
                    }
                    else {
                        double.TryParse(text, styles, null, out value);
                    }
                    maximum = Math.Max(maximum, value);
                }
            }
        }
        // Reached only when no argument yielded non-empty text, so the function returns an empty
        // string rather than double.MinValue.
        if (maximum == double.MinValue) {
            return "";
        }
        return maximum.ToString();
    }
    /// <summary>
    /// Sorts the values from ParseNumericValues and takes the middle one, or the mean of the two
    /// middle ones when the count is even.
    /// </summary>
    public string EvaluateMedian(string A_0) {
        double[] values = ParseNumericValues(A_0);
        Array.Sort(values);
        int middle = values.GetLength(0) / 2;
        string result = "";
        // Example: {3,1,4,2} sorts to {1,2,3,4}, middle is 2, giving (3+2)/2 = 2.5; {5,1,3} gives
        // the single middle value 3.
        if (values.GetLength(0) % 2 != 1) {
            double average = (values[middle] + values[middle - 1]) / 2d;
            result = average.ToString();
        }
        else {
            result = values[middle].ToString();
        }
        return result;
    }
    /// <summary>
    /// Expects exactly three arguments: source text, start position and length. It returns a
    /// substring, keeping the delimiters when the source was delimited.
    /// </summary>
    public string ResolveReference2(string A_0) {
        string[] arguments = SplitArguments(A_0);
        int count = arguments.GetLength(0);
        if (count != 3) {
            return ErrorMessages[DefaultErrorIndex];
        }
        string text = EvaluateFormula(arguments[0]);
        // Delimited text carries a leading delimiter at index 0, which shifts where a 1-based
        // start lands.
        bool quoted = text.StartsWith(Delimiter) && text.EndsWith(Delimiter);
        string number = EvaluateFormula(arguments[2]);
        // int.Parse throws on non-integer text, and nothing here catches it.
        int length = int.Parse(number);
        // When the raw start argument contains the string from RecordTableEnumerator.b with 5,
        // that same string is returned without evaluating the start.
        if (arguments[1].IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) > -1) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        }
        number = EvaluateFormula(arguments[1]);
        int start = int.Parse(number);
        // Example with plain "hello", start 2, length 3: index 1 gives "ell". For D+"hello"+D the
        // offset is 0, so index 2 gives "ell" again, and it is then rewrapped as D+"ell"+D.
        int offset = quoted ? 0 : -1;
        int index = start + offset;
        // The bound check counts the closing delimiter as part of the text, so a delimited source
        // allows one more character.
        if (index + length > text.Length) {
            return ErrorMessages[InvalidValueIndex];
        }
        text = text.Substring(index, length);
        if (quoted) {
            if (!text.StartsWith(Delimiter)) {
                text = Delimiter + text;
            }
            if (!text.EndsWith(Delimiter)) {
                text += Delimiter;
            }
        }
        return text;
    }
    /// <summary>
    /// Unlike EvaluateMaximum, only text that parses as a number counts here, so TrueText and
    /// non-numeric cells are skipped.
    /// </summary>
    public string EvaluateMinimum(string A_0) {
        NumberStyles styles = NumberStyles.Float | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands;
        double minimum = double.MaxValue;
        this.UnquoteName(ref A_0);
        string[] arguments = SplitArguments(A_0);
        foreach (string argument in arguments) {
            string text;
            double value;
            if (argument.IndexOf(':') > -1) {
                string[] cells = ExpandRange(argument);
                foreach (string cell in cells) {
                    try {
                        text = EvaluateFormula(cell);
                    }
                    catch (Exception ex) {
                        if (propagateErrors && GetLastError() != null) {
                            throw GetLastError();
                        }
                        return ex.Message;
                    }
                    if (text.Length > 0 && double.TryParse(text, styles, null, out value)) {
                        minimum = Math.Min(minimum, value);
                    }
                }
            }
            else {
                try {
                    // An empty argument is replaced by the string from RecordTableEnumerator.b
                    // with 8 instead of being evaluated, and is then filtered by the same numeric
                    // test.
                    text = argument == "" ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) : EvaluateFormula(argument);
                }
                catch (Exception ex) {
                    if (propagateErrors && GetLastError() != null) {
                        throw GetLastError();
                    }
                    return ex.Message;
                }
                if (text.Length > 0 && double.TryParse(text, styles, null, out value)) {
                    minimum = Math.Min(minimum, value);
                }
            }
        }
        // double.MaxValue is the "nothing counted" sentinel, so the result is an empty string when
        // no argument parsed.
        if (minimum == double.MaxValue) {
            return "";
        }
        return minimum.ToString();
    }
    /// <summary>
    /// Same scan as EvaluateMaximum but keeps the smallest value: TrueText counts as 1, and
    /// non-empty non-numeric text counts as 0.
    /// </summary>
    public string EvaluateMinimumAlternate(string A_0) {
        NumberStyles styles = NumberStyles.Float | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands;
        double minimum = double.MaxValue;
        this.UnquoteName(ref A_0);
        string[] arguments = SplitArguments(A_0);
        foreach (string argument in arguments) {
            string text;
            double value;
            if (argument.IndexOf(':') > -1) {
                string[] cells = ExpandRange(argument);
                foreach (string cell in cells) {
                    try {
                        text = EvaluateFormula(cell);
                    }
                    catch (Exception ex) {
                        if (propagateErrors && GetLastError() != null) {
                            throw GetLastError();
                        }
                        return ex.Message;
                    }
                    if (text.Length > 0) {
                        value = 0d;
                        if (text.ToUpper() == TrueText) {
                            value = 1d;
                        }
                        else {
                            double.TryParse(text, styles, null, out value);
                        }
                        minimum = Math.Min(minimum, value);
                    }
                }
            }
            else {
                try {
                    text = EvaluateFormula(argument);
                }
                catch (Exception ex) {
                    if (propagateErrors && GetLastError() != null) {
                        throw GetLastError();
                    }
                    return ex.Message;
                }
                if (text.Length > 0) {
                    value = 0d;
                    if (text.ToUpper() == TrueText) {
                        value = 1d;
                    }
                    else {
                        double.TryParse(text, styles, null, out value);
                    }
                    minimum = Math.Min(minimum, value);
                }
            }
        }
        if (minimum == double.MaxValue) {
            return "";
        }
        return minimum.ToString();
    }
    /// <summary>
    /// Returns the minute of a date given as date text, delimited date text or a numeric serial. It
    /// falls back to the current time's minute when neither parse succeeds.
    /// </summary>
    public string GetMinuteOfDate(string A_0) {
        DateTime date = DateTime.Now;
        A_0 = EvaluateFormula(A_0);
        // Delimited input goes straight to DateTime.Parse, so an unparsable delimited string
        // throws instead of falling back.
        if (A_0.IndexOf(Delimiter) > -1) {
            A_0 = A_0.Replace(Delimiter, "");
            date = DateTime.Parse(A_0);
        }
        else {
            try {
                date = DateTime.Parse(A_0);
            }
            catch {
                double serial;
                // A serial is read as an OLE Automation date, where the fraction is the time of
                // day: 0.5 is 12:00, giving minute 0.
                if (double.TryParse(A_0, NumberStyles.Any, null, out serial)) {
                    date = DateTime.FromOADate(serial);
                }
            }
        }
        int minute = date.Minute;
        return minute.ToString();
    }
    /// <summary>
    /// Takes a range of cash flows plus finance and reinvestment rates and returns the modified
    /// internal rate of return.
    /// </summary>
    public string CalculateGeometricGrowth(string A_0) {
        string[] arguments = SplitArguments(A_0);
        int count = arguments.GetLength(0);
        if (count != 3) {
            return ErrorMessages[DefaultErrorIndex];
        }
        double result = 0d;
        double financeRate = 0.1;
        double reinvestRate = 0.1;
        // A failed TryParse leaves the rate at 0, not at the 0.1 it was initialised to.
        double.TryParse(EvaluateFormula(arguments[1]), NumberStyles.Any, null, out financeRate);
        double.TryParse(EvaluateFormula(arguments[2]), NumberStyles.Any, null, out reinvestRate);
        string range = arguments[0];
        arguments = ExpandRange(range);
        count = arguments.GetLength(0);
        double[] values = new double[count];
        int index = 0;
        foreach (string cell in arguments) {
            double value;
            // Cells that do not parse stay 0 in values and so fall into the negative branch, where
            // they add nothing.
            if (double.TryParse(EvaluateFormula(cell), NumberStyles.Any, null, out value)) {
                values[index] = value;
            }
            index++;
        }
        double positive = 0d;
        double negative = 0d;
        double reinvestFactor = 1d;
        double financeFactor = 1d + financeRate;
        // Positive flows are discounted by the reinvest factor, which grows each step, and
        // non-positive flows by the finance factor, which lags one step behind.
        for (index = 0; index < count; index++) {
            reinvestFactor *= 1d + reinvestRate;
            if (values[index] > 0d) {
                positive += values[index] / reinvestFactor;
            }
            else {
                negative += values[index] / financeFactor;
            }
            financeFactor *= 1d + financeRate;
        }
        positive = -positive * reinvestFactor;
        negative *= 1d + financeRate;
        // Example: flows {-100, 110} at 0.1 and 0.1 give negative -90.909 scaled to -100 and
        // positive 90.909 scaled to -110, so (1.1)^(1/1) - 1 = 0.1.
        result = Math.Pow(positive / negative, 1d / (count - 1d)) - 1d;
        return result.ToString();
    }
    /// <summary>
    /// Integer remainder of the first argument by the second. C# gives the result the dividend's
    /// sign (-7 mod 3 is -1), and a zero divisor throws DivideByZeroException.
    /// </summary>
    public string EvaluateModulo(string A_0) {
        string[] arguments = SplitArguments(A_0);
        string dividend = arguments[0];
        string divisor = arguments[1];
        dividend = EvaluateFormula(dividend);
        divisor = EvaluateFormula(divisor);
        return (int.Parse(dividend) % int.Parse(divisor)).ToString();
    }
    /// <summary>
    /// Returns the most repeated value. Ties are broken by whichever tied value appears first in
    /// the unsorted input.
    /// </summary>
    public string EvaluateMode(string A_0) {
        double[] values = ParseNumericValues(A_0);
        // Array.Sort works in place, so a copy keeps the input order for tie-breaking.
        double[] original = values.Clone() as double[];
        int count = values.GetLength(0);
        // With fewer than two values no repeat is possible, so the string from
        // RecordTableEnumerator.b with 10 is returned.
        if (count <= 1) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        }
        Array.Sort(values);
        ArrayList modes = new ArrayList();
        double mode = double.NaN;
        int run = 0;
        int best = 0;
        // run counts repeats beyond the first occurrence, so a value seen three times ends with
        // run 2. Each finished run is compared when the next distinct value appears.
        for (int index = 1; index < count; index++) {
            if (values[index] == values[index - 1]) {
                run++;
                continue;
            }
            if (run > best) {
                best = run;
                mode = values[index - 1];
                modes.Clear();
                modes.Add(mode);
            }
            else if (run == best) {
                modes.Add(values[index - 1]);
            }
            run = 0;
        }
        // The final run has no following distinct value to trigger the in-loop check, so it is
        // compared here.
        if (run > best) {
            best = run;
            mode = values[count - 1];
            modes.Clear();
            modes.Add(mode);
        }
        // best stays 0 when every value is distinct; any single values collected while best was 0
        // are discarded by this return.
        if (best <= 0) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        }
        if (run == best) {
            modes.Add(values[count - 1]);
        }
        // Example: {3,1,3,1} sorts to {1,1,3,3}, both have run 1, modes becomes {1,3}, and the
        // first match in the original order gives 3.
        if (modes.Count > 1) {
            foreach (double value in original) {
                if (modes.IndexOf(value) > -1) {
                    mode = value;
                    break;
                }
            }
        }
        return mode.ToString();
    }
    /// <summary>
    /// Returns the month number from date text or from a numeric serial, which is truncated to a
    /// whole day.
    /// </summary>
    public string GetMonthFromDate(string A_0) {
        double month = 1d;
        string text = EvaluateFormula(A_0);
        DateTime date;
        if (DateTime.TryParse(text.Replace(Delimiter, ""), out date)) {
            month = date.Month;
        }
        else {
            double serial;
            // The fallback evaluates A_0 again without removing delimiters, and a non-numeric
            // result gives the InvalidValueIndex error text.
            if (!double.TryParse(EvaluateFormula(A_0), NumberStyles.Any, null, out serial)) {
                return ErrorMessages[InvalidValueIndex];
            }
            // Serials below 1 bypass DateFromSerial and report month 1, so 0.5 yields 1.
            if (serial < 1d) {
                month = 1d;
            }
            else {
                date = this.DateFromSerial((int)serial);
                month = date.Month;
            }
        }
        return month.ToString();
    }
}

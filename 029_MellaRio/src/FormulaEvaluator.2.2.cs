/*
 * Spreadsheet-style functions for a formula evaluator: each public method takes the raw argument
 * text of one function, evaluates every operand with EvaluateToken and returns the result as a
 * string. Multi-argument functions split the text with SplitArguments, and any argument containing
 * ':' is treated as a range and expanded into cell references with ExpandRangeReferences. Numeric
 * and domain failures come back as entries of ErrorMessages rather than exceptions. Exceptions
 * raised while evaluating an operand are rethrown through GetLastError when ThrowOnError is set,
 * and otherwise their message becomes the function's result. InvalidateKey keeps the two
 * dependency caches in step when a name is dropped.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable
{
    internal void InvalidateKey(string key)
    {
        // NameCache maps a name to a table whose keys are cell keys, and CellCache maps each cell
        // key back to a list of names; both sides must be updated together. An unknown name is a
        // no-op.
        Hashtable table = (Hashtable)NameCache()[key];
        if (table != null)
        {
            foreach (object item in table.Keys)
            {
                string cellKey = item as string;
                // Each cell key listed under the name is expected to have a list in CellCache,
                // because the result is dereferenced without a null check.
                ArrayList list = CellCache()[cellKey] as ArrayList;
                list.Remove(key);
                // A cell whose last name was just removed loses its entry entirely, so CellCache
                // never keeps empty lists.
                if (list.Count == 0)
                    CellCache().Remove(cellKey);
            }
            // The name entry is removed only after the loop, because its table is what the loop
            // enumerates.
            NameCache().Remove(key);
        }
    }


    internal void ResetError()
    {
        LastError = null;
    }


    internal int ColumnLetterToNumber(string columnName)
    {
        int index = 0;
        int result = 0;
        columnName = columnName.ToUpper(CultureInfo.InvariantCulture);
        // A leading "!sheet!" prefix is skipped up to and past the second '!'. For "!Data!C5" the
        // index lands on 'C', letters stop at '5', and the result is 3.
        if (index < columnName.Length && columnName[index] == '!')
        {
            index++;
            while (index < columnName.Length && columnName[index] != '!')
                index++;
            index++;
        }
        while (index < columnName.Length && char.IsLetter(columnName[index]))
        {
            // Letters are read as bijective base 26 with A=1. For "AB" that gives 1, then 1*26+2 =
            // 28.
            result = result * 26 + columnName[index] - 'A' + 1;
            index++;
        }
        // Input with no letters after the prefix, such as "5" or "", leaves 0 and is rejected.
        if (result == 0)
            throw new ArgumentException(ErrorMessages[CurrentErrorIndex]);
        return result;
    }


    /// <summary>
    /// Computes n choose k as (k+1)*...*n divided by (n-k)!. For k=2, n=5 that is 3*4*5=60 over
    /// 2*3=6, giving 10. When k equals n both loops are empty and the result is 1.
    /// </summary>
    private double ComputeCombination(int k, int n)
    {
        double numerator = 1d;
        for (int i = k + 1; i <= n; i++)
            numerator *= i;

        double denominator = 1d;
        for (int i = 2; i <= n - k; i++)
            denominator *= i;

        return numerator / denominator;
    }


    public string ComputeAbs(string a)
    {
        return EvaluateOperand(a, new DoubleFunction(Math.Abs)).ToString();
    }


    public string ComputeArcCosine(string a)
    {
        return EvaluateOperand(a, new DoubleFunction(Math.Acos)).ToString();
    }


    public string ComputeInverseCosh(string a)
    {
        // Values smaller than 1 can not be used in ACOSH function 
        double result;
        if (Double.TryParse(EvaluateToken(a), NumberStyles.Any, null, out result))
        {
            // Written as a negated comparison so that NaN, which fails every comparison, is also
            // rejected.
            if (!(result >= 1))
                return ErrorMessages[ValueErrorIndex];

            // ACOSH is computed as ln(x+sqrt(x*x-1)); x=1 gives ln(1)=0.
            result = Math.Log(result + Math.Sqrt(result * result - 1));
            return result.ToString();
        }
        else
            return ErrorMessages[ValueErrorIndex];
    }


    /// <summary>
    /// Every argument is evaluated, with no short-circuit, and the result is trueText only if every
    /// value counts as true. A value counts as true when it equals trueText or parses as a nonzero
    /// number, so "2" is true and "0" is false. The first evaluation error ends the call.
    /// </summary>
    public string EvaluateLogicalAnd(string output)
    {
        string buffer;
        string[] parts, outputs;
        bool buf = true;
        double d;

        UnquoteText(ref output);
        outputs = SplitArguments(output);
        foreach (string s in outputs)
        {
            if (s.IndexOf(':') > -1)
            {
                parts = ExpandRangeReferences(s);
                foreach (string item in parts)
                {
                    try
                    {
                        buffer = EvaluateToken(item);
                    }
                    catch (Exception exc)
                    {
                        if (ThrowOnError)
                        {
                            if (GetLastError() != null)
                                throw GetLastError();
                        }
                        return exc.Message;
                    }
                    // Empty cells inside a range are combined as bool.Parse(trueText), so they
                    // leave the result unchanged as long as that text parses as true.
                    if (buffer.Equals(String.Empty))
                        buf &= bool.Parse(trueText);
                    else
                        buf &= buffer == trueText || (Double.TryParse(buffer, NumberStyles.Any, null, out d) && !(d == 0));
                }
            }
            else
            {
                try
                {
                    buffer = EvaluateToken(s);
                }
                catch (Exception exc)
                {
                    if (ThrowOnError)
                    {
                        if (GetLastError() != null)
                            throw GetLastError();
                    }
                    return exc.Message;
                }
                // A standalone argument that evaluates to empty text neither equals trueText nor
                // parses, so it makes the result false, unlike an empty cell inside a range.
                buf &= buffer == trueText || (Double.TryParse(buffer, NumberStyles.Any, null, out d) && !(d == 0));
            }
        }
        return buf ? trueText : falseText;
    }


    public string ComputeArcSine(string a)
    {
        return EvaluateOperand(a, new DoubleFunction(Math.Asin)).ToString();
    }


    public string ComputeInverseSinh(string a)
    {
        double result;
        if (Double.TryParse(EvaluateToken(a), NumberStyles.Any, null, out result))
        {
            // Evaluated on |x| and then given x's sign, so that ASINH(-x) = -ASINH(x); x=0 gives
            // 0.
            result = Math.Sign(result) * Math.Log(Math.Abs(result) + Math.Sqrt(result * result + 1));
            return result.ToString();
        }
        else
            return ErrorMessages[ValueErrorIndex];
    }


    public string ComputeArcTangent(string a)
    {
        return EvaluateOperand(a, new DoubleFunction(Math.Atan)).ToString();
    }


    public string ComputeArcTangent2(string x)
    {
        string[] parts = SplitArguments(x);

        // Exactly two arguments are required.
        if (parts.GetLength(0) != 2)
        {
            return ErrorMessages[ErrorIndex2];
        }

        double a, b;
        if (Double.TryParse(EvaluateToken(parts[0]), NumberStyles.Any, null, out a) &&
            Double.TryParse(EvaluateToken(parts[1]), NumberStyles.Any, null, out b))
        {
            // The first argument is taken as x and the second as y, matching Math.Atan2(y, x). For
            // "1;1" the result is pi/4.
            double result = Math.Atan2(b, a);
            return result.ToString();
        }
        else
            return ErrorMessages[ValueErrorIndex];
    }


    public string ComputeInverseTanh(string x)
    {
        double a;
        if (Double.TryParse(EvaluateToken(x), NumberStyles.Any, null, out a))
        {
            double ex = Math.Abs(a);
            // ATANH is defined only for |x| < 1, and both 1 and -1 are rejected. For x=0.5 the
            // result is 0.5*ln(1.5/0.5) = 0.5*ln 3, about 0.549.
            if (ex < 1)
            {
                a = 0.5 * Math.Sign(a) * Math.Log((1 + ex) / (1 - ex));
                return a.ToString();
            }
            else
                return ErrorMessages[ValueErrorIndex];
        }
        else
            return ErrorMessages[ValueErrorIndex];
    }


    /// <summary>
    /// The first pass collects numeric values and their sum, and the second averages their distance
    /// from the mean. Text and empty values are skipped. For 1, 2, 3, 6 the mean is 3, the
    /// deviations are 2, 1, 0, 3, and the result is 6/4 = 1.5. With no numeric values the result is
    /// "0".
    /// </summary>
    public string ComputeMeanAbsoluteDeviation(string output)
    {
        double summ = 0;
        double cellValue;
        string buffer;
        string[] buf;
        // The values are kept because the mean is known only after every argument has been
        // evaluated.
        ArrayList list = new ArrayList();
        UnquoteText(ref output);
        string[] parts = SplitArguments(output);
        foreach (string s in parts)
        {
            if (s.IndexOf(':') > -1)
            {
                buf = ExpandRangeReferences(s);
                foreach (string item in buf)
                {
                    try
                    {
                        buffer = EvaluateToken(item);
                    }
                    catch (Exception exc)
                    {
                        if (ThrowOnError)
                        {
                            if (GetLastError() != null)
                                throw GetLastError();
                        }
                        return exc.Message;
                    }
                    if (buffer.Length > 0 && Double.TryParse(buffer, NumberStyles.Any, null, out cellValue))
                    {
                        summ += cellValue;
                        list.Add(cellValue);
                    }
                }
            }
            else
            {
                try
                {
                    buffer = EvaluateToken(s);
                }
                catch (Exception exc)
                {
                    if (ThrowOnError)
                    {
                        if (GetLastError() != null)
                            throw GetLastError();
                    }
                    return exc.Message;
                }
                if (buffer.Length > 0 && Double.TryParse(buffer, NumberStyles.Any, null, out cellValue))
                {
                    summ += cellValue;
                    list.Add(cellValue);
                }
            }
        }
        if (list.Count > 0)
        {
            double mean = summ / list.Count;
            summ = 0;
            for (int i = 0; i < list.Count; i++)
            {
                summ += Math.Abs((double)list[i] - mean);
            }
            summ /= list.Count;
        }
        return summ.ToString();
    }


    /// <summary>
    /// Unlike ComputeAverage, every non-empty value counts toward the divisor, including text. Text
    /// adds 0 to the sum, except that with IgnoreBlanks set a value whose lowercase form equals the
    /// comparison string adds 1. For "4", "abc", "" the count is 2 and the result is 2.
    /// </summary>
    public string ComputeMean(string output)
    {
        double sum = 0, cellValue;
        double count = 0d;
        string buf;
        UnquoteText(ref output);
        string[] parts = SplitArguments(output);
        foreach (string s in parts)
        {
            if (s.IndexOf(':') > -1)
            {
                string[] list2 = ExpandRangeReferences(s);
                foreach (string item in list2)
                {
                    try
                    {
                        buf = EvaluateToken(item);
                    }
                    catch (Exception exc)
                    {
                        if (ThrowOnError)
                        {
                            if (GetLastError() != null)
                                throw GetLastError();
                        }
                        return exc.Message;
                    }
                    if (buf.Length > 0)
                    {
                        count++;
                        if (Double.TryParse(buf, NumberStyles.Any, null, out cellValue))
                            sum += cellValue;
                        else if (IgnoreBlanks && buf.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)))
                            sum++;
                    }
                }
            }
            else
            {
                try
                {
                    buf = EvaluateToken(s);
                }
                catch (Exception exc)
                {
                    if (ThrowOnError)
                    {
                        if (GetLastError() != null)
                            throw GetLastError();
                    }
                    return exc.Message;
                }
                if (buf.Length > 0)
                {
                    count++;
                    if (Double.TryParse(buf, NumberStyles.Any, null, out cellValue))
                        sum += cellValue;
                    else if (IgnoreBlanks && buf.ToLower().Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19)))
                        sum++;
                }
            }
        }

        // With no non-empty values the division is skipped and "0" is returned.
        if (count > 0)
            sum /= count;
        return sum.ToString();
    }


    /// <summary>
    /// Only values that parse as numbers are summed and counted, so text and empty cells do not
    /// lower the average. For "10", "x", "20" the result is 15.
    /// </summary>
    public string ComputeAverage(string components)
    {
        string buf;
        double sum = 0, cellValue;
        UnquoteText(ref components);
        string[] parts = SplitArguments(components);
        int count = 0;
        foreach (string s in parts)
        {
            if (s.IndexOf(':') > -1)
            {
                string[] elements = ExpandRangeReferences(s);
                foreach (string el in elements)
                {
                    try
                    {
                        buf = EvaluateToken(el);
                    }
                    catch (Exception exc)
                    {
                        if (ThrowOnError)
                        {
                            if (GetLastError() != null)
                                throw GetLastError();
                        }
                        return exc.Message;
                    }
                    // The styles are narrower than NumberStyles.Any, so currency symbols and
                    // parenthesised negatives are not treated as numbers here.
                    if (buf.Length > 0 && Double.TryParse(buf, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out cellValue))
                    {
                        sum += cellValue;
                        count++;
                    }
                }
            }
            else
            {
                try
                {
                    buf = EvaluateToken(s);
                }
                catch (Exception exc)
                {
                    if (ThrowOnError)
                    {
                        if (GetLastError() != null)
                            throw GetLastError();
                    }
                    return exc.Message;
                }
                if (buf.Length > 0 && Double.TryParse(buf, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out cellValue))
                {
                    sum += cellValue;
                    count++;
                }
            }
        }

        if (count > 0)
            sum /= count;
        return sum.ToString();
    }


    /// <summary>
    /// Expects successes, trials, probability and a cumulative flag, in that order. All four
    /// arguments are evaluated before any parsing.
    /// </summary>
    public string ComputeBinomialProbability(string output)
    {
        string[] parts = SplitArguments(output);
        int count = parts.GetLength(0);
        if (count != 4)
            return ErrorMessages[CurrentIndex2];

        double successes, trials, probability;
        double cumulative = 0d;
        double result = 0d;
        for (int i = 0; i < count; i++)
        {
            parts[i] = EvaluateToken(parts[i]);
        }

        if (Double.TryParse(parts[0], NumberStyles.Any, null, out successes) &&
            Double.TryParse(parts[1], NumberStyles.Any, null, out trials) &&
            Double.TryParse(parts[2], NumberStyles.Any, null, out probability))
        {
            // Only an exact match with trueText selects the cumulative form, and any other text
            // gives the point probability.
            cumulative = parts[3] == trueText ? 1 : 0;
            if (cumulative != 0d)
                result = CumulativeBinomial((int)trials, (int)successes, probability);
            else
                result = ComputeCombination((int)successes, (int)trials) * Math.Pow(probability, successes) * Math.Pow(1d - probability, trials - successes);
        }
        // If any of the first three values fails to parse, result keeps its initial 0 and "0" is
        // returned instead of an error message.
        return result.ToString();
    }
}

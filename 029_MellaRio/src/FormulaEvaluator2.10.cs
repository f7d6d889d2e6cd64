/*
 * Implements spreadsheet-style worksheet functions (financial, statistical, text and type-test
 * functions) plus the argument splitting and operand marking they rely on. Most functions split
 * their raw argument text with SplitArguments, run each piece through EvaluateFormula, parse the
 * results as doubles and return a string. A wrong argument count returns
 * ErrorMessages[DefaultErrorIndex], and an unparsable value returns
 * ErrorMessages[InvalidValueIndex]. The predicate functions report their outcome as either
 * TrueText or ErrorPrefix. CalculateKurtosis and CalculatePercentile read numbers through
 * ParseNumericValues rather than per-argument parsing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal partial class FormulaEvaluator2 : IDisposable
{
    /// <summary>
    /// Rewrites one operand in place so later stages can tell its kind. Operands that begin with
    /// Delimiter, character code 146, '#', TrueText or ErrorPrefix, and sheet references, are left
    /// as they are. Anything unrecognised is wrapped in Delimiter on both sides.
    /// </summary>
    private void NormalizeOperand(ref string A_0)
    {
        double a;
        double b;
        // A negative number is checked before the general numeric case, so it gets its minus
        // swapped for another character and never receives the 'n' marker.
        if ((A_0.Length > 0) && (A_0[0] == '-') && double.TryParse(A_0, out a))
        {
            A_0 = '\x0017' + A_0.Substring(1);
            return;
        }
        if (A_0.Length > 0)
        {
            if (A_0[0] == this.Delimiter[0])
            {
                return;
            }
            if (A_0[0] == 146)
            {
                return;
            }
            if (A_0[0] == '#')
            {
                return;
            }
        }
        if (A_0.StartsWith(this.TrueText))
        {
            return;
        }
        if (A_0.StartsWith(this.ErrorPrefix))
        {
            return;
        }
        // Other numeric operands are marked with a leading 'n', after any ParseArgumentSeparator
        // characters are turned into spaces.
        if (double.TryParse(A_0, out b))
        {
            A_0 = string.Format("", A_0);
            A_0 = A_0.Replace(MellaRio.Calculation.FormulaEngine.ParseArgumentSeparator, ' ');
            A_0 = 'n' + A_0;
            return;
        }
        if (this.IsSheetReference(A_0))
        {
            return;
        }
        A_0 = this.Delimiter + A_0 + this.Delimiter;
    }

    /// <summary>
    /// Takes four to six arguments: rate, c, num5 and num6, then optional num7 and num2, both
    /// defaulting to 0. It computes a level payment num3 from rate, num5 periods, num6 and num7,
    /// then the balances at periods c and c-1, and returns num3 minus the change between those two
    /// balances.
    /// </summary>
    public string CalculateBondPrice(string A_0)
    {
        double num;
        double c;
        double num5;
        double num6 = 0.0;
        double num7 = 0.0;
        double num2 = 0.0;
        double num4 = 0.0;
        string[] strArray = this.SplitArguments(A_0);
        int length = strArray.GetLength(0);
        if (((length != 4) && (length != 5)) && (length != 6))
        {
            return this.ErrorMessages[this.DefaultErrorIndex];
        }
        int num8 = 0;
        while (num8 < length)
        {
            strArray[num8] = this.EvaluateFormula(strArray[num8]);
            num8++;
        }
        if (!double.TryParse(strArray[0], NumberStyles.Any, null, out num))
        {
            return this.ErrorMessages[this.InvalidValueIndex];
        }
        if (!double.TryParse(strArray[1], NumberStyles.Any, null, out c))
        {
            return this.ErrorMessages[this.InvalidValueIndex];
        }
        if (!double.TryParse(strArray[2], NumberStyles.Any, null, out num5))
        {
            return this.ErrorMessages[this.InvalidValueIndex];
        }
        if (!double.TryParse(strArray[3], NumberStyles.Any, null, out num6))
        {
            return this.ErrorMessages[this.InvalidValueIndex];
        }
        if (length != 4)
        {
            if (!double.TryParse(strArray[4], NumberStyles.Any, null, out num7))
            {
                return this.ErrorMessages[this.InvalidValueIndex];
            }
            if (length > 5)
            {
                if (!double.TryParse(strArray[5], NumberStyles.Any, null, out num2))
                {
                    return this.ErrorMessages[this.InvalidValueIndex];
                }
            }
        }
        // The sixth argument acts only as a flag; for example 0.7 becomes 1 and -0.3 becomes 0,
        // which decides whether the payment is scaled by (1 + rate).
        if (Math.Abs(num2) > 0.5)
        {
            num2 = 1.0;
        }
        else
        {
            num2 = 0.0;
        }
        num4 = Math.Pow(1.0 + num, num5);
        double num9 = Math.Pow(1.0 + num, c);
        double num3 = (num * (num7 + (num6 * num4))) / ((1.0 + (num * num2)) * (1.0 - num4));
        double num11 = (((num3 * (1.0 + (num * num2))) * (1.0 - num9)) / num) - (num6 * num9);
        num4 = Math.Pow(1.0 + num, c - 1.0);
        double num13 = (((num3 * (1.0 + (num * num2))) * (1.0 - num4)) / num) - (num6 * num4);
        num4 = (num3 - num13) + num11;
        return num4.ToString();
    }

    /// <summary>
    /// Finds a rate by Newton iteration over the cash flows in the first argument's range, starting
    /// from the optional guess (default 0.1). Cells that do not parse stay 0 in numArray.
    /// </summary>
    public string CalculateIrr(string A_0)
    {
        string[] strArray = this.SplitArguments(A_0);
        int length = strArray.GetLength(0);
        if ((length != 2) && (length != 1))
        {
            return this.ErrorMessages[this.DefaultErrorIndex];
        }
        double num = 0.1;
        string input = strArray[0];
        if (length == 2)
        {
            double.TryParse(this.EvaluateFormula(strArray[1]), NumberStyles.Any, null, out num);
        }
        string[] strArray2 = this.ExpandRange(input);
        length = strArray2.GetLength(0);
        double[] numArray = new double[length];
        int index = 0;
        foreach (string str2 in strArray2)
        {
            double num4;
            string s = str2;
            if (double.TryParse(this.EvaluateFormula(s), NumberStyles.Any, null, out num4))
            {
                numArray[index] = num4;
            }
            index++;
        }
        int num2 = 0;
        while (num2 < 20)
        {
            // num7 accumulates the discounted sum, with the first cash flow discounted one period,
            // and num6 accumulates the matching weighted sum used as the slope. Their ratio is the
            // step. For flows -100 and 110 with guess 0.1, num7 is -90.909 + 90.909 = 0, so the
            // loop stops at once and returns 0.1.
            double num7 = 0.0;
            double num6 = 0.0;
            double num8 = Math.Abs((double)(num + 1.0));
            double num3 = num8;
            int num5 = 0;
            while (num5 < length)
            {
                num7 += numArray[num5] / num3;
                num3 *= num8;
                num6 += ((num5 + 1) * numArray[num5]) / num3;
                num5++;
            }
            num7 /= num6;
            // Convergence is judged relative to the current rate, and the step is applied before
            // breaking.
            if (Math.Abs((double)(num7 / num)) < 1E-05)
            {
                num += num7;
                break;
            }
            num += num7;
            num2++;
        }
        // Reaching 20 iterations without meeting the tolerance is treated as an invalid value.
        if (num2 < 20)
        {
            return num.ToString();
        }
        return this.ErrorMessages[this.InvalidValueIndex];
    }

    public string IsEmptyText2(string A_0)
    {
        if (this.EvaluateFormula(A_0).Equals(string.Empty))
        {
            return this.TrueText;
        }
        return this.ErrorPrefix;
    }

    /// <summary>
    /// Returns TrueText only when the evaluated text, uppercased and with Delimiter removed, starts
    /// with one of the listed prefixes.
    /// </summary>
    public string IsLogicalLiteral(string A_0)
    {
        A_0 = this.EvaluateFormula(A_0).ToUpper().Replace(this.Delimiter, "");
        if (((((!A_0.StartsWith("2014") && !A_0.StartsWith("2012")) && (!A_0.StartsWith("2010") && !A_0.StartsWith("1006"))) && !A_0.StartsWith("1005")) && !A_0.StartsWith("1003")) || A_0.StartsWith("1004"))
        {
            return this.ErrorPrefix;
        }
        return this.TrueText;
    }

    /// <summary>
    /// Empty input and input starting with "34" skip evaluation and are tested as given. Otherwise
    /// this uses the same prefix test as IsLogicalLiteral.
    /// </summary>
    public string IsTextLiteral(string A_0)
    {
        if ((A_0.Length > 0) && !A_0.StartsWith("34"))
        {
            A_0 = this.EvaluateFormula(A_0);
        }
        A_0 = A_0.ToUpper().Replace(this.Delimiter, "");
        if ((A_0.StartsWith("2014") || A_0.StartsWith("2012")) || (A_0.StartsWith("2010") || A_0.StartsWith("1006")) || (A_0.StartsWith("1005") || A_0.StartsWith("1003")))
        {
            return this.TrueText;
        }
        return this.ErrorPrefix;
    }

    public string NegateBoolText(string A_0)
    {
        // The evaluated result is uppercased before the exact comparisons, so TrueText and
        // ErrorPrefix only match if they are stored in uppercase.
        A_0 = this.EvaluateFormula(A_0).ToUpper();
        if (A_0 == this.ErrorPrefix)
        {
            return this.TrueText;
        }
        if (A_0 == this.TrueText)
        {
            return this.TrueText;
        }
        return this.ErrorPrefix;
    }

    public string HasDatePrefix(string A_0)
    {
        A_0 = this.EvaluateFormula(A_0).ToUpper();
        if (A_0.StartsWith("33"))
        {
            return this.TrueText;
        }
        return this.ErrorPrefix;
    }

    /// <summary>
    /// Inverts IsInvalidNumber. An argument that evaluates to empty therefore counts as valid here,
    /// because IsInvalidNumber returns ErrorPrefix for empty text.
    /// </summary>
    public string IsValidNumber(string A_0)
    {
        if (this.IsInvalidNumber(A_0) == this.TrueText)
        {
            return this.ErrorPrefix;
        }
        return this.TrueText;
    }

    public string IsNumber(string A_0)
    {
        A_0 = this.EvaluateFormula(A_0);
        if (double.TryParse(A_0, NumberStyles.Any, null, out double num))
        {
            return this.TrueText;
        }
        return this.ErrorPrefix;
    }

    public string CalculateDepreciation(string A_0)
    {
        double num;
        double num2;
        double num3;
        string[] strArray = this.SplitArguments(A_0);
        int length = strArray.GetLength(0);
        if (length != 4)
        {
            return this.ErrorMessages[this.DefaultErrorIndex];
        }
        double num7 = 0.0;
        int index = 0;
        while (index < length)
        {
            strArray[index] = this.EvaluateFormula(strArray[index]);
            index++;
        }
        if (!double.TryParse(strArray[0], NumberStyles.Any, null, out num))
        {
            return this.ErrorMessages[this.InvalidValueIndex];
        }
        if (!double.TryParse(strArray[1], NumberStyles.Any, null, out num2))
        {
            return this.ErrorMessages[this.InvalidValueIndex];
        }
        if (!double.TryParse(strArray[2], NumberStyles.Any, null, out num3))
        {
            return this.ErrorMessages[this.InvalidValueIndex];
        }
        if (!double.TryParse(strArray[3], NumberStyles.Any, null, out double num4))
        {
            return this.ErrorMessages[this.InvalidValueIndex];
        }
        // Uses the four evaluated arguments in order; for example 1000, 2, 5 and 0.1 give -1000 *
        // 0.1 * (5 - 2) / 5 = -60.
        num7 = -num * num4 * (num3 - num2) / num3;
        return num7.ToString();
    }

    public string IsInvalidNumber(string A_0)
    {
        A_0 = this.EvaluateFormula(A_0);
        // Empty text is not reported as invalid; only non-empty text that fails to parse returns
        // TrueText.
        if (A_0.Length <= 0)
        {
            return this.ErrorPrefix;
        }
        if (!double.TryParse(A_0, NumberStyles.Any, null, out double num))
        {
            return this.TrueText;
        }
        return this.ErrorPrefix;
    }

    public string CalculateKurtosis(string A_0)
    {
        double num;
        double num3;
        double[] numArray = this.ParseNumericValues(A_0);
        int length = numArray.GetLength(0);
        // At least four values are needed, because the formula divides by (n-1)(n-2)(n-3).
        if (length <= 3)
        {
            return this.ErrorMessages[this.DefaultErrorIndex];
        }
        double num5 = Math.Pow(this.ComputeVariance(numArray), 2.0);
        num = 0.0;
        for (int h = 0; h < length; h++)
        {
            num += numArray[h];
        }
        num /= length;
        num3 = 0.0;
        for (int h = 0; h < length; h++)
        {
            num3 += Math.Pow(numArray[h] - num, 4.0);
        }
        // This is n(n+1)/((n-1)(n-2)(n-3)·variance²) times the sum of fourth deviations, minus
        // 3(n-1)²/((n-2)(n-3)). The second term is 3·9/(2·1) = 13.5 for n = 4.
        num3 = ((length * (length + 1)) / ((((length - 1) * (length - 2)) * (length - 3)) * num5)) * num3 - ((3.0 * (length - 1)) * (length - 1)) / ((length - 2) * (length - 3));
        return num3.ToString();
    }

    /// <summary>
    /// Returns the k-th largest value: the data is sorted ascending and indexed from the end. For
    /// values 3, 1, 2 with k = 2, the sorted array is 1, 2, 3 and index 3-2 = 1 gives 2.
    /// </summary>
    public string CalculatePercentile(string A_0)
    {
        string num;
        int num2;
        double num4;
        string[] strArray = this.SplitArguments(A_0);
        int length = strArray.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.DefaultErrorIndex];
        }
        num = this.EvaluateFormula(strArray[1]);
        // NumberStyles.Integer makes a fractional k such as 2.5 fail to parse, which returns the
        // invalid-value error.
        if (!double.TryParse(num, NumberStyles.Integer, null, out num4))
        {
            return this.ErrorMessages[this.InvalidValueIndex];
        }
        num2 = (int) num4;
        double[] sortArray = this.ParseNumericValues(strArray[0]);
        int num3 = sortArray.GetLength(0);
        if (num2 < 1)
        {
            return this.ErrorMessages[this.InvalidValueIndex];
        }
        if (num2 > num3)
        {
            return this.ErrorMessages[this.InvalidValueIndex];
        }
        Array.Sort<double>(sortArray);
        return sortArray[num3 - num2].ToString();
    }

    /// <summary>
    /// Truncates the evaluated first argument to the count given by the second. When the value is
    /// wrapped in Delimiter, the count is raised by one to skip the opening delimiter, and the
    /// closing one is appended again. With one-character delimiter D, the value DhelloD and count 2
    /// give num2 = 3, Substring gives Dhe, and the result is DheD.
    /// </summary>
    public string NormalizeQuotedValue(string A_0)
    {
        bool flag;
        string maxValue = "";
        string s = "";
        string[] strArray = this.SplitArguments(A_0);
        int length = strArray.GetLength(0);
        if ((length != 1) && (length != 2))
        {
            return this.ErrorMessages[this.DefaultErrorIndex];
        }
        maxValue = strArray[0];
        maxValue = this.EvaluateFormula(maxValue);
        flag = maxValue.StartsWith(this.Delimiter) && maxValue.EndsWith(this.Delimiter);
        if (length == 2)
        {
            s = strArray[1];
        }
        else
        {
            s = "";
        }
        s = this.EvaluateExpression(s);
        int num2 = int.Parse(s) + (flag ? 1 : 0);
        // The count is clamped to the value's length so Substring cannot run past the end.
        num2 = (maxValue.Length >= num2) ? num2 : maxValue.Length;
        maxValue = maxValue.Substring(0, num2);
        if (flag && !maxValue.EndsWith(this.Delimiter))
        {
            maxValue += this.Delimiter;
        }
        return maxValue;
    }

    /// <summary>
    /// Without any Delimiter in the text, a plain split on the list separator is enough.
    /// </summary>
    public string[] SplitArguments(string A_0)
    {
        if (A_0.IndexOf(this.Delimiter) == -1)
        {
            return A_0.Split(new char[] { this.GetListSeparator() });
        }
        // The split runs on the text as rewritten by ExtractTokens, and each piece is then passed
        // through SubstituteTokens with that same table. The calls must stay in this order, since
        // the table is produced by the first call and consumed by the second.
        Hashtable hashtable = this.ExtractTokens(ref A_0);
        string delimiter = A_0;
        string[] arguments = delimiter.Split(new char[] { this.GetListSeparator() });
        List<string> list = new List<string>();
        foreach (string str2 in arguments)
        {
            string str3 = str2;
            this.SubstituteTokens(ref str3, hashtable);
            list.Add(str3);
        }
        return list.ToArray();
    }
}

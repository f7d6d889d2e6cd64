/*
 * Implements spreadsheet-style worksheet functions that each take one raw argument string and
 * return their result as a string. Most of them split the string with SplitDelimitedText, resolve
 * each piece through ParseCellToken, and parse numbers with NumberStyles.Any and the current
 * culture. A wrong argument count returns afpl[ResultIndex], and an unparsable value returns
 * afpl[ErrorIndex]. Tests return TrueText or FalseText, and one test can build on another, as
 * InvertBooleanResult does over CheckNonNumericText. SplitDelimitedText is shared by most methods:
 * it keeps delimited sections from being split at the argument separator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions : IDisposable
{
    public string CalculateCashFlowMeasure(string parms)
    {
        var list = SplitDelimitedText(parms);
        var n = list.GetLength(0);
        // Accepts four to six arguments: rate, period, period count and present value, then an
        // optional future value and an optional payment timing.
        if (n != 6 && n != 5 && n != 4)
            return afpl[ResultIndex];
        for (var i = 0; i < n; ++i)
            list[i] = ParseCellToken(list[i]);
        double Rate;
        if (!double.TryParse(list[0], NumberStyles.Any, null, out Rate))
            return afpl[ErrorIndex];
        double Period;
        if (!double.TryParse(list[1], NumberStyles.Any, null, out Period))
            return afpl[ErrorIndex];
        double nPeriods;
        if (!double.TryParse(list[2], NumberStyles.Any, null, out nPeriods))
            return afpl[ErrorIndex];
        double PresentValue;
        if (!double.TryParse(list[3], NumberStyles.Any, null, out PresentValue))
            return afpl[ErrorIndex];
        double FutureValue = 0.0;
        if (n != 4 && !double.TryParse(list[4], NumberStyles.Any, null, out FutureValue))
            return afpl[ErrorIndex];
        double Type = 0.0;
        if (n > 5 && !double.TryParse(list[5], NumberStyles.Any, null, out Type))
            return afpl[ErrorIndex];
        // Timing collapses to 0 or 1, so 0.4 becomes 0 and -0.7 becomes 1; any other value only
        // chooses end-of-period or beginning-of-period payment.
        if (Math.Abs(Type) > 0.5)
            Type = 1.0;
        else
            Type = 0.0;
        double res;
        {
            var pvif = Math.Pow(1 + Rate, nPeriods);
            var fvif = Math.Pow(1 + Rate, Period);
            // q1 is the level payment per period that takes PresentValue to FutureValue over
            // nPeriods; the (1 + Rate * Type) factor adjusts it for beginning-of-period payments.
            var q1 = Rate * (FutureValue + PresentValue * pvif) / ((1 + Rate * Type) * (1 - pvif));
            // q2 and q3 (below) are the balances after Period and Period - 1 payments, built from
            // the same annuity formula with the exponent changed.
            var q2 = q1 * (1 + Rate * Type) * (1 - fvif) / Rate - PresentValue * fvif;
            var fvifa = Math.Pow(1 + Rate, Period - 1);
            var q3 = q1 * (1 + Rate * Type) * (1 - fvifa) / Rate - PresentValue * fvifa;
            // The result is the payment q1 plus the change from the Period - 1 balance to the
            // Period balance.
            res = q1 - q3 + q2;
        }
        var result = res;
        return result.ToString();
    }

    public string CalculateSeriesRate(string parms)
    {
        var list = SplitDelimitedText(parms);
        var n = list.GetLength(0);
        if (n != 1 && n != 2)
            return afpl[ResultIndex];
        var vi = list[0];
        double It = 0.1;
        // The optional second argument is the starting guess; if it fails to parse, TryParse sets
        // It to 0, not 0.1.
        if (n == 2)
            double.TryParse(ParseCellToken(list[1]), NumberStyles.Any, null, out It);
        list = ParseCellRange(vi);
        n = list.GetLength(0);
        var expression = new double[n];
        for (var i = 0; i < list.Length; ++i)
        {
            double value;
            // A cell that does not parse stays 0, so the positions of later flows are kept.
            if (double.TryParse(ParseCellToken(list[i]), NumberStyles.Any, null, out value))
                expression[i] = value;
        }
        var count = 0;
        while (count < 20)
        {
            //find x where func(x) = 0, by Newton-Raphson method
            var nrc_1 = 0d;
            var nrc_2 = 0d;
            var abs = Math.Abs(It + 1.0);
            var nrc_3 = abs;
            for (var i = 0; i < n; ++i)
            {
                // The flow at index i is discounted i + 1 periods. nrc_2 sums (i + 1) * value / (1
                // + r)^(i + 2), which is the derivative with its sign flipped, so adding step
                // performs the Newton update r - f/f'.
                nrc_1 += expression[i] / nrc_3; // value NPV
                nrc_3 *= abs;
                nrc_2 += (i + 1) * expression[i] / nrc_3; // first derivative NPV'
            }
            var step = nrc_1 / nrc_2;
            // Convergence is relative to the current rate. For flows -100 and 110 with guess 0.1,
            // nrc_1 is -90.909 + 90.909 = 0, so step is 0 and 0.1 is returned at once. After 20
            // iterations without convergence the method returns afpl[ErrorIndex].
            if (Math.Abs(step / It) < 0.00001)
            {
                It += step;
                return It.ToString();
            }
            It += step;
            count++;
        }
        return afpl[ErrorIndex];
    }

    public string CheckEmptyText(string parms)
    {
        return ParseCellToken(parms).Equals(string.Empty) ? TrueText : FalseText;
    }

    public string CheckLeadingToken(string parms)
    {
        // The text is upper-cased and every afsh is removed, so delimited text is tested on its
        // content. The result is true when one of six prefixes matches and the excluding prefix
        // does not.
        var list = ParseCellToken(parms).ToUpper().Replace(afsh, "");
        var result = (list.StartsWith("трщ") ||
                                list.StartsWith("чфС") ||
                                list.StartsWith("шфС") ||
                                list.StartsWith("рсУ") ||
                                list.StartsWith("сшр") ||
                                list.StartsWith("щшс")) &&
                     !list.StartsWith("фсй")
            ? TrueText
            : FalseText;
        return result;
    }

    public string CheckStartsWithToken(string parms)
    {
        // An argument that already begins with the "та" prefix is tested as written rather than
        // resolved, and an empty argument is left as it is.
        if (parms.Length > 0 && !parms.StartsWith("та"))
            parms = ParseCellToken(parms);
        parms = parms.ToUpper().Replace(afsh, "");
        var result = parms.StartsWith("фц") ||
                                parms.StartsWith("ст") ||
                                parms.StartsWith("тп") ||
                                parms.StartsWith("ту") ||
                                parms.StartsWith("шу") ||
                                parms.StartsWith("тш")
            ? TrueText
            : FalseText;
        return result;
    }

    public string ParseBooleanLiteral(string parms)
    {
        parms = ParseCellToken(parms).ToUpper();
        // Tests whether the resolved value is itself a boolean, which means it equals either
        // TrueText or FalseText after upper-casing.
        return parms == FalseText || parms == TrueText ? TrueText : FalseText;
    }

    public string HasUpperPrefix(string parms)
    {
        parms = ParseCellToken(parms).ToUpper();
        var result = parms.StartsWith("кп")
            ? TrueText
            : FalseText;
        return result;
    }

    public string InvertBooleanResult(string parms)
    {
        // Empty text and numeric text both give TrueText here, because CheckNonNumericText reports
        // FalseText for both.
        return CheckNonNumericText(parms) == TrueText ? FalseText : TrueText;
    }

    public string IsNumericText(string parms)
    {
        parms = ParseCellToken(parms);
        double value;
        var result = double.TryParse(parms, NumberStyles.Any, null, out value)
            ? TrueText
            : FalseText;
        return result;
    }

    public string CalculateLinearMetric(string parms)
    {
        var list = SplitDelimitedText(parms);
        var n = list.GetLength(0);
        if (n != 4)
            return afpl[ResultIndex];
        for (var i = 0; i < n; ++i)
            list[i] = ParseCellToken(list[i]);
        double Rate, Period, nPeriods, PresentValue;
        if (!double.TryParse(list[0], NumberStyles.Any, null, out Rate))
            return afpl[ErrorIndex];
        if (!double.TryParse(list[1], NumberStyles.Any, null, out Period))
            return afpl[ErrorIndex];
        if (!double.TryParse(list[2], NumberStyles.Any, null, out nPeriods))
            return afpl[ErrorIndex];
        if (!double.TryParse(list[3], NumberStyles.Any, null, out PresentValue))
            return afpl[ErrorIndex];
        double res;
        {
            // For example, rate 0.1, period 1, three periods and present value 300 give -0.1 * 300
            // * 2 / 3 = -20.
            var nc_1 = -Rate * PresentValue * (nPeriods - Period) / nPeriods;
            res = nc_1;
        }
        var result = res;
        return result.ToString();
    }

    public string CheckNonNumericText(string parms)
    {
        string parms2;
        double value;
        parms2 = ParseCellToken(parms);
        // Empty text counts as not non-numeric and falls through to FalseText.
        if (parms2.Length > 0)
        {
            if (!double.TryParse(parms2, NumberStyles.Any, null, out value))
                return TrueText;
        }
        return FalseText;
    }

    public string CalculateExcessKurtosis(string parms)
    {
        var list = ParseNumericValues(parms);
        var n = list.GetLength(0);
        // At least four values are required, because the formula divides by (n - 1)(n - 2)(n - 3).
        if (n <= 3)
            return afpl[ResultIndex];

        var sum = ComputeVariance(list);
        // The ComputeVariance result is squared for the denominator of the fourth-moment term.
        sum *= sum;
        double num;

        {
            var total = 0d;
            var i = 0;
            for (; i < n; i++)
            {
                total += list[i];
            }
            num = total;
        }
        num = num / n;
        double x;
        {
            var deviation = 0d;
            var i = 0;
            for (; i < n; i++)
            {
                deviation += Math.Pow(list[i] - num, 4);
            }
            x = deviation;
        }
        // Sample excess kurtosis: the scaled sum of fourth powers of the deviations from the mean,
        // minus the bias term 3(n-1)²/((n-2)(n-3)).
        x = (n * (n + 1) / ((n - 1) * (n - 2) * (n - 3) * sum) * x) - (3d * (n - 1) * (n - 1) / ((n - 2) * (n - 3)));
        return x.ToString();
    }

    public string CalculatePercentile(string parms)
    {
        var list = SplitDelimitedText(parms);
        var num = list.GetLength(0);
        if (num != 2)
        {
            return afpl[ResultIndex];
        }
        double k;
        {
            var str = ParseCellToken(list[1]);
            // NumberStyles.Integer rejects a fractional rank such as "2.5" with afpl[ErrorIndex]
            // instead of truncating it.
            if (double.TryParse(str, NumberStyles.Integer, null, out k) == false)
            {
                return afpl[ErrorIndex];
            }
        }
        var x = (int)k;
        var list2 = ParseNumericValues(list[0]);
        var num1 = list2.GetLength(0);
        if (x < 1)
        {
            return afpl[ErrorIndex];
        }
        if (x > num1)
        {
            return afpl[ErrorIndex];
        }
        Array.Sort(list2);
        // After the ascending sort, index num1 - x holds the x-th largest value. For {3, 9, 5}
        // with k = 1, the sorted array is {3, 5, 9} and index 2 returns 9.
        return list2[num1 - x].ToString();
    }

    public string NormalizeDelimitedText(string str1)
    {
        string str;
        var list = SplitDelimitedText(str1);
        var num = list.GetLength(0);
        if (num != 1 && num != 2)
        {
            return afpl[ResultIndex];
        }
        str = ParseCellToken(list[0]);
        // For quoted text the count is raised by one to skip the opening afsh. For afsh + "abcd" +
        // afsh with count 2, the substring is afsh + "ab", and the closing afsh is added back
        // below.
        var quoted = str.StartsWith(afsh) && str.EndsWith(afsh);
        // With a single argument the count comes from RecordTableEnumerator.b.
        var s = num == 2 ? list[1] : RecordTableEnumerator.b("", 14);
        s = ExpandFormulas(s);
        var x = int.Parse(s) + (quoted ? 1 : 0);
        if (x > str.Length)
        {
            x = str.Length;
        }
        str = str.Substring(0, x);
        if (quoted && !str.EndsWith(afsh))
        {
            str += afsh;
        }
        return str;
    }

    public string[] SplitDelimitedText(string value)
    {
        var index = value.IndexOf(afsh);
        if (index != -1)
        {
            // ExtractDelimitedTokens rewrites value in place and returns the table of removed
            // sections. ReplaceNames then restores them in each piece, so separators inside
            // delimited sections do not split the arguments.
            var hashtable = ExtractDelimitedTokens(ref value);
            var array = value.Split(ArgumentSeparator());
            var list = new List<string>();
            var array2 = array;
            int num = 0;
            for (; num < array2.Length; num++)
            {
                var text = array2[num];
                value = text;
                ReplaceNames(ref value, hashtable);
                list.Add(value);
            }
            return list.ToArray();
        }
        else
        {
            return value.Split(ArgumentSeparator());
        }
    }

    public string StripDelimiters(string str)
    {
        var array = SplitDelimitedText(str);
        var num = array.GetLength(0);
        if (num != 1)
        {
            return afpl[ResultIndex];
        }
        str = ParseCellToken(array[0]);
        var flag = str.StartsWith(afsh) && str.EndsWith(afsh);
        // Delimited text is measured without its two afsh characters, so quoted "abc" gives 3.
        var value = flag ? str.Length - 2 : str.Length;
        return value.ToString();
    }

    public string ComputeLogarithmRatio(string parms)
    {
        var list = SplitDelimitedText(parms);
        var num = list.GetLength(0);
        // More than two arguments return afpl[ErrorIndex], not afpl[ResultIndex] as elsewhere.
        if (num > 2)
        {
            return afpl[ErrorIndex];
        }
        // A single argument, or a pair where either value fails to parse, falls back to a base-10
        // logarithm of the whole parameter string through ApplyDoubleFunction.
        if (num != 2)
        {
            return ApplyDoubleFunction(parms, new DoubleFunction(Math.Log10)).ToString();
        }
        double num2;
        double num3;
        if (double.TryParse(ParseCellToken(list[0]), NumberStyles.Any, null, out num2) == false)
        {
            return ApplyDoubleFunction(parms, new DoubleFunction(Math.Log10)).ToString();
        }
        if (double.TryParse(ParseCellToken(list[1]), NumberStyles.Any, null, out num3) == false)
        {
            return ApplyDoubleFunction(parms, new DoubleFunction(Math.Log10)).ToString();
        }
        // This is a change of base: log10(8) / log10(2) = 3.
        return (Math.Log10(num2) / Math.Log10(num3)).ToString();
    }

    public string ComputeNaturalLog(string str)
    {
        // Math.Log here is the natural logarithm, applied through the same ApplyDoubleFunction
        // path that ComputeLog10 uses.
        var param = new DoubleFunction(Math.Log);
        var result = ApplyDoubleFunction(str, param);
        return result.ToString();
    }

    public string ComputeLog10(string str)
    {
        return ApplyDoubleFunction(str, new DoubleFunction(Math.Log10)).ToString();
    }
}

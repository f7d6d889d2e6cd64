/*
 * Implements worksheet functions that each take one argument string and return their result as
 * text. Most split the string with SplitDelimitedText, resolve each piece through ParseCellToken,
 * parse numbers with NumberStyles.Any and the current culture (a null provider), and format
 * results with double.ToString in that culture. Errors come back as entries of afpl picked by
 * index fields. Boolean arguments and results are compared against or taken from TrueText and
 * FalseText. ResolveReference also reads and changes the shared afos, afov and afok state before
 * it expands the formula text.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetFunctions : IDisposable
{
    public string Factorial(string A_0)
    {
        double value;
        double result = 0d;
        if (!double.TryParse(ParseCellToken(A_0), NumberStyles.Any, null, out value))
        {
            return afpl[ErrorIndex];
        }
        // The sign is saved so the rounding below works on the magnitude, and zero stays zero
        // because Math.Sign gives 0. Example: -2.3 becomes 2.3, then 3, and since 3 is odd it
        // becomes 4, giving -4.
        int sign = Math.Sign(value);
        value = Math.Abs(value);
        // A fractional magnitude is raised to the next whole number before the odd/even test, so
        // 2.3 is treated as 3.
        if ((int)value != value)
        {
            value = (int)(value + 1d);
        }
        if (value % 2d == 1d)
        {
            result = sign * (value + 1d);
        }
        else
        {
            result = sign * value;
        }
        return result.ToString();
    }

    public string ResolveBounds(string A_0)
    {
        UnquoteText(ref A_0);
        string[] args = SplitDelimitedText(A_0);
        if (args.GetLength(0) != 2)
        {
            return afpl[afrd];
        }
        string first = ParseCellToken(args[0]);
        string second = ParseCellToken(args[1]);
        double number;
        // Numeric arguments are turned back into text in the same format, so "1.0" and "1" compare
        // equal as "1"; any other text is compared exactly and case-sensitively.
        if (double.TryParse(first, out number))
        {
            first = number.ToString();
        }
        if (double.TryParse(second, out number))
        {
            second = number.ToString();
        }
        if (first == second)
        {
            return TrueText;
        }
        return FalseText;
    }

    public string IntegrateExp(string A_0)
    {
        // ApplyDoubleFunction applies Math.Exp to the argument, and its result is converted to
        // text.
        return ApplyDoubleFunction(A_0, new DoubleFunction(Math.Exp)).ToString();
    }

    public string ExponentialDistribution(string A_0)
    {
        string[] args = SplitDelimitedText(A_0);
        int count = args.GetLength(0);
        if (count != 3)
        {
            return afpl[ResultIndex];
        }
        double x, lambda;
        double cumulative = 0d;
        double result = 0d;
        for (int i = 0; i < count; i++)
        {
            args[i] = ParseCellToken(args[i]);
        }
        // If x or lambda fails to parse, the method returns "0" rather than an afpl error entry.
        if (!double.TryParse(args[0], NumberStyles.Any, null, out x))
        {
            return result.ToString();
        }
        if (!double.TryParse(args[1], NumberStyles.Any, null, out lambda))
        {
            return result.ToString();
        }
        // Only an exact match with TrueText selects the cumulative form; any other text, including
        // lowercase, gives the density. Example: x=1, lambda=2 gives 1-e^-2 ≈ 0.8647 when
        // cumulative, and 2e^-2 ≈ 0.2707 otherwise.
        cumulative = args[2] == TrueText ? 1 : 0;
        if (cumulative != 0d)
        {
            result = 1d - Math.Exp(-lambda * x);
        }
        else
        {
            result = lambda * Math.Exp(-lambda * x);
        }
        return result.ToString();
    }

    public string CombinationCount(string A_0)
    {
        double value;
        double result = 0d;
        if (!double.TryParse(ParseCellToken(A_0), NumberStyles.Any, null, out value))
        {
            return afpl[ErrorIndex];
        }
        // The negated comparison also rejects NaN, because every comparison with NaN is false.
        if (!(value >= 0d))
        {
            return afpl[ErrorIndex];
        }
        // The fraction is dropped, so 4.7 is treated as 4.
        int n = (int)value;
        if (n <= 12)
        {
            result = factorialTable[n];
        }
        else
        {
            result = factorialTable[12];
            // Above index 12 the product continues from factorialTable[12]; for n=14 that entry is
            // multiplied by 13 and then 14. Very large n makes the double reach infinity rather
            // than throw.
            for (int k = 13; k <= n; k++)
            {
                result *= k;
            }
        }
        return result.ToString();
    }

    public string DefaultText(string A_0)
    {
        // Ignores its argument.
        return FalseText;
    }

    public string LogLikelihoodRatio(string A_0)
    {
        string[] args = SplitDelimitedText(A_0);
        int count = args.GetLength(0);
        if (count != 3)
        {
            return afpl[ResultIndex];
        }
        double x;
        double df1 = 0d;
        double df2 = 0d;
        double result = 0d;
        for (int i = 0; i < count; i++)
        {
            args[i] = ParseCellToken(args[i]);
        }
        if (!double.TryParse(args[0], NumberStyles.Any, null, out x))
        {
            return result.ToString();
        }
        if (!double.TryParse(args[1], NumberStyles.Any, null, out df1))
        {
            return result.ToString();
        }
        if (!double.TryParse(args[2], NumberStyles.Any, null, out df2))
        {
            return result.ToString();
        }
        // Computes exp(lnΓ((d1+d2)/2) − lnΓ(d1/2) − lnΓ(d2/2) + (d1/2)·ln(d1/d2)), which is the
        // Gamma-ratio coefficient times (d1/d2)^(d1/2). The degrees of freedom are used unrounded
        // here but truncated to int when passed to FCumulative.
        double factor = Math.Exp(LogGamma((df1 + df2) / 2d) - LogGamma(df1 / 2d) - LogGamma(df2 / 2d) + df1 / 2d * Math.Log(df1 / df2));
        result = 1d - factor * FCumulative(x, (int)df1, (int)df2);
        return result.ToString();
    }

    public string ParseRangeSpec(string A_0)
    {
        int key = 18;
        string[] args = SplitDelimitedText(A_0);
        if (args.Length != 2 && args.Length != 3)
        {
            return afpl[ResultIndex];
        }
        string findText = TrimEnclosingDelimiters(ParseCellToken(args[0]));
        string withinText = TrimEnclosingDelimiters(ParseCellToken(args[1]));
        // The start position is 1-based, and text that is not an integer falls back to 1.
        int start = 1;
        if (args.Length == 3)
        {
            string startText = ParseCellToken(args[2]);
            if (!int.TryParse(startText, out start))
            {
                start = 1;
            }
        }
        // A start of zero or less, or one past the end of the searched text, returns the string
        // from RecordTableEnumerator.b with this key, the same as a failed search.
        if (start <= 0 || start > withinText.Length)
        {
            return RecordTableEnumerator.b("", key);
        }
        // Converts the start to a 0-based index and the match back to 1-based. Example: finding
        // "b" in "abcb" from 3 searches from index 2, matches at 3 and returns "4". An empty find
        // text matches at the start position itself.
        int index = withinText.IndexOf(findText, start - 1);
        if (index < 0)
        {
            return RecordTableEnumerator.b("", key);
        }
        int position = index + 1;
        return position.ToString();
    }

    public string EvaluateTriple2(string A_0)
    {
        string[] args = SplitDelimitedText(A_0);
        int count = args.GetLength(0);
        if (count != 3)
        {
            return afpl[ResultIndex];
        }
        double x, alpha, beta;
        double result = 0d;
        for (int i = 0; i < count; i++)
        {
            args[i] = ParseCellToken(args[i]);
        }
        // x must lie strictly between 0 and 1. alpha and beta are truncated to int before they are
        // passed.
        if (double.TryParse(args[0], NumberStyles.Any, null, out x) && x > 0d && x < 1d
            && double.TryParse(args[1], NumberStyles.Any, null, out alpha)
            && double.TryParse(args[2], NumberStyles.Any, null, out beta))
        {
            result = EvaluateBetaIntegral(x, (int)alpha, (int)beta);
        }
        // Any parse failure or an out-of-range x leaves result at 0, so it lands here together
        // with a computed value that is not positive.
        if (result <= 0d)
        {
            return afpl[EmptyResultIndex];
        }
        return result.ToString();
    }

    public string FisherZ(string A_0)
    {
        string[] args = SplitDelimitedText(A_0);
        int count = args.GetLength(0);
        if (count != 1)
        {
            return afpl[ResultIndex];
        }
        double x;
        double result = 0d;
        string text = ParseCellToken(args[0]);
        // Values outside the open interval (-1,1) and unparsable text return "0". Example: 0.5
        // gives 0.5·ln 3 ≈ 0.5493.
        if (double.TryParse(text, NumberStyles.Any, null, out x) && x > -1d && x < 1d)
        {
            result = 0.5 * Math.Log((1d + x) / (1d - x));
        }
        return result.ToString();
    }

    public string HyperbolicTangent(string A_0)
    {
        string[] args = SplitDelimitedText(A_0);
        int count = args.GetLength(0);
        if (count != 1)
        {
            return afpl[ResultIndex];
        }
        double x;
        double result = 0d;
        string text = ParseCellToken(args[0]);
        if (double.TryParse(text, NumberStyles.Any, null, out x))
        {
            // Uses tanh(x) = (e^2x − 1)/(e^2x + 1), so only one exponential is computed.
            // Unparsable text returns "0".
            double exp = Math.Exp(2d * x);
            result = (exp - 1d) / (exp + 1d);
        }
        return result.ToString();
    }

    public string FormatNumber(string A_0)
    {
        int key = 6;
        string[] args = SplitDelimitedText(A_0);
        // args[0] is read before the count is checked, so the split is assumed to yield at least
        // one element.
        string numberText = args[0];
        string decimalsText = RecordTableEnumerator.b("", key);
        string noCommasText = RecordTableEnumerator.b("", key);
        int count = args.GetLength(0);
        if (count > 1)
        {
            decimalsText = args[1];
        }
        if (count > 2)
        {
            noCommasText = args[2];
        }
        numberText = ParseCellToken(numberText);
        decimalsText = ParseCellToken(decimalsText);
        noCommasText = ParseCellToken(noCommasText);
        double number, decimals, noCommasValue;
        // The parse result is ignored, so an unparsable number is formatted as 0.
        double.TryParse(numberText, NumberStyles.Any, null, out number);
        if (!double.TryParse(decimalsText, NumberStyles.Any, null, out decimals))
        {
            // Two decimal places are used when the second argument is absent or not numeric; a
            // value such as 1.9 is truncated to 1 below.
            decimals = 2d;
        }
        bool noCommas;
        if (double.TryParse(noCommasText, NumberStyles.Any, null, out noCommasValue))
        {
            // Any nonzero number turns off group separators. Text is upper-cased first, so "true"
            // and "false" are also accepted.
            noCommas = noCommasValue != 0d;
        }
        else if (noCommasText.ToUpper() == FalseText)
        {
            noCommas = false;
        }
        else if (noCommasText.ToUpper() == TrueText)
        {
            noCommas = true;
        }
        else
        {
            return RecordTableEnumerator.b("", key);
        }
        // The current culture's NumberFormat may be read-only, so a writable copy is changed
        // instead. NumberDecimalDigits accepts only 0 to 99 and throws outside that range.
        NumberFormatInfo format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
        format.NumberDecimalDigits = (int)decimals;
        if (noCommas)
        {
            format.NumberGroupSeparator = "";
        }
        return string.Format(format, RecordTableEnumerator.b("", key), number);
    }

    public string RoundUpToMultiple(string A_0)
    {
        string[] args = SplitDelimitedText(A_0);
        int count = args.GetLength(0);
        if (count != 2)
        {
            return afpl[ResultIndex];
        }
        double number, significance;
        double result = 0d;
        if (!double.TryParse(ParseCellToken(args[0]), NumberStyles.Any, null, out number))
        {
            return result.ToString();
        }
        if (!double.TryParse(ParseCellToken(args[1]), NumberStyles.Any, null, out significance))
        {
            return result.ToString();
        }
        // Zero returns "0" before the sign check, so 0 with any significance never reaches the
        // error branch.
        if (number == 0d)
        {
            return result.ToString();
        }
        // The number and significance must have the same sign. This also rejects a significance of
        // zero, which would otherwise divide by zero.
        if (number * significance <= 0d)
        {
            return afpl[ErrorIndex];
        }
        // The ceiling is stepped back until it no longer passes the number, so the result is the
        // multiple nearest zero. Example: 7 and 3 give 9, then 6; -7 and -3 give -9, then -6.
        result = Math.Ceiling(number / significance) * significance;
        if (significance > 0d)
        {
            while (result > number)
            {
                result -= significance;
            }
        }
        else
        {
            while (result < number)
            {
                result -= significance;
            }
        }
        return result.ToString();
    }

    public string PredictLinear(string A_0)
    {
        string[] args = SplitDelimitedText(A_0);
        int count = args.GetLength(0);
        if (count != 3)
        {
            return afpl[ResultIndex];
        }
        double x;
        string xText = ParseCellToken(args[0]);
        if (!double.TryParse(xText, NumberStyles.Any, null, out x))
        {
            return afpl[ErrorIndex];
        }
        // The second argument holds the known y values and the third holds the known x values, and
        // the two lists must have the same nonzero length.
        double[] knownY = ParseNumericValues(args[1]);
        double[] knownX = ParseNumericValues(args[2]);
        int length = knownX.GetLength(0);
        if (length <= 0 || length != knownY.GetLength(0))
        {
            return afpl[ResultIndex];
        }
        double meanX = 0d;
        double meanY = 0d;
        for (int i = 0; i < length; i++)
        {
            meanX += knownX[i];
            meanY += knownY[i];
        }
        meanX /= length;
        meanY /= length;
        double sumXY = 0d;
        double sumXX = 0d;
        for (int i = 0; i < length; i++)
        {
            double deviation = knownX[i] - meanX;
            sumXY += deviation * (knownY[i] - meanY);
            sumXX += deviation * deviation;
        }
        // This is the ordinary least-squares fit. Example: x=4, y={2,4,6}, x values {1,2,3}: the
        // means are 2 and 4, sumXY=4 and sumXX=2, so the slope is 2, the intercept is 0, and the
        // forecast is 8.
        double slope = sumXY / sumXX;
        double intercept = meanY - slope * meanX;
        double forecast = intercept + slope * x;
        return forecast.ToString();
    }

    public string ResolveReference(string A_0)
    {
        int key = 18;
        if (cachingEnabled)
        {
            // While pendingCount is positive, afok is recorded only at afov zero. A key already in
            // afos gets its cached FunctionTable value instead, and a missing entry is filled with
            // the string from RecordTableEnumerator.b.
            if (pendingCount > 0)
            {
                if (afov == 0)
                {
                    afos.Clear();
                    afos.Add(afok);
                }
                else if (afos.IndexOf(afok) > -1)
                {
                    if (!FunctionTable().ContainsKey(afok))
                    {
                        FunctionTable().Add(afok, RecordTableEnumerator.b("", key));
                    }
                    return FunctionTable()[afok].ToString();
                }
            }
            else if (afov == 0)
            {
                afos.Clear();
                afos.Add(afok);
            }
            else if (afos.IndexOf(afok) > -1)
            {
                afov = 0;
                afos.Clear();
                throw new ArgumentException(afpl[afot]);
            }
            else
            {
                afos.Add(afok);
            }
        }
        string text = ExpandFormulas(A_0);
        // When IsLocked holds, one pair of afsh[0] characters around the expanded text is removed.
        // The length test keeps a single such character from being treated as both ends.
        if (IsLocked() && text.Length > 1 && text[0] == afsh[0] && text[text.Length - 1] == afsh[0])
        {
            text = text.Substring(1, text.Length - 2);
        }
        return text;
    }
}

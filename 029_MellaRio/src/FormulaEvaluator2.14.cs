/*
 * Implements several spreadsheet worksheet functions as methods on the partial FormulaEvaluator2
 * class, each taking the raw argument text and returning its result as a string. The methods split
 * that text with SplitArguments or ExpandRange, evaluate each piece with EvaluateFormula, and read
 * numbers with double.TryParse under the current culture. Most bad argument counts or unparsable
 * values return an entry of ErrorMessages selected by DefaultErrorIndex, InvalidValueIndex or afop
 * instead of throwing. Evaluation exceptions are rethrown as GetLastError() only when
 * propagateErrors is set and an error was recorded; otherwise the exception message becomes the
 * result.
 */
using System;
using System.Globalization;

partial class FormulaEvaluator2 : IDisposable
{
    public string EvaluateLogical(string A_0)
    {
        bool b = false;
        // The name is unquoted in place before splitting, so the operands come from the adjusted
        // text.
        this.UnquoteName(ref A_0);
        string[] operands = SplitArguments(A_0);
        string value = null; double value1 = 0;
        // Logical OR over all operands: b becomes true once any value equals TrueText or parses as
        // a nonzero number. The short-circuit skips only the test, so every later operand is still
        // evaluated and its errors still surface.
        foreach (string i in operands)
        {
            // An operand is expanded cell by cell only if it contains ':' and IsCellRange accepts
            // it; anything else is evaluated as one formula.
            if (i.IndexOf(':') > -1 && IsCellRange(i))
            {
                string[] valueList = ExpandRange(i);
                for (int j = 0; j < valueList.Length; j++)
                {
                    string str = valueList[j];
                    try
                    {
                        value = EvaluateFormula(str);
                    }
                    catch (Exception e)
                    {
                        if (propagateErrors && GetLastError() != null)
                            { throw GetLastError(); }
                        else { return e.Message; }
                    }
                    b = b || (value == TrueText || (double.TryParse(value, NumberStyles.Any, null, out value1) && value1 != 0));
                }
            }
            else
            {
                try
                {
                    value = EvaluateFormula(i);
                }
                catch (Exception e)
                {
                    if (propagateErrors && GetLastError() != null)
                    { throw GetLastError(); }
                    else
                       { return e.Message; }
                }
                b = b || (value == TrueText || (double.TryParse(value, NumberStyles.Any, null, out value1) && value1 != 0));
            }
        }
        if (b) { return TrueText; }
        // Reached when no operand counted as true, including when there were no operands.
        return ErrorPrefix;
    }

    public string ComputeSumProduct(string A_0)
    {
        string[] values = SplitArguments(A_0);
        // Exactly two arguments are required, and each must yield an array of equal length with at
        // least two elements.
        if (values.GetLength(0) != 2)
            return ErrorMessages[DefaultErrorIndex];
        double[] values1 = ParseNumericValues(values[0]);
        double[] values2 = ParseNumericValues(values[1]);
        int count = values2.GetLength(0);
        if (count < 2 || count != values1.GetLength(0))
            return ErrorMessages[DefaultErrorIndex];
        // Note the argument order: the second array is passed first.
        double result = this.afqu(values2, values1, count);
        return result.ToString();
    }

    public string ComputePercentile(string A_0)
    {
        string[] values = SplitArguments(A_0);
        if (values.GetLength(0) != 2)
            return ErrorMessages[DefaultErrorIndex];
        double innerValue = 0, interval, value3;
        int counter;
        // The fraction k must lie in the closed range 0 to 1.
        if (!double.TryParse(EvaluateFormula(values[1]), NumberStyles.Any, null, out innerValue) || innerValue < 0d || innerValue > 1d)
            return ErrorMessages[InvalidValueIndex];
        double[] numbers = ParseNumericValues(values[0]);
        Array.Sort(numbers);
        // Sorted values are treated as evenly spaced points from 0 to 1. With five values the
        // spacing is 0.25; a single value gives an infinite spacing, the loop never runs and that
        // value is returned.
        interval = 1d / (numbers.Length - 1);

        // Default for k equal to 1, where no step satisfies the strict test below.
        value3 = numbers[numbers.Length - 1];

        for (counter = 0; counter < numbers.Length - 1; counter++)
        {
            // Interpolates inside the first step whose upper end passes k. With {10,20,30,40,50}
            // and k=0.3, counter 1 matches, the local fraction is (0.3-0.25)/0.25=0.2, and the
            // result is 20+0.2*10=22.
            if ((counter + 1) * interval > innerValue)
            {
                innerValue = (innerValue - counter * interval) / (interval);
                value3 = numbers[counter] + innerValue * (numbers[counter + 1] - numbers[counter]);
                break;
            }
        }
        return (value3).ToString();
    }

    public string ComputePercentRank(string A_0)
    {
        string[] values = SplitArguments(A_0);
        int length = values.GetLength(0);
        if (length != 2 && length != 3)
            return ErrorMessages[DefaultErrorIndex];
        // Default number of digits used for the output format; an explicit third argument must be
        // a whole number of at least 1.
        double significance = 3d;
        double innerValue;
        if (!double.TryParse(EvaluateFormula(values[1]), NumberStyles.Any, null, out innerValue))
            return ErrorMessages[InvalidValueIndex];
        if (length == 3)
        {
            if (!double.TryParse(EvaluateFormula(values[2]), NumberStyles.Integer, null, out significance) || significance < 1d)
                return ErrorMessages[InvalidValueIndex];
        }
        double[] numbers = ParseNumericValues(values[0]);
        int count = numbers.GetLength(0);
        Array.Sort(numbers);
        // Stays 1 when no sorted value exceeds x.
        double rank = 1d;
        for (int counter = 0; counter < count; counter++)
        {
            if (numbers[counter] > innerValue)
            {
                int equal = 0;
                while (equal + counter < count && numbers[equal + counter] == innerValue)
                    equal++;
                rank = (double)(counter - 1) / (double)(counter + count - counter - equal - 1);
                // When the value before the first larger one is below x, the rank is blended
                // between counter/(count-1) and the ratio above, weighted by how far x lies
                // between those two neighbours.
                if (counter > 0 && numbers[counter - 1] < innerValue)
                {
                    double upper = (double)counter / (double)(count - 1);
                    rank = upper + (rank - upper) * (1d - (innerValue - numbers[counter - 1]) / (numbers[counter] - numbers[counter - 1]));
                }
                break;
            }
        }
        // The format is the string returned by that call followed by significance '#' digit
        // placeholders.
        string format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + new string('#', (int)significance);
        return rank.ToString(format);
    }

    public string ComputePermutations(string A_0)
    {
        double value = 0; double value1 = 0; double result = 0;
        string[] values = SplitArguments(A_0);
        if (values.GetLength(0) != 2)
            return ErrorMessages[afop];
        if (!double.TryParse(EvaluateFormula(values[0]), NumberStyles.Any, null, out value)
            || !double.TryParse(EvaluateFormula(values[1]), NumberStyles.Any, null, out value1))
            return ErrorMessages[InvalidValueIndex];
        // Adding 0.1 before truncating keeps values such as 2.9999999 from dropping to 2.
        int chosen = (int)(value1 + 0.1);
        int total = (int)(value + 0.1);
        double product = 1d;
        // Multiplies the integers from total-chosen+1 up to total, i.e. total!/(total-chosen)!;
        // for 5 and 2 that is 4*5=20.
        for (int i = total - chosen + 1; i <= total; i++)
            product *= i;
        result = product;
        return result.ToString();
    }

    /// <summary>
    /// The argument text is ignored.
    /// </summary>
    public string GetPi(string A_0)
    {
        return Math.PI.ToString();
    }

    public string ComputeBondYield(string A_0)
    {
        string[] values = SplitArguments(A_0);
        int length = values.GetLength(0);
        if (length != 5 && length != 4 && length != 3)
            return ErrorMessages[DefaultErrorIndex];
        double rate; double periods = 0; double payment = 0; double future = 0; double type = 0; double result = 0;
        for (int i = 0; i < length; i++)
            values[i] = EvaluateFormula(values[i]);
        if (!double.TryParse(values[0], NumberStyles.Any, null, out rate)
            || !double.TryParse(values[1], NumberStyles.Any, null, out periods)
            || !double.TryParse(values[2], NumberStyles.Any, null, out payment))
            return ErrorMessages[InvalidValueIndex];
        // Four or five arguments add the future value; a fifth adds the type.
        if (length != 3 && !double.TryParse(values[3], NumberStyles.Any, null, out future))
            return ErrorMessages[InvalidValueIndex];
        if (length > 4 && !double.TryParse(values[4], NumberStyles.Any, null, out type))
            return ErrorMessages[InvalidValueIndex];
        // Any type whose magnitude exceeds 0.5 becomes 1, all else 0.
        type = Math.Abs(type) > 0.5 ? 1d : 0d;
        double factor = Math.Pow(1d + rate, periods);
        // The annuity payment formula. With rate 0.1, periods 2, payment 100, future 0, type 0:
        // factor 1.21, numerator 12.1, denominator -0.21, result about -57.62.
        result = rate * (future + payment * factor) / ((1d + rate * type) * (1d - factor));
        return result.ToString();
    }

    public string ComputePoissonDistribution(string A_0)
    {
        double result = 0; double density = 0; double value = 0;
        string[] values = SplitArguments(A_0);
        int length = values.GetLength(0);
        if (length != 3)
            return ErrorMessages[DefaultErrorIndex];
        for (int i = 0; i < length; i++)
            values[i] = EvaluateFormula(values[i]);
        // If either number fails to parse, "0" is returned rather than an error message.
        if (!double.TryParse(values[0], NumberStyles.Any, null, out value)
            || !double.TryParse(values[1], NumberStyles.Any, null, out density))
            return result.ToString();
        // Cumulative only when the evaluated third argument equals TrueText exactly.
        bool cumulative = values[2] == TrueText;
        // The event count is truncated toward zero.
        int count = (int)value;
        if (cumulative)
        {
            double temp = 1; double temp1 = 1;
            // Sums density^i/i! for i from 0 to count, then scales by e^-density. With density 2
            // and count 1: (1+2)*e^-2, about 0.406.
            for (int i = 0; i <= count; i++)
            {
                result += temp1 / temp;
                temp = temp * (i + 1);
                temp1 = temp1 * density;
            }
            result = Math.Exp(-density) * result;
        }
        else
        {
            double temp = 1;
            // Builds count! for the single-term probability; with density 2 and count 1 the result
            // is 2*e^-2, about 0.271.
            for (int i = 2; i <= count; i++)
            {
                temp = temp * i;
            }
            result = Math.Exp(-density) * Math.Pow(density, (double)count) / temp;
        }
        return result.ToString();
    }

    public string ConvertComplexNumber(string A_0)
    {
        double result = 0;
        double value1 = 0, value2 = 0;
        // Non-empty text that starts with a non-letter and contains neither the list separator nor
        // ':' is rejected before expansion.
        if (A_0.Length > 0 && !char.IsLetter(A_0[0]) && A_0.IndexOfAny(new char[] { GetListSeparator(), ':' }) == -1)
            return ErrorMessages[afop];
        string[] values = ExpandRange(A_0);
        // The expansion must produce exactly two values.
        if (values.GetLength(0) != 2)
            return ErrorMessages[afop];
        string operand1, operand2;
        try
        {
            operand1 = EvaluateFormula(values[0]);
            operand2 = EvaluateFormula(values[1]);
        }
        catch (Exception e)
        {
            if (propagateErrors && GetLastError() != null)
            { throw GetLastError(); }
            else { return e.Message; }
        }
        // These styles accept signs, decimals, thousands separators and exponents but not currency
        // symbols, parentheses or hex.
        if (double.TryParse(operand1, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value1)
            && double.TryParse(operand2, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out value2))
        {
            // The first value is raised to the power of the second; if either parse fails the
            // result stays 0.
            result = (double)Math.Pow(value1, value2);
        }
        return result.ToString();
    }

    public string ComputeYieldDifference(string A_0)
    {
        string[] values = SplitArguments(A_0);
        int length = values.GetLength(0);
        if (length != 6 && length != 5 && length != 4)
            return ErrorMessages[DefaultErrorIndex];
        double rate; double value1; double periods; double payment; double future = 0; double type = 0; double result = 0;
        for (int i = 0; i < length; i++)
            values[i] = EvaluateFormula(values[i]);
        if (!double.TryParse(values[0], NumberStyles.Any, null, out rate)
            || !double.TryParse(values[1], NumberStyles.Any, null, out value1)
            || !double.TryParse(values[2], NumberStyles.Any, null, out periods)
            || !double.TryParse(values[3], NumberStyles.Any, null, out payment))
            return ErrorMessages[InvalidValueIndex];
        // Arguments sit one index later than in ComputeBondYield: rate at 0, periods at 2, payment
        // at 3, then optional future and type.
        if (length != 4 && !double.TryParse(values[4], NumberStyles.Any, null, out future))
            return ErrorMessages[InvalidValueIndex];
        if (length > 5 && !double.TryParse(values[5], NumberStyles.Any, null, out type))
            return ErrorMessages[InvalidValueIndex];
        type = Math.Abs(type) > 0.5 ? 1d : 0d;
        double factor = Math.Pow(1d + rate, periods);
        double value = rate * (future + payment * factor) / ((1d + rate * type) * (1d - factor));
        double price = 0;
        // A price that does not parse leaves price at 0, so the payment value is returned
        // unchanged.
        double.TryParse(CalculateBondPrice(A_0), NumberStyles.Any, null, out price);
        result = value - price;
        return result.ToString();
    }

    public string ComputeCumulativeSum(string A_0)
    {
        string[] values = SplitArguments(A_0);
        int length = values.GetLength(0);
        if (length != 3 && length != 4)
            return ErrorMessages[DefaultErrorIndex];
        double lowerLimit = 0; double upperLimit = 0; double result = 0;
        if (!double.TryParse(EvaluateFormula(values[2]), NumberStyles.Any, null, out lowerLimit))
            return ErrorMessages[InvalidValueIndex];
        // Without a fourth argument the upper limit equals the lower, so only values equal to it
        // are matched.
        upperLimit = lowerLimit;
        if (length == 4)
            double.TryParse(EvaluateFormula(values[3]), NumberStyles.Any, null, out upperLimit);
        double[] values1 = ParseNumericValues(values[1]);
        double[] values2 = ParseNumericValues(values[1]);
        int count = values2.GetLength(0);
        if (count != values1.GetLength(0))
            return ErrorMessages[DefaultErrorIndex];
        for (int i = 0; i < count; i++)
        {
            double value = values2[i];
            // Inclusive range test; with values {1,5,7} and limits 2 and 6 only the 5 is added.
            if (value >= lowerLimit && value <= upperLimit)
                result += values1[i];
        }
        return result.ToString();
    }
}

/*
 * Evaluates spreadsheet-style worksheet functions, where each public method receives the raw
 * argument text of one call and returns its result as a string. Most methods split the text with
 * SplitArguments, evaluate each operand through EvaluateToken, parse the results as numbers and
 * compute the answer. Errors are also returned as strings, usually ErrorMessages entries chosen by
 * CurrentIndex2, ErrorIndex2 or ValueErrorIndex, and IgnoreBlanks switches several error paths to
 * other return values. The statistical methods share the helpers ParseNumericValues,
 * IntegrateDistribution, SolveForQuantile and InverseNormalCdf.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Globalization;
using System.Text;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Rounds the first operand up to a multiple of the second, stepping away from zero. For 7 and
    /// 2, Math.Floor(3.5) * 2 gives 6, and the loop raises it to 8. For -7 and -2, it gives -6, and
    /// the loop lowers it to -8. Operands that fail to parse return "0" instead of an error.
    /// </summary>
    public string Floor(string A_0)
    {
        double num;
        double num2;
        double num3 = 0.0;
        string[] expressionOperands = this.SplitArguments(A_0);
        int length = expressionOperands.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        if (!double.TryParse(this.EvaluateToken(expressionOperands[0]), NumberStyles.Any, null, out num))
        {
            return num3.ToString();
        }
        if (!double.TryParse(this.EvaluateToken(expressionOperands[1]), NumberStyles.Any, null, out num2))
        {
            return num3.ToString();
        }
        if (num == 0.0)
        {
            return num3.ToString();
        }
        // Operands with opposite signs fail here. A zero second operand with a nonzero first
        // operand also lands here because the product is 0, so the division below never divides by
        // zero.
        if (num * num2 <= 0.0)
        {
            if (!this.IgnoreBlanks)
            {
                return this.ErrorMessages[this.ValueErrorIndex];
            }
            return CellsColor.b("", 2);
        }
        num3 = Math.Floor((double) (num / num2)) * num2;
        if (num2 > 0.0)
        {
            while (num3 < num)
            {
                num3 += num2;
            }
        }
        else
        {
            while (num3 > num)
            {
                num3 += num2;
            }
        }
        return num3.ToString();
    }

    public string Char(string A_0)
    {
        string uncoded = this.EvaluateToken(A_0);
        int code = 0;
        // Only whole numbers from 1 to 255 are converted, so 0, 256, and text such as "65.5" all
        // give "#VALUE!".
        if ((int.TryParse(uncoded, out code) && (code > 0)) && (code < 0x100))
        {
            return Convert.ToChar(code).ToString();
        }
        return "#VALUE!";
    }

    public string OneMinusStatistic(string A_0)
    {
        double num;
        double num2;
        double result = 0.0;
        string[] expressionOperands = this.SplitArguments(A_0);
        int length = expressionOperands.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        for (int i = 0; i < length; i++)
        {
            expressionOperands[i] = this.EvaluateToken(expressionOperands[i]);
        }
        if (!double.TryParse(expressionOperands[0], NumberStyles.Any, null, out num))
        {
            return result.ToString();
        }
        if (!double.TryParse(expressionOperands[1], NumberStyles.Any, null, out num2))
        {
            return result.ToString();
        }
        // A second operand below 1 is rejected before integration. Without IgnoreBlanks it returns
        // the ErrorMessages entry, and with IgnoreBlanks it returns the literal "#NUM!".
        if (num2 < 1.0)
        {
            if (!this.IgnoreBlanks)
            {
                return this.ErrorMessages[this.ValueErrorIndex];
            }
            return "#NUM!";
        }
        // Returns the complement of IntegrateDistribution, so its result is the upper tail rather
        // than the cumulative value.
        result = 1.0 - this.IntegrateDistribution(num, num2);
        return result.ToString();
    }

    public string Statistic(string A_0)
    {
        double num;
        double num2;
        double num3 = 0.0;
        string[] expressionOperands = this.SplitArguments(A_0);
        int length = expressionOperands.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        for (int i = 0; i < length; i++)
        {
            expressionOperands[i] = this.EvaluateToken(expressionOperands[i]);
        }
        if (!double.TryParse(expressionOperands[0], NumberStyles.Any, null, out num))
        {
            return num3.ToString();
        }
        if (!double.TryParse(expressionOperands[1], NumberStyles.Any, null, out num2))
        {
            return num3.ToString();
        }
        // Both parsed operands go to the two-argument SolveForQuantile overload. An unparsable
        // operand returns "0".
        num3 = this.SolveForQuantile(num, num2);
        return num3.ToString();
    }

    public string ChiSquareTest(string A_0)
    {
        string[] expressionOperands = this.SplitArguments(A_0);
        int length = expressionOperands.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        // With IgnoreBlanks, a first operand that is not a range (it has no ':') returns early
        // without parsing any values.
        if ((expressionOperands[0].IndexOf(':') <= -1) && this.IgnoreBlanks)
        {
            return CellsColor.b("", 8);
        }
        double[] observed = this.ParseNumericValues(expressionOperands[0]);
        double[] expected = this.ParseNumericValues(expressionOperands[1]);
        int count = expected.GetLength(0);
        if ((count <= 0) || (count != observed.GetLength(0)))
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        double statistic = 0.0;
        // Sums (observed - expected)² / expected over paired positions. For observed {10, 20} and
        // expected {15, 15}, the sum is 25/15 + 25/15 ≈ 3.33.
        for (int i = 0; i < count; i++)
        {
            double difference = observed[i] - expected[i];
            statistic += (difference * difference) / expected[i];
        }
        // The second argument to IntegrateDistribution is fixed here rather than derived from the
        // number of values.
        return (1.0 - this.IntegrateDistribution(statistic, 0.99555)).ToString();
    }

    public string Choose(string A_0)
    {
        int num;
        string str;
        string[] expressionOperands = this.SplitArguments(A_0);
        if (expressionOperands.Length < 2)
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        str = this.EvaluateToken(expressionOperands[0]);
        if (!int.TryParse(str, out num))
        {
            return "#REF!";
        }
        // The index is 1-based into the operands after the first one. For "2,a,b,c", index 2
        // selects "b". Only the chosen operand is evaluated, so the others are never computed.
        if ((num > (expressionOperands.Length - 1)) || (num < 1))
        {
            return "#REF!";
        }
        return this.EvaluateToken(expressionOperands[num]);
    }

    public string ParseInput(string A_0)
    {
        int num;
        // A null or empty argument falls back to CurrentKey, so the column number comes from the
        // cell being evaluated.
        if ((A_0 != null) && (A_0.Length != 0))
        {
            num = this.ColumnLetterToNumber(A_0);
        }
        else
        {
            num = this.ColumnLetterToNumber(this.CurrentKey);
        }
        return num.ToString();
    }

    public string Combination(string A_0)
    {
        double num;
        double num2;
        double num3 = 0.0;
        string[] expressionOperands = this.SplitArguments(A_0);
        int length = expressionOperands.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.ErrorIndex2];
        }
        if (!double.TryParse(this.EvaluateToken(expressionOperands[0]), NumberStyles.Any, null, out num))
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        if (!double.TryParse(this.EvaluateToken(expressionOperands[1]), NumberStyles.Any, null, out num2))
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        // Adding 0.1 before truncating lets values slightly below a whole number reach it, so
        // 2.9999 becomes 3, while 3.7 still truncates to 3. The second operand is rounded first
        // because it is passed first to ComputeCombination.
        int num4 = (int) (num2 + 0.1);
        int num5 = (int) (num + 0.1);
        // The early return only happens with IgnoreBlanks. Otherwise a first operand smaller than
        // the second still goes to ComputeCombination.
        if ((num5 < num4) && this.IgnoreBlanks)
        {
            return CellsColor.b("", 3);
        }
        num3 = this.ComputeCombination(num4, num5);
        return num3.ToString();
    }

    public string JoinText(string A_0)
    {
        string result = "";
        // The builder starts with one Delimiter, and each piece is merged inside a single
        // delimited string.
        StringBuilder builder = new StringBuilder(this.Delimiter);
        string[] strArray;
        if (this.HasBalancedMarkers(A_0))
        {
            strArray = this.SplitArguments2(A_0);
        }
        else
        {
            strArray = this.SplitArguments(A_0);
        }
        for (int index = 0; index < strArray.Length; index++)
        {
            string testValue = strArray[index];
            string uncoded = testValue;
            // Operands that already start with the delimiter character are taken literally.
            // Everything else, including an empty operand, is evaluated first.
            if ((testValue.Length == 0) || (testValue[0] != this.Delimiter[0]))
            {
                uncoded = this.EvaluateToken(testValue);
            }
            // Dropping the trailing delimiter here and the leading one at the next step joins the
            // pieces. With Delimiter '"', the pieces "ab" and "cd" build "ab", then "abcd", so
            // there are no inner delimiters.
            if ((builder.Length > 1) && (builder[builder.Length - 1] == this.Delimiter[0]))
            {
                builder.Length--;
            }
            if ((uncoded.Length > 0) && (uncoded[0] == this.Delimiter[0]))
            {
                builder.Append(uncoded.Substring(1));
            }
            else
            {
                builder.Append(uncoded);
            }
        }
        if (builder[builder.Length - 1] != this.Delimiter[0])
        {
            builder.Append(this.Delimiter);
        }
        result = builder.ToString();
        // If "#VALUE!" appears anywhere in the joined text, the whole result becomes just
        // "#VALUE!".
        if (result.IndexOf("#VALUE!") > -1)
        {
            result = "#VALUE!";
        }
        if (!this.IgnoreBlanks)
        {
            return result;
        }
        // Strips the outer delimiters, assuming the first one is at position 0. For "abcd" wrapped
        // in delimiters, IndexOf is 0 and LastIndexOf is 5, so Substring(1, 4) returns abcd.
        return result.Substring(result.IndexOf(this.Delimiter) + 1, result.LastIndexOf(this.Delimiter) - 1);
    }

    public string Standardize(string A_0)
    {
        double num;
        double num2;
        double num4;
        double num5 = 0.0;
        string[] expressionOperands = this.SplitArguments(A_0);
        int length = expressionOperands.GetLength(0);
        if (length != 3)
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        for (int i = 0; i < length; i++)
        {
            expressionOperands[i] = this.EvaluateToken(expressionOperands[i]);
        }
        if (!double.TryParse(expressionOperands[0], NumberStyles.Any, null, out num))
        {
            return num5.ToString();
        }
        if (!double.TryParse(expressionOperands[1], NumberStyles.Any, null, out num2))
        {
            return num5.ToString();
        }
        if (!double.TryParse(expressionOperands[2], NumberStyles.Any, null, out num4))
        {
            return num5.ToString();
        }
        // Computes the quantile for 1 - p/2. For p = 0.05, both branches receive 0.975.
        // IsSuspended2 decides which solver is used.
        if (this.IsSuspended2())
        {
            num5 = this.InverseNormalCdf(1.0 - num + (num / 2.0));
        }
        else
        {
            num5 = this.SolveForQuantile(1.0 - num + (num / 2.0), 0.0, 1.0);
        }
        // Scales the quantile by the second operand over the square root of the third. A quantile
        // of 1.96, a second operand of 2.5 and a third operand of 50 give 1.96 × 2.5 / 7.07 ≈
        // 0.69.
        num5 = (num5 * num2) / Math.Sqrt(num4);
        return num5.ToString();
    }

    public string Correlation(string A_0)
    {
        string[] expressionOperands = this.SplitArguments(A_0);
        int length = expressionOperands.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        double[] numArray = this.ParseNumericValues(expressionOperands[0]);
        double[] numArray2 = this.ParseNumericValues(expressionOperands[1]);
        int num4 = numArray2.GetLength(0);
        // Both ranges must hold the same nonzero number of values, because the loops below pair
        // them by index.
        if ((num4 <= 0) || (num4 != numArray.GetLength(0)))
        {
            return this.ErrorMessages[this.CurrentIndex2];
        }
        double num = 0.0;
        double num2 = 0.0;
        for (int i = 0; i < num4; i++)
        {
            num += numArray2[i];
            num2 += numArray[i];
        }
        num /= (double) num4;
        num2 /= (double) num4;
        double num3 = 0.0;
        double sumSquares = 0.0;
        double sumSquares2 = 0.0;
        int index = 0;
        // Accumulates the cross-product of the deviations from each array's mean, plus each
        // array's sum of squared deviations. The result is their ratio: covariance over the
        // product of the spreads.
        while (index < num4)
        {
            double num6 = numArray2[index] - num;
            double num7 = numArray[index] - num2;
            num3 += num6 * num7;
            sumSquares += num6 * num6;
            sumSquares2 += num7 * num7;
            index++;
        }
        return (num3 / Math.Sqrt(sumSquares * sumSquares2)).ToString();
    }

    public string Cosine(string A_0)
    {
        // Math.Cos treats the evaluated operand as radians.
        return this.EvaluateOperand(A_0, new FormulaEvaluator.DoubleFunction(Math.Cos)).ToString();
    }

    public string HyperbolicCosine(string A_0)
    {
        return this.EvaluateOperand(A_0, new FormulaEvaluator.DoubleFunction(Math.Cosh)).ToString();
    }

    public string CountValues(string A_0)
    {
        string str;
        int num = 0;
        double num2;
        // UnquoteText rewrites the argument text in place before it is split.
        this.UnquoteText(ref A_0);
        string[] expressionOperands = this.SplitArguments(A_0);
        foreach (string str2 in expressionOperands)
        {
            // A range operand is expanded into its individual references, and each reference is
            // counted separately.
            if (str2.IndexOf(':') > -1)
            {
                foreach (string str4 in this.ExpandRangeReferences(str2))
                {
                    try
                    {
                        str = this.EvaluateToken(str4);
                    }
                    catch (Exception exception)
                    {
                        // With ThrowOnError set and an error recorded, the recorded error is
                        // rethrown. Otherwise the exception message becomes the function's result
                        // and the count is abandoned.
                        if (this.ThrowOnError && (this.GetLastError() != null))
                        {
                            throw this.GetLastError();
                        }
                        return exception.Message;
                    }
                    // Only non-empty values that parse as numbers are counted, so text and blank
                    // cells add nothing.
                    if ((str.Length > 0) && double.TryParse(str, NumberStyles.Any, null, out num2))
                    {
                        num++;
                    }
                }
            }
            else
            {
                try
                {
                    str = this.EvaluateToken(str2);
                }
                catch (Exception exception)
                {
                    if (this.ThrowOnError && (this.GetLastError() != null))
                    {
                        throw this.GetLastError();
                    }
                    return exception.Message;
                }
                if ((str.Length > 0) && double.TryParse(str, NumberStyles.Any, null, out num2))
                {
                    num++;
                }
            }
        }
        return num.ToString();
    }
}

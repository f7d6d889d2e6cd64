/*
 * Spreadsheet worksheet functions implemented as string-in, string-out members of the evaluator.
 * Most of them split the raw argument text with SplitArguments, resolve each piece through
 * EvaluateFormula, and parse the results as doubles under the current culture. They return either
 * a number converted with ToString or an entry from ErrorMessages. Evaluate is the per-cell entry
 * point. It tracks the cells being calculated in calculatingCells, using RecursionDepth and
 * CurrentCellKey, to detect re-entry into a cell before handing the expression to
 * EvaluateExpression.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.Exceptions;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.ExternalWorkbooks;
using MellaRio.Core.Spreadsheet.Formula;
using MellaRio.Core.Spreadsheet.Rectangles;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Pivot;
using LanvoDex.Graphics;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.ExternalConnections;
using MellaRio.Core.ConditionalFormatting;
using MellaRio.Core.Models;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.Charts.Prstidval;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Spreadsheet.Slicers;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.HtmlConverter;
    internal partial class FormulaEvaluator2 : IDisposable
    {
        /// <summary>
        /// Rounds the magnitude up to an integer and then up to an even number, keeping the sign.
        /// For example, -2.3 gives sign -1 and magnitude 2.3, which becomes 3; 3 is odd, so it
        /// becomes 4 and the result is -4. An input of 0 gives sign 0, so the result is 0.
        /// </summary>
        public string EvaluateSignedValue(string A_0)
        {
            double num = 0.0;
            double num3;
            if (!double.TryParse(EvaluateFormula(A_0), NumberStyles.Any, null, out num3))
            {
                return ErrorMessages[InvalidValueIndex];
            }
            int num4 = System.Math.Sign(num3);
            num3 = System.Math.Abs(num3);
            // The cast truncates toward zero, so any fractional part makes the two values differ;
            // adding 1 before truncating moves the magnitude up to the next integer.
            if ((int)num3 != num3)
            {
                num3 = (int)(num3 + 1.0);
            }
            if (num3 % 2.0 != 1.0)
            {
                num = num4 * num3;
            }
            else
            {
                num = num4 * (num3 + 1.0);
            }
            return num.ToString();
        }

        /// <summary>
        /// Compares two evaluated arguments and returns TrueText when they match, otherwise
        /// ErrorPrefix. FormatNumber also reads ErrorPrefix as its false flag.
        /// </summary>
        public string EvaluateEquality(string A_0)
        {
            UnquoteName(ref A_0);
            string[] array = SplitArguments(A_0);
            if (array.GetLength(0) != 2)
            {
                return ErrorMessages[ArgumentCountErrorIndex];
            }
            string text = EvaluateFormula(array[0]);
            string text2 = EvaluateFormula(array[1]);
            double num;
            // Numeric operands are converted to double and back to text, so that spellings like
            // "1.0" and "1" become the same string before the text comparison.
            if (double.TryParse(text, out num))
            {
                text = num.ToString();
            }
            if (double.TryParse(text2, out num))
            {
                text2 = num.ToString();
            }
            if (text == text2)
            {
                return TrueText;
            }
            return ErrorPrefix;
        }

        public string EvaluateExponential(string A_0)
        {
            return ApplyNumericFunction(A_0, new UnaryFunction(System.Math.Exp)).ToString();
        }

        /// <summary>
        /// The arguments are x, rate and a cumulative flag. The flag counts as set only when the
        /// evaluated text equals TrueText exactly. For x=1 and rate=2, the cumulative form gives 1
        /// - e^-2 ≈ 0.8647, and the density form gives 2e^-2 ≈ 0.2707.
        /// </summary>
        public string EvaluateExponentialCdf(string A_0)
        {
            string[] array = SplitArguments(A_0);
            int num = array.GetLength(0);
            if (num != 3)
            {
                return ErrorMessages[DefaultErrorIndex];
            }
            double num4 = 0.0;
            double num5 = 0.0;
            double num6 = 0.0;
            double num3 = 0.0;
            for (int i = 0; i < num; i++)
            {
                array[i] = EvaluateFormula(array[i]);
            }
            // Unparseable x or rate returns "0" rather than an error entry.
            if (!double.TryParse(array[0], NumberStyles.Any, null, out num4))
            {
                return num3.ToString();
            }
            if (!double.TryParse(array[1], NumberStyles.Any, null, out num5))
            {
                return num3.ToString();
            }
            num6 = (array[2] == TrueText) ? 1 : 0;
            if (num6 != 0.0)
            {
                num3 = 1.0 - System.Math.Exp(-num5 * num4);
            }
            else
            {
                num3 = num5 * System.Math.Exp(-num5 * num4);
            }
            return num3.ToString();
        }

        /// <summary>
        /// Truncates the argument to an integer n and returns factorialTable[n] for n up to 12.
        /// Larger n starts from entry 12 and multiplies by 13, 14, up to n, so 14 gives
        /// factorialTable[12]*13*14. Negative or non-numeric input returns the InvalidValueIndex
        /// error.
        /// </summary>
        public string EvaluateFactorialProduct(string A_0)
        {
            double num = 0.0;
            double num2;
            if (!double.TryParse(EvaluateFormula(A_0), NumberStyles.Any, null, out num2))
            {
                return ErrorMessages[InvalidValueIndex];
            }
            if (!(num2 >= 0.0))
            {
                return ErrorMessages[InvalidValueIndex];
            }
            int num3 = (int)num2;
            if (num3 <= 12)
            {
                num = factorialTable[num3];
            }
            else
            {
                num = factorialTable[12];
                for (int i = 13; i <= num3; i++)
                {
                    num *= i;
                }
            }
            return num.ToString();
        }

        /// <summary>
        /// Ignores its argument and returns ErrorPrefix.
        /// </summary>
        public string GetTrueLiteral(string A_0)
        {
            return ErrorPrefix;
        }

        /// <summary>
        /// The three arguments are a value and two degree-of-freedom counts. A log-gamma factor
        /// built from the counts is exponentiated and multiplied by the IntegrateRomberg result,
        /// and that product is subtracted from 1. The factor uses the counts as doubles, but the
        /// integration receives them truncated to int. If any argument fails to parse, the result
        /// stays 0.
        /// </summary>
        public string EvaluateBetaProbability(string A_0)
        {
            string[] array = SplitArguments(A_0);
            int num = array.GetLength(0);
            if (num != 3)
            {
                return ErrorMessages[DefaultErrorIndex];
            }
            double num2 = 0.0;
            double num3 = 0.0;
            double num4 = 0.0;
            double num6 = 0.0;
            for (int i = 0; i < num; i++)
            {
                array[i] = EvaluateFormula(array[i]);
            }
            if (double.TryParse(array[0], NumberStyles.Any, null, out num2))
            {
                if (double.TryParse(array[1], NumberStyles.Any, null, out num3))
                {
                    if (double.TryParse(array[2], NumberStyles.Any, null, out num4))
                    {
                        double num5 = System.Math.Exp(LogGamma((num3 + num4) / 2.0) - LogGamma(num3 / 2.0) - LogGamma(num4 / 2.0) + (num3 / 2.0 * System.Math.Log(num3 / num4)));
                        num6 = 1.0 - num5 * IntegrateRomberg(num2, (int)num3, (int)num4);
                    }
                }
            }
            return num6.ToString();
        }

        /// <summary>
        /// Searches for the first argument inside the second, starting at an optional 1-based
        /// position, and returns a 1-based index. For example, searching for "b" in "abc" from
        /// position 1 calls IndexOf from 0, finds index 1 and returns "2". A start value that is
        /// not an integer falls back to 1.
        /// </summary>
        public string EvaluateFindText(string A_0)
        {
            string[] array = SplitArguments(A_0);
            if (array.Length != 2 && array.Length != 3)
            {
                return ErrorMessages[DefaultErrorIndex];
            }
            string text = UnwrapName(EvaluateFormula(array[0]));
            string text2 = UnwrapName(EvaluateFormula(array[1]));
            int result = 1;
            if (array.Length == 3)
            {
                string text3 = EvaluateFormula(array[2]);
                if (!int.TryParse(text3, out result))
                {
                    result = 1;
                }
            }
            // A start position of zero, below zero or past the end of the searched text skips the
            // search and returns the text of a regex match instead of an index.
            if (result <= 0 || result > text2.Length)
            {
                return Regex.Match("", "^A|x[0-9a-f]|bC$", RegexOptions.IgnoreCase).ToString();
            }
            // string.IndexOf(string, int) compares using the current culture.
            int num3 = text2.IndexOf(text, result - 1);
            if (num3 < 0)
            {
                return Regex.Match("", "^A|x[0-9a-f]|bC$", RegexOptions.IgnoreCase).ToString();
            }
            int num4 = num3 + 1;
            return num4.ToString();
        }

        /// <summary>
        /// The first argument must parse and lie strictly between 0 and 1. The other two are
        /// truncated to int and passed to SolveBisection together with it. Every failure path
        /// leaves the result at 0, and any result at or below 0 is reported with NumberErrorIndex.
        /// </summary>
        public string EvaluateCombinatorial(string A_0)
        {
            string[] array = SplitArguments(A_0);
            int num = array.GetLength(0);
            if (num != 3)
            {
                return ErrorMessages[DefaultErrorIndex];
            }
            double result = 0.0;
            for (int i = 0; i < num; i++)
            {
                array[i] = EvaluateFormula(array[i]);
            }
            double result4;
            double result5;
            double result6;
            if (double.TryParse(array[0], NumberStyles.Any, null, out result4) && result4 > 0.0 && result4 < 1.0)
            {
                if (double.TryParse(array[1], NumberStyles.Any, null, out result5))
                {
                    if (double.TryParse(array[2], NumberStyles.Any, null, out result6))
                    {
                        result = SolveBisection(result4, (int)result5, (int)result6);
                    }
                }
            }
            if (result <= 0.0)
            {
                return ErrorMessages[NumberErrorIndex];
            }
            return result.ToString();
        }

        /// <summary>
        /// Computes 0.5·ln((1+x)/(1-x)); for example, x = 0.5 gives 0.5·ln 3 ≈ 0.5493. Input
        /// outside the open interval (-1, 1), or input that does not parse, returns "0".
        /// </summary>
        public string EvaluateFisherTransform(string A_0)
        {
            string[] array = SplitArguments(A_0);
            int num = array.GetLength(0);
            if (num != 1)
            {
                return ErrorMessages[DefaultErrorIndex];
            }
            double num2 = 0.0;
            double result;
            if (double.TryParse(EvaluateFormula(array[0]), NumberStyles.Any, null, out result))
            {
                if (result > -1.0 && result < 1.0)
                {
                    num2 = 0.5 * System.Math.Log((1.0 + result) / (1.0 - result));
                }
            }
            return num2.ToString();
        }

        /// <summary>
        /// Computes the hyperbolic tangent as (e^2x − 1)/(e^2x + 1); for example, x = 0 gives 0/2 =
        /// 0. Unparseable input also returns "0".
        /// </summary>
        public string EvaluateHyperbolicTangent(string A_0)
        {
            string[] array = SplitArguments(A_0);
            int num = array.GetLength(0);
            if (num != 1)
            {
                return ErrorMessages[DefaultErrorIndex];
            }
            double result2 = 0.0;
            double result;
            if (double.TryParse(EvaluateFormula(array[0]), NumberStyles.Any, null, out result))
            {
                double num2 = System.Math.Exp(2.0 * result);
                result2 = (num2 - 1.0) / (num2 + 1.0);
            }
            return result2.ToString();
        }

        /// <summary>
        /// The arguments are a value, a number of decimals that defaults to 2 when it does not
        /// parse, and a flag that removes the group separator. A numeric flag counts as set when it
        /// is nonzero. Otherwise the text must equal ErrorPrefix or TrueText, compared after
        /// ToUpper, or the method returns a regex match's text.
        /// </summary>
        public string FormatNumber(string A_0)
        {
            bool flag;
            string[] array = SplitArguments(A_0);
            string text = array[0];
            string text2 = Regex.Match("", "^A|x[0-9a-f]|bC$", RegexOptions.IgnoreCase).ToString();
            string text3 = Regex.Match("", "^A|x[0-9a-f]|bC$", RegexOptions.IgnoreCase).ToString();
            int num = array.GetLength(0);
            if (num > 1)
            {
                text2 = array[1];
            }
            if (num > 2)
            {
                text3 = array[2];
            }
            // All three slots go through EvaluateFormula even when the caller supplied fewer
            // arguments; missing slots hold the regex match text.
            text = EvaluateFormula(text);
            text2 = EvaluateFormula(text2);
            text3 = EvaluateFormula(text3);
            double result2;
            // If the value does not parse, the TryParse result leaves it at 0, which is the number
            // that gets formatted.
            double.TryParse(text, NumberStyles.Any, null, out result2);
            double result;
            if (!double.TryParse(text2, NumberStyles.Any, null, out result))
            {
                result = 2.0;
            }
            double result3;
            if (!double.TryParse(text3, NumberStyles.Any, null, out result3))
            {
                if (text3.ToUpper() == ErrorPrefix)
                {
                    flag = false;
                }
                else if (text3.ToUpper() == TrueText)
                {
                    flag = true;
                }
                else
                {
                    return Regex.Match("", "^A|x[0-9a-f]|bC$", RegexOptions.IgnoreCase).ToString();
                }
            }
            else
            {
                flag = result3 != 0.0;
            }
            // The current culture's NumberFormat is cloned and then changed, so the change to
            // decimal digits and separators affects only this call and not the shared culture.
            NumberFormatInfo numberFormatInfo = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            numberFormatInfo.NumberDecimalDigits = (int)result;
            if (flag)
            {
                numberFormatInfo.NumberGroupSeparator = "";
            }
            return string.Format(numberFormatInfo, Regex.Match("", "^A|x[0-9a-f]|bC$", RegexOptions.IgnoreCase).ToString(), result2);
        }

        /// <summary>
        /// Rounds the first argument to a multiple of the second. The first step takes the ceiling
        /// of x/m times m, and the loops then step back by m. For x=7 and m=3, the ceiling gives 9,
        /// which is above 7, so the result is 6. For x=-7 and m=-3, it gives -9, which is below -7,
        /// so the result is -6.
        /// </summary>
        public string EvaluateCeilingToMultiple(string A_0)
        {
            string[] array = SplitArguments(A_0);
            int num = array.GetLength(0);
            if (num != 2)
            {
                return ErrorMessages[DefaultErrorIndex];
            }
            double result = 0.0;
            double result2 = 0.0;
            double result3;
            if (!double.TryParse(EvaluateFormula(array[0]), NumberStyles.Any, null, out result))
            {
                return result2.ToString();
            }
            if (!double.TryParse(EvaluateFormula(array[1]), NumberStyles.Any, null, out result3))
            {
                return result2.ToString();
            }
            // A zero value returns "0" before the sign check, so 0 with any multiple is accepted.
            if (result == 0.0)
            {
                return result2.ToString();
            }
            // The value and the multiple must have the same sign. A zero multiple makes the
            // product 0, so it also lands here.
            if (result * result3 <= 0.0)
            {
                return ErrorMessages[InvalidValueIndex];
            }
            result2 = System.Math.Ceiling(result / result3) * result3;
            if (result3 > 0.0)
            {
                while (result2 > result)
                {
                    result2 -= result3;
                }
            }
            else
            {
                while (result2 < result)
                {
                    result2 -= result3;
                }
            }
            return result2.ToString();
        }

        /// <summary>
        /// Least-squares line through the pairs, evaluated at the first argument. The known y
        /// values come from the second argument and the known x values from the third. For x
        /// {1,2,3}, y {2,4,6} and target 4, the means are 2 and 4, the slope is 4/2 = 2 and the
        /// intercept is 0, which gives 8.
        /// </summary>
        public string EvaluateForecast(string A_0)
        {
            string[] array = SplitArguments(A_0);
            int num = array.GetLength(0);
            if (num != 3)
            {
                return ErrorMessages[DefaultErrorIndex];
            }
            if (!double.TryParse(EvaluateFormula(array[0]), NumberStyles.Any, null, out double result))
            {
                return ErrorMessages[InvalidValueIndex];
            }
            // ParseNumericValues receives the raw argument text, not the EvaluateFormula result.
            // The two lists must have the same, non-zero length.
            double[] array2 = ParseNumericValues(array[1]);
            double[] array3 = ParseNumericValues(array[2]);
            int num2 = array3.GetLength(0);
            if (num2 <= 0)
            {
                return ErrorMessages[DefaultErrorIndex];
            }
            if (array2.GetLength(0) != num2)
            {
                return ErrorMessages[DefaultErrorIndex];
            }
            double num3 = 0.0;
            double num4 = 0.0;
            for (int i = 0; i < num2; i++)
            {
                num3 += array3[i];
                num4 += array2[i];
            }
            num3 /= (double)num2;
            num4 /= (double)num2;
            double num5 = 0.0;
            double num6 = 0.0;
            int num7 = 0;
            while (true)
            {
                if (num7 >= num2)
                {
                    break;
                }
                double num8 = array3[num7] - num3;
                num5 += num8 * (array2[num7] - num4);
                num6 += num8 * num8;
                num7++;
            }
            // Slope is the sum of the x-deviation times y-deviation products over the sum of
            // squared x-deviations; the intercept makes the line pass through the two means.
            double num9 = num5 / num6;
            double num10 = num4 - num9 * num3;
            return (num10 + num9 * result).ToString();
        }

        /// <summary>
        /// Cell evaluation entry point with re-entry tracking. When pendingCount is positive, a
        /// nested visit to a cell already in calculatingCells returns the value stored for it in
        /// GetFunctionTable(), adding a regex match's text the first time. When pendingCount is not
        /// positive, such a visit resets RecursionDepth and the list and throws ArgumentException.
        /// At depth 0, either mode restarts the list with the current cell.
        /// </summary>
        public string Evaluate(string A_0)
        {
            if (checkCircularReferences)
            {
                if (pendingCount > 0)
                {
                    if (RecursionDepth != 0)
                    {
                        if (calculatingCells.IndexOf(CurrentCellKey) > -1)
                        {
                            // The table entry is added only on the first re-entry, so later
                            // re-entries read the existing value for that key.
                            if (!GetFunctionTable().ContainsKey(CurrentCellKey))
                            {
                                GetFunctionTable().Add(CurrentCellKey, Regex.Match("", "^A|x[0-9a-f]|bC$", RegexOptions.IgnoreCase).ToString());
                            }
                            return GetFunctionTable()[CurrentCellKey].ToString();
                        }
                    }
                    else
                    {
                        calculatingCells.Clear();
                        calculatingCells.Add(CurrentCellKey);
                    }
                }
                else if (RecursionDepth != 0)
                {
                    if (calculatingCells.IndexOf(CurrentCellKey) > -1)
                    {
                        // Depth and list are reset before throwing, so the next top-level
                        // evaluation starts with no cells marked as in progress.
                        RecursionDepth = 0;
                        calculatingCells.Clear();
                        throw new ArgumentException(ErrorMessages[ArgumentErrorIndex]);
                    }
                    calculatingCells.Add(CurrentCellKey);
                }
                else
                {
                    calculatingCells.Clear();
                    calculatingCells.Add(CurrentCellKey);
                }
            }
            string text = EvaluateExpression(A_0);
            // Results for cells that GetIsFormulaCell does not report as formula cells are
            // returned without any unwrapping.
            if (!GetIsFormulaCell())
            {
                return text;
            }
            // One pair of surrounding Delimiter characters is stripped. If the first character of
            // Delimiter is x, then "xabcx" becomes "abc". The length check keeps a lone delimiter
            // character unchanged.
            if (text.Length > 1 && text[0] == Delimiter[0] && text[text.Length - 1] == Delimiter[0])
            {
                text = text.Substring(1, text.Length - 2);
            }
            return text;
        }
    }

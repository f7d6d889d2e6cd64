/*
 * Implements numeric spreadsheet functions for the grid formula engine: power, single-argument
 * math functions, rounding to a multiple, logarithms, random numbers, a criteria-based sum and
 * declining-balance depreciation. Each function takes the raw argument text, splits it on
 * ArgumentSeparator2 or expands it with ExpandRangeReferences2, evaluates each piece through
 * EvaluateFormulaText or ResolveFormula, and parses the result as a double. Results and errors are
 * both returned as strings, with errors taken from ErrorMessages. Many functions return "0"
 * instead of an error when an operand does not parse. The eleven single-argument functions share
 * ApplyMathFunction.
 */
using System;
using System.Globalization;
using System.Windows.Interop;
using XamlGeneratedNamespace;

namespace Spire.Spreadsheet.Grid
{
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        /// <summary>
        /// Calculates a mathematical power to a specific number value.
        /// </summary>
        /// <param name="values">
        /// Base;Exponent
        /// </param>
        public string Evaluate(string values)
        {
            // fl starts at 0, so a parse failure of either operand returns "0" rather than an
            // error message.
            double fl = 0.0;
            double fm;
            double fo;
            // A non-empty argument whose first character is not a letter and that contains neither
            // ArgumentSeparator2 nor ':' is a lone literal that cannot supply both a base and an
            // exponent, so it is rejected before expansion.
            if (values.Length > 0 && !char.IsLetter(values[0]) && values.IndexOfAny(new char[] { ArgumentSeparator2, ':' }) == -1)
            {
                return ErrorMessages[ArgumentErrorIndex2];
            }
            // After range expansion exactly two items must remain, base then exponent; for
            // example, a range covering three cells fails here.
            string[] array = ExpandRangeReferences2(values);
            if (array.GetLength(0) != 2)
            {
                return ErrorMessages[ArgumentErrorIndex2];
            }
            string text = null;
            string A_2 = null;
            try
            {
                text = EvaluateFormulaText(array[0]);
                A_2 = EvaluateFormulaText(array[1]);
            }
            catch (Exception ex)
            {
                // The exception is written to the trace file only when the application is not
                // browser hosted; ExceptionFilter.ShouldHandle then decides whether it propagates
                // or its message is returned as the cell text.
                if (!BrowserInteropHelper.IsBrowserHosted)
                {
                    FileTraceHelper.WriteExceptionTrace(ex);
                }
                if (!ExceptionFilter.ShouldHandle(this, ex))
                {
                    throw ex;
                }
                return ex.Message;
            }
            if (!double.TryParse(text, NumberStyles.Number | NumberStyles.AllowExponent, null, out fm))
            {
                return fl.ToString();
            }
            if (!double.TryParse(A_2, NumberStyles.Number | NumberStyles.AllowExponent, null, out fo))
            {
                return fl.ToString();
            }
            // For example, operands 2 and 3 give 8; a negative base with a fractional exponent
            // gives NaN from Math.Pow, which is returned as text.
            fl = Math.Pow(fm, fo);
            return fl.ToString();
        }

        /// <summary>
        /// Gets a single number from args in one of three ways, chosen by the shape of the text,
        /// then applies function to it and returns the result as a string.
        /// </summary>
        private string ApplyMathFunction(string args, MathFunc function)
        {
            // val stays 0 when the range path finds nothing parseable, so such input returns "0"
            // rather than an error.
            double val = 0.0;
            string text;
            // Literal path: the text starts with 'u' or with a character that is neither a letter
            // nor '!', and it has no separator or ':'.
            if (args.Length > 0
                && (args[0] == 'u' || (!char.IsLetter(args[0]) && args[0] != '!'))
                && args.IndexOfAny(new char[] { ArgumentSeparator2, ':' }) == -1)
            {
                // Every 'u' becomes '-', so "u0.5" parses as -0.5.
                args = args.Replace('u', '-');
                if (!double.TryParse(args, NumberStyles.Number | NumberStyles.AllowExponent, null, out var A_4))
                {
                    // Unlike the range path below, an unparseable literal reports the
                    // ArgumentErrorIndex message.
                    return ErrorMessages[ArgumentErrorIndex];
                }
                val = function(A_4);
                return val.ToString();
            }
            // Expression path: a leading 'b' or 'n', or any character from InvalidCharacters,
            // sends the whole text to ResolveFormula.
            if (args.Length > 0 && (args[0] == 'b' || args[0] == 'n' || args.IndexOfAny(InvalidCharacters) > -1))
            {
                // Braces are turned into parentheses before the text is resolved.
                args = args.Replace('{', '(');
                args = args.Replace('}', ')');
                try
                {
                    text = ResolveFormula(args);
                }
                catch (Exception ex)
                {
                    if (!BrowserInteropHelper.IsBrowserHosted)
                    {
                        FileTraceHelper.WriteExceptionTrace(ex);
                    }
                    if (!ExceptionFilter.ShouldHandle(this, ex))
                    {
                        throw ex;
                    }
                    return ex.Message;
                }
                if (!double.TryParse(text, NumberStyles.Number | NumberStyles.AllowExponent, null, out var A_6))
                {
                    return ErrorMessages[ArgumentErrorIndex];
                }
                val = function(A_6);
                return val.ToString();
            }
            // Range path: only the first expanded item is evaluated and any others are ignored; an
            // empty or unparseable result leaves val at 0.
            string[] array = ExpandRangeReferences2(args);
            if (array.Length > 0)
            {
                try
                {
                    text = EvaluateFormulaText(array[0]);
                }
                catch (Exception ex2)
                {
                    if (!BrowserInteropHelper.IsBrowserHosted)
                    {
                        FileTraceHelper.WriteExceptionTrace(ex2);
                    }
                    if (!ExceptionFilter.ShouldHandle(this, ex2))
                    {
                        throw ex2;
                    }
                    return ex2.Message;
                }
                if (text.Length > 0 && double.TryParse(text, NumberStyles.Number | NumberStyles.AllowExponent, null, out var A_8))
                {
                    val = function(A_8);
                }
            }
            return val.ToString();
        }

        /// <summary>
        /// Each wrapper like this passes its argument text unchanged, together with one System.Math
        /// function; out-of-domain input such as 2 for Math.Acos yields NaN, which is returned as
        /// text rather than as an error.
        /// </summary>
        public string ArcCosine(string args)
        {
            return ApplyMathFunction(args, Math.Acos).ToString();
        }

        public string ArcSine(string args)
        {
            return ApplyMathFunction(args, Math.Asin).ToString();
        }

        public string ArcTangent(string args)
        {
            return ApplyMathFunction(args, Math.Atan).ToString();
        }

        public string Cosine(string args)
        {
            return ApplyMathFunction(args, Math.Cos).ToString();
        }

        public string Sine(string args)
        {
            return ApplyMathFunction(args, Math.Sin).ToString();
        }

        public string HyperbolicCosine(string args)
        {
            return ApplyMathFunction(args, Math.Cosh).ToString();
        }

        public string HyperbolicSine(string args)
        {
            return ApplyMathFunction(args, Math.Sinh).ToString();
        }

        public string HyperbolicTangent(string args)
        {
            return ApplyMathFunction(args, Math.Tanh).ToString();
        }

        public string FloorToMultiple(string args)
        {
            // The arguments are split directly on ArgumentSeparator2, without range expansion, and
            // there must be exactly two parts: the number, then the multiple.
            string[] array = args.Split(new char[1]
            {
                ArgumentSeparator2
            });
            int num = array.GetLength(0);
            if (num != 2)
            {
                return ErrorMessages[ArgumentCountIndex];
            }
            double val = 0.0;
            // If either part fails to parse, the method returns "0".
            if (!double.TryParse(EvaluateFormulaText(array[0]), NumberStyles.Any, null, out var result))
            {
                return val.ToString();
            }
            if (!double.TryParse(EvaluateFormulaText(array[1]), NumberStyles.Any, null, out var result2))
            {
                return val.ToString();
            }
            // A zero operand, or operands of opposite signs, makes the product non-positive; the
            // method then returns the DecryptString text for key 4 instead of a number.
            if (result * result2 <= 0.0)
            {
                return GeneratedInternalTypeHelper.DecryptString("", 4);
            }
            // For example, 6 and 2 give Floor(3)*2 = 6, which the loops below leave unchanged.
            val = Math.Floor(result / result2) * result2;
            // With a positive multiple, the loop adds it until the value is no longer below the
            // number; with a negative multiple, it adds until the value is no longer above.
            if (result2 > 0.0)
            {
                while (val < result)
                {
                    val += result2;
                }
            }
            else
            {
                while (val > result)
                {
                    val += result2;
                }
            }
            return val.ToString();
        }

        public string CeilingToMultiple(string args)
        {
            // Arguments are handled as in FloorToMultiple, except that the zero or opposite-sign
            // case returns the text for key 18.
            string[] array = args.Split(new char[1]
            {
                ArgumentSeparator2
            });
            int num = array.GetLength(0);
            if (num != 2)
            {
                return ErrorMessages[ArgumentCountIndex];
            }
            double val = 0.0;
            if (!double.TryParse(EvaluateFormulaText(array[0]), NumberStyles.Any, null, out var result))
            {
                return val.ToString();
            }
            if (!double.TryParse(EvaluateFormulaText(array[1]), NumberStyles.Any, null, out var result2))
            {
                return val.ToString();
            }
            if (result * result2 <= 0.0)
            {
                return GeneratedInternalTypeHelper.DecryptString("", 18);
            }
            // Here the loops subtract the multiple: with a positive multiple, until the value is
            // no longer above the number; with a negative one, until it is no longer below. For
            // example, -6 and -2 give Ceiling(3)*-2 = -6, unchanged.
            val = Math.Ceiling(result / result2) * result2;
            if (result2 > 0.0)
            {
                while (val > result)
                {
                    val -= result2;
                }
            }
            else
            {
                while (val < result)
                {
                    val -= result2;
                }
            }
            return val.ToString();
        }

        /// <summary>
        /// This uses the one-argument Math.Log, so 0 gives -Infinity and negative input gives NaN,
        /// both returned as text.
        /// </summary>
        public string NaturalLogarithm(string args)
        {
            return ApplyMathFunction(args, Math.Log).ToString();
        }

        public string LogarithmWithBase(string args)
        {
            string[] array = args.Split(new char[1]
            {
                ArgumentSeparator2
            });
            // One part means base 10, because result2 keeps its initial 10; two parts supply the
            // base explicitly.
            int num2 = array.GetLength(0);
            if (num2 != 1 && num2 != 2)
            {
                return ErrorMessages[ArgumentCountIndex];
            }
            double result = 10.0;
            double result2 = 10.0;
            // Every failure, including an unparseable number and a non-positive one, reports the
            // ArgumentCountIndex message; the negated test also rejects NaN.
            if (!double.TryParse(EvaluateFormulaText(array[0]), NumberStyles.Any, null, out result))
            {
                return ErrorMessages[ArgumentCountIndex];
            }
            if (!(result > 0.0))
            {
                return ErrorMessages[ArgumentCountIndex];
            }
            if (num2 != 1 && !double.TryParse(EvaluateFormulaText(array[1]), NumberStyles.Any, null, out result2))
            {
                return ErrorMessages[ArgumentCountIndex];
            }
            // For example, "100" alone gives Log(100, 10) = 2, and 8 with base 2 gives 3; the base
            // itself is not validated.
            double d = Math.Log(result, result2);
            return d.ToString();
        }

        public string CommonLogarithm(string args)
        {
            return ApplyMathFunction(args, Math.Log10).ToString();
        }

        public string Exponential(string args)
        {
            return ApplyMathFunction(args, Math.Exp).ToString();
        }

        public string SquareRoot(string args)
        {
            return ApplyMathFunction(args, Math.Sqrt).ToString();
        }

        public string AbsoluteValue(string args)
        {
            return ApplyMathFunction(args, Math.Abs).ToString();
        }

        public string Tangent(string args)
        {
            return ApplyMathFunction(args, Math.Tan).ToString();
        }

        public string RandomNumber(string args)
        {
            // The shared random field is created on the first call and reused afterwards; args is
            // ignored.
            if (random == null)
            {
                random = new Random();
            }
            double num = random.NextDouble();
            // The value in [0, 1) is formatted with the string that DecryptString returns for key
            // 3.
            return num.ToString(GeneratedInternalTypeHelper.DecryptString("", 3));
        }

        public string SumMatchingRange(string args)
        {
            string[] array = args.Split(new char[1]
            {
                ArgumentSeparator2
            });
            int num = array.GetLength(0);
            // Parts are the test range, the criteria and an optional sum range; with two parts,
            // the test range is also summed.
            if (num != 2 && num != 3)
            {
                return ErrorMessages[ArgumentCountIndex];
            }
            string range = array[0];
            string criteria = array[1];
            // Criteria that start with the first character of Delimiter, and whose second
            // character is not in the key-0 text, get that text prepended; otherwise every
            // occurrence of Delimiter is removed.
            if (criteria.Length > 1 && criteria[0] == Delimiter[0] && GeneratedInternalTypeHelper.DecryptString("", 0).IndexOf(criteria[1]) == -1)
            {
                criteria = GeneratedInternalTypeHelper.DecryptString("", 0) + criteria;
            }
            else
            {
                criteria = criteria.Replace(Delimiter, "");
            }
            string sumRange = (num == 2) ? range : array[2];
            string[] array2 = ExpandRangeReferences2(range);
            string[] array3 = ExpandRangeReferences2(sumRange);
            double num5 = 0.0;
            int count = array2.GetLength(0);
            // For each test cell, the cell reference followed by the criteria is normalized and
            // resolved as a formula, and a result equal to DateBasisToken counts as a match. The
            // matching cell is then taken from the sum range at the same index, so the sum range
            // needs at least as many items as the test range. Exceptions from ResolveFormula are
            // not caught here.
            for (int i = 0; i < count; i++)
            {
                string text = array2[i] + criteria;
                text = NormalizeFormula(text);
                text = ResolveFormula(text);
                if (text == DateBasisToken)
                {
                    text = array3[i];
                    text = EvaluateFormulaText(text);
                    // Sum cells that do not parse are skipped rather than treated as errors.
                    if (double.TryParse(text, NumberStyles.Any, null, out var A_3))
                    {
                        num5 += A_3;
                    }
                }
            }
            return num5.ToString();
        }

        public string DecliningBalanceDepreciation(string args)
        {
            string[] array = args.Split(new char[1]
            {
                ArgumentSeparator2
            });
            int num = array.GetLength(0);
            // Parts in order are cost, salvage, life, period and an optional month count.
            if (num != 5 && num != 4)
            {
                return ErrorMessages[ArgumentCountIndex];
            }
            // result7 stays 12 when only four arguments are given.
            double result7 = 12.0;
            double result5 = 0.0;
            for (int i = 0; i < num; i++)
            {
                // Every part is evaluated before any parsing, and any parse failure reports the
                // AltResultIndex message.
                array[i] = EvaluateFormulaText(array[i]);
            }
            if (!double.TryParse(array[0], NumberStyles.Any, null, out var result2))
            {
                return ErrorMessages[AltResultIndex];
            }
            if (!double.TryParse(array[1], NumberStyles.Any, null, out var result3))
            {
                return ErrorMessages[AltResultIndex];
            }
            if (!double.TryParse(array[2], NumberStyles.Any, null, out var result4))
            {
                return ErrorMessages[AltResultIndex];
            }
            if (!double.TryParse(array[3], NumberStyles.Any, null, out var result6))
            {
                return ErrorMessages[AltResultIndex];
            }
            if (num != 4 && !double.TryParse(array[4], NumberStyles.Any, null, out result7))
            {
                return ErrorMessages[AltResultIndex];
            }
            // The rate is 1 - (salvage / cost)^(1 / life), rounded to three decimals; for example,
            // 1000, 100 and 3 give 1 - 0.464 = 0.536.
            double num2 = Math.Round(1.0 - Math.Pow(result3 / result2, 1.0 / result4), 3);
            double num3 = 0.0;
            // Periods are walked from 1 to the requested one, with num3 accumulating depreciation
            // already taken; a period below 1 runs no iteration and returns 0.
            for (int j = 1; j <= result6; j++)
            {
                if (j == 1)
                {
                    // The first period covers only result7 of 12 months; with 12 months and the
                    // example above, it is 1000*0.536 = 536.
                    result5 = result2 * num2 * result7 / 12.0;
                }
                else if (j > result4)
                {
                    // A period past the life takes the remaining (12 - result7) months of the
                    // final partial year.
                    result5 = (result2 - num3) * num2 * (12.0 - result7) / 12.0;
                }
                else
                {
                    // Other periods apply the full rate to the remaining value; in the example,
                    // period 2 is (1000-536)*0.536 = 248.704.
                    result5 = (result2 - num3) * num2;
                }
                num3 += result5;
            }
            // Only the depreciation of the last period iterated is returned, not the accumulated
            // total.
            return result5.ToString();
        }
    }
}

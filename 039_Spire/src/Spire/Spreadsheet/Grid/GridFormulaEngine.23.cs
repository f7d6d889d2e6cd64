/*
 * Spreadsheet-style functions for the grid's formula engine: address resolution, text
 * substitution, products, number and date formatting, remainders, truncation and sums of products.
 * Each public method receives the argument text of one call and splits it with ArgumentSeparator2.
 * It evaluates each argument through EvaluateFormulaText, or EvaluateExpression for range cells in
 * the product, and returns the result as text. Range arguments are expanded to single cell
 * references by ExpandRangeReferences2. Text results are wrapped in Delimiter, while numeric
 * results come back as bare number strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet.Grid
{
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        /// <summary>
        /// Resolves a cell, range or named range reference to its address.
        /// </summary>
        /// <param name="funExpr">fun expr.</param>
        /// <returns>The resolved address.</returns>
        public string ResolveAddress(string funExpr)
        {
            // Text ending in 'b' is evaluated as a whole first, and the resulting text is then
            // split and resolved like any other argument list.
            if (funExpr[funExpr.Length - 1] == 'b')
            {
                funExpr = EvaluateFormulaText(funExpr);
            }

            var cells = funExpr.Split(ArgumentSeparator2);
            if (cells.Length == 0 || cells.Length > 2)
                throw new ArgumentException(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 3));

            // The reference is upper-cased before token expansion and sheet-name detection, so the
            // later Replace calls and the NamedRanges lookup all work on upper-case text.
            cells[0] = cells[0].ToUpper();
            ExpandFormulaTokens(ref cells[0]);
            var sheetName = GetSheetName(cells[0].Replace(Delimiter, ""));
            if (!string.IsNullOrEmpty(sheetName))
            {
                // The sheet name is stripped here and put back in front when the address is built,
                // so the reference checks below see only the cell part.
                cells[0] = cells[0].Replace(sheetName, "");
            }

            // When the second argument is FalseLiteral, the first is read as row/column notation.
            // Splitting "R3C2" on 'R' and 'C' gives ["3", "2"], so it becomes GetColLetter(2)
            // followed by "3". A second end cell after ':' is converted the same way.
            if (cells.Length == 2 && cells[1] == FalseLiteral)
            {
                // This is recorded before the delimiters are removed so that a quoted reference
                // can be re-wrapped after conversion and still take the quoted branch below.
                bool isRngStrMode = cells[0].StartsWith(Delimiter) && cells[0].EndsWith(Delimiter);

                var cellDatasChum = cells[0].ToUpper().Replace(Delimiter, "");
                var cellDatas = cellDatasChum.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                var cellDataS = cellDatas[0].Split(new[] { 'R', 'C' }, StringSplitOptions.RemoveEmptyEntries);

                // This check runs after cellDataS has already been taken from the first part, so
                // text with more than one ':' is only rejected at this point.
                if (cellDatas.Length > 2)
                    return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 3);

                cells[0] = GridRangeInfo.GetColLetter(Convert.ToInt32(cellDataS[1])) + cellDataS[0];

                if (cellDatas.Length == 2)
                {
                    var endSheetName = GetSheetName(cellDatas[1]);
                    if (!string.IsNullOrEmpty(endSheetName))
                    {
                        cellDatas[1] = cellDatas[1].Replace(endSheetName, "");
                    }

                    cellDataS = cellDatas[1].Split(new[] { 'R', 'C' }, StringSplitOptions.RemoveEmptyEntries);
                    cells[0] = cells[0] + ":" +
                        GridRangeInfo.GetColLetter(Convert.ToInt32(cellDataS[1])) + cellDataS[0];
                }

                if (isRngStrMode)
                {
                    cells[0] = Delimiter + cells[0] + Delimiter;
                }
            }

            var address = string.Empty;
            // A quoted argument is taken literally as an address. An unquoted range reference is
            // evaluated instead, so the text held in that cell becomes the address. Anything else
            // leaves the address empty and falls through to the named-range lookup.
            if (cells[0].StartsWith(Delimiter))
            {
                address = sheetName + cells[0].Replace(Delimiter, "");
            }
            else if (IsRangeReference(cells[0]))
            {
                address = EvaluateFormulaText(sheetName + cells[0]);
            }

            if (!IsRangeReference(address))
            {
                // Named ranges are looked up by their upper-case key. A name that is not found
                // returns the fixed string straight away instead of an address.
                if (!NamedRanges.Contains(address.ToUpper()))
                    return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 3);

                address = Convert.ToString(NamedRanges[address.ToUpper()]);
            }

            if (!address.Contains(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 3)))
                return EvaluateFormulaText(address);

            return address;
        }

        /// <summary>
        /// Replaces old text with new text, either everywhere or only at the given instance.
        /// </summary>
        /// <param name="funExpr">fun expr.</param>
        /// <returns>The resulting text.</returns>
        public string SubstituteText(string funExpr)
        {
            var cells = funExpr.Split(ArgumentSeparator2);
            if (cells.Length != 3 && cells.Length != 4)
                return ErrorMessages[ArgumentCountIndex];

            // Each argument is evaluated before its surrounding delimiters are removed, so cell
            // references and nested formulas supply their values as plain text.
            var text = Unquote(EvaluateFormulaText(cells[0]));
            var oldText = Unquote(EvaluateFormulaText(cells[1]));
            var newText = Unquote(EvaluateFormulaText(cells[2]));

            if (cells.Length == 3)
            {
                text = text.Replace(oldText, newText);
            }
            else
            {
                // The instance is parsed with NumberStyles.Integer, so text such as "2.5" fails to
                // parse. In that case, as when there are fewer matches than the instance number,
                // the text is returned unchanged.
                var instanceText = EvaluateFormulaText(cells[3]);
                double instance = 0;
                if (double.TryParse(instanceText, System.Globalization.NumberStyles.Integer, null, out instance))
                {
                    var remaining = (int)instance;
                    var position = -1;
                    // The next search starts one character after the previous match, so
                    // overlapping matches count. For example, text "aaa", old "aa" and instance 2
                    // find matches at 0 and 1, and the replacement is made at position 1.
                    while (remaining > 0 && (position = text.IndexOf(oldText, position + 1)) > -1)
                    {
                        remaining--;
                    }

                    if (remaining == 0)
                    {
                        text = text.Substring(0, position) + newText + text.Substring(position + oldText.Length);
                    }
                }
            }

            return Delimiter + text + Delimiter;
        }

        private string Unquote(string text)
        {
            // Only one Delimiter character is removed from each end, and only when both ends carry
            // one and the text is longer than one character. A lone delimiter is left as it is.
            if (text.Length > 1 && text[0] == Delimiter[0] && text[text.Length - 1] == Delimiter[0])
            {
                text = text.Substring(1, text.Length - 2);
            }

            return text;
        }

        /// <summary>
        /// Multiplies all numeric values of the arguments.
        /// </summary>
        /// <param name="funExpr">fun expr.</param>
        /// <returns>The product.</returns>
        public string ProductOfValues(string funExpr)
        {
            // The product starts at 1 and isEmpty tracks whether any numeric value was seen, so
            // that arguments with no numbers give the fixed string instead of 1.
            double product = 1;
            bool isEmpty = true;
            double validValue;

            foreach (var item in funExpr.Split(ArgumentSeparator2))
            {
                if (item.IndexOf(':') > -1)
                {
                    // Each cell of a range is evaluated on its own. Empty and non-numeric cells
                    // are skipped rather than multiplied as zero, and an exception thrown by any
                    // cell is returned as its message. For example, a range holding 3 and an empty
                    // cell, next to a plain argument 2, gives 6.
                    foreach (var pos in ExpandRangeReferences2(item))
                    {
                        string res;
                        try
                        {
                            res = EvaluateExpression(pos, true);
                        }
                        catch (Exception e)
                        {
                            return e.Message;
                        }

                        if (res.Length > 0 && double.TryParse(res, System.Globalization.NumberStyles.Any, null, out validValue))
                        {
                            product *= validValue;
                            isEmpty = false;
                        }
                    }
                }
                else if (double.TryParse(EvaluateFormulaText(item), System.Globalization.NumberStyles.Any, null, out validValue))
                {
                    product *= validValue;
                    isEmpty = false;
                }
            }

            if (isEmpty)
                return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 5);

            return product.ToString();
        }

        /// <summary>
        /// Formats a number or a date with the given format.
        /// </summary>
        /// <param name="formula">formula.</param>
        /// <returns>The formatted text.</returns>
        public string FormatValue2(string formula)
        {
            var value = formula.Split(ArgumentSeparator2)[0];
            // The length is captured before the value is replaced by its evaluated text, because
            // the date branch uses it to find where the format begins in the raw formula.
            var valueLength = value.Length;
            var format = formula.Split(ArgumentSeparator2)[1].Replace(Delimiter, "");

            var indexOf = format.IndexOf('[');
            var indexOfEnd = format.IndexOf(']');

            // Only the text from the first '[' to the first ']' is removed, and this only happens
            // when both brackets are present.
            if (indexOf > -1 && indexOfEnd > -1)
            {
                format = format.Remove(indexOf, indexOfEnd - indexOf + 1);
            }

            format = format.Replace(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 17), "");
            value = EvaluateFormulaText(value);

            double number;
            DateTime date;
            if (double.TryParse(value, System.Globalization.NumberStyles.Any, null, out number))
            {
                value = number.ToString(format);
                // If number formatting returns the format text unchanged, the format is treated as
                // a date pattern. The number is read as an OLE Automation date, and m, Y and D are
                // mapped to .NET's M, y and d.
                if (value == format)
                {
                    format = format.Replace('m', 'M').Replace('Y', 'y').Replace('D', 'd');
                    var t = DateTime.FromOADate(number);
                    value = t.ToString(format);
                }
            }
            else if (DateTime.TryParse(value, out date))
            {
                // This branch takes its format from the raw text after the value, skipping one
                // separator character. As a result, the bracket and fixed-substring removal above
                // do not apply to it.
                var dateFormat = formula.Substring(valueLength + 1).Replace(Delimiter, "");
                dateFormat = dateFormat.Replace('m', 'M').Replace('Y', 'y').Replace('D', 'd');
                value = date.ToString(dateFormat);
            }

            return Delimiter + value + Delimiter;
        }

        /// <summary>
        /// Converts a number or a date text to its numeric value.
        /// </summary>
        /// <param name="formula">formula.</param>
        /// <returns></returns>
        public string NormalizeNumber(string formula)
        {
            double orgValue;

            // When number parsing fails, TryParse leaves orgValue at 0. If date parsing then
            // throws, the exception is swallowed, so text that is neither a number nor a date
            // gives "0".
            if (!double.TryParse(formula.Replace(Delimiter, ""), System.Globalization.NumberStyles.Any, null, out orgValue))
            {
                try
                {
                    orgValue = DateTime.Parse(formula.Replace(Delimiter, "")).ToOADate();
                }
                catch
                {
                }
            }
            return orgValue.ToString();
        }

        /// <summary>
        /// Remainder of a division, with the sign of the divisor.
        /// </summary>
        /// <returns>The remainder.</returns>
        /// <param name="funExpr">fun expr.</param>
        public string Modulo(string funExpr)
        {
            var dividend = funExpr.Split(ArgumentSeparator2)[0];
            var divisor = funExpr.Split(ArgumentSeparator2)[1];
            dividend = EvaluateFormulaText(dividend);
            divisor = EvaluateFormulaText(divisor);

            // Both operands must be integer text, or int.Parse throws, and a divisor of 0 makes %
            // throw. C#'s % keeps the dividend's sign, so the magnitude is taken and the divisor's
            // sign applied. For -7 and 3, -7 % 3 is -1, which gives 1.
            var intDivisor = int.Parse(divisor);
            return (Math.Sign(intDivisor) * Math.Abs(int.Parse(dividend) % intDivisor)).ToString();
        }

        /// <summary>
        /// Rounds a value down to an integer.
        /// </summary>
        /// <returns>The rounded value.</returns>
        /// <param name="funExpr">fun expr.</param>
        public string Truncate(string funExpr)
        {
            double result;

            funExpr = EvaluateFormulaText(funExpr);
            if (!double.TryParse(funExpr, System.Globalization.NumberStyles.Any, null, out result))
            {
                return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 9);
            }

            // Negative values get 1 added to their magnitude before flooring, so the result moves
            // away from zero. For example, 2.7 gives 2 and -2.5 gives floor(3.5) = 3, which is
            // negated to -3.
            double sign = result < 0 ? -1 : 1;
            double padEle = result < 0 ? 1 : 0;

            return (sign * Math.Floor(padEle + Math.Abs(result))).ToString(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 9));
        }

        /// <summary>
        /// Rounds a value towards zero to the given number of digits.
        /// </summary>
        /// <returns>The rounded value.</returns>
        /// <param name="funExpr">fun expr.</param>
        public string RoundToPlaces(string funExpr)
        {
            var cells = funExpr.Split(ArgumentSeparator2);
            var count = cells.GetLength(0);
            double digits = 0;

            if (count == 2)
            {
                // The digit count is optional. If it is missing or is not integer text, digits
                // stays at 0 and the value is cut to a whole number.
                double.TryParse(EvaluateFormulaText(cells[1]), System.Globalization.NumberStyles.Integer, null, out digits);
            }

            funExpr = EvaluateFormulaText(cells[0]);
            double result;
            if (!double.TryParse(funExpr, System.Globalization.NumberStyles.Any, null, out result))
            {
                return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 0);
            }

            string format;
            // Zeros are appended to the base format only for positive digit counts. The cutting
            // below still uses negative digit counts.
            if (digits <= 0)
            {
                format = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 0);
            }
            else
            {
                format = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 0) + new string('0', (int)digits);
            }

            // Flooring the scaled magnitude and then restoring the sign cuts toward zero. For
            // example, 3.789 with 2 digits gives floor(378.9) / 100 = 3.78, -3.789 gives -3.78,
            // and 1234.5 with -1 digit gives floor(123.45) / 0.1 = 1230.
            var power = Math.Pow(10, digits);
            double sign = result < 0 ? -1 : 1;

            var resultStr = (sign * Math.Floor(power * Math.Abs(result)) / power).ToString(format);
            return resultStr;
        }

        /// <summary>
        /// Multiplies the ranges element by element and sums the products.
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="funExpr">fun expr.</param>
        public string SumRange(string funExpr)
        {
            double sum = 0;
            var valRange = 0;
            double[] values = null;

            var strArray = funExpr.Split(ArgumentSeparator2);

            foreach (var item in strArray)
            {
                // Arguments are read only while they are ranges. The first argument without ':'
                // ends the loop, so it and every later argument are ignored.
                if (item.IndexOf(':') <= -1)
                {
                    break;
                }

                var sepIndex = item.IndexOf(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 1));
                var startRowIndex = ParseRowNumber(item.Substring(0, sepIndex));
                var startColIndex = ParseColumnNumber(item.Substring(0, sepIndex));
                var endRowIndex = ParseRowNumber(item.Substring(sepIndex + 1));
                var endColIndex = ParseColumnNumber(item.Substring(sepIndex + 1));

                // The array size comes from the first range alone, as its rows times its columns.
                // Each slot starts at 1 so that every range's cell can be multiplied into it.
                if (values == null)
                {
                    valRange = (endRowIndex - startRowIndex + 1) * (endColIndex - startColIndex + 1);
                    values = new double[valRange];
                    for (var i = 0; i < valRange; i++)
                    {
                        values[i] = 1;
                    }
                }

                var tmpRange = 0;
                foreach (var pos in ExpandRangeReferences2(item))
                {
                    string res;
                    double validValue;
                    try
                    {
                        res = EvaluateFormulaText(pos);
                    }
                    catch (Exception e)
                    {
                        return e.Message;
                    }

                    // Cells are matched by their position in the expansion order of
                    // ExpandRangeReferences2. An empty or non-numeric cell leaves its slot
                    // unchanged, so it counts as a factor of 1 rather than 0.
                    if (res.Length > 0 && double.TryParse(res, System.Globalization.NumberStyles.Number | System.Globalization.NumberStyles.AllowExponent, null, out validValue))
                    {
                        values[tmpRange] = values[tmpRange] * validValue;
                    }

                    tmpRange = tmpRange + 1;
                }
            }

            // For example, ranges holding {2, 3} and {4, 5} give slots {8, 15} and a sum of 23. If
            // there are no range arguments, valRange stays 0 and the result is "0".
            for (var i = 0; i < valRange; i++)
            {
                sum += values[i];
            }

            return sum.ToString();
        }
    }
}

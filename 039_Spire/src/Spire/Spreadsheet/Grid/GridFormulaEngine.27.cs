/*
 * Resolves cell references and formula text to display strings and expands range references into
 * lists of individual cell addresses, with sheet names written between two '!' characters.
 * EvaluateExpression sorts its input into literal, number, single reference or full formula.
 * References go through ResolveReference and GetCellValue, which ask
 * QueryDependentCellValueHandler for cells absent from the grid data and otherwise read them
 * through ReadCellFormula. The shared fields gridModel, currentReference and IsParsingReference
 * are switched temporarily during a lookup and restored afterwards, so a cross-sheet read or a
 * nested formula evaluation sees the right sheet and cell.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        /// <summary>
        /// Walks each pair of Delimiter characters and, while a colon lies inside the pair,
        /// replaces it with a fixed helper string. Both offsets are recomputed after each
        /// replacement because the string length may change. The outer loop stops once no further
        /// Delimiter is found, and an unpaired opening Delimiter ends it at once.
        /// </summary>
        private string NormalizeRangeReference(string range)
        {
            int start = range.IndexOf(Delimiter);
            while (start > -1)
            {
                int end = range.Substring(start + 1).IndexOf(Delimiter);
                if (end > -1)
                {
                    int colon = range.Substring(start + 1).IndexOf(':');
                    while (colon > -1 && colon < end)
                    {
                        range = range.Substring(0, start + 1 + colon) + XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 19) + range.Substring(start + colon + 2);
                        end = range.Substring(start + 1).IndexOf(Delimiter);
                        colon = range.Substring(start + 1).IndexOf(':');
                    }
                    // end is relative to start + 1, so start + end + 1 is the closing Delimiter;
                    // searching from one past it finds the next opening Delimiter.
                    end = range.IndexOf(Delimiter, start + end + 2);
                }
                start = end;
            }
            return range;
        }

        /// <summary>
        /// Toggles flag on each Delimiter character, so it is true between an opening and a closing
        /// one. Once a colon is seen inside such a span, Replace swaps every colon in the whole
        /// string, not just that one, and later iterations find none.
        /// </summary>
        private void ReplaceRangeSeparators(ref string str)
        {
            bool flag = false;
            int i = 0;
            while (i < str.Length)
            {
                if (str[i] == Delimiter[0])
                {
                    flag = !flag;
                }
                if (flag && str[i] == ':')
                {
                    str = str.Replace(':', internalRangeSeparator);
                }
                i++;
            }
        }

        /// <summary>
        /// Expands a range into one address per cell. Colons inside delimited sheet names are first
        /// hidden as internalRangeSeparator, so the remaining colon is the range separator. For
        /// corner rows 1 and 3 and corner columns 1 and 2, given in either order, count is 3 * 2 =
        /// 6 and the cells are listed row by row. Each entry keeps any sheet prefix.
        /// </summary>
        public string[] ExpandRangeReferences2(string range)
        {
            StripQuotes(ref range);
            ReplaceRangeSeparators(ref range);
            int colon = range.IndexOf(':');
            // With no range colon, the hidden colons are restored and the input is split on
            // ArgumentSeparator2 if it contains one, or else returned as a single address.
            if (colon == -1)
            {
                range = range.Replace(internalRangeSeparator, ':');
                if (range.IndexOf(ArgumentSeparator2) != -1)
                {
                    return range.Split(new char[1] { ArgumentSeparator2 });
                }
                ParseRowNumber(range);
                ParseColumnNumber(range);
                return new string[1] { range };
            }
            string worksheetName = string.Empty;
            string text = range;
            int first = text.IndexOf('!');
            // Works on a copy with the sheet prefix removed, so the pattern test below sees only
            // the cell part.
            if (first > -1)
            {
                int second = text.IndexOf('!', first + 1);
                if (second > -1)
                {
                    worksheetName = text.Substring(first, second + 1);
                    text = text.Replace(worksheetName, string.Empty);
                }
            }
            // When the cell part fails the helper pattern, a new range is built with the target
            // sheet's RowCount appended to the end part. The colon position is then recomputed
            // because the string has changed.
            if (!Regex.IsMatch(text, XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 15)))
            {
                int sheetStart = range.IndexOf('!');
                if (sheetStart > -1)
                {
                    int sheetEnd = range.IndexOf('!', sheetStart + 1);
                    if (sheetEnd > -1)
                    {
                        worksheetName = range.Substring(sheetStart, sheetEnd + 1);
                    }
                    // gridModel is switched to the named sheet only to read its RowCount, then
                    // restored before anything else uses it.
                    GridSheetFamilyItem sheetFamily = GetSheetFamilyItem(gridModel);
                    GridModel savedModel = gridModel;
                    gridModel = (GridModel)sheetFamily.Worksheets[worksheetName];
                    int index = range.IndexOf(':');
                    string startPart = range.Substring(0, index);
                    startPart += XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 15);
                    string endPart = range.Substring(index + 1, range.Length - index - 1);
                    endPart = endPart + gridModel.RowCount;
                    gridModel = savedModel;
                    range = startPart + XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 15) + endPart;
                }
                else
                {
                    int index = range.IndexOf(':');
                    string startPart = range.Substring(0, index);
                    startPart += XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 15);
                    string endPart = range.Substring(index + 1, range.Length - index - 1);
                    endPart = endPart + gridModel.RowCount;
                    range = startPart + XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 15) + endPart;
                }
                colon = range.IndexOf(':');
            }
            // The sheet prefix is taken out before parsing so that ParseRowNumber and
            // ParseColumnNumber see bare addresses. It is added back to every generated address.
            worksheetName = string.Empty;
            int prefixStart = range.IndexOf('!');
            if (prefixStart > -1)
            {
                int prefixEnd = range.IndexOf('!', prefixStart + 1);
                if (prefixEnd > -1)
                {
                    worksheetName = range.Substring(prefixStart, prefixEnd + 1);
                    range = range.Replace(worksheetName, string.Empty);
                    colon = range.IndexOf(':');
                }
            }
            int firstRow = ParseRowNumber(range.Substring(0, colon));
            int firstColumn = ParseColumnNumber(range.Substring(0, colon));
            int lastRow = ParseRowNumber(range.Substring(colon + 1, range.Length - colon - 1));
            int lastColumn = ParseColumnNumber(range.Substring(colon + 1, range.Length - colon - 1));
            // Swaps reversed corners so that the loops below always run from the smaller index to
            // the larger one.
            if (firstRow > lastRow)
            {
                int swap = lastRow;
                lastRow = firstRow;
                firstRow = swap;
            }
            if (firstColumn > lastColumn)
            {
                int swap = lastColumn;
                lastColumn = firstColumn;
                firstColumn = swap;
            }
            int count = (lastRow - firstRow + 1) * (lastColumn - firstColumn + 1);
            string[] array = new string[count];
            int position = 0;
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    array[position++] = worksheetName + GridRangeInfo.ColumnNumberToAlpha(column) + row;
                }
            }
            return array;
        }

        /// <summary>
        /// Removes one enclosing pair of Delimiter characters. This happens only when the string is
        /// longer than two characters, contains the helper string after its first character, and
        /// contains no ArgumentSeparator2.
        /// </summary>
        private void StripQuotes(ref string formulaString)
        {
            if (formulaString.Length > 2 && formulaString[0] == Delimiter[0] && formulaString[formulaString.Length - 1] == Delimiter[0])
            {
                if (formulaString.IndexOf(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 10)) > 0 && formulaString.IndexOf(ArgumentSeparator2) == -1)
                {
                    formulaString = formulaString.Substring(1, formulaString.Length - 2);
                }
            }
        }

        /// <summary>
        /// Returns a value supplied by QueryDependentCellValueHandler for a cell missing from the
        /// grid data, unless the handler sets Cancel. Otherwise it reads the stored style.
        /// </summary>
        public string GetCellValue(int row, int column)
        {
            if (!gridModel.Data.ContainsCell(new RowColumnIndex(row, column)) && QueryDependentCellValueHandler != null)
            {
                GridQueryDependentCellValueEventArgs gridQueryDependentCellValueEventArgs = new GridQueryDependentCellValueEventArgs(row, column);
                QueryDependentCellValueHandler(gridModel, gridQueryDependentCellValueEventArgs);
                if (!gridQueryDependentCellValueEventArgs.Cancel)
                {
                    return gridQueryDependentCellValueEventArgs.CellValue;
                }
            }
            GridStyleInfo gridStyleInfo = gridModel[row, column];
            return ReadCellFormula(gridStyleInfo, row, column);
        }

        /// <summary>
        /// DateBasisToken and FalseLiteral pass through unchanged. Everything up to and including
        /// the last '!' names the worksheet to read from. gridModel and currentReference are
        /// restored on both the handler return and the normal return.
        /// </summary>
        public string ResolveReference(string range)
        {
            if (range == DateBasisToken || range == FalseLiteral)
            {
                return range;
            }
            int num = range.LastIndexOf('!');
            GridModel savedModel = gridModel;
            if (num > -1)
            {
                GridSheetFamilyItem sheetFamily = GetSheetFamilyItem(gridModel);
                gridModel = (GridModel)sheetFamily.Worksheets[range.Substring(0, num + 1)];
            }
            int row = ParseRowNumber(range);
            int column = ParseColumnNumber(range);
            string savedReference = currentReference;
            currentReference = range;
            if (!gridModel.Data.ContainsCell(new RowColumnIndex(row, column)))
            {
                GridQueryDependentCellValueEventArgs gridQueryDependentCellValueEventArgs = new GridQueryDependentCellValueEventArgs(row, column);
                if (QueryDependentCellValueHandler != null)
                {
                    QueryDependentCellValueHandler(gridModel, gridQueryDependentCellValueEventArgs);
                    if (!gridQueryDependentCellValueEventArgs.Cancel)
                    {
                        gridModel = savedModel;
                        currentReference = savedReference;
                        return gridQueryDependentCellValueEventArgs.CellValue;
                    }
                }
            }
            GridStyleInfo gridStyleInfo = gridModel[row, column];
            string result = ReadCellFormula(gridStyleInfo, row, column);
            gridModel = savedModel;
            currentReference = savedReference;
            return result;
        }

        /// <summary>
        /// For a formula cell, the FormulaTag is created once from the normalized text, and its
        /// Text is computed only when empty, which caches the result. currentReference is set to
        /// this cell's address while resolving, so a reference back to the cell is caught as
        /// circular in EvaluateExpression. RaiseFormulaParsing may change the text first.
        /// </summary>
        private string ReadCellFormula(GridStyleInfo cellStyle, int row, int column)
        {
            string text = cellStyle.Text;
            RaiseFormulaParsing(ref text);
            // A cell counts as a formula only when FormulaPrefix is unset ('\0') or equals its
            // first character.
            if (cellStyle.CellModel is SpreadCellFormulaModel && text.Length > 0 && (FormulaPrefix == '\0' || FormulaPrefix == text[0]))
            {
                if (cellStyle.FormulaTag == null)
                {
                    cellStyle.FormulaTag = new GridFormulaTag(NormalizeFormula(text), null, row, column);
                }
                GridFormulaTag formulaTag = cellStyle.FormulaTag;
                if (formulaTag == null)
                {
                    return "";
                }
                if ((formulaTag.Text == null || formulaTag.Text.Length == 0) && formulaTag.Formula.Length > 0)
                {
                    string original = currentReference;
                    currentReference = GridRangeInfo.ColumnNumberToAlpha(column) + row;
                    formulaTag.Text = ResolveFormula(formulaTag.Formula);
                    currentReference = original;
                }
                return formulaTag.Text;
            }
            if (text == DateBasisToken || text == FalseLiteral)
            {
                return text;
            }
            if (text.Length <= 0)
            {
                return "";
            }
            // While a reference is being resolved, non-numeric text is returned raw instead of
            // being dropped below.
            if (IsParsingReference)
            {
                return text;
            }
            double result;
            // Outside reference parsing, only text that parses as a number in the current culture
            // is returned. For example, "12.5" comes back unchanged and "abc" becomes "".
            if (!double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out result))
            {
                return "";
            }
            return text;
        }

        public string EvaluateFormulaText(string formula)
        {
            return EvaluateExpression(formula, false);
        }

        /// <summary>
        /// Handles the input in order: empty, a Delimiter-quoted literal (returned as is), a
        /// 'b'-prefixed formula, the DateBasisToken or FalseLiteral token with an optional 'n'
        /// prefix, a plain number, a single cell reference, and finally a general formula.
        /// </summary>
        public string EvaluateExpression(string formula, bool suppressAllErrorText)
        {
            if (SpreadCellFormulaModel.IsEmptyOrNull(formula))
            {
                return "";
            }
            if (formula[0] == Delimiter[0])
            {
                return formula;
            }
            if (formula[0] == 'b')
            {
                formula = formula.Replace('{', '(');
                formula = formula.Replace('}', ')');
                return ResolveFormula(formula);
            }
            if (formula == DateBasisToken || formula == "n" + DateBasisToken)
            {
                return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6);
            }
            if (formula == FalseLiteral || formula == "n" + FalseLiteral)
            {
                return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6);
            }
            // Every 'u' in the string becomes '-', not only a leading one.
            formula = formula.Replace('u', '-');
            double num;
            // A leading 'n' is dropped before parsing. Returning num.ToString() reformats the
            // number, e.g. "3.50" becomes "3.5" in a culture using '.' as the decimal point.
            if (!char.IsUpper(formula[0]) && (char.IsDigit(formula[0]) || formula[0] == ArgumentSeparator || formula[0] == '-' || formula[0] == 'n'))
            {
                if (formula[0] == 'n')
                {
                    formula = formula.Substring(1);
                }
                if (double.TryParse(formula, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num))
                {
                    return num.ToString();
                }
            }
            // Text without operators that starts with an uppercase letter, or starts with '!' as a
            // sheet-qualified address, is treated as a single reference.
            if ((formula.IndexOfAny(new char[7] { '+', '-', '/', '*', ')', ')', '{' }) == -1 && char.IsUpper(formula[0])) || formula[0] == '!')
            {
                // A cell referring to its own address removes that self-entry from DependentCells,
                // clears its dependencies and throws, unless AllowCircularReferences is set.
                if (formula == currentReference && !AllowCircularReferences)
                {
                    Hashtable hashtable = (Hashtable)DependentCells[formula];
                    if (hashtable != null && hashtable.ContainsKey(formula))
                    {
                        hashtable.Remove(formula);
                    }
                    ClearFormulaDependencies(currentReference);
                    throw new ArgumentException(ErrorMessages[ErrorCode17] + formula);
                }
                IsParsingReference = true;
                string value = ResolveReference(formula);
                // A value ending in the helper suffix loses its last character and is divided by
                // 100, so "50" plus the suffix becomes 0.5.
                if (!string.IsNullOrEmpty(value) && value.EndsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6)))
                {
                    value = value.Remove(value.Length - 1);
                    double percent = double.Parse(value) / 100.0;
                    value = percent.ToString();
                }
                IsParsingReference = false;
                if (value.Length > 0)
                {
                    if (double.TryParse(value.Replace(Delimiter, ""), NumberStyles.Any, null, out num))
                    {
                        value = num.ToString();
                    }
                }
                // The reference is recorded as a dependency only after its value has been read.
                RegisterDependency(formula);
                return value;
            }
            formula = formula.Replace('{', '(');
            formula = formula.Replace('}', ')');
            formula = NormalizeFormula(formula);
            // A formula that is a number plus the helper suffix is divided by 100 before
            // ResolveFormula, the same way as for references.
            if (formula.EndsWith(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6)))
            {
                if (double.TryParse(formula.Substring(0, formula.Length - 1), NumberStyles.Any, null, out num))
                {
                    double percent = num / 100.0;
                    formula = percent.ToString();
                }
            }
            return ResolveFormula(formula);
        }

        /// <summary>
        /// For "!Sheet1!A1" the result is "!Sheet1!", including both '!' characters. Input not
        /// starting with '!' yields "", except empty input, which throws. A missing closing '!'
        /// also throws, because the scan reaches the end of the string.
        /// </summary>
        internal string GetSheetName(string s)
        {
            int num = 0;
            string text = "";
            if (num < s.Length && s[num] == '!')
            {
                num++;
                while (num < s.Length && s[num] != '!')
                {
                    num++;
                }
                text = s.Substring(0, num + 1);
            }
            if (num >= s.Length)
            {
                throw new ArgumentException(ErrorMessages[ArgumentErrorIndex3]);
            }
            return text;
        }
    }
}

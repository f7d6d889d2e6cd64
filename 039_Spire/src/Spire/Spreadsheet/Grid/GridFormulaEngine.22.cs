/*
 * Implements spreadsheet functions over argument text that is split on ArgumentSeparator2. Each
 * argument is run through EvaluateFormulaText, and string values are marked by a leading and a
 * trailing Delimiter. EvaluateCellReference searches down the first column of a range in the
 * manner of VLOOKUP. When the range carries a '!' sheet prefix, it temporarily swaps the shared
 * gridModel field to that sheet's model and restores it before returning a lookup result. The
 * substring and length methods ignore the Delimiter marks when counting and put them back on text
 * results. NormalizeFormulaArgs joins its arguments, using HasBalancedQuotes to choose between a
 * plain split and SplitOutsideQuotes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// 单元格公式解析器
    /// </summary>
    internal partial class GridFormulaEngine : FormulaEngineBase
    {
        #region Methods

        public string EvaluateCellReference(string formula)
        {
            string[] formulaLet;
            string smallValue;
            string tableRange;
            string[] limit;
            string columnText;
            double small;
            int number;
            bool bigValue;
            bool numericLookup;
            int mol;
            string sheetPrefix;
            int sheetIndex;
            GridModel ownerModel;
            GridSheetFamilyItem gcc;
            string rangeText;
            int tmpStartRow;
            int tmpStartCol;
            int tmpEndRow;
            string result;
            int row;
            string value;
            double currentNumber;

            // Argument 0 is the lookup value, 1 the table range, 2 the column index and an
            // optional 3 the match-mode flag.
            formulaLet = formula.Split(ArgumentSeparator2);
            // The lookup value is evaluated, stripped of its marks and uppercased so it can match
            // cell text, which is uppercased the same way at the comparison below.
            smallValue = EvaluateFormulaText(formulaLet[0]);

            //去除所有的标记
            smallValue = smallValue.Replace(Delimiter, "").ToUpper();
            if (SpreadCellFormulaModel.IsEmptyOrNull(smallValue))
            {
                smallValue = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6);
            }

            tableRange = formulaLet[1];
            limit = tableRange.Split(ArgumentSeparator2);

            // Each range piece is evaluated before the lookup. If evaluation throws, the exception
            // is traced when the code is not browser-hosted. It is then either rethrown or its
            // message is returned as the function result, depending on the filter call.
            for (int n = 0; n < limit.Length; n++)
            {
                string s;
                s = limit[n];

                if (s.IndexOf(':') > -1)
                {
                    string[] cells;
                    cells = ExpandRangeReferences2(s);
                    for (int m = 0; m < cells.Length; m++)
                    {
                        try
                        {
                            EvaluateFormulaText(cells[m]).Replace(Delimiter, "");
                        }
                        catch (Exception ex)
                        {
                            if (!BrowserInteropHelper.IsBrowserHosted)
                            {
                                FileTraceHelper.WriteExceptionTrace(ex);
                            }
                            if (!global::ExceptionFilter.a(this, ex))
                            {
                                throw;
                            }
                            return ex.Message;
                        }
                    }
                }
                else
                {
                    try
                    {
                        EvaluateFormulaText(tableRange).Replace(Delimiter, "");
                    }
                    catch (Exception ex)
                    {
                        if (!BrowserInteropHelper.IsBrowserHosted)
                        {
                            FileTraceHelper.WriteExceptionTrace(ex);
                        }
                        if (!global::ExceptionFilter.a(this, ex))
                        {
                            throw;
                        }
                        return ex.Message;
                    }
                }
            }

            // The column index must parse as a number; otherwise the decoded constant is returned
            // without any lookup.
            columnText = EvaluateFormulaText(formulaLet[2]).Replace(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6), "");
            small = 0d;
            if (!double.TryParse(columnText, NumberStyles.Any, null, out small))
            {
                return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6);
            }
            if (columnText == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6))
            {
                return XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6);
            }

            // The index is saved as an int here, truncating 2.9 to 2, because small is reused
            // below to hold the numeric lookup value.
            number = (int)small;
            // Approximate matching is the default. A fourth argument keeps it on only when it
            // evaluates to DateBasisToken or to the decoded constant.
            bigValue = true;
            if (formulaLet.GetLength(0) == 4)
            {
                string rangeLookup;
                rangeLookup = EvaluateFormulaText(formulaLet[3]);
                bigValue = rangeLookup == DateBasisToken || rangeLookup == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6);
            }

            if (bigValue)
            {
                // In approximate mode the comparison is numeric when the lookup value parses as a
                // double, and textual otherwise.
                numericLookup = double.TryParse(smallValue, NumberStyles.Any, null, out small);
            }
            else
            {
                numericLookup = false;
            }

            mol = tableRange.IndexOf(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6));
            // When the decoded marker is missing, the range text is doubled around it, so a single
            // reference becomes a range from itself to itself.
            if (mol == -1)
            {
                tableRange = tableRange + XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6) + tableRange;
                mol = tableRange.IndexOf(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6));
            }

            sheetPrefix = string.Empty;
            // Only a '!' before the marker counts as a sheet prefix. The prefix, including the
            // '!', selects the sheet model, and ownerModel keeps the caller's model so it can be
            // put back.
            sheetIndex = tableRange.Substring(0, mol).LastIndexOf('!');
            ownerModel = gridModel;
            gcc = GetSheetFamilyItem(gridModel);
            if (sheetIndex > -1)
            {
                sheetPrefix = tableRange.Substring(0, sheetIndex + 1);
                gridModel = (GridModel)gcc.g[tableRange.Substring(0, sheetIndex + 1)];
            }

            rangeText = tableRange;
            if (!string.IsNullOrEmpty(sheetPrefix))
            {
                rangeText = rangeText.Replace(sheetPrefix, "");
            }

            // When the range text without its prefix fails the pattern, both ends are completed
            // with row numbers, for example "B:D" with RowCount 100 becomes "B1:D100".
            if (!Regex.IsMatch(rangeText, XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6)))
            {
                //获取"b:c"中的b  c的位置,补全为整列区域
                int colon = tableRange.IndexOf(':');
                string b1 = tableRange.Substring(0, colon);
                b1 += "1";
                string b2 = tableRange.Substring(colon + 1, tableRange.Length - colon - 1);
                b2 += gridModel.RowCount;

                tableRange = b1 + ":" + b2;
                mol = tableRange.IndexOf(':');
            }

            // The search covers the rows from tmpStartRow to tmpEndRow in column tmpStartCol. The
            // result column is counted from tmpStartCol.
            tmpStartRow = ParseRowNumber(tableRange.Substring(0, mol));
            tmpStartCol = ParseColumnNumber(tableRange.Substring(0, mol));
            tmpEndRow = ParseRowNumber(tableRange.Substring(mol + 1));
            ParseColumnNumber(tableRange.Substring(mol + 1));

            result = "";
            row = tmpStartRow;
            value = "";
            currentNumber = 0d;

            int currentRow = tmpStartRow;
            // An exact match (uppercased, with '*' removed) stops the scan on that row. In
            // approximate mode the scan stops at the first cell greater than the lookup value,
            // leaving row on the previous cell. For example, with 10, 20, 30 and a lookup of 25,
            // row ends on the 20. In numeric mode a cell that does not parse is never treated as
            // greater.
            while (currentRow <= tmpEndRow)
            {
                value = gridModel[currentRow, tmpStartCol].FormattedText.ToUpper().Replace("*", "");

                if (value == smallValue)
                {
                    row = currentRow;
                    break;
                }

                if (bigValue)
                {
                    bool passed;
                    if (numericLookup)
                    {
                        passed = double.TryParse(value, NumberStyles.Any, null, out currentNumber) && currentNumber.CompareTo(small) > 0;
                    }
                    else
                    {
                        passed = value.CompareTo(smallValue) > 0;
                    }
                    if (passed)
                    {
                        break;
                    }
                }

                row = currentRow;
                currentRow++;
            }

            // Not found means exact mode without a match, or approximate mode that never advanced
            // row and ended without an exact match. The shared model is restored before the
            // decoded constant is returned.
            if ((!bigValue || row == tmpStartRow) && value != smallValue)
            {
                result = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6);
                gridModel = ownerModel;
                return result;
            }

            // The column index is 1-based within the range: a range starting at column 2 with
            // index 3 reads column 4.
            result = gridModel[row, number + tmpStartCol - 1].FormattedText;
            if (result.Length > 0 && result[0] == FormulaPrefix)
            {
                result = NormalizeFormula(result);
            }

            small = 0d;
            // Non-empty text that is neither already marked nor numeric is wrapped in Delimiter so
            // callers treat it as a string.
            if (result.Length > 0 && result[0] != Delimiter[0] && !double.TryParse(result, NumberStyles.Any, null, out small))
            {
                //带上"" 标记
                result = Delimiter + result + Delimiter;
            }

            gridModel = ownerModel;
            return result;
        }

        public string UnquoteArgument(string formula)
        {
            string PramaName;
            string countText;
            bool LEFTSign;
            int LEFTSign_New;

            string[] formulaLet;

            formulaLet = formula.Split(ArgumentSeparator2);

            // Takes one or two arguments. Any other count returns the argument-count error
            // message.
            switch (formulaLet.GetLength(0))
            {
                case 1:
                case 2:
                    PramaName = formulaLet[0];
                    PramaName = EvaluateFormulaText(PramaName);

                    LEFTSign = PramaName.StartsWith(Delimiter) && PramaName.EndsWith(Delimiter);

                    if (formulaLet.GetLength(0) == 2)
                    {
                        countText = formulaLet[1];
                    }
                    else
                    {
                        countText = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 5);
                    }

                    // The count text is parsed without evaluation and must be a non-negative
                    // integer. One is added for a marked value so the opening Delimiter does not
                    // use up a character. For example, a marked five-letter word with count 3
                    // keeps four characters, then gets its closing mark back.
                    LEFTSign_New = int.Parse(countText) + (LEFTSign ? 1 : 0);

                    // A count beyond the length keeps the whole value, which for marked text still
                    // ends with its Delimiter.
                    PramaName = PramaName.Substring(0, PramaName.Length >= LEFTSign_New ? LEFTSign_New : PramaName.Length);

                    if (LEFTSign)
                    {
                        //带上"" 标记
                        if (!PramaName.EndsWith(Delimiter))
                        {
                            PramaName = PramaName + Delimiter;
                        }
                    }

                    return PramaName;
                default:
                    return ErrorMessages[ArgumentCountIndex];
            }
        }

        public string GetArgumentLength(string formula)
        {
            string PramaName;
            bool quoted;
            int length;

            string[] formulaLet;

            formulaLet = formula.Split(ArgumentSeparator2);
            // Exactly one argument is accepted. For a marked value both Delimiter characters are
            // left out of the count, so a marked "abc" gives 3.
            if (formulaLet.GetLength(0) != 1)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            PramaName = formulaLet[0];
            PramaName = EvaluateFormulaText(PramaName);

            quoted = PramaName.StartsWith(Delimiter) && PramaName.EndsWith(Delimiter);

            length = quoted ? PramaName.Length - 2 : PramaName.Length;
            return length.ToString();
        }

        public string ExtractQuotedSubstring(string formula)
        {
            string PramaName;
            bool MIDSign;
            int start;
            int end;

            string[] formulaLet;

            formulaLet = formula.Split(ArgumentSeparator2);

            if (formulaLet.GetLength(0) != 3)
            {
                return ErrorMessages[ArgumentCountIndex];
            }

            PramaName = formulaLet[0];
            PramaName = EvaluateFormulaText(PramaName);

            MIDSign = PramaName.StartsWith(Delimiter) && PramaName.EndsWith(Delimiter);

            // Unlike the count in UnquoteArgument, the start and length arguments here are
            // evaluated first. The 1-based start moves one place right for a marked value so it
            // skips the opening Delimiter.
            end = int.Parse(EvaluateFormulaText(formulaLet[2]));
            start = int.Parse(EvaluateFormulaText(formulaLet[1])) + (MIDSign ? 1 : 0);

            // An overlong length is clamped to the rest of the string. For example, unmarked
            // "abcdef" with start 3 and length 10 gives length 4, which yields "cdef".
            if (start + end > PramaName.Length)
            {
                end = Math.Max(0, PramaName.Length - (start - 1));
            }

            PramaName = PramaName.Substring(start - 1, end);

            // Trimming may cut off either Delimiter of a marked value, so each is re-added only
            // when it is missing.
            if (MIDSign)
            {
                //带上"" 标记
                if (!PramaName.StartsWith(Delimiter))
                {
                    PramaName = Delimiter + PramaName;
                }
            }
            if (MIDSign)
            {
                if (!PramaName.EndsWith(Delimiter))
                {
                    PramaName = PramaName + Delimiter;
                }
            }
            return PramaName;
        }

        public string ExtractTrailingPart(string formula)
        {
            string PramaName;
            string countText;
            bool Signbe;
            int Signbe_New;
            int startIndex;

            string[] formulaLet;

            formulaLet = formula.Split(ArgumentSeparator2);

            // Takes one or two arguments, like UnquoteArgument, but keeps characters from the end
            // of the value.
            switch (formulaLet.GetLength(0))
            {
                case 1:
                case 2:
                    PramaName = formulaLet[0];
                    PramaName = EvaluateFormulaText(PramaName);

                    Signbe = PramaName.StartsWith(Delimiter) && PramaName.EndsWith(Delimiter);

                    if (formulaLet.GetLength(0) == 2)
                    {
                        countText = formulaLet[1];
                    }
                    else
                    {
                        // Without a count argument, the count comes from the decoded constant with
                        // key 18.
                        countText = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 18);
                    }

                    // For a marked value one extra character is kept so the closing Delimiter
                    // stays. For example, a marked "hello" of length 7 with count 2 starts at
                    // index 4 and keeps three characters, and the opening mark is then put back in
                    // front.
                    Signbe_New = int.Parse(countText) + (Signbe ? 1 : 0);

                    startIndex = PramaName.Length >= Signbe_New ? PramaName.Length - Signbe_New : 0;
                    PramaName = PramaName.Substring(startIndex);

                    if (Signbe)
                        //带上"" 标记
                        if (!PramaName.StartsWith(Delimiter))
                        {
                            PramaName = Delimiter + PramaName;
                        }

                    return PramaName;
                default:
                    return ErrorMessages[ArgumentCountIndex];
            }
        }

        public bool HasBalancedQuotes(string formula)
        {
            int begin;
            bool beginBo;

            // Returns false when there is no Delimiter. The scan starts just after the first
            // Delimiter with beginBo true, and each further Delimiter flips it. The result is true
            // as soon as a separator is found while beginBo is true, meaning inside quoted text,
            // which a plain Split would break.
            begin = formula.IndexOf(Delimiter) + 1;
            beginBo = true;

            if (begin <= 0)
            {
                return false;
            }

            for (; begin < formula.Length; begin++)
            {
                if (formula[begin] == ArgumentSeparator2 && beginBo)
                {
                    return true;
                }
                if (formula[begin] == Delimiter[0])
                {
                    beginBo = !beginBo;
                }
            }
            return false;
        }

        public string[] SplitOutsideQuotes(string formula)
        {
            List<string> r;
            bool YH;

            r = new List<string>();
            int st;
            st = 0;
            YH = false;
            int i;
            // YH tracks whether the scan is inside a Delimiter pair. Only separators found outside
            // a pair end a piece, and the Delimiter characters stay in the pieces.
            for (i = 0; i < formula.Length; i++)
            {
                char c;
                c = formula[i];

                if (c == Delimiter[0])
                {
                    YH = !YH;
                }
                else if (c == ArgumentSeparator2)
                {
                    if (!YH)
                    {
                        r.Add(formula.Substring(st, i - st));
                        st = i + 1;
                    }
                }
            }

            // The final piece is always added, so an empty string gives one empty piece and a
            // trailing separator gives an empty last piece.
            r.Add(formula.Substring(st));
            string[] S = new string[r.Count];

            r.CopyTo(S);

            return S;
        }

        public string NormalizeFormulaArgs(string formula)
        {
            string ParmaItem;
            string resultItem;

            string[] ParmaLet;

            resultItem = "";

            // The quote-aware split is used only when a separator appears inside quoted text.
            // Otherwise a plain Split gives the same pieces.
            if (HasBalancedQuotes(formula))
            {
                ParmaLet = SplitOutsideQuotes(formula);
            }
            else
            {
                ParmaLet = formula.Split(ArgumentSeparator2);
            }

            foreach (string concatenatePar in ParmaLet)
            {
                ParmaItem = concatenatePar;
                // A piece that starts with Delimiter is a literal and is added with all its marks
                // removed. Any other piece is evaluated, so a leading space before a quote sends
                // the piece to evaluation.
                if (ParmaItem.Length > 0 && ParmaItem[0] == Delimiter[0])
                {
                    //去除所有的标记
                    resultItem += ParmaItem.Replace(Delimiter, "");
                }
                else
                {
                    resultItem += EvaluateFormulaText(ParmaItem);
                }
            }

            // If the joined text contains the decoded constant, the whole result becomes that
            // constant. Otherwise it is marked as one string, for example a literal "ab" and a
            // cell evaluating to 5 give "ab5" wrapped in Delimiter.
            if (resultItem.IndexOf(XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6)) > -1)
            {
                resultItem = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 6);
            }
            else
            {
                resultItem = Delimiter + resultItem + Delimiter;
            }
            return resultItem;
        }

        #endregion
    }
}

/*
 * Inspects and rewrites formula text before evaluation. It scans for list separators and colons
 * relative to Delimiter characters and checks whether text is a range with an optional worksheet
 * prefix. It also rewrites labelled argument lists and bracketed groups and tests cell ranges,
 * dates and near-equal numbers. ResolveFunctionNames repeatedly takes the first ')' and the
 * nearest '(' before it, then turns that pair into something no longer found by IndexOf(')'). That
 * lets the loop move outward until no ')' remains, after which placeholder braces become
 * parentheses again. Shared state comes from Delimiter, GetListSeparator, GetLabels,
 * GetNamedRanges, loadHandler and CurrentCellKey.
 */
using System;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2 : IDisposable
{
    #region Methods
#region Internal methods
    /// <summary>
    /// Checks if the list separator occurs outside the delimited parts
    /// that follow the first delimiter.
    /// </summary>
    /// <param name="cellRange">Range to check</param>
    /// <returns>True if contains</returns>
    public bool ContainsSheetDelimiter(string cellRange)
    {
        // When Delimiter is absent, IndexOf gives -1, so idx is 0, the loop never runs and the
        // result is false. Otherwise scanning starts just after the first delimiter with isString
        // true, and each later Delimiter[0] flips the flag.
        int idx = cellRange.IndexOf(Delimiter) + 1;
        bool isString = true;
        while (idx > 0 && idx < cellRange.Length)
        {
            if (cellRange[idx] == GetListSeparator() && isString)
            {
                return true;
            }
            if (cellRange[idx] == Delimiter[0])
            {
                isString = !isString;
            }
            idx++;
        }
        return false;
    }

    /// <summary>
    /// Checks if the range is valid.
    /// The start of the range may carry a worksheet reference.
    /// </summary>
    /// <param name="cellRange">Range to check</param>
    /// <returns>True if range is valid</returns>
    private bool IsSheetReference(string cellRange)
    {
        bool result = false;
        int expectedColonIndex = cellRange.IndexOf(':');
        // The colon needs at least two characters on each side; for "A1:B2" the colon is at 2 and
        // 2 < 5 - 2, so the check passes.
        if (expectedColonIndex <= 1 || expectedColonIndex >= cellRange.Length - 2)
        {
            return result;
        }

        // The left side is read backwards from the colon: row digits, then column letters, then an
        // optional RecordTableEnumerator.b("", 18)[0] character, then either the string start or a
        // '!' sheet separator.
        int pos = expectedColonIndex - 1;
        if (!char.IsDigit(cellRange[pos]))
        {
            return result;
        }
        bool isValid = false;
        pos--;
        // The loop stops at index 0 so that character is still tested as a letter; for "A1:B2",
        // pos moves from 1 to 0, 'A' is a letter, pos becomes -1 and isValid is set.
        while (pos > 0 && char.IsDigit(cellRange[pos]))
        {
            pos--;
        }
        if (char.IsLetter(cellRange[pos]))
        {
            pos--;
            while (pos >= 0 && char.IsLetter(cellRange[pos]))
            {
                pos--;
            }
            if (pos > -1 && cellRange[pos] == RecordTableEnumerator.b("", 18)[0])
            {
                pos--;
            }
            if (pos < 0)
            {
                isValid = true;
            }
            else if (cellRange[pos] == '!')
            {
                pos--;
                if (pos > 0 && cellRange[pos] == QuoteChar)
                {
                    // The quote just before '!' must pair with a quote at index 0 and no other
                    // quote may come before it.
                    isValid = cellRange.Substring(0, pos - 1).LastIndexOf(QuoteChar) == 0;
                }
                else if (pos > 0 && char.IsDigit(cellRange[pos]))
                {
                    // A numeric sheet part before '!' is accepted only when the last '!' before it
                    // sits at index 0.
                    isValid = cellRange.Substring(0, pos).LastIndexOf('!') == 0;
                }
            }
        }
        if (!isValid)
        {
            return result;
        }

        // The right side is read forwards: an optional quoted sheet prefix up to '!', the optional
        // marker character, letters, then digits.
        pos = expectedColonIndex + 1;
        // The quoted prefix is only considered when more than six characters follow the colon.
        if (pos < cellRange.Length - 6 && cellRange[pos] == QuoteChar)
        {
            pos = cellRange.IndexOf('!', pos + 1);
            if (pos < cellRange.Length - 2)
            {
                pos++;
            }
        }
        if (pos < cellRange.Length - 2 && cellRange[pos] == RecordTableEnumerator.b("", 18)[0])
        {
            pos++;
        }
        if (!char.IsLetter(cellRange[pos]))
        {
            return result;
        }
        pos++;
        while (pos < cellRange.Length - 1 && char.IsLetter(cellRange[pos]))
        {
            pos++;
        }
        if (!char.IsDigit(cellRange[pos]))
        {
            return result;
        }
        pos++;
        while (pos < cellRange.Length && char.IsDigit(cellRange[pos]))
        {
            pos++;
        }

        // The digits must run exactly to the end; for "A1:B2", 'B' moves pos to 4, '2' moves it to
        // 5, and 5 equals the length.
        result = pos == cellRange.Length;
        return result;
    }

    
    /// <summary>
    /// Rewrites the surrounded arguments of a formula into a separated list
    /// </summary>
    /// <param name="cellRange">CellRange to rewrite</param>
    /// <param name="formula">Formula kept in step with the cell range</param>
    private void ExpandSurroundedArguments(ref string cellRange, ref string formula)
    {
        // Label positions are found in cellRange but applied to formula too, so both strings must
        // hold the labels at the same offsets or Substring throws ArgumentOutOfRangeException.
        int endindex = cellRange.IndexOf(GetLabels()[afox]);
        int beginindex2 = cellRange.IndexOf(GetLabels()[afot]);
        if (beginindex2 > -1 && endindex > -1)
        {
            int delcount1 = GetLabels()[afou].Length;
            // With both labels present, the text is cut into three pieces: from the afou label
            // length up to the afox label, between afox and afot, and after afot.
            int d1 = endindex - delcount1;
            int start2 = endindex + GetLabels()[afox].Length;
            int d2 = beginindex2 - start2;
            int start3 = beginindex2 + GetLabels()[afot].Length;
            int d3 = formula.Length - start3;

            // The three pieces and the list separator are combined with the format string returned
            // by RecordTableEnumerator.b("", 3), identically for formula and cellRange.
            formula = string.Format(RecordTableEnumerator.b("", 3), formula.Substring(delcount1, d1),
                                formula.Substring(start2, d2),
                                formula.Substring(start3, d3),
                                GetListSeparator());
            cellRange = string.Format(RecordTableEnumerator.b("", 3), cellRange.Substring(delcount1, d1),
                                cellRange.Substring(start2, d2),
                                cellRange.Substring(start3, d3),
                                GetListSeparator());
        }
        else if (endindex > -1)
        {
            // With only the afox label present, the text is cut into the part before it and the
            // part after it.
            int start2 = endindex + GetLabels()[afox].Length;
            int d2 = formula.Length - start2;

            formula = string.Format(RecordTableEnumerator.b("", 3), formula.Substring(0, endindex),
                                formula.Substring(start2, d2),
                                GetListSeparator());
            cellRange = string.Format(RecordTableEnumerator.b("", 3), cellRange.Substring(0, endindex),
                                cellRange.Substring(start2, d2),
                                GetListSeparator());
        }
    }

    /// <summary>
    /// Replaces each match of search with one character in both formula and original at the same
    /// index, so the two strings must stay position-aligned. Each replacement shortens both by
    /// search.Length - 1; for example, replacing "&lt;&gt;" in "A1&lt;&gt;B1" with 'n' gives
    /// "A1nB1". The next search resumes at the replaced position, and with skipQuoted the matches
    /// come from IndexOfUnquoted.
    /// </summary>
    private void ReplaceSyncedOccurrences(ref string formula, ref string original, string search, char replacement, bool skipQuoted)
    {
        int pos;
        if (skipQuoted)
        {
            pos = IndexOfUnquoted(ref formula, search, 0);
        }
        else
        {
            pos = formula.IndexOf(search);
        }
        int length = search.Length;

        while (pos > -1) 
        {
                formula = formula.Substring(0, pos) +
                     replacement + formula.Substring(pos + length);

                original = original.Substring(0, pos) + replacement +
                    original.Substring(pos + length);
            if (skipQuoted)
            {
                pos = IndexOfUnquoted(ref formula, search, pos);
            }
            else
            {
                pos = formula.IndexOf(search, pos);
            }
        }
    }

    /// <summary>
    /// replaces ":" by AlternateRangeSeparator
    /// </summary>
    /// <param name="formula"></param>
    private void ReplaceRangeSeparators(ref string formula)
    {
        // isString starts false here, so a colon counts only after an odd number of Delimiter[0]
        // characters.
        bool isString = false;
        int idx = 0;
        while (idx < formula.Length)
        {
            if (formula[idx] == Delimiter[0])
            {
                isString = !isString;
            }
            else if (formula[idx] == ':' && isString)
            {
                // Replace changes every ':' in the whole string at once; the length is unchanged,
                // so idx stays valid.
                formula = formula.Replace(':', AlternateRangeSeparator);
            }

            idx++;
        }
    }

    /// <summary>
    /// Resolves the function and name calls of a formula
    /// </summary>
    /// <param name="formula">Formula to resolve</param>
    private void ResolveFunctionNames(ref string formula)
    {
        // Without any ')' only named references are expanded, and the final brace swap has nothing
        // to change.
        int close_bracket = formula.IndexOf(')');
        if (close_bracket == -1)
        {
            ExpandNamedReferences(ref formula);
        }
        // Solve all inner expressions
        while (close_bracket > -1)
        {
            // Since close_bracket is the first ')', no ')' lies to its left, so depth stays 0 and
            // the nearest '(' found is its innermost partner.
            int depth = 0;
            int open_bracket = close_bracket - 1;

            // Look for the begining of the sub expr.
            while (open_bracket > -1)
            {
                if (formula[open_bracket] == '(' && depth == 0)
                {
                    break;
                }
                if (formula[open_bracket] == ')')
                {
                    depth++;
                }
                open_bracket--;
            }
            if (open_bracket == -1)
            {
                // A ')' with no '(' before it throws ArgumentException with the afoc error
                // message.
                throw new ArgumentException(ErrorMessages[afoc]);
            }

            // Set f_name to the beginning
            // of the Function name if any.
            int f_name = open_bracket - 1;
            // The name is the run of letters, digits and OperatorChars2 characters right before
            // '('.
            while (f_name > -1
                   && (char.IsLetterOrDigit(formula[f_name])
                       || OperatorChars2.IndexOf(formula[f_name]) > -1))
            {
                f_name--;
            }
            int nameLength = open_bracket - f_name - 1;

            // For a known named range, 'q' is put before the name and the group's brackets become
            // OpenBracket and CloseBracket. Those characters are no longer found by IndexOf(')'),
            // which moves the loop on.
            if (nameLength > 0 && GetNamedRanges()[formula.Substring(f_name + 1, nameLength)] != null)
            {
                string temp = formula.Substring(open_bracket, close_bracket - open_bracket + 1);
                ExpandNamedReferences(ref temp);
                formula = formula.Substring(0, f_name + 1) + 'q' + formula.Substring(f_name + 1, nameLength) +
                    temp.Replace('(', OpenBracket).Replace(')', CloseBracket) +
                    formula.Substring(close_bracket + 1);
            }
            else if (nameLength > 0)
            {
                // An unknown name is reported to loadHandler, if set, as the old name together
                // with the current cell name qualified by its sheet.
                string name = formula.Substring(f_name + 1, nameLength);
                if (loadHandler != null)
                {
                    CalculationContext context = GetContext(formulaEngine);
                    IFormulaEngine engine = formulaEngine;
                    string sheetKey = ExtractKey(CurrentCellKey);
                    string cellName = CurrentCellKey;
                    if (sheetKey.Length > 0)
                    {
                        // When the current cell key carries a sheet key, that sheet's engine is
                        // used and the sheet prefix is stripped from the cell name.
                        engine = context.engines[sheetKey] as IFormulaEngine;
                        cellName = cellName.Substring(cellName.LastIndexOf('!') + 1);
                    }
                    // The sheet whose engine equals the chosen engine supplies the prefix; the
                    // first match wins.
                    foreach (string sheet in context.sheets.Keys)
                    {
                        if (context.sheets[sheet].Equals(engine))
                        {
                            cellName = sheet + '!' + cellName;
                            break;
                        }
                    }
                    NameChangeEventArgs args = new NameChangeEventArgs();
                    args.OldName(name);
                    args.NewName(cellName);
                    loadHandler(this, args);
                }
                // This throws for every unknown name, whether or not loadHandler was called.
                throw new ArgumentException(ErrorMessages[UnknownNameErrorIndex] + RecordTableEnumerator.b("", 17) + name);
            }
            else
            {
                // A bare group becomes braces so the next search skips it; for "(2)", close is 2,
                // open is 0, nameLength is 0 and the text becomes "{2}".
                string temp = "";
                if (open_bracket > 0)
                {
                    temp = formula.Substring(0, open_bracket);
                }
                temp = temp + '{' + formula.Substring(open_bracket + 1, close_bracket - open_bracket - 1) + '}';
                if (close_bracket < formula.Length)
                {
                    // At the end of the string, Substring(close_bracket + 1) returns an empty
                    // string.
                    temp += formula.Substring(close_bracket + 1);
                }
                ExpandNamedReferences(ref temp);
                formula = temp;
            }

            // Find the next close_bracket          
            close_bracket = formula.IndexOf(')');
        }

        // After all groups are handled the braces turn back into parentheses, while named-range
        // brackets stay as OpenBracket and CloseBracket.
        formula = formula.Replace('{', '(').Replace('}', ')');
    }
    #endregion

#region Private methods
    /// <summary>
    /// Checks if the text is a cell or a range of cells
    /// </summary>
    /// <param name="range"></param>
    /// <returns></returns>
    private bool IsCellRange(string range)
    {
        // Any sheet key is removed, so only the cell part is tested; more than one colon is
        // rejected.
        PrepareReference(ref range);
        string key = ExtractKey(range);
        if (!string.IsNullOrEmpty(key))
        {
            range = range.Replace(key, "");
        }

        bool hasLetter = false;
        bool hasDigit = false;
        if (range.IndexOf(':') != range.LastIndexOf(':'))
        {
            return false;
        }
        // Each colon-separated part must be letters followed by digits; other characters are
        // ignored, and "1A" fails because a digit comes before any letter.
        foreach (char c in range.ToCharArray())
        {
            if (char.IsLetter(c))
            {
                if (hasDigit)
                {
                    return false;
                }
                hasLetter = true;
            }
            if (char.IsDigit(c))
            {
                if (!hasLetter)
                {
                    return false;
                }
                hasDigit = true;
            }
            if (c == ':')
            {
                // The flags reset at the colon, so the final check covers only the last part;
                // "A:B2" passes while "A1:B" fails.
                hasLetter = false;
                hasDigit = false;
            }
        }
        return hasLetter && hasDigit;
    }

    /// <summary>
    /// Checks for a formatted date
    /// </summary>
    /// <param name="dyn"></param>
    /// <returns></returns>
    private bool TryParseDate(object dyn, out DateTime date)
    {
        // Parsing uses the current culture, and a null dyn throws NullReferenceException at
        // ToString.
        if (!DateTime.TryParse(dyn.ToString(), out date))
        {
            return false;
        }

        // is date value
        return date >= BaseDate;
    }

    /// <summary>
    /// The difference must be strictly below Tolerance; a difference exactly equal to Tolerance
    /// counts as unequal.
    /// </summary>
    private bool AreNearlyEqual(double first, double second)
    {
        return Math.Abs(first - second) < Tolerance;
    }
    #endregion
#endregion
}

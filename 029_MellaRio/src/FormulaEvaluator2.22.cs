/*
 * Rewrites formula text before evaluation. NormalizeMarkers swaps marker tokens that sit between
 * digits. ResolveExpression picks a branch of a conditional expression, or passes it to a function
 * from the named ranges while parsing. StoreCellValue re-evaluates a cell until its value settles,
 * and ExpandRangeReferences turns "start:end!suffix" references into a separated list of keys.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2 : IDisposable
{
    /// <summary>
    /// Makes three passes, one per marker. Each pass replaces a marker only when IsInsideQuotes
    /// holds and at least one digit or decimal separator comes before it. The character before that
    /// run must not be uppercase, and at least one digit must follow the marker. For example, with
    /// NameMarker between "1.5" and "3", the marker becomes afma. An uppercase letter before the
    /// digits, as in a cell name like "A1", blocks the swap.
    /// </summary>
    private string NormalizeMarkers(string formula)
    {
        int index = 0;
        while ((index = formula.IndexOf(NameMarker, index)) > -1)
        {
            if (IsInsideQuotes(formula, index))
            {
                int start = index;
                while (start > 0 && (char.IsDigit(formula[start - 1]) || formula[start - 1] == GetDecimalSeparator()))
                    start--;
                if (start != index && (start == 0 || !char.IsUpper(formula[start - 1])))
                {
                    int end = index + NameMarker.Length;
                    while (end < formula.Length && char.IsDigit(formula[end]))
                        end++;
                    if (end != index + NameMarker.Length)
                        formula = formula.Substring(0, index) + afma + formula.Substring(index + NameMarker.Length);
                }
            }
            // Stepping one past the hit keeps the search moving even when a replacement has
            // changed the string's length.
            index++;
        }

        index = 0;
        while ((index = formula.IndexOf(afpl, index)) > -1)
        {
            if (IsInsideQuotes(formula, index))
            {
                int start = index;
                while (start > 0 && (char.IsDigit(formula[start - 1]) || formula[start - 1] == GetDecimalSeparator()))
                    start--;
                if (start != index && (start == 0 || !char.IsUpper(formula[start - 1])))
                {
                    int end = index + afpl.Length;
                    while (end < formula.Length && char.IsDigit(formula[end]))
                        end++;
                    if (end != index + afpl.Length)
                        formula = formula.Substring(0, index) + SecondaryMarker + formula.Substring(index + afpl.Length);
                }
            }
            index++;
        }

        index = 0;
        while ((index = formula.IndexOf(ArrayMarker, index)) > -1)
        {
            // This pass stops at once, leaving the text as it is, when the formula starts with
            // this character.
            if (formula[0] == '\u0092')
                return formula;
            if (IsInsideQuotes(formula, index))
            {
                int start = index;
                while (start > 0 && (char.IsDigit(formula[start - 1]) || formula[start - 1] == GetDecimalSeparator()))
                    start--;
                if (start != index && (start == 0 || !char.IsUpper(formula[start - 1])))
                {
                    int end = index + ArrayMarker.Length;
                    while (end < formula.Length && char.IsDigit(formula[end]))
                        end++;
                    // Unlike the first two passes, this one also refuses a swap when the run's
                    // first character is uppercase.
                    if (end != index + ArrayMarker.Length && !char.IsUpper(formula[start]))
                        formula = formula.Substring(0, index) + afma + formula.Substring(index + ArrayMarker.Length);
                }
            }
            index++;
        }
        return formula;
    }

    private string ResolveExpression(string expression)
    {
        // The condition starts just after the prefix. MatchQuotedSegment moves this index to the
        // condition's end, and fails if no end is found.
        int conditionEnd = afpe.Length;
        int trueEnd = conditionEnd + 1;
        double number = 0d;

        if (GetIsParsing())
        {
            if (!MatchQuotedSegment(expression, ref conditionEnd))
                return expression;
            trueEnd = conditionEnd + 1;
            MatchQuotedRun(expression, ref trueEnd);
            if (trueEnd <= -1)
                return expression;
            // While parsing, the whole argument text goes to a delegate stored in the named
            // ranges. Nothing is evaluated here.
            FormulaFunction function = (FormulaFunction)GetNamedRanges()[RecordTableEnumerator.b("", 8)];
            if (function == null)
                return expression;
            string arguments = expression.Substring(afpe.Length, trueEnd - afpe.Length);
            int nested = arguments.IndexOf(afpe);
            // Inner prefixed expressions are resolved first, innermost by recursion. Each one is
            // spliced back in place of its span, as measured by FindDelimiterIndex, before the
            // outer function is called.
            while (nested > -1)
            {
                int length = FindDelimiterIndex(arguments.Substring(nested));
                if (length > -1)
                    arguments = arguments.Substring(0, nested) + ResolveExpression(arguments.Substring(nested)) + arguments.Substring(nested + length + 1);
                nested = arguments.IndexOf(afpe);
            }
            string result = function(arguments);
            // A numeric result is rewritten as the prefix string plus the number's text.
            // Non-numeric results pass through unchanged.
            if (double.TryParse(result, out number))
            {
                if (number < 0d)
                    result = RecordTableEnumerator.b("", 8) + (-number).ToString();
                else
                    result = RecordTableEnumerator.b("", 8) + number.ToString();
            }
            return result;
        }

        if (!MatchQuotedSegment(expression, ref conditionEnd))
            return expression;
        trueEnd = conditionEnd + 1;
        if (!MatchQuotedSegment(expression, ref trueEnd))
        {
            // With no true-branch end, a list separator and ErrorPrefix are inserted at the
            // closing bracket. This makes a default false branch. trueEnd already points at the
            // inserted separator, so the true branch ends there.
            trueEnd = expression.IndexOf(CloseBracket, conditionEnd);
            if (trueEnd > -1)
                expression = expression.Substring(0, trueEnd) + GetListSeparator() + ErrorPrefix + expression.Substring(trueEnd);
        }

        string condition = EvaluateExpression(expression.Substring(afpe.Length, conditionEnd - afpe.Length));
        // The condition is true when it equals TrueText or parses as a non-zero number. A
        // condition of "2" picks the true branch; "0" or non-numeric text picks the false one.
        if (condition == TrueText || (double.TryParse(condition, NumberStyles.Any, null, out number) && number != 0d))
        {
            expression = expression.Substring(conditionEnd + 1, trueEnd - conditionEnd - 1);
        }
        else
        {
            int falseEnd = trueEnd + 1;
            // If no false-branch end is found, the expression is kept whole.
            if (MatchQuotedRun(expression, ref falseEnd))
                expression = expression.Substring(trueEnd + 1, falseEnd - trueEnd - 1);
        }

        // A non-numeric branch is returned as it is. A numeric branch is reformatted with the
        // prefix, as in the parsing path.
        if (!double.TryParse(expression, out number))
            return expression;
        if (number < 0d)
            expression = RecordTableEnumerator.b("", 8) + (-number).ToString();
        else
            expression = RecordTableEnumerator.b("", 8) + number.ToString();
        return expression;
    }

    /// <summary>
    /// Reevaluates metadata.Subject until two successive numeric results fall within
    /// IsWithinTolerance, or until pendingCount - 1 passes are done. Before each pass, the last
    /// value in metadata.Author is stored under CurrentCellKey, so the formula can read its own
    /// previous result. IsRefreshing stays true for the whole run.
    /// </summary>
    private void StoreCellValue(Metadata metadata)
    {
        IsRefreshing = true;
        double previous = 0d;
        double current = 0d;
        int iteration = 1;
        bool first = true;

        while (iteration < pendingCount)
        {
            // The first pass always runs, because there is no earlier value to compare with yet.
            if (!first && IsWithinTolerance(current, previous))
                break;
            first = false;
            if (!GetFunctionTable().ContainsKey(CurrentCellKey))
                GetFunctionTable().Add(CurrentCellKey, "0");
            GetFunctionTable()[CurrentCellKey] = (metadata.Author.Length == 0) ? "0" : metadata.Author;
            metadata.Author = Evaluate(metadata.Subject);
            previous = current;
            // Text that does not parse leaves current at 0, so it can match an earlier 0 and end
            // the loop.
            double.TryParse(metadata.Author, NumberStyles.Any, null, out current);
            iteration++;
        }

        // This store also runs when pendingCount is 1 or less and the loop is skipped. An empty
        // result is stored as "0".
        GetFunctionTable()[CurrentCellKey] = (metadata.Author.Length == 0) ? "0" : metadata.Author;
        IsRefreshing = false;
    }

    /// <summary>
    /// Both range ends must be keys in context.cache, after uppercasing, removing a string and
    /// trimming. Otherwise the scan moves past that '!' and leaves the reference unchanged.
    /// </summary>
    private void ExpandRangeReferences(ref string formula, CalculationContext context)
    {
        int separator = formula.IndexOf('!');
        int offset = 0;

        while (separator > 0)
        {
            // The colon is searched only in the text before this '!', so a colon after it is never
            // taken as a range start.
            int colon = formula.Substring(offset, separator).LastIndexOf(':');
            if (colon <= -1)
            {
                offset = separator + offset;
            }
            else
            {
                string endName = formula.Substring(offset + colon + 1, separator - colon - 1).ToUpper().Replace(RecordTableEnumerator.b("", 19), "");
                if (!context.cache.ContainsKey(endName.Trim()))
                {
                    offset = separator + offset;
                }
                else
                {
                    int start = offset + colon - 1;
                    // Walks back to the nearest delimiter to find where the start name begins.
                    while (start > 0 && delimiterChars.IndexOf(formula[start]) == -1)
                        start--;
                    string startName = formula.Substring(start + 1, colon - start + offset - 1).ToUpper().Replace(RecordTableEnumerator.b("", 19), "");
                    if (!context.cache.ContainsKey(startName.Trim()))
                    {
                        offset = separator + offset;
                    }
                    else
                    {
                        int end = separator + offset + 1;
                        while (end < formula.Length && delimiterChars.IndexOf(formula[end]) == -1)
                            end++;
                        string suffix = formula.Substring(offset + separator + 1, end - offset - separator - 1);
                        string low = context.cache[startName.Trim()].ToString();
                        string high = context.cache[endName.Trim()].ToString();
                        // Reversed bounds are swapped, so "MAR:JAN" covers the same keys as
                        // "JAN:MAR".
                        if (high.CompareTo(low) == -1)
                        {
                            string swap = low;
                            low = high;
                            high = swap;
                        }

                        string expanded = "";
                        // Every key whose cached value, parsed as an integer, lies in [low, high]
                        // is listed in GetSortedKeys order. With cache {JAN:1, FEB:2, MAR:3} and a
                        // comma list separator, "JAN:MAR!A1" becomes "JAN!A1,FEB!A1,MAR!A1".
                        // int.Parse throws if a cached value is not an integer after removal.
                        foreach (string key in GetSortedKeys())
                        {
                            string cell = context.cache[key].ToString();
                            int value = int.Parse(cell.Replace(RecordTableEnumerator.b("", 19), string.Empty));
                            int lowest = int.Parse(low.Replace(RecordTableEnumerator.b("", 19), string.Empty));
                            int highest = int.Parse(high.Replace(RecordTableEnumerator.b("", 19), string.Empty));
                            if (value < lowest || value > highest)
                                continue;
                            if (expanded.Length > 0)
                                expanded = expanded + GetListSeparator();
                            expanded = expanded + key + '\u0083' + suffix;
                        }

                        formula = formula.Substring(0, start + 1) + expanded + formula.Substring(end);
                        offset = formula.Length - end;
                    }
                }
            }
            separator = formula.Substring(offset + 1).IndexOf('!') + 1;
        }

        // The joining characters become '!' only after every range has been expanded.
        formula = formula.Replace('\u0083', '!');
    }
}

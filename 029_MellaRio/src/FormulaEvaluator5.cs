/*
 * Evaluates a lookup function with three or four arguments: it finds the row whose first column
 * matches a lookup value and returns the value in a given 1-based column of that row.
 * EvaluateFunction resolves and checks the arguments, then passes the table's rows to MatchRow.
 * The table is either an in-memory jagged array or the first column of a sheet range built through
 * the evaluator. MatchRow chooses numeric, exact text or sorted text matching from the lookup
 * value's type, and each matcher returns a zero-based row index as a double or an error value. The
 * matchers overwrite Cell entries in the row arrays with their evaluated values as they read them,
 * so the caller's arrays change.
 */
using System;

internal partial class FormulaEvaluator5
{
    /// <summary>
    /// Errors in the lookup value, column, range flag or table are returned as values; only a wrong
    /// argument count throws here.
    /// </summary>
    internal static object EvaluateFunction(FormulaEvaluator7 evaluator, DocumentNode node, Cell cell)
    {
        if (node.Children() == null || (node.Children().Count != 4 && node.Children().Count != 3))
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + cell.Context().aect().SheetName()
                + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + cell.Address());
        }

        object lookupValue = evaluator.ResolveValue((DocumentNode)node.Children()[0], cell);
        if (lookupValue == null)
        {
            lookupValue = 0d;
        }
        else if (lookupValue is ErrorValue2)
        {
            return lookupValue;
        }

        // The column argument goes through ParseNumericText before the type check, and any result
        // that is not a double gives the Value error.
        object columnArgument = FormulaHelper.ParseNumericText(evaluator.ResolveValue((DocumentNode)node.Children()[2], cell), evaluator.Context.adat().xip());
        if (columnArgument is ErrorValue2)
        {
            return columnArgument;
        }
        if (!(columnArgument is double))
        {
            return ErrorValue2.Value;
        }
        // The cast truncates toward zero before the 1-based column becomes a 0-based index: 2.9
        // gives 1, and 0.5 gives -1, which is rejected below.
        int columnIndex = (int)ValueConverter.ToDouble(columnArgument) - 1;
        if (columnIndex < 0)
        {
            return ErrorValue2.Value;
        }

        // Matching stays approximate unless the fourth argument turns it off: false, the number 0
        // or a date whose serial value is 0 select exact matching, text gives the Value error, and
        // other types keep approximate matching.
        bool approximate = true;
        if (node.Children().Count == 4)
        {
            object rangeLookup = evaluator.ResolveValue((DocumentNode)node.Children()[3], cell);
            if (rangeLookup != null)
            {
                if (rangeLookup is ErrorValue2)
                {
                    return rangeLookup;
                }
                TypeCode typeCode = Type.GetTypeCode(rangeLookup.GetType());
                if (typeCode == TypeCode.Boolean)
                {
                    approximate = (bool)rangeLookup;
                }
                else
                {
                    switch (typeCode)
                    {
                        case TypeCode.Double:
                            if ((double)rangeLookup == 0d)
                            {
                                approximate = false;
                            }
                            break;
                        case TypeCode.DateTime:
                            if (FormatDetector.ToSerialDate((DateTime)rangeLookup, evaluator.Context.adat().xip()) == 0d)
                            {
                                approximate = false;
                            }
                            break;
                        case TypeCode.String:
                            return ErrorValue2.Value;
                    }
                }
            }
            else
            {
                // 22 is the token of a missing argument
                DocumentNode argumentNode = (DocumentNode)node.Children()[3];
                // Approximate matching is kept only when the node's payload starts with that
                // token; a null payload or any other token gives exact matching.
                approximate = argumentNode.Payload() != null && argumentNode.Payload()[0] == 22;
            }
        }

        object table = evaluator.ResolveValue((DocumentNode)node.Children()[1], cell);
        if (table is ErrorValue2)
        {
            return table;
        }

        // An array table is matched directly: the row index from MatchRow selects the row, and a
        // column past that row's length gives the Reference error.
        object[][] rows = table as object[][];
        if (rows != null)
        {
            object match = MatchRow(evaluator, lookupValue, rows, approximate);
            if (!(match is double))
            {
                return match;
            }
            int rowIndex = (int)ValueConverter.ToDouble(match);
            if (columnIndex < rows[rowIndex].Length)
            {
                return rows[rowIndex][columnIndex];
            }
            return ErrorValue2.Reference;
        }

        // A table that is neither an array nor a CellAnchor gives the Reference error.
        if (!(table is CellAnchor))
        {
            return ErrorValue2.Reference;
        }

        CellAnchor anchor = (CellAnchor)table;
        Worksheet2 sheet = evaluator.Context.adbc().rgm(anchor.SheetIndex);
        // Only the anchor's first column is read for matching; the result column is reached later
        // by offsetting from it.
        int firstRow = anchor.Range.abqk;
        int column = anchor.Range.abqm;
        int lastRow = anchor.Range.abql;
        // The cached span limits the searched rows: -1 collapses the range to its last row, and a
        // larger lastRow is cut down to the span, but never below firstRow.
        int usedRows = evaluator.GetCachedSpan(anchor.SheetIndex);
        if (usedRows == -1)
        {
            firstRow = lastRow;
        }
        else if (lastRow > usedRows)
        {
            // For a range from row 0 to 1048575 under approximate matching, the limit is rounded
            // up to one less than a power of two: a span of 100 gives log2(101) ≈ 6.66, ceiling 7,
            // so lastRow becomes 128 - 1 = 127, while 127 stays 127.
            if (firstRow == 0 && lastRow == 1048575 && approximate)
            {
                double rounded = Math.Pow(2d, Math.Ceiling(Math.Log(usedRows + 1d, 2d)));
                usedRows = (int)rounded - 1;
            }
            lastRow = usedRows;
            if (firstRow > lastRow)
            {
                lastRow = firstRow;
            }
        }

        CachedRange range = evaluator.BuildRange(sheet.RowCount(), firstRow, column, lastRow, column, true, true, false);
        // The built range covers one column from firstRow to lastRow; a Tag that is not a jagged
        // array gives NotAvailable.
        object[][] values = range.Tag as object[][];
        if (values == null)
        {
            return ErrorValue2.NotAvailable;
        }

        object position = MatchRow(evaluator, lookupValue, values, approximate);
        if (!(position is double))
        {
            return position;
        }

        // The match position is relative to firstRow, so it is shifted back to a sheet row before
        // the column offset is added; a missing cell yields null.
        Cell resultCell = sheet.Context().GetCell((int)ValueConverter.ToDouble(position) + firstRow, column + columnIndex);
        if (resultCell != null)
        {
            return evaluator.GetCellValue(resultCell);
        }
        return null;
    }

    /// <summary>
    /// Doubles, and DateTimes as serial numbers, go to MatchNumber; strings go to one of the text
    /// matchers; any other type is matched by its ToString() text, so a boolean is compared as True
    /// or False.
    /// </summary>
    private static object MatchRow(FormulaEvaluator7 evaluator, object lookupValue, object[][] rows, bool approximate)
    {
        if (lookupValue == null)
        {
            lookupValue = 0d;
        }
        if (lookupValue is ErrorValue2)
        {
            return lookupValue;
        }

        switch (Type.GetTypeCode(lookupValue.GetType()))
        {
            case TypeCode.Double:
                return MatchNumber(evaluator, (double)lookupValue, rows, approximate);
            case TypeCode.DateTime:
                return MatchNumber(evaluator, FormatDetector.ToSerialDate((DateTime)lookupValue, evaluator.Context.adat().xip()), rows, approximate);
            case TypeCode.String:
                if (approximate)
                {
                    return MatchTextSorted(evaluator, (string)lookupValue, 0, rows.Length - 1, rows);
                }
                return MatchTextExact(evaluator, (string)lookupValue, rows);
            default:
                if (approximate)
                {
                    return MatchTextSorted(evaluator, lookupValue.ToString(), 0, rows.Length - 1, rows);
                }
                return MatchTextExact(evaluator, lookupValue.ToString(), rows);
        }
    }

    /// <summary>
    /// A linear scan that returns the first row whose first value equals the text, ignoring case,
    /// or NotAvailable. Null rows and null values are skipped, and numbers are compared by their
    /// ToString() text.
    /// </summary>
    private static object MatchTextExact(FormulaEvaluator7 evaluator, string text, object[][] rows)
    {
        // A ? or * anywhere in the text makes every comparison go through CompareWildcard, with
        // the lookup text as the pattern.
        bool hasWildcards = text.IndexOfAny(new char[] { '?', '*' }) != -1;
        for (int row = 0; row < rows.Length; row++)
        {
            if (rows[row] == null)
            {
                continue;
            }
            object value = rows[row][0];
            if (value is Cell)
            {
                // The evaluated value is written back over the Cell, so later reads of the same
                // array do not evaluate it again.
                value = evaluator.GetCellValue((Cell)value);
                rows[row][0] = value;
            }
            if (value == null)
            {
                continue;
            }
            string candidate = value.ToString();
            int comparison = hasWildcards
                ? TextHelpers.CompareWildcard(text, candidate, true)
                : string.Compare(text, candidate, true);
            if (comparison == 0)
            {
                return (double)row;
            }
        }
        return ErrorValue2.NotAvailable;
    }

    /// <summary>
    /// A binary search over rows low..high, meaningful only when the first column is sorted. It
    /// returns the last row whose upper-cased text is not greater than the lookup text, or
    /// NotAvailable. For rows A, C, E and text D: middle 1 holds C, so found = 1 and low = 2;
    /// middle 2 holds E, so high = 1, and the result is 1.
    /// </summary>
    private static object MatchTextSorted(FormulaEvaluator7 evaluator, string text, int low, int high, object[][] rows)
    {
        int found = -1;
        string upperText = text.ToUpper();
        while (low <= high)
        {
            int middle = (low + high) / 2;
            object value = null;
            if (rows[middle] != null && rows[middle][0] != null)
            {
                value = rows[middle][0];
                if (value is Cell)
                {
                    value = evaluator.GetCellValue((Cell)value);
                    rows[middle][0] = value;
                }
            }

            // An empty middle row gives no direction, so the upper half is searched first, and the
            // lower half only when the upper half yields an error.
            if (value == null)
            {
                object upperHalf = MatchTextSorted(evaluator, text, middle + 1, high, rows);
                if (upperHalf is ErrorValue2)
                {
                    return MatchTextSorted(evaluator, text, low, middle - 1, rows);
                }
                return upperHalf;
            }

            // Numbers count as smaller than any text, so the search moves right past them; text is
            // compared with String.CompareTo, which uses the current culture.
            int comparison = value is double ? 1 : upperText.CompareTo(value.ToString().ToUpper());
            if (comparison == 0)
            {
                found = middle;
                // Among equal entries the last one wins: the walk goes forward past empty rows
                // until a different value appears or high is reached.
                for (int next = middle + 1; next <= high; next++)
                {
                    object nextValue = null;
                    if (rows[next] != null && rows[next][0] != null)
                    {
                        nextValue = rows[next][0];
                        if (nextValue is Cell)
                        {
                            nextValue = evaluator.GetCellValue((Cell)nextValue);
                            rows[next][0] = nextValue;
                        }
                    }
                    if (nextValue == null)
                    {
                        continue;
                    }
                    if (nextValue.ToString().ToUpper() != upperText)
                    {
                        return (double)found;
                    }
                    found = next;
                }
                return (double)found;
            }

            // A smaller entry is the best candidate so far, and the search continues to its right
            // for a closer one.
            if (comparison > 0)
            {
                found = middle;
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }

        if (found == -1)
        {
            return ErrorValue2.NotAvailable;
        }
        return (double)found;
    }

    /// <summary>
    /// Scans numeric first-column values and skips text and empty values. Exact mode returns the
    /// first equal row. In approximate mode an equal row extends to the last of the consecutive
    /// equal numbers after it. Otherwise the result is the last row in the whole array whose value
    /// is below the number, because the scan does not stop at a larger value: for 1, 5, 3 and
    /// number 4 it returns 2.
    /// </summary>
    private static object MatchNumber(FormulaEvaluator7 evaluator, double number, object[][] rows, bool approximate)
    {
        int found = -1;
        for (int row = 0; row < rows.Length; row++)
        {
            if (rows[row] == null)
            {
                continue;
            }
            object value = rows[row][0];
            if (value is Cell)
            {
                value = evaluator.GetCellValue((Cell)value);
                rows[row][0] = value;
            }
            if (!(value is double))
            {
                continue;
            }

            double candidate = (double)value;
            // Comparing the difference with double.Epsilon means only exactly equal values match.
            if (Math.Abs(number - candidate) < double.Epsilon)
            {
                if (!approximate)
                {
                    return (double)row;
                }
                found = row;
                for (int next = row + 1; next < rows.Length; next++)
                {
                    if (rows[next] == null)
                    {
                        continue;
                    }
                    object nextValue = rows[next][0];
                    if (nextValue is Cell)
                    {
                        nextValue = evaluator.GetCellValue((Cell)nextValue);
                        rows[next][0] = nextValue;
                    }
                    if (!(nextValue is double))
                    {
                        continue;
                    }
                    if (Math.Abs(number - (double)nextValue) < double.Epsilon)
                    {
                        found = next;
                    }
                    else
                    {
                        return (double)found;
                    }
                }
                return (double)found;
            }

            if (approximate && number > candidate)
            {
                found = row;
            }
        }

        // Exact mode found no equal row here, and approximate mode with no smaller value has no
        // result either.
        if (!approximate || found == -1)
        {
            return ErrorValue2.NotAvailable;
        }
        return (double)found;
    }

    /// <summary>
    /// Scans down from last for the first row whose first value is non-null. It then halves last
    /// until the midpoint of first..last is at or below that row and returns that last value: for
    /// first 0, last 10 and only row 3 filled, it returns 4. With no filled row it returns -1.
    /// </summary>
    internal static int FindLastFilledRow(object[][] rows, int first, int last)
    {
        int row = last;
        while (row >= first)
        {
            if (rows[row] != null && rows[row][0] != null)
            {
                while (first <= last)
                {
                    int middle = (first + last) / 2;
                    if (middle <= row)
                    {
                        return last;
                    }
                    last = middle - 1;
                }
            }
            row--;
        }
        return -1;
    }

    /// <summary>
    /// Returns the first row from first to last whose first value is non-null, or -1 when every row
    /// there is null or has a null first value.
    /// </summary>
    internal static int FindFirstEmptyRow(object[][] rows, int first, int last)
    {
        for (int row = first; row <= last; row++)
        {
            if (rows[row] != null && rows[row][0] != null)
            {
                return row;
            }
        }
        return -1;
    }
}

/*
 * Implements a VLOOKUP-style worksheet function: it checks for three or four arguments, turns the
 * column argument into a zero-based index and settles exact or approximate matching. The table
 * argument can be an in-memory array of rows or a cell range. For a range, only the first column
 * is read as the key column, and the matched offset is then mapped back to a sheet cell. The
 * search helpers return the matched row index boxed as a double or an error value, so callers
 * branch on `is double`. Approximate searches are binary searches that step around empty keys.
 */
using System;

internal partial class VLookupFunction
{
    internal static object EvaluateNode(FormulaEvaluator3 evaluator, DocumentNode node, Cell cell)
    {
        var children = node.Children();
        if (children == null || (children.Count != 4 && children.Count != 3))
        {
            throw new CriteriaException(StatusCode.WrongArgumentCount, "" + cell.Context().Worksheet().SheetName() + "" + cell.Address());
        }

        // An empty lookup value is searched for as the number 0, and an error value is passed
        // straight through as the result.
        object lookupValue = evaluator.EvaluateToken((DocumentNode)children[0], cell);
        if (lookupValue == null)
        {
            lookupValue = 0d;
        }
        else if (lookupValue is ErrorValue2)
        {
            return lookupValue;
        }

        object columnValue = FormulaHelper.ParseNumericText(evaluator.EvaluateToken((DocumentNode)children[2], cell), evaluator.Context.GetWorkbook().IsDate1904());
        if (columnValue is ErrorValue2)
        {
            return columnValue;
        }
        if (!(columnValue is double))
        {
            return ErrorValue2.Value;
        }
        // The cast truncates, so 2.7 becomes column 2 and index 1. A column argument of 0 or below
        // gives -1 or less and yields the value error.
        int columnIndex = (int)ValueConverter.ToDouble(columnValue) - 1;
        if (columnIndex < 0)
        {
            return ErrorValue2.Value;
        }

        // Matching stays approximate unless the fourth argument turns it off; with three arguments
        // it is always approximate.
        bool approximate = true;
        if (children.Count == 4)
        {
            object rangeLookup = evaluator.EvaluateToken((DocumentNode)children[3], cell);
            if (rangeLookup == null)
            {
                DocumentNode argument = (DocumentNode)children[3];
                // An argument that evaluates to null is only approximate when its node carries a
                // payload whose first byte is 22; a missing payload selects exact matching.
                approximate = argument.Payload() != null && argument.Payload()[0] == 22;
            }
            else
            {
                if (rangeLookup is ErrorValue2)
                {
                    return rangeLookup;
                }
                // Booleans set the mode directly, while a zero number or a date whose serial value
                // is zero selects exact matching. Any other number keeps approximate matching,
                // text is a value error, and other types leave the default unchanged.
                switch (Type.GetTypeCode(rangeLookup.GetType()))
                {
                    case TypeCode.Boolean:
                        approximate = (bool)rangeLookup;
                        break;
                    case TypeCode.Double:
                        if ((double)rangeLookup == 0d)
                        {
                            approximate = false;
                        }
                        break;
                    case TypeCode.DateTime:
                        if (FormatDetector.ToSerialDate((DateTime)rangeLookup, evaluator.Context.GetWorkbook().IsDate1904()) == 0d)
                        {
                            approximate = false;
                        }
                        break;
                    case TypeCode.String:
                        return ErrorValue2.Value;
                }
            }
        }

        object table = evaluator.EvaluateToken((DocumentNode)children[1], cell);
        object[][] tableRows = table as object[][];
        if (tableRows != null)
        {
            object match = Lookup(evaluator, lookupValue, tableRows, approximate);
            if (!(match is double))
            {
                return match;
            }
            // Lookup returned a row index into this same array, so it is in range; only the column
            // can overrun, and that gives the reference error.
            int rowIndex = (int)ValueConverter.ToDouble(match);
            if (columnIndex < tableRows[rowIndex].Length)
            {
                return tableRows[rowIndex][columnIndex];
            }
            return ErrorValue2.Reference;
        }

        if (!(table is CellAnchor))
        {
            return ErrorValue2.Reference;
        }

        CellAnchor anchor = (CellAnchor)table;
        Worksheet2 sheet = evaluator.Context.GetWorksheets().GetSheet(anchor.SheetIndex);
        int firstRow = anchor.Range.FirstRow;
        int firstColumn = anchor.Range.FirstColumn;
        int lastRow = anchor.Range.LastRow;
        // The returned value caps the range's last row. A result of -1 shrinks the range to its
        // last row alone.
        int usedLastRow = evaluator.GetSheetIndex(anchor.SheetIndex);
        if (usedLastRow == -1)
        {
            firstRow = lastRow;
        }
        else if (lastRow > usedLastRow)
        {
            // For a range from row 0 to 65535 with approximate matching, the cap is rounded up to
            // a power of two minus one. For example, 99 becomes 2^ceil(log2 100) - 1 = 127.
            if (firstRow == 0 && lastRow == 65535 && approximate)
            {
                double bound = Math.Pow(2d, Math.Ceiling(Math.Log(usedLastRow + 1d, 2d)));
                usedLastRow = (int)bound - 1;
            }
            lastRow = usedLastRow;
            if (firstRow > lastRow)
            {
                lastRow = firstRow;
            }
        }

        // The first column is passed as both start and end column, so the block holds only the key
        // column, one single-element row per sheet row.
        CachedRange block = evaluator.ReadBlock(sheet.RowCount(), firstRow, firstColumn, lastRow, firstColumn, true, true);
        object[][] keyColumn = block.Tag as object[][];
        if (keyColumn == null)
        {
            return ErrorValue2.NotAvailable;
        }

        object position = Lookup(evaluator, lookupValue, keyColumn, approximate);
        if (!(position is double))
        {
            return position;
        }
        // The index is relative to the block, so firstRow is added back to reach the sheet row. A
        // missing cell yields null rather than an error.
        Cell found = sheet.Context().GetCell((int)ValueConverter.ToDouble(position) + firstRow, firstColumn + columnIndex);
        if (found != null)
        {
            return evaluator.WriteRecord(found);
        }
        return null;
    }

    /// <summary>
    /// Numbers and dates, with dates turned into serial values, go to the numeric search. Text and
    /// every other type are matched as text through ToString.
    /// </summary>
    private static object Lookup(FormulaEvaluator3 evaluator, object value, object[][] rows, bool approximate)
    {
        if (value == null)
        {
            value = 0d;
        }
        if (value is ErrorValue2)
        {
            return value;
        }

        object result = ErrorValue2.Value;
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
                result = LookupNumber(evaluator, (double)value, rows, approximate);
                break;
            case TypeCode.DateTime:
                result = LookupNumber(evaluator, FormatDetector.ToSerialDate((DateTime)value, evaluator.Context.GetWorkbook().IsDate1904()), rows, approximate);
                break;
            case TypeCode.String:
                if (approximate)
                {
                    result = FindApproximateText(evaluator, (string)value, 0, rows.Length - 1, rows);
                }
                else
                {
                    result = FindExactText(evaluator, (string)value, rows);
                }
                break;
            default:
                if (approximate)
                {
                    result = FindApproximateText(evaluator, value.ToString(), 0, rows.Length - 1, rows);
                }
                else
                {
                    result = FindExactText(evaluator, value.ToString(), rows);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// A key that is still a Cell is evaluated once and written back into the rows array. Later
    /// probes of the same row reuse the value, so callers' arrays are changed in place.
    /// </summary>
    private static object ReadKey(FormulaEvaluator3 evaluator, object[][] rows, int index)
    {
        if (rows[index] == null)
        {
            return null;
        }
        object value = rows[index][0];
        if (value is Cell)
        {
            value = evaluator.WriteRecord((Cell)value);
            rows[index][0] = value;
        }
        return value;
    }

    /// <summary>
    /// Text is compared without regard to case, and the first matching row wins, so later
    /// duplicates are never reached.
    /// </summary>
    private static object FindExactText(FormulaEvaluator3 evaluator, string text, object[][] rows)
    {
        for (int index = 0; index < rows.Length; index++)
        {
            object value = ReadKey(evaluator, rows, index);
            if (value != null && string.Compare(text, value.ToString(), true) == 0)
            {
                return (double)index;
            }
        }
        return ErrorValue2.NotAvailable;
    }

    /// <summary>
    /// This binary search keeps the last row whose key sorts below the text, which is the largest
    /// key not above it. For keys A, C, E and lookup D, it probes C and records 1, then probes E
    /// and stops, returning 1.
    /// </summary>
    private static object FindApproximateText(FormulaEvaluator3 evaluator, string text, int low, int high, object[][] rows)
    {
        int found = -1;
        string key = text.ToUpper();
        while (low <= high)
        {
            int middle = (low + high) / 2;
            object value = ReadKey(evaluator, rows, middle);
            // An empty key gives no direction, so the upper half is searched first and the lower
            // half only if the upper one fails.
            if (value == null)
            {
                object result = FindApproximateText(evaluator, text, middle + 1, high, rows);
                if (!(result is ErrorValue2))
                {
                    return result;
                }
                return FindApproximateText(evaluator, text, low, middle - 1, rows);
            }

            // A numeric key counts as smaller than any text, so the search moves right past
            // numbers.
            int comparison = value is double ? 1 : key.CompareTo(value.ToString().ToUpper());
            if (comparison == 0)
            {
                found = middle;
                // On an exact hit, the search scans forward over equal keys, skipping empty ones,
                // so the last of a run of duplicates is returned.
                for (int index = middle + 1; index <= high; index++)
                {
                    object next = ReadKey(evaluator, rows, index);
                    if (next == null)
                    {
                        continue;
                    }
                    if (next.ToString().ToUpper() != key)
                    {
                        return (double)found;
                    }
                    found = index;
                }
                return (double)found;
            }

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
    /// This is the numeric counterpart of the text search, with the same largest-key-not-above
    /// rule. For keys 10, 20, 30 and lookup 25, it returns index 1.
    /// </summary>
    private static object FindApproximateNumber(FormulaEvaluator3 evaluator, double number, int low, int high, object[][] rows)
    {
        int found = -1;
        while (low <= high)
        {
            int middle = (low + high) / 2;
            object value = ReadKey(evaluator, rows, middle);
            // When the probe lands on a non-number, the right part is searched first, then the
            // left, each trimmed by FindUpperBound. Otherwise the best match so far is returned.
            if (!(value is double))
            {
                int upper = FindUpperBound(rows, middle + 1, high);
                if (upper != -1)
                {
                    object result = FindApproximateNumber(evaluator, number, middle + 1, upper, rows);
                    if (!(result is ErrorValue2))
                    {
                        return result;
                    }
                }
                upper = FindUpperBound(rows, low, middle - 1);
                if (upper != -1)
                {
                    object result = FindApproximateNumber(evaluator, number, low, upper, rows);
                    if (!(result is ErrorValue2))
                    {
                        return result;
                    }
                }
                if (found == -1)
                {
                    return ErrorValue2.NotAvailable;
                }
                return (double)found;
            }

            double current = (double)value;
            int comparison = 0;
            // Since the tolerance is double.Epsilon, only values that are exactly equal count as a
            // match.
            if (!(Math.Abs(number - current) < double.Epsilon))
            {
                comparison = number > current ? 1 : -1;
            }

            if (comparison == 0)
            {
                found = middle;
                for (int index = middle + 1; index <= high; index++)
                {
                    object next = ReadKey(evaluator, rows, index);
                    if (!(next is double))
                    {
                        continue;
                    }
                    if (!(Math.Abs(number - (double)next) < double.Epsilon))
                    {
                        return (double)found;
                    }
                    found = index;
                }
                return (double)found;
            }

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

    private static object LookupNumber(FormulaEvaluator3 evaluator, double number, object[][] rows, bool approximate)
    {
        if (approximate)
        {
            return FindApproximateNumber(evaluator, number, 0, rows.Length - 1, rows);
        }

        // Exact numeric mode is a linear scan that returns the first equal number; text keys never
        // match a number.
        for (int index = 0; index < rows.Length; index++)
        {
            object value = ReadKey(evaluator, rows, index);
            if (value is double && Math.Abs(number - (double)value) < double.Epsilon)
            {
                return (double)index;
            }
        }
        return ErrorValue2.NotAvailable;
    }

    /// <summary>
    /// This finds the last row with a key and then halves high until the midpoint of low and high
    /// is at or before that row, returning high. With low 0, high 15 and last filled row 3, it
    /// tries midpoint 7, which makes high 6, then midpoint 3, and returns 6. It returns -1 when the
    /// span holds no key.
    /// </summary>
    internal static int FindUpperBound(object[][] rows, int low, int high)
    {
        for (int last = high; last >= low; last--)
        {
            if (rows[last] == null || rows[last][0] == null)
            {
                continue;
            }
            while (low <= high)
            {
                int middle = (low + high) / 2;
                if (middle <= last)
                {
                    return high;
                }
                high = middle - 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// This returns the index of the first row between low and high whose first cell is not null,
    /// or -1 if no row qualifies.
    /// </summary>
    internal static int FindFirstFilled(object[][] rows, int low, int high)
    {
        for (int index = low; index <= high; index++)
        {
            if (rows[index] != null && rows[index][0] != null)
            {
                return index;
            }
        }
        return -1;
    }
}

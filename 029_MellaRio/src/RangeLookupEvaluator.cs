/*
 * Evaluates a three-argument position lookup over a cell range or an array value: the first child
 * node is the value sought, the second is the range, and an optional third sets the match type,
 * reduced to -1, 0 or 1 by its sign. Evaluate normalises these inputs, trims a sheet range to the
 * rows the sheet reports as used, and fetches the cells as a jagged object array. Lookup searches
 * that array along a single row or column, sending numbers and dates to MatchNumber and everything
 * else to MatchText. Both read entries through ReadItem and return a 0-based index or
 * ErrorValue2.NotAvailable. Lookup turns each index into a 1-based position, and for an array of
 * lookup values it returns a matching array of positions.
 */
using System;

internal class RangeLookupEvaluator {
    /// <summary>
    /// Resolves the argument nodes and evaluates the Cell objects met while reading a fetched
    /// range.
    /// </summary>
    private FormulaEvaluator7 evaluator;
    /// <summary>
    /// Supplies the sheets and the 1904 date-system flag used by every date-to-serial conversion
    /// here.
    /// </summary>
    private Workbook2 workbook;

    internal RangeLookupEvaluator(FormulaEvaluator7 evaluator, Workbook2 workbook) {
        this.evaluator = evaluator;
        this.workbook = workbook;
    }

    /// <summary>
    /// Returns a 1-based position as a double, an array of positions, or an error value; an error
    /// in the lookup value is returned before the other arguments are resolved.
    /// </summary>
    internal object Evaluate(DocumentNode node, Cell cell) {
        object lookupValue = evaluator.ResolveValue((DocumentNode)node.Children()[0], cell);
        if (lookupValue == null) {
            // An empty lookup value is searched for as the number 0.
            lookupValue = 0d;
        } else if (lookupValue is ErrorValue2) {
            return lookupValue;
        } else if (lookupValue is DateTime) {
            // Dates become serial numbers so that MatchNumber can compare them with numeric cells.
            lookupValue = FormatDetector.ToSerialDate((DateTime)lookupValue, workbook.Document().Use1904DateSystem());
        }

        // Without a third argument the match type is 1; otherwise the value is truncated to an int
        // and reduced to its sign, e.g. 2.7 gives 2 then 1, and -0.4 gives 0, an exact match.
        int matchType = 1;
        if (node.Children().Count == 3) {
            object typeValue = FormulaHelper.ParseNumericText(evaluator.ResolveValue((DocumentNode)node.Children()[2], cell), workbook.Document().Use1904DateSystem());
            // Anything ParseNumericText does not turn into a double is returned as the result of
            // the whole lookup.
            if (!(typeValue is double)) {
                return typeValue;
            }
            matchType = (int)(double)typeValue;
            if (matchType < 0) {
                matchType = -1;
            } else if (matchType > 0) {
                matchType = 1;
            }
        }

        int firstRow = 0;
        int lastRow = 0;
        int firstColumn = 0;
        int lastColumn = 0;
        Worksheet2 sheet = null;
        object range = evaluator.ResolveValue((DocumentNode)node.Children()[1], cell);
        object[][] values = null;

        // For a sheet range the bounds are absolute row and column numbers; they only decide what
        // is fetched, since Lookup counts positions from the first fetched row.
        if (range is CellAnchor) {
            CellAnchor anchor = (CellAnchor)range;
            sheet = workbook.Sheets().GetSheet(anchor.SheetIndex);
            firstRow = anchor.Range.FirstRow;
            firstColumn = anchor.Range.FirstColumn;
            lastColumn = anchor.Range.LastColumn;
            lastRow = anchor.Range.LastRow;
            // sheet.Context().Length serves as the last used row, and -1 leaves nothing to search.
            int lastUsedRow = sheet.Context().Length;
            if (lastUsedRow == -1) {
                return ErrorValue2.NotAvailable;
            }
            // An exact match in a single column takes its row bound from evaluator.GetCellValue
            // for that column instead, kept no lower than firstRow and used only to shorten
            // lastRow, never to lengthen it.
            if (matchType == 0 && firstColumn == lastColumn) {
                lastUsedRow = evaluator.GetCellValue(sheet.RowCount(), firstColumn);
                if (lastUsedRow == -1) {
                    return ErrorValue2.NotAvailable;
                }
                if (lastUsedRow < firstRow) {
                    lastUsedRow = firstRow;
                }
                if (lastRow > lastUsedRow) {
                    lastRow = lastUsedRow;
                }
            } else if (lastRow > lastUsedRow) {
                if (firstRow == 0 && lastRow == 1048575 && matchType != 0) {
                    // Whole-column reference on an approximate match: the scan end is rounded up
                    // to one below the next power of two of the last used row, e.g. 700 gives 2^10
                    // - 1 = 1023. When the last used row is 0, Log gives 0, Pow gives 1 and the
                    // end becomes 0, which the firstRow check below raises to firstRow if needed.
                    double power = Math.Pow(2d, Math.Ceiling(Math.Log(lastUsedRow + 1d, 2d)));
                    lastUsedRow = (int)power - 1;
                }
                lastRow = lastUsedRow;
                if (firstRow > lastRow) {
                    lastRow = firstRow;
                }
            }
            // The Tag of the built range is expected to hold the rows as object[][]; ReadItem
            // evaluates any Cell entries in it on first read.
            values = (object[][])evaluator.BuildRange(sheet.RowCount(), firstRow, firstColumn, lastRow, lastColumn, true, true, false).Tag;
        } else if (range is object[][]) {
            values = (object[][])range;
            firstRow = 0;
            lastRow = values.Length - 1;
            firstColumn = 0;
            lastColumn = values[0].Length - 1;
        } else {
            return ErrorValue2.NotAvailable;
        }

        return this.Lookup(lookupValue, values, firstRow, lastRow, firstColumn, lastColumn, matchType);
    }

    /// <summary>
    /// Walks back from end to the last entry that is non-null and not an array whose first element
    /// is null, then halves end the way a binary search over start to end would until the midpoint
    /// falls at or below that entry, and returns that end. E.g. start 0, end 15, last filled entry
    /// 3: midpoint 7 makes end 6, then midpoint 3 stops and 6 is returned. The result is never
    /// below the filled entry; -1 means none exists.
    /// </summary>
    internal static int FindLowerBoundIndex(object[] values, int start, int end) {
        int index = end;
        while (index >= start) {
            object item = values[index];
            if (item != null && !(item is Array && ((object[])item)[0] == null)) {
                while (start <= end) {
                    int middle = (start + end) / 2;
                    if (middle <= index) {
                        return end;
                    }
                    end = middle - 1;
                }
            }
            index--;
        }
        return -1;
    }

    /// <summary>
    /// Returns the first index from start to end whose entry is non-null and not an array whose
    /// first element is null, or -1.
    /// </summary>
    internal static int FindFirstNonNullIndex(object[] values, int start, int end) {
        for (int index = start; index <= end; index++) {
            object item = values[index];
            if (item == null) {
                continue;
            }
            if (!(item is Array) || ((object[])item)[0] != null) {
                return index;
            }
        }
        return -1;
    }

    /// <summary>
    /// Works on indexes relative to the fetched block: start is 0, end is the block length minus
    /// one, and each 0-based hit is returned plus 1.
    /// </summary>
    private object Lookup(object lookupValue, object[][] values, int firstRow, int lastRow, int firstColumn, int lastColumn, int matchType) {
        if (lookupValue == null) {
            lookupValue = 0d;
        }
        if (lookupValue is ErrorValue2) {
            return lookupValue;
        }

        // The search runs down the first column unless the range is one row with several columns,
        // in which case it runs across row 0; a block of several rows and columns is searched only
        // in its first column, and a single cell counts as vertical.
        bool vertical = true;
        int lineIndex = 0;
        int start = 0;
        int end = lastRow - firstRow;
        if (firstRow == lastRow) {
            vertical = lastColumn == firstColumn;
            if (!vertical) {
                lineIndex = 0;
                start = 0;
                end = lastColumn - firstColumn;
            }
        }

        object result = ErrorValue2.Value;
        switch (Type.GetTypeCode(lookupValue.GetType())) {
            case TypeCode.Double:
                result = this.MatchNumber((double)lookupValue, values, start, end, lineIndex, vertical, matchType);
                break;
            case TypeCode.DateTime:
                result = this.MatchNumber(FormatDetector.ToSerialDate((DateTime)lookupValue, workbook.Document().Use1904DateSystem()), values, start, end, lineIndex, vertical, matchType);
                break;
            case TypeCode.String:
                result = this.MatchText((string)lookupValue, values, start, end, lineIndex, vertical, matchType);
                break;
            default:
                // An array of lookup values is matched element by element into a jagged array of
                // the same shape, where null rows and null elements stay null.
                if (lookupValue is Array) {
                    Array items = (Array)lookupValue;
                    object[][] positions = new object[items.Length][];
                    for (int rowIndex = 0; rowIndex < items.Length; rowIndex++) {
                        Array row = (Array)items.GetValue(rowIndex);
                        if (row == null) {
                            continue;
                        }
                        positions[rowIndex] = new object[row.Length];
                        for (int columnIndex = 0; columnIndex < row.Length; columnIndex++) {
                            object item = row.GetValue(columnIndex);
                            if (item == null) {
                                continue;
                            }
                            switch (Type.GetTypeCode(item.GetType())) {
                                case TypeCode.Double:
                                    result = this.MatchNumber((double)item, values, start, end, lineIndex, vertical, matchType);
                                    break;
                                case TypeCode.DateTime:
                                    result = this.MatchNumber(FormatDetector.ToSerialDate((DateTime)item, workbook.Document().Use1904DateSystem()), values, start, end, lineIndex, vertical, matchType);
                                    break;
                                case TypeCode.String:
                                    result = this.MatchText((string)item, values, start, end, lineIndex, vertical, matchType);
                                    break;
                                default:
                                    result = this.MatchText(item.ToString(), values, start, end, lineIndex, vertical, matchType);
                                    break;
                            }
                            // The first element that does not match ends the whole lookup with its
                            // error instead of returning a partial array.
                            if (!(result is double)) {
                                return result;
                            }
                            positions[rowIndex][columnIndex] = (double)result + 1d;
                        }
                    }
                    return positions;
                }
                // Other value types, such as booleans, are matched as text through ToString.
                result = this.MatchText(lookupValue.ToString(), values, start, end, lineIndex, vertical, matchType);
                break;
        }

        if (!(result is double)) {
            return result;
        }
        // Turns the 0-based index into a 1-based position, e.g. index 2 gives 3.
        return (double)result + 1d;
    }

    /// <summary>
    /// Reads entry index along the search line, values[index][lineIndex] when vertical and
    /// values[lineIndex][index] otherwise; a missing row or entry gives null.
    /// </summary>
    private object ReadItem(object[][] values, int index, int lineIndex, bool vertical) {
        object item;
        if (vertical) {
            if (values[index] == null || values[index][lineIndex] == null) {
                return null;
            }
            item = values[index][lineIndex];
            if (item is Cell) {
                item = evaluator.GetCellValue((Cell)item);
                // Writing the evaluated value back means a cell that the binary search or the run
                // scan visits again is not evaluated twice, and the caller's array is changed in
                // place.
                values[index][lineIndex] = item;
            }
            return item;
        }
        if (values[lineIndex] == null || values[lineIndex][index] == null) {
            return null;
        }
        item = values[lineIndex][index];
        if (item is Cell) {
            item = evaluator.GetCellValue((Cell)item);
            values[lineIndex][index] = item;
        }
        return item;
    }

    /// <summary>
    /// Match types 1 and -1 binary-search a list assumed sorted ascending or descending, comparing
    /// upper-cased text with string.CompareTo; type 0 scans in order. Returns a 0-based index or
    /// NotAvailable.
    /// </summary>
    private object MatchText(string text, object[][] values, int start, int end, int lineIndex, bool vertical, int matchType) {
        int found = -1;
        string upperText = text;
        upperText = upperText.ToUpper();

        switch (matchType) {
            // Descending order: an entry greater than the text is kept as the best so far and the
            // search moves right, so the result is the smallest entry not below the text, e.g. C,
            // B, A searched for BB gives index 0.
            case -1:
                while (start <= end) {
                    int middle = (start + end) / 2;
                    object item = this.ReadItem(values, middle, lineIndex, vertical);
                    // A null midpoint gives no ordering, so the right part is searched first and
                    // then the left; if both fail, the best index found before reaching the gap is
                    // returned, or the left part's error when there is none.
                    if (item == null) {
                        object result = this.MatchText(upperText, values, middle + 1, end, lineIndex, vertical, matchType);
                        if (!(result is ErrorValue2)) {
                            return result;
                        }
                        result = this.MatchText(upperText, values, start, middle - 1, lineIndex, vertical, matchType);
                        if (!(result is ErrorValue2) || found == -1) {
                            return result;
                        }
                        return (double)found;
                    }
                    // CompareTo is culture-aware and the run check below uses ordinal ==, so both
                    // sides are upper-cased first.
                    int comparison = upperText.CompareTo(item.ToString().ToUpper());
                    if (comparison == 0) {
                        found = middle;
                        // On equality the scan moves forward over nulls to the last of the
                        // consecutive equal entries, e.g. A, B, B, null, B, C searched for B
                        // returns index 4.
                        for (int next = middle + 1; next <= end; next++) {
                            object nextItem = this.ReadItem(values, next, lineIndex, vertical);
                            if (nextItem == null) {
                                continue;
                            }
                            if (!(nextItem.ToString().ToUpper() == upperText)) {
                                return (double)found;
                            }
                            found = next;
                        }
                        return (double)found;
                    }
                    if (comparison >= 0) {
                        end = middle - 1;
                    } else {
                        found = middle;
                        start = middle + 1;
                    }
                }
                if (found == -1) {
                    return ErrorValue2.NotAvailable;
                }
                return (double)found;

            // Exact matching ignores order and returns the first entry that
            // TextHelpers.CompareWildcard reports equal to the text as given, not upper-cased.
            case 0:
                for (int index = start; index <= end; index++) {
                    object item = this.ReadItem(values, index, lineIndex, vertical);
                    if (item == null) {
                        continue;
                    }
                    if (TextHelpers.CompareWildcard(text, item.ToString(), true) == 0) {
                        return (double)index;
                    }
                }
                return ErrorValue2.NotAvailable;

            // Ascending order: an entry below the text is kept and the search moves right, so the
            // result is the largest entry not above the text, e.g. A, C, E searched for D gives
            // index 1.
            case 1:
                while (start <= end) {
                    int middle = (start + end) / 2;
                    object item = this.ReadItem(values, middle, lineIndex, vertical);
                    if (item == null) {
                        object result = this.MatchText(upperText, values, middle + 1, end, lineIndex, vertical, matchType);
                        if (!(result is ErrorValue2)) {
                            return result;
                        }
                        result = this.MatchText(upperText, values, start, middle - 1, lineIndex, vertical, matchType);
                        if (!(result is ErrorValue2) || found == -1) {
                            return result;
                        }
                        return (double)found;
                    }
                    int comparison = upperText.CompareTo(item.ToString().ToUpper());
                    if (comparison == 0) {
                        found = middle;
                        for (int next = middle + 1; next <= end; next++) {
                            object nextItem = this.ReadItem(values, next, lineIndex, vertical);
                            if (nextItem == null) {
                                continue;
                            }
                            if (!(nextItem.ToString().ToUpper() == upperText)) {
                                return (double)found;
                            }
                            found = next;
                        }
                        return (double)found;
                    }
                    if (comparison <= 0) {
                        end = middle - 1;
                    } else {
                        found = middle;
                        start = middle + 1;
                    }
                }
                if (found == -1) {
                    return ErrorValue2.NotAvailable;
                }
                return (double)found;

            default:
                return ErrorValue2.NotAvailable;
        }
    }

    /// <summary>
    /// Scans linearly from start for every match type, so the sort order is assumed rather than
    /// searched. Entries that are null, or not numbers after date conversion, are skipped.
    /// </summary>
    private object MatchNumber(double number, object[][] values, int start, int end, int lineIndex, bool vertical, int matchType) {
        int found = -1;
        for (int index = start; index <= end; index++) {
            object item = this.ReadItem(values, index, lineIndex, vertical);
            if (item == null) {
                continue;
            }
            if (item is DateTime) {
                item = FormatDetector.ToSerialDate((DateTime)item, workbook.Document().Use1904DateSystem());
            }
            if (!(item is double)) {
                continue;
            }
            double current = (double)item;
            // double.Epsilon is the smallest positive double, so this test passes only for equal
            // finite values.
            if (Math.Abs(number - current) < double.Epsilon) {
                // Types 0 and -1 return the first equal entry; type 1 goes on to the last of the
                // equal numbers that follow, skipping nulls and non-doubles.
                if (matchType != 1) {
                    return (double)index;
                }
                found = index;
                for (index++; index <= end; index++) {
                    object nextItem = this.ReadItem(values, index, lineIndex, vertical);
                    if (nextItem == null || !(nextItem is double)) {
                        continue;
                    }
                    if (!(Math.Abs(number - (double)nextItem) < double.Epsilon)) {
                        return (double)found;
                    }
                    found = index;
                }
                return (double)found;
            }
            switch (matchType) {
                // Descending: scanning stops at the first number smaller than the sought value and
                // returns the last entry passed, the smallest one above it; if the first number is
                // already smaller, the result is NotAvailable.
                case -1:
                    if (number > current) {
                        if (found != -1) {
                            return (double)found;
                        }
                        return ErrorValue2.NotAvailable;
                    }
                    found = index;
                    break;
                // Ascending: scanning stops at the first number larger than the sought value, e.g.
                // 25 in 10, 20, 30 stops at index 2 and returns 1, which Lookup reports as
                // position 2.
                case 1:
                    if (number < current) {
                        if (found != -1) {
                            return (double)found;
                        }
                        return ErrorValue2.NotAvailable;
                    }
                    found = index;
                    break;
            }
        }
        // Reaching the end without equality is NotAvailable for type 0; for types 1 and -1 the
        // last entry passed wins, since every number seen lay on the allowed side.
        if (matchType == 0 || found == -1) {
            return ErrorValue2.NotAvailable;
        }
        return (double)found;
    }
}

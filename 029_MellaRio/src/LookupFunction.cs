/*
 * Implements a position lookup over a single line of cells. Evaluate reads the lookup value, the
 * range and an optional match type from the node's children, turns the range into a jagged value
 * table, and hands it to MatchValue. MatchValue picks the search direction and dispatches on the
 * lookup value's type to MatchNumber or MatchText. Those two return a zero-based offset or an
 * error value, and MatchValue adds one to turn the offset into a position. Both matchers read the
 * table only through ReadEntry, which writes evaluated cells back into the table, so the table
 * changes during a search.
 */
using System;

internal class LookupFunction {
    private FormulaEvaluator3 evaluator;
    private Workbook2 workbook;

    internal LookupFunction(FormulaEvaluator3 evaluator, Workbook2 workbook) {
        this.evaluator = evaluator;
        this.workbook = workbook;
    }

    internal object Evaluate(DocumentNode node, Cell cell) {
        // Match type defaults to 1 when the third argument is absent.
        int matchType = 1;
        object lookupValue = this.evaluator.EvaluateToken((DocumentNode) node.Children()[0], cell);
        // An empty lookup value is matched as the number zero.
        if (lookupValue == null) {
            lookupValue = 0.0;
        }
        if (lookupValue is ErrorValue2) {
            return lookupValue;
        }
        if (node.Children().Count == 3) {
            // The third argument is coerced to a number using the workbook's 1904 date setting.
            // Anything that is not a double after coercion is returned as it is, so an error in
            // that argument propagates.
            object type = FormulaHelper.ParseNumericText(this.evaluator.EvaluateToken((DocumentNode) node.Children()[2], cell), this.workbook.Document().Date1904());
            if (!(type is double)) {
                return type;
            }
            // The value is truncated toward zero and then clamped to its sign, so 2.7 becomes 1,
            // -0.5 becomes 0 and -3 becomes -1.
            matchType = (int) (double) type;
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
        object[][] values = null;
        object range = this.evaluator.EvaluateToken((DocumentNode) node.Children()[1], cell);
        // A reference is read from its sheet as a block covering the anchor's rows and columns.
        // MatchValue uses only the differences of these bounds and indexes the block from zero.
        if (range is CellAnchor) {
            CellAnchor anchor = (CellAnchor) range;
            Worksheet2 sheet = this.workbook.Sheets().GetSheet(anchor.SheetIndex);
            firstRow = anchor.Range.FirstRow;
            firstColumn = anchor.Range.FirstColumn;
            lastRow = anchor.Range.LastRow;
            if (sheet.Context().Length == -1) {
                return ErrorValue2.NotAvailable;
            }
            lastColumn = anchor.Range.LastColumn;
            values = (object[][]) this.evaluator.ReadBlock(sheet.RowCount(), firstRow, firstColumn, lastRow, lastColumn, true, true).Tag;
        } else if (range is object[][]) {
            values = (object[][]) range;
            firstRow = 0;
            lastRow = values.Length - 1;
            firstColumn = 0;
            lastColumn = values[0].Length - 1;
        } else {
            // Any other kind of range operand gives the not-available error.
            return ErrorValue2.NotAvailable;
        }
        return this.MatchValue(lookupValue, values, firstRow, lastRow, firstColumn, lastColumn, matchType);
    }

    private bool IsRangeEmpty(object[] items, int start, int end) {
        while (start <= end) {
            if (items[start] != null) {
                return false;
            }
            start++;
        }
        return true;
    }

    /// <summary>
    /// Vertical reading treats index as the row and fixedIndex as the column; horizontal reading
    /// swaps them. Missing rows and null entries come back as null. A Cell entry is replaced by
    /// what the evaluator's WriteRecord returns, and that value is stored back in the same slot, so
    /// later probes of that slot skip the call.
    /// </summary>
    private object ReadEntry(object[][] table, int index, int fixedIndex, bool vertical) {
        object value = null;
        if (vertical) {
            if (table[index] != null && table[index][fixedIndex] != null) {
                value = table[index][fixedIndex];
                if (value is Cell) {
                    value = this.evaluator.WriteRecord((Cell) value);
                    table[index][fixedIndex] = value;
                }
            }
        } else if (table[fixedIndex] != null && table[fixedIndex][index] != null) {
            value = table[fixedIndex][index];
            if (value is Cell) {
                value = this.evaluator.WriteRecord((Cell) value);
                table[fixedIndex][index] = value;
            }
        }
        return value;
    }

    private object MatchValue(object lookupValue, object[][] table, int firstRow, int lastRow, int firstColumn, int lastColumn, int matchType) {
        bool vertical = true;
        int fixedIndex = 0;
        int start = 0;
        // By default the first column is searched from offset 0 to end, so a range with several
        // rows and several columns is searched down its first column only.
        int end = lastRow - firstRow;
        // A single-row range with more than one column is searched across instead. A1:C1 gives
        // vertical false and end 2, while a single cell A1:A1 stays vertical with end 0.
        if (firstRow == lastRow) {
            vertical = lastColumn == firstColumn;
            if (!vertical) {
                fixedIndex = 0;
                start = 0;
                end = lastColumn - firstColumn;
            }
        }
        object result = ErrorValue2.Value;
        switch (Type.GetTypeCode(lookupValue.GetType())) {
            case TypeCode.Double:
                result = this.MatchNumber((double) lookupValue, table, start, end, fixedIndex, vertical, matchType);
                break;
            case TypeCode.DateTime:
                // Dates are matched as serial numbers, using the workbook's 1904 setting.
                result = this.MatchNumber(FormatDetector.ToSerialDate((DateTime) lookupValue, this.workbook.Document().Date1904()), table, start, end, fixedIndex, vertical, matchType);
                break;
            case TypeCode.String:
                result = this.MatchText((string) lookupValue, table, start, end, fixedIndex, vertical, matchType);
                break;
            default: {
                // An array lookup value produces an array of positions with the same shape. Null
                // rows and null items stay null in the output.
                Array rows = lookupValue as Array;
                if (rows == null) {
                    result = this.MatchText(lookupValue.ToString(), table, start, end, fixedIndex, vertical, matchType);
                    break;
                }
                object[][] results = new object[rows.Length][];
                for (int row = 0; row < rows.Length; row++) {
                    Array items = (Array) rows.GetValue(row);
                    if (items == null) {
                        continue;
                    }
                    results[row] = new object[items.Length];
                    for (int column = 0; column < items.Length; column++) {
                        object item = items.GetValue(column);
                        if (item == null) {
                            continue;
                        }
                        switch (Type.GetTypeCode(item.GetType())) {
                            case TypeCode.Double:
                                result = this.MatchNumber((double) item, table, start, end, fixedIndex, vertical, matchType);
                                break;
                            case TypeCode.DateTime:
                                result = this.MatchNumber(FormatDetector.ToSerialDate((DateTime) item, this.workbook.Document().Date1904()), table, start, end, fixedIndex, vertical, matchType);
                                break;
                            case TypeCode.String:
                                result = this.MatchText((string) item, table, start, end, fixedIndex, vertical, matchType);
                                break;
                            default:
                                result = this.MatchText(item.ToString(), table, start, end, fixedIndex, vertical, matchType);
                                break;
                        }
                        // The first item that fails to match ends the whole call with that error
                        // instead of an array.
                        if (!(result is double)) {
                            return result;
                        }
                        results[row][column] = (double) result + 1.0;
                    }
                }
                return results;
            }
        }
        // Matchers return zero-based offsets, and adding one gives the position within the range,
        // so offset 1 becomes 2.
        if (result is double) {
            return (double) result + 1.0;
        }
        return result;
    }

    private object MatchText(string lookupText, object[][] table, int start, int end, int fixedIndex, bool vertical, int matchType) {
        int found = -1;
        // Sorted modes compare case-insensitively by upper-casing both sides.
        string upper = lookupText.ToUpper();
        switch (matchType) {
            // Exact mode scans in order, skipping nulls, and returns the first entry that
            // TextHelpers.CompareWildcard accepts against the original lookup text.
            case 0:
                for (int index = start; index <= end; index++) {
                    object value = this.ReadEntry(table, index, fixedIndex, vertical);
                    if (value != null && TextHelpers.CompareWildcard(lookupText, value.ToString(), true) == 0) {
                        return (double) index;
                    }
                }
                return ErrorValue2.NotAvailable;
            case 1:
            case -1:
                // Modes 1 and -1 binary-search on the assumption that the entries are sorted. The
                // variable found remembers the last probe that lay on the accepted side of the
                // lookup.
                while (start <= end) {
                    int middle = (start + end) / 2;
                    object value = this.ReadEntry(table, middle, fixedIndex, vertical);
                    // A null probe gives no direction, so the right part is searched first and
                    // then the left part. An earlier candidate replaces the left result only when
                    // the left search fails too.
                    if (value == null) {
                        object result = this.MatchText(upper, table, middle + 1, end, fixedIndex, vertical, matchType);
                        if (!(result is ErrorValue2)) {
                            return result;
                        }
                        result = this.MatchText(upper, table, start, middle - 1, fixedIndex, vertical, matchType);
                        if (result is ErrorValue2 && found != -1) {
                            return (double) found;
                        }
                        return result;
                    }
                    int comparison = upper.CompareTo(value.ToString().ToUpper());
                    // On an exact hit the scan moves forward past nulls to the last equal entry,
                    // so a run of duplicates reports its final index.
                    if (comparison == 0) {
                        found = middle;
                        for (int next = middle + 1; next <= end; next++) {
                            object other = this.ReadEntry(table, next, fixedIndex, vertical);
                            if (other == null) {
                                continue;
                            }
                            if (other.ToString().ToUpper() != upper) {
                                return (double) found;
                            }
                            found = next;
                        }
                        return (double) found;
                    }
                    // In mode 1 a lookup above the probe makes the probe a candidate and moves
                    // right; in mode -1 a lookup below the probe does. For example, in mode 1 with
                    // A, C, E and lookup D, probe C is below D so found becomes 1. Probe E is
                    // above, so end drops to 1 and the loop ends returning 1.
                    if ((matchType == 1) == (comparison > 0)) {
                        found = middle;
                        start = middle + 1;
                    } else {
                        end = middle - 1;
                    }
                }
                if (found == -1) {
                    return ErrorValue2.NotAvailable;
                }
                return (double) found;
            // Match types other than -1, 0 and 1 cannot arrive from Evaluate because of its
            // clamping.
            default:
                return ErrorValue2.NotAvailable;
        }
    }

    /// <summary>
    /// Scans every entry in order, ignoring anything that is not a double, so text entries never
    /// match a number.
    /// </summary>
    private object MatchNumber(double lookupNumber, object[][] table, int start, int end, int fixedIndex, bool vertical, int matchType) {
        int found = -1;
        for (int index = start; index <= end; index++) {
            object value = this.ReadEntry(table, index, fixedIndex, vertical);
            if (value == null || !(value is double)) {
                continue;
            }
            double number = (double) value;
            // The tolerance is double.Epsilon, the smallest positive double, so in practice only
            // equal values count as a match.
            if (Math.Abs(lookupNumber - number) < double.Epsilon) {
                // Modes 0 and -1 stop at the first equal entry. Mode 1 continues through the
                // following equal numbers, skipping non-numbers, and reports the last one in the
                // run.
                if (matchType != 1) {
                    return (double) index;
                }
                found = index;
                for (int next = index + 1; next <= end; next++) {
                    object other = this.ReadEntry(table, next, fixedIndex, vertical);
                    if (other == null || !(other is double)) {
                        continue;
                    }
                    if (!(Math.Abs(lookupNumber - (double) other) < double.Epsilon)) {
                        return (double) found;
                    }
                    found = next;
                }
                return (double) found;
            }
            // Mode 1 stops at the first number above the lookup and returns the previous
            // candidate. With 10, 20, 30 and lookup 25, found becomes 0 and then 1, and 30 stops
            // the scan with 1. Mode -1 mirrors this for descending data, stopping at the first
            // number below the lookup.
            switch (matchType) {
                case -1:
                    if (lookupNumber > number) {
                        return found != -1 ? (double) found : ErrorValue2.NotAvailable;
                    }
                    found = index;
                    break;
                case 1:
                    if (lookupNumber < number) {
                        return found != -1 ? (double) found : ErrorValue2.NotAvailable;
                    }
                    found = index;
                    break;
            }
        }
        // Exact mode reaching the end found no equal number.
        if (matchType == 0) {
            return ErrorValue2.NotAvailable;
        }
        // In the sorted modes a lookup beyond every entry keeps the last candidate; having no
        // candidate gives the not-available error.
        if (found == -1) {
            return ErrorValue2.NotAvailable;
        }
        return (double) found;
    }
}

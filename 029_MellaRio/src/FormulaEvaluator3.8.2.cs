/*
 * Evaluates a cell range that appears inside a formula. Depending on the parent function node it
 * returns one cell's value, a number or boolean computed over the range, a range descriptor, or a
 * matrix. EvaluateRangeFunction first decides whether only a single cell should be resolved. It
 * then puts the bounds in ascending order, looks up the parent node's name in a shared table of 44
 * names that is built on first use, and switches on the index it finds. Missing or unknown names,
 * and many argument positions, fall back to EvaluateRangeValues. CreateRange packs the bounds and
 * a value taken from the sheet into a CellRange5 for the cases that pass the range itself onward.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Bounds may arrive in either order. inFormula and descendFlag only feed the single-cell
    /// decision. The result can be a double, a bool, null, ErrorValue2.Value, a CellRange5, a
    /// jagged object array, or whatever the helper methods return.
    /// </summary>
    private object EvaluateRangeFunction(FormulaNode2 node, SheetContext sheet, Cell3 cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool inFormula, bool descendFlag) {
        // Every RecordTableEnumerator.b call below receives this same key, so the table keys and
        // the later name comparisons are produced the same way.
        int stringKey = 5;
        bool descend = false;
        // A null cell leaves inFormula false; a cell that holds a formula sets it true for every
        // later check, including case 8.
        if (!inFormula) {
            inFormula = cell != null && cell.IsFormula();
        }
        // NodeMatcher.ShouldDescend is consulted only when neither the caller nor the cell marks a
        // formula context.
        if (!inFormula) {
            descend = NodeMatcher.ShouldDescend(node, descendFlag);
        }
        if (descend) {
            // When IsEnabled is set, the top-left corner is resolved directly, without clipping.
            if (IsEnabled) {
                return ResolveCell(node, sheet, cell, firstRow, firstColumn);
            }
            // Otherwise ClipRange returns a pair used as row then column, chosen from the range
            // relative to the cell; null means there is no usable position and the result is an
            // error.
            int[] clipped = NodeMatcher.ClipRange(cell, firstRow, firstColumn, lastRow, lastColumn);
            if (clipped == null) {
                return ErrorValue2.Value;
            }
            return ResolveCell(node, sheet, cell, clipped[0], clipped[1]);
        }

        // isEmpty stays true until a qualifying value is seen, so several cases can return null
        // for "nothing found" instead of the initial zero in result.
        bool isEmpty = true;
        double result = 0d;
        // These copies are taken before the swap below and are used only by case 19.
        int originalLastRow = lastRow;
        int originalLastColumn = lastColumn;
        if (Mode == 0) {
            // When Mode is 0, the bounds are reported exactly as passed, column before row, before
            // any reordering.
            sheet.jso().acxm.veb(cell, sheet, firstColumn, firstRow, lastColumn, lastRow);
        }
        // After the swaps, first is never greater than last, and every loop below depends on that;
        // for example rows 7 to 3 become 3 to 7.
        if (firstRow > lastRow) {
            int swap = firstRow;
            firstRow = lastRow;
            lastRow = swap;
        }
        if (firstColumn > lastColumn) {
            int swap = firstColumn;
            firstColumn = lastColumn;
            lastColumn = swap;
        }
        // A node without a parent, or a parent without a name, gets plain value evaluation.
        if (node.pdi() == null) {
            return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        string functionName = node.pdi().pdg();
        if (functionName == null) {
            return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        // The table is built once while the shared field is null and is stored only after all 44
        // entries are in, so the field never exposes a partial table. Dictionary.Add throws on a
        // duplicate key, so every generated name must be distinct.
        if (FunctionTable.azhu == null) {
            Dictionary<string, int> table = new Dictionary<string, int>(44);
            table.Add(RecordTableEnumerator.b("", stringKey), 0);
            table.Add(RecordTableEnumerator.b("", stringKey), 1);
            table.Add(RecordTableEnumerator.b("", stringKey), 2);
            table.Add(RecordTableEnumerator.b("", stringKey), 3);
            table.Add(RecordTableEnumerator.b("", stringKey), 4);
            table.Add(RecordTableEnumerator.b("", stringKey), 5);
            table.Add(RecordTableEnumerator.b("", stringKey), 6);
            table.Add(RecordTableEnumerator.b("", stringKey), 7);
            table.Add(RecordTableEnumerator.b("", stringKey), 8);
            table.Add(RecordTableEnumerator.b("", stringKey), 9);
            table.Add(RecordTableEnumerator.b("", stringKey), 10);
            table.Add(RecordTableEnumerator.b("", stringKey), 11);
            table.Add(RecordTableEnumerator.b("", stringKey), 12);
            table.Add(RecordTableEnumerator.b("", stringKey), 13);
            table.Add(RecordTableEnumerator.b("", stringKey), 14);
            table.Add(RecordTableEnumerator.b("", stringKey), 15);
            table.Add(RecordTableEnumerator.b("", stringKey), 16);
            table.Add(RecordTableEnumerator.b("", stringKey), 17);
            table.Add(RecordTableEnumerator.b("", stringKey), 18);
            table.Add(RecordTableEnumerator.b("", stringKey), 19);
            table.Add(RecordTableEnumerator.b("", stringKey), 20);
            table.Add(RecordTableEnumerator.b("", stringKey), 21);
            table.Add(RecordTableEnumerator.b("", stringKey), 22);
            table.Add(RecordTableEnumerator.b("", stringKey), 23);
            table.Add(RecordTableEnumerator.b("", stringKey), 24);
            table.Add(RecordTableEnumerator.b("", stringKey), 25);
            table.Add(RecordTableEnumerator.b("", stringKey), 26);
            table.Add(RecordTableEnumerator.b("", stringKey), 27);
            table.Add(RecordTableEnumerator.b("", stringKey), 28);
            table.Add(RecordTableEnumerator.b("", stringKey), 29);
            table.Add(RecordTableEnumerator.b("", stringKey), 30);
            table.Add(RecordTableEnumerator.b("", stringKey), 31);
            table.Add(RecordTableEnumerator.b("", stringKey), 32);
            table.Add(RecordTableEnumerator.b("", stringKey), 33);
            table.Add(RecordTableEnumerator.b("", stringKey), 34);
            table.Add(RecordTableEnumerator.b("", stringKey), 35);
            table.Add(RecordTableEnumerator.b("", stringKey), 36);
            table.Add(RecordTableEnumerator.b("", stringKey), 37);
            table.Add(RecordTableEnumerator.b("", stringKey), 38);
            table.Add(RecordTableEnumerator.b("", stringKey), 39);
            table.Add(RecordTableEnumerator.b("", stringKey), 40);
            table.Add(RecordTableEnumerator.b("", stringKey), 41);
            table.Add(RecordTableEnumerator.b("", stringKey), 42);
            table.Add(RecordTableEnumerator.b("", stringKey), 43);
            FunctionTable.azhu = table;
        }
        int functionIndex;
        // A name that is not in the table falls back to plain value evaluation.
        if (!FunctionTable.azhu.TryGetValue(functionName, out functionIndex)) {
            return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }

        // Each index equals the position of its Add call above, so reordering those lines changes
        // which case a name reaches.
        switch (functionIndex) {
        case 0:
        case 1: {
                double sum = 0d;
                int count = 0;
                RowCollection2 rows = sheet.jsq().aeac();
                // tti yields the first index in rows for the span, or -1 when no row falls inside
                // it.
                int rowIndex = rows.tti(firstRow, lastRow);
                if (rowIndex != -1) {
                    for (; rowIndex < rows.Count; rowIndex++) {
                        Track track = rows.tth(rowIndex);
                        // The loop stops at the first track whose ChannelNumber passes lastRow, so
                        // it relies on tracks being ordered by that number.
                        if (track.ChannelNumber > lastRow) {
                            break;
                        }
                        for (int column = firstColumn; column <= lastColumn; column++) {
                            Cell3 current = track.FindAt(column);
                            if (current == null) {
                                continue;
                            }
                            // Empty results are skipped, but the first error value ends the whole
                            // evaluation and is returned as it is.
                            object value = ResolveCell(current);
                            if (value == null) {
                                continue;
                            }
                            if (value is ErrorValue2) {
                                return value;
                            }
                            // Only doubles and DateTime values contribute; text and booleans are
                            // ignored.
                            TypeCode typeCode = Type.GetTypeCode(value.GetType());
                            if (typeCode == TypeCode.Double) {
                                sum += (double)value;
                                // Only one of the two names counts values and clears isEmpty; the
                                // other just sums.
                                if (functionName == RecordTableEnumerator.b("", stringKey)) {
                                    count++;
                                    isEmpty = false;
                                }
                            } else if (typeCode == TypeCode.DateTime) {
                                // A date is turned into a number using the context's xga setting;
                                // result merely holds the last converted date here.
                                result = DateConverter.asia((DateTime)value, Context2.acyd().xga());
                                sum += result;
                                if (functionName == RecordTableEnumerator.b("", stringKey)) {
                                    count++;
                                    isEmpty = false;
                                }
                            }
                        }
                    }
                }
                // For the counting name, a range with no number or date gives null; otherwise
                // Position becomes count - 1. For example, three numbers set Position to 2, and
                // the sum is still returned.
                if (functionName == RecordTableEnumerator.b("", stringKey)) {
                    if (isEmpty) {
                        return null;
                    }
                    Position = count - 1;
                }
                return sum;
            }
        case 2:
            // Column positions are zero-based, so firstColumn 0 gives 1.0.
            return (double)(firstColumn + 1);
        case 3:
            // Inclusive width: columns 2 to 4 give 3.0.
            return (double)(lastColumn - firstColumn + 1);
        case 4:
            return ErrorValue2.Value;
        case 5:
        case 6: {
                double counted = 0d;
                // lastRow is capped at the sheet's aeal() value before scanning.
                if (lastRow > sheet.jsq().aeal()) {
                    lastRow = (ushort)sheet.jsq().aeal();
                }
                for (int row = firstRow; row <= lastRow; row++) {
                    // ttg returns null for a row that has no track, and such rows are skipped.
                    Track track = sheet.jsq().aeac().ttg(row);
                    if (track == null) {
                        continue;
                    }
                    for (int column = firstColumn; column <= lastColumn; column++) {
                        Cell3 current = track.FindAt(column);
                        if (current == null) {
                            continue;
                        }
                        object value = ResolveCell(current);
                        if (value == null) {
                            continue;
                        }
                        // One name counts only doubles; the other counts every non-null value. For
                        // cells 2.0, text and true, that gives 1 and 3 respectively.
                        if (functionName == RecordTableEnumerator.b("", stringKey)) {
                            if (Type.GetTypeCode(value.GetType()) == TypeCode.Double) {
                                counted++;
                            }
                        } else {
                            counted++;
                        }
                    }
                }
                return counted;
            }
        case 7:
            return ErrorValue2.Value;
        case 8: {
                // Value evaluation is used when in a formula context, when the cell holds a
                // formula, or when the first element of the parent's pdh() is not 66.
                if (inFormula || cell.IsFormula() || node.pdi().pdh()[0] != 66) {
                    return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                if (node.pdi().pdh()[0] != 34) {
                    return ErrorValue2.Value;
                }
                if (node.pdi().pdi() == null) {
                    return ErrorValue2.Value;
                }
                FormulaNode2 outer = node.pdi().pdi();
                string outerName = outer.pdg();
                if (outerName == null || !(outerName == RecordTableEnumerator.b("", stringKey))) {
                    return ErrorValue2.Value;
                }
                // A node that is the outer node's second argument, compared by reference, is
                // evaluated as values; otherwise a range capped at aeap(0) is returned.
                if (outer.pdj()[1] == (object)node) {
                    return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                if (sheet.jsq().aeap(0) < lastRow) {
                    lastRow = sheet.jsq().aeap(0);
                }
                return CreateRange(sheet, firstRow, lastRow, firstColumn, lastColumn);
            }
        case 9:
        case 10: {
                for (int row = firstRow; row <= lastRow; row++) {
                    // Rows beyond aeap(0) end the scan, because they can hold no cells.
                    if (row > sheet.jsq().aeap(0)) {
                        break;
                    }
                    for (int column = firstColumn; column <= lastColumn; column++) {
                        Cell3 current = sheet.jsq().adzx((int)(ushort)row, column);
                        object value;
                        // A missing cell counts as 0 in the comparison, so cells 5 and 7 plus a
                        // gap give a smaller result of 0.
                        if (current == null) {
                            value = 0d;
                        } else {
                            value = ResolveCell(current);
                            value = CellValueHelpers.ToDoubleValue(value, Context2.acyd().xga());
                            if (value is ErrorValue2) {
                                return value;
                            }
                        }
                        double number = (double)value;
                        // The first value seeds result. After that, one name keeps the larger
                        // value and the other keeps the smaller.
                        if (isEmpty) {
                            result = number;
                            isEmpty = false;
                        } else if (functionName == RecordTableEnumerator.b("", stringKey)) {
                            if (number > result) {
                                result = number;
                            }
                        } else if (number < result) {
                            result = number;
                        }
                    }
                }
                // Because missing cells still count, null occurs only when no row was scanned at
                // all, for example when firstRow already exceeds aeap(0).
                return isEmpty ? null : (object)result;
            }
        case 11:
        case 12: {
                for (int row = firstRow; row <= lastRow; row++) {
                    if (row > sheet.jsq().aeap(0)) {
                        break;
                    }
                    for (int column = firstColumn; column <= lastColumn; column++) {
                        Cell3 current = sheet.jsq().adzx((int)(ushort)row, column);
                        // Unlike cases 9 and 10, missing cells and empty values are skipped here
                        // rather than read as 0.
                        if (current == null) {
                            continue;
                        }
                        object value = ResolveCell(current);
                        if (value == null) {
                            continue;
                        }
                        if (value is ErrorValue2) {
                            return value;
                        }
                        // A DateTime is passed through FormatCellText, and only results that are
                        // doubles go into the comparison.
                        if (value is DateTime) {
                            value = CellValueHelpers.FormatCellText(value, Context2.acyd().xga());
                        }
                        if (!(value is double)) {
                            continue;
                        }
                        double number = (double)value;
                        if (isEmpty) {
                            result = number;
                            isEmpty = false;
                        } else if (functionName == RecordTableEnumerator.b("", stringKey)) {
                            if (number > result) {
                                result = number;
                            }
                        } else if (number < result) {
                            result = number;
                        }
                    }
                }
                // null here means no double was found anywhere in the range.
                return isEmpty ? null : (object)result;
            }
        case 13: {
                for (int row = firstRow; row <= lastRow; row++) {
                    for (int column = firstColumn; column <= lastColumn; column++) {
                        // This scan has no aeap(0) cap and passes the row as an int, so the full
                        // normalized bounds are visited.
                        Cell3 current = sheet.jsq().adzx(row, column);
                        if (current == null) {
                            continue;
                        }
                        object value = ResolveCell(current);
                        if (value == null) {
                            continue;
                        }
                        // Only doubles and booleans matter. Math.Abs below double.Epsilon holds
                        // only for zero, so 0.0 or false returns false at once.
                        TypeCode typeCode = Type.GetTypeCode(value.GetType());
                        if (typeCode == TypeCode.Double) {
                            if (Math.Abs((double)value) < double.Epsilon) {
                                return false;
                            }
                            isEmpty = false;
                        }
                        if (typeCode == TypeCode.Boolean) {
                            if (!(bool)value) {
                                return false;
                            }
                            isEmpty = false;
                        }
                    }
                }
                // true needs at least one number or boolean and none that is zero or false; a
                // range with neither gives null.
                return isEmpty ? null : (object)true;
            }
        case 14: {
                for (int row = firstRow; row <= lastRow; row++) {
                    for (int column = firstColumn; column <= lastColumn; column++) {
                        Cell3 current = sheet.jsq().adzx(row, column);
                        if (current == null) {
                            continue;
                        }
                        object value = ResolveCell(current);
                        if (value == null) {
                            continue;
                        }
                        TypeCode typeCode = Type.GetTypeCode(value.GetType());
                        // The mirror of case 13: any nonzero number or true returns true at once.
                        if (typeCode == TypeCode.Double) {
                            if (!(Math.Abs((double)value) < double.Epsilon)) {
                                return true;
                            }
                            isEmpty = false;
                        }
                        if (typeCode == TypeCode.Boolean) {
                            if ((bool)value) {
                                return true;
                            }
                            isEmpty = false;
                        }
                    }
                }
                // false when numbers or booleans were seen and all were zero or false; null when
                // there were none.
                return isEmpty ? null : (object)false;
            }
        case 15:
            // The comparison is by reference: only when this exact node is the parent's first
            // argument is a range returned.
            if (node.pdi().pdj()[0] != (object)node) {
                return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            return CreateRange(sheet, firstRow, lastRow, firstColumn, lastColumn);
        case 16:
        case 17:
        case 18:
            // These three names return a range only when this node is the parent's second
            // argument.
            if (node.pdi().pdj()[1] != (object)node) {
                return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            return CreateRange(sheet, firstRow, lastRow, firstColumn, lastColumn);
        case 19:
            // The Count check keeps index 2 from being read when the parent has two or fewer
            // arguments.
            if (node.pdi().pdj().Count <= 2 || node.pdi().pdj()[2] != (object)node) {
                return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            // The last row and column are the values as passed in, not the swapped ones.
            return CreateRange(sheet, firstRow, originalLastRow, firstColumn, originalLastColumn);
        case 20: {
                CellRange5 range = CreateRange(sheet, firstRow, lastRow, firstColumn, lastColumn);
                // ayfn is filled from Context2.acym().red() on top of the usual range fields.
                range.ayfn = Context2.acym().red();
                return range;
            }
        case 21:
        case 22:
        case 23:
            // The test is reversed here: the second argument is evaluated as values, and any other
            // position gets a range capped at aeap(0).
            if (node.pdi().pdj()[1] == (object)node) {
                return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            if (sheet.jsq().aeap(0) < lastRow) {
                lastRow = sheet.jsq().aeap(0);
            }
            return CreateRange(sheet, firstRow, lastRow, firstColumn, lastColumn);
        case 24:
        case 25:
        case 26:
        case 27:
            // These names always receive a range, with its last row capped at aeap(0).
            if (sheet.jsq().aeap(0) < lastRow) {
                lastRow = sheet.jsq().aeap(0);
            }
            return CreateRange(sheet, firstRow, lastRow, firstColumn, lastColumn);
        case 28: {
                // Outside a formula cell the one-based first row is returned, so firstRow 4 gives
                // 5.0.
                if (cell == null || !cell.IsFormula()) {
                    return (double)(firstRow + 1);
                }
                // In a formula cell the result is a one-column matrix: rows 3 to 5 give {4}, {5},
                // {6}.
                object[][] rowNumbers = new object[lastRow - firstRow + 1][];
                for (int index = 0; index < rowNumbers.Length; index++) {
                    rowNumbers[index] = new object[] { (double)(firstRow + index + 1) };
                }
                return rowNumbers;
            }
        case 29:
            // Inclusive height: rows 3 to 5 give 3.0.
            return (double)(lastRow - firstRow + 1);
        case 30:
            // The first argument is evaluated as values, and any other position gets an uncapped
            // range.
            if (node.pdi().pdj()[0] == (object)node) {
                return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            return CreateRange(sheet, firstRow, lastRow, firstColumn, lastColumn);
        case 31:
        case 32:
        case 33:
        case 34:
        case 35:
        case 36:
            // These names hand the whole normalized range to FillValueMatrix.
            return FillValueMatrix(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        case 37:
            return FillNumericMatrix(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        case 38:
            return FillDoubleMatrix(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, false, false);
        case 39:
            // lastRow is capped at aeap(0) before plain value evaluation.
            if (lastRow > sheet.jsq().aeap(0)) {
                lastRow = (ushort)sheet.jsq().aeap(0);
            }
            return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        case 40:
        case 41:
        case 42:
            // These names get the range with no cap and no check of argument position.
            return CreateRange(sheet, firstRow, lastRow, firstColumn, lastColumn);
        case 43: {
                if (node.pdi().pdj()[1] != (object)node) {
                    return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
                }
                CellRange5 range = CreateRange(sheet, firstRow, lastRow, firstColumn, lastColumn);
                // Besides the bounds, this range also carries the sheet context in ayfp.
                range.ayfp = sheet;
                return range;
            }
        default:
            // Every index the table can yield has its own case, so this branch is reached only if
            // the table gains entries without matching cases.
            return EvaluateRangeValues(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
    }

    /// <summary>
    /// Builds a range descriptor: the four bounds go into ayfq in the order first row, last row,
    /// first column, last column. The caller is expected to pass them already ordered.
    /// </summary>
    private static CellRange5 CreateRange(SheetContext sheet, int firstRow, int lastRow, int firstColumn, int lastColumn) {
        CellRange5 range = default(CellRange5);
        range.ayfq.abnv = firstRow;
        range.ayfq.abnw = lastRow;
        range.ayfq.abnx = firstColumn;
        range.ayfq.abny = lastColumn;
        // ayfo is taken from the sheet's juy() at the moment of creation.
        range.ayfo = sheet.juy();
        return range;
    }
}

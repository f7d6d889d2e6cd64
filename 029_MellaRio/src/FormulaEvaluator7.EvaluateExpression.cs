/*
 * Evaluates a reference to a rectangular block of cells, choosing what to return from the name of
 * the node's parent. Outside array context a matcher may first send the reference to single-cell
 * resolution. Otherwise the corners are put in order, a dependency is recorded, and the parent's
 * name is looked up in a shared table, built once, that maps names to indices 0 through 46. The
 * index picks the result: a position or size as a double, a reference error, a boolean scan of
 * cell values, a CellAnchor describing the range, a numeric grid, or the general ResolveRangeValue
 * fallback used for every name the table does not hold.
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator7 {
    /// <summary>
    /// The row and column bounds may arrive in either order. The result can be a double, a bool,
    /// null, an ErrorValue2, a CellAnchor, an object[][] or whatever the helper methods return, so
    /// callers must check its type.
    /// </summary>
    private object EvaluateExpression(DocumentNode node, Worksheet2 sheet, Cell cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool isArray, bool flag) {
        // Passed unchanged to every table-key call below.
        int arg = 3;
        bool matched = false;
        // A caller that did not ask for array context still gets it when the cell itself is an
        // array cell; this affects both the matcher test and cases 4 and 22.
        if (!isArray) {
            isArray = cell != null && cell.IsArray();
        }
        if (!isArray) {
            // Matching is tried only outside array context, so array formulas always take the
            // range path below.
            matched = ReferenceMatcher.MatchesNode(node, flag);
        }
        if (matched) {
            // With HasChanges set, the reference resolves at the given first row and column with
            // no bounds check.
            if (HasChanges) {
                return ResolveCellReference(node, sheet, cell, firstRow, firstColumn);
            }
            // A null from ComputeBounds means no usable cell, reported as a reference error.
            // Otherwise bounds[0] goes in the row argument and bounds[1] in the column argument.
            // This branch returns before the dependency is recorded.
            int[] bounds = ReferenceMatcher.ComputeBounds(cell, firstRow, firstColumn, lastRow, lastColumn);
            if (bounds == null) {
                return ErrorValue2.Reference;
            }
            return ResolveCellReference(node, sheet, cell, bounds[0], bounds[1]);
        }

        // Stays true in cases 5 and 6 until a number or boolean is seen, which lets them return
        // null for a range with neither.
        bool empty = true;
        // Kept before the swap because case 11 builds its anchor from the unswapped last row and
        // column. For example, rows given as 5 then 2 become 2..5 below, yet case 11 records
        // FirstRow 2 and LastRow 2.
        int originalLastRow = lastRow;
        int originalLastColumn = lastColumn;
        // Ordering the bounds makes the loops and the counts run low to high. For example, columns
        // 4 and 1 become 1..4, so case 1 returns 4.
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
        // The dependency uses the ordered range and is added only when CalcSettings holds its
        // default value. It is recorded before any result is picked, so fallback results are
        // tracked as well.
        if (CalcSettings == default(PrintOrientation)) {
            sheet.Document().Dependencies.AddDependency(cell, sheet, firstColumn, firstRow, lastColumn, lastRow);
        }

        DocumentNode parent = node.Parent();
        // With no parent, or a parent with no name, there is nothing to look up and the general
        // resolver is used.
        if (parent == null) {
            return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        string name = parent.Name();
        if (name == null) {
            return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
        // The table lives in a static field, so it is filled on the first call that gets this far
        // and reused by later calls. Its capacity of 47 matches the 47 entries added.
        if (LookupTables.LookupTable054 == null) {
            Dictionary<string, int> table = new Dictionary<string, int>(47);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 8);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 9);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 10);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 11);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 12);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 13);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 14);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 15);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 16);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 17);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 18);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 19);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 20);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 21);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 22);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 23);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 24);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 25);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 26);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 27);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 28);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 29);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 30);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 31);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 32);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 33);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 34);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 35);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 36);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 37);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 38);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 39);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 40);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 41);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 42);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 43);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 44);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 45);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg), 46);
            LookupTables.LookupTable054 = table;
        }
        int index;
        // Names missing from the table get the general resolver.
        if (!LookupTables.LookupTable054.TryGetValue(name, out index)) {
            return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }

        switch (index) {
        case 0:
            // Converts the zero-based first column to one-based; firstColumn 2 gives 3.0.
            return (double)(firstColumn + 1);
        case 1:
            // Width of the ordered range; columns 1..4 give 4.0.
            return (double)(lastColumn - firstColumn + 1);
        case 2:
            return ErrorValue2.Reference;
        case 3:
            return ErrorValue2.Reference;
        case 4: {
            // In array context case 4 gives up on the anchor. Otherwise the parent's first payload
            // byte must be 34, and the grandparent must exist and carry the name produced by the
            // table-key call; if any test fails the result is a reference error.
            if (isArray || cell.IsArray()) {
                return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            if (parent.Payload()[0] != 34) {
                return ErrorValue2.Reference;
            }
            DocumentNode grandParent = parent.Parent();
            if (grandParent == null) {
                return ErrorValue2.Reference;
            }
            string outerName = grandParent.Name();
            if (outerName == null || outerName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", arg)) {
                return ErrorValue2.Reference;
            }
            // When the node is the grandparent's second child it is resolved normally. In any
            // other position an anchor is returned whose last row is clamped to GetOffset(0).
            if (ReferenceEquals(grandParent.Children()[1], node)) {
                return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            // Clamp example: GetOffset(0) of 99 and lastRow 500 give 99, while lastRow 40 stays
            // 40.
            lastRow = sheet.Context().GetOffset(0) < lastRow ? sheet.Context().GetOffset(0) : lastRow;
            // The anchor describes the ordered range and its sheet and is returned to the caller
            // instead of a value. It starts as default, so any field not set below keeps its
            // default.
            CellAnchor anchor = default(CellAnchor);
            anchor.Range.FirstRow = firstRow;
            anchor.Range.LastRow = lastRow;
            anchor.Range.FirstColumn = firstColumn;
            anchor.Range.LastColumn = lastColumn;
            anchor.SheetIndex = sheet.RowCount();
            return anchor;
        }
        case 5:
            // Scans row by row and stops at the first exact zero or false, returning false. Null
            // cells, null values and values that are neither double nor bool are skipped and leave
            // empty unchanged. Abs below double.Epsilon holds only for zero, so 0.0001 counts as
            // nonzero. For example, 3, "x", true give true, while 3 then 0 return false at the 0.
            for (int row = firstRow; row <= lastRow; row++) {
                for (int column = firstColumn; column <= lastColumn; column++) {
                    Cell current = sheet.Context().GetCell(row, column);
                    if (current == null) {
                        continue;
                    }
                    object value = GetCellValue(current);
                    if (value == null) {
                        continue;
                    }
                    if (value is double) {
                        if (Math.Abs((double)value) < double.Epsilon) {
                            return false;
                        }
                        empty = false;
                    } else if (value is bool) {
                        if (!(bool)value) {
                            return false;
                        }
                        empty = false;
                    }
                }
            }
            // No number or boolean was found, including when the range has no cells at all.
            if (empty) {
                return null;
            }
            return true;
        case 6:
            // The mirror of case 5: the first nonzero number or true returns true. A range holding
            // only zeros and false gives false, and one with no number or boolean gives null.
            for (int row = firstRow; row <= lastRow; row++) {
                for (int column = firstColumn; column <= lastColumn; column++) {
                    Cell current = sheet.Context().GetCell(row, column);
                    if (current == null) {
                        continue;
                    }
                    object value = GetCellValue(current);
                    if (value == null) {
                        continue;
                    }
                    if (value is double) {
                        if (!(Math.Abs((double)value) < double.Epsilon)) {
                            return true;
                        }
                        empty = false;
                    } else if (value is bool) {
                        if ((bool)value) {
                            return true;
                        }
                        empty = false;
                    }
                }
            }
            if (empty) {
                return null;
            }
            return false;
        case 7: {
            // Case 7 gives an anchor only when the node is the parent's first child, and its rows
            // are not clamped.
            if (!ReferenceEquals(parent.Children()[0], node)) {
                return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            CellAnchor anchor = default(CellAnchor);
            anchor.Range.FirstRow = firstRow;
            anchor.Range.LastRow = lastRow;
            anchor.Range.FirstColumn = firstColumn;
            anchor.Range.LastColumn = lastColumn;
            anchor.SheetIndex = sheet.RowCount();
            return anchor;
        }
        case 8:
        case 9:
        case 10: {
            // Cases 8 to 10 give an unclamped anchor only for the parent's second child.
            if (!ReferenceEquals(parent.Children()[1], node)) {
                return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            CellAnchor anchor = default(CellAnchor);
            anchor.Range.FirstRow = firstRow;
            anchor.Range.LastRow = lastRow;
            anchor.Range.FirstColumn = firstColumn;
            anchor.Range.LastColumn = lastColumn;
            anchor.SheetIndex = sheet.RowCount();
            return anchor;
        }
        case 11: {
            // The count check keeps the index in range when the parent has fewer than three
            // children, and a shorter list falls back to the general resolver.
            if (parent.Children().Count <= 2 || !ReferenceEquals(parent.Children()[2], node)) {
                return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            CellAnchor anchor = default(CellAnchor);
            anchor.Range.FirstRow = firstRow;
            anchor.Range.LastRow = originalLastRow;
            anchor.Range.FirstColumn = firstColumn;
            anchor.Range.LastColumn = originalLastColumn;
            anchor.SheetIndex = sheet.RowCount();
            return anchor;
        }
        case 12: {
            CellAnchor anchor = default(CellAnchor);
            anchor.Range.FirstRow = firstRow;
            anchor.Range.LastRow = lastRow;
            anchor.Range.FirstColumn = firstColumn;
            anchor.Range.LastColumn = lastColumn;
            anchor.SheetIndex = sheet.RowCount();
            // Case 12 returns an anchor whatever the node's position and also fills BookIndex.
            anchor.BookIndex = Context.Sheets().rgu();
            return anchor;
        }
        case 13:
        case 14:
        case 15: {
            // The reverse of case 4's final test: the second child is resolved normally, and any
            // other child gets an anchor with the clamped last row.
            if (ReferenceEquals(parent.Children()[1], node)) {
                return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            lastRow = sheet.Context().GetOffset(0) < lastRow ? sheet.Context().GetOffset(0) : lastRow;
            CellAnchor anchor = default(CellAnchor);
            anchor.Range.FirstRow = firstRow;
            anchor.Range.LastRow = lastRow;
            anchor.Range.FirstColumn = firstColumn;
            anchor.Range.LastColumn = lastColumn;
            anchor.SheetIndex = sheet.RowCount();
            return anchor;
        }
        case 16:
        case 17:
        case 18:
        case 19:
        case 20:
        case 21: {
            CellAnchor anchor = default(CellAnchor);
            anchor.Range.FirstRow = firstRow;
            // Cases 16 to 21 always return an anchor, clamping only the last row.
            anchor.Range.LastRow = sheet.Context().GetOffset(0) < lastRow ? sheet.Context().GetOffset(0) : lastRow;
            anchor.Range.FirstColumn = firstColumn;
            anchor.Range.LastColumn = lastColumn;
            anchor.SheetIndex = sheet.RowCount();
            return anchor;
        }
        case 22: {
            // A null cell or a non-array cell gets the one-based first row as a scalar. An array
            // cell gets a one-column array with one row per row in the range; rows 3..5 give
            // [[4],[5],[6]].
            if (cell == null || !cell.IsArray()) {
                return (double)(firstRow + 1);
            }
            object[][] rows = new object[lastRow - firstRow + 1][];
            for (int position = 0; position < rows.Length; position++) {
                rows[position] = new object[] { (double)(firstRow + position + 1) };
            }
            return rows;
        }
        case 23:
            // Height of the ordered range; rows 2..5 give 4.0.
            return (double)(lastRow - firstRow + 1);
        case 24: {
            // The opposite of case 7: the first child is resolved normally and any other child
            // gets an unclamped anchor.
            if (ReferenceEquals(parent.Children()[0], node)) {
                return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            CellAnchor anchor = default(CellAnchor);
            anchor.Range.FirstRow = firstRow;
            anchor.Range.FirstColumn = firstColumn;
            anchor.Range.LastRow = lastRow;
            anchor.Range.LastColumn = lastColumn;
            anchor.SheetIndex = sheet.RowCount();
            return anchor;
        }
        case 25:
            // Cases 25 to 30 share BuildNumericGrid and differ only in its final flag, false here
            // and true for 26 to 30.
            return BuildNumericGrid(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, false);
        case 26:
        case 27:
        case 28:
        case 29:
        case 30:
            return BuildNumericGrid(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, true);
        case 31:
            // The last row is trimmed to the span cached for this sheet. If that falls below the
            // first row, the first row moves down too, leaving a single row; firstRow 10, lastRow
            // 50 and a span of 7 give rows 7..7.
            if (lastRow > GetCachedSpan(sheet.RowCount())) {
                lastRow = GetCachedSpan(sheet.RowCount());
                if (lastRow < firstRow) {
                    firstRow = lastRow;
                }
            }
            return BuildNumericGrid(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn, true);
        case 32:
            // Case 32 passes the ordered range straight to BuildNumericRange with no trimming.
            return BuildNumericRange(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        case 33:
        case 34:
        case 35:
        case 36:
        case 37:
        case 38:
        case 39:
        case 40:
        case 41:
            // Cases 33 to 41 use the same trim as case 31 but then take the general resolver
            // instead of a grid.
            if (lastRow > GetCachedSpan(sheet.RowCount())) {
                lastRow = GetCachedSpan(sheet.RowCount());
                if (lastRow < firstRow) {
                    firstRow = lastRow;
                }
            }
            return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        case 42:
        case 43:
        case 44:
        case 45: {
            // Cases 42 to 45 always return an unclamped anchor that also carries the sheet object.
            CellAnchor anchor = default(CellAnchor);
            anchor.Range.FirstRow = firstRow;
            anchor.Range.LastRow = lastRow;
            anchor.Range.FirstColumn = firstColumn;
            anchor.Range.LastColumn = lastColumn;
            anchor.SheetIndex = sheet.RowCount();
            anchor.Sheet = sheet;
            return anchor;
        }
        case 46: {
            // Like cases 42 to 45, but only the parent's second child gets the anchor.
            if (!ReferenceEquals(parent.Children()[1], node)) {
                return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
            }
            CellAnchor anchor = default(CellAnchor);
            anchor.Range.FirstRow = firstRow;
            anchor.Range.LastRow = lastRow;
            anchor.Range.FirstColumn = firstColumn;
            anchor.Range.LastColumn = lastColumn;
            anchor.SheetIndex = sheet.RowCount();
            anchor.Sheet = sheet;
            return anchor;
        }
        default:
            // Reached only for an index with no case above.
            return ResolveRangeValue(node, sheet, cell, firstRow, lastRow, firstColumn, lastColumn);
        }
    }
}

/*
 * Turns cell ranges referenced by a formula into two-dimensional arrays of resolved cell values,
 * and evaluates a named call against a cell anchor. BuildResultGrid and BuildGrid both size a
 * jagged array from inclusive row and column bounds, leave null where no row or cell exists, and
 * fill present cells through ResolveValue. BuildResultGrid may instead return one value taken from
 * the context's current row. BuildGridWithFlag forwards to Evaluate with its last argument fixed
 * to false.
 */
using System;

internal partial class FormulaEvaluator3
{
    internal object BuildResultGrid(SpreadsheetNode node, WorkbookContext workbook, EvaluationContext2 context, int firstRow, int lastRow, int firstColumn, int lastColumn) {
        string label;
        // A single value replaces the grid only when the parent's label equals the string from
        // CellsColor.b, context.lnf() is false and the range spans more than one row.
        if (node.Parent() != null && context != null && !context.lnf() &&
            (label = node.Parent().Label()) != null &&
            label == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13) &&
            firstRow != lastRow) {
            // A single value is expected: intersect the column with the current row
            if (firstColumn != lastColumn) {
                // A range wider than one column cannot be narrowed to one cell, so an error value
                // is returned.
                return ErrorValue3.Value;
            }
            // The current row must fall inside the range, e.g. rows 3 to 7 with current row 9
            // gives the error.
            if (context.GetRow() < firstRow || context.GetRow() > lastRow) {
                return ErrorValue3.Value;
            }
            return EvaluateReference(node, workbook, context, context.GetRow(), firstColumn);
        }

        // Bounds are inclusive: rows 2 to 4 and columns 1 to 3 give a 3-by-3 array.
        object[][] grid = new object[lastRow - firstRow + 1][];
        for (int i = 0; i <= lastRow - firstRow; i++) {
            grid[i] = new object[lastColumn - firstColumn + 1];
        }

        RowCollection5 rows = workbook.ardu().xkp();
        // A result of -1 from atjh means the collection yields no starting row, so the all-null
        // grid is returned.
        int index = rows.atjh(firstRow, lastRow);
        if (index == -1) {
            return grid;
        }

        for (; index < rows.Count; index++) {
            Row2 row = rows.atjg(index);
            int rowIndex = row.arjn;
            // The scan ends at the first row whose index exceeds lastRow; rows after it are not
            // examined.
            if (rowIndex > lastRow) {
                return grid;
            }
            for (int column = firstColumn; column <= lastColumn; column++) {
                EvaluationContext2 cell = row.arkf(column);
                if (cell != null) {
                    grid[rowIndex - firstRow][column - firstColumn] = ResolveValue(cell);
                }
            }
        }
        return grid;
    }

    private object BuildGrid(SpreadsheetNode node, WorkbookContext workbook, EvaluationContext2 context, int firstRow, int lastRow, int firstColumn, int lastColumn) {
        // A result of -1 collapses the range to the single row lastRow. Otherwise lastRow is
        // clamped to maxRow but never below firstRow: rows 5 to 100 with maxRow 20 become 5 to 20,
        // and rows 30 to 100 become 30 to 30.
        int maxRow = workbook.ardu().xlc();
        if (maxRow == -1) {
            firstRow = lastRow;
        } else if (lastRow > maxRow) {
            lastRow = maxRow;
            if (firstRow > lastRow) {
                lastRow = firstRow;
            }
        }

        object[][] grid = new object[lastRow - firstRow + 1][];
        for (int i = 0; i <= lastRow - firstRow; i++) {
            grid[i] = new object[lastColumn - firstColumn + 1];
        }

        for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++) {
            // A row missing from atjf leaves that grid row entirely null.
            Row2 row = workbook.ardu().xkp().atjf(rowIndex);
            if (row == null) {
                continue;
            }
            for (int column = firstColumn; column <= lastColumn; column++) {
                EvaluationContext2 cell = row.arkf(column);
                if (cell != null) {
                    grid[rowIndex - firstRow][column - firstColumn] = ResolveValue(cell);
                }
            }
        }
        return grid;
    }

    private object EvaluateFunction(SpreadsheetNode node, EvaluationContext2 context) {
        // The first child gives the name and the second must be a CellAnchor. The remaining
        // children become arguments: a null argument yields an error value, and the first error
        // argument is returned unchanged.
        object name = ahxo((SpreadsheetNode)node.Children()[0], context);
        if (name == null) {
            return ErrorValue3.Value;
        }

        object target = ahxo((SpreadsheetNode)node.Children()[1], context);
        if (!(target is CellAnchor)) {
            return ErrorValue3.Value;
        }

        object[] arguments = new object[node.Children().Count - 2];
        for (int i = 2; i < node.Children().Count; i++) {
            object argument = ahxo((SpreadsheetNode)node.Children()[i], context);
            if (argument == null) {
                return ErrorValue3.Value;
            }
            if (argument is ErrorValue3) {
                return argument;
            }
            arguments[i - 2] = argument;
        }

        CellAnchor range = (CellAnchor)target;
        return range.Sheet.ardw().nda(range.Range.afra, range.Range.afrc, name.ToString(), arguments);
    }

    private object BuildGridWithFlag(SpreadsheetNode node, WorkbookContext workbook, EvaluationContext2 context, int firstRow, int lastRow, int firstColumn, int lastColumn, bool flag) {
        return Evaluate(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn, flag, false);
    }
}

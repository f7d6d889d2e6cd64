internal partial class FormulaEvaluator3 {
    internal object EvaluateRangeValues(FormulaNode2 node, SheetContext context, Cell3 cell, int firstRow, int lastRow, int firstColumn, int lastColumn) {
        string functionName;
        // A multi-row range collapses to one value only when the node has a parent, the cell is
        // not a formula and the parent's function name equals the literal checked here; otherwise
        // the whole block is built below.
        if (node.GetParent() != null && cell != null && !cell.IsFormula()
            && (functionName = node.GetParent().GetFunctionName()) != null
            && functionName == "" && firstRow != lastRow) {
            // A range spanning several columns cannot pick a single cell, and a cell whose row
            // lies outside the range has no matching row, so both give the value error.
            if (firstColumn != lastColumn) {
                return ErrorValue2.Value;
            }
            if (cell.GetRow() < firstRow || cell.GetRow() > lastRow) {
                return ErrorValue2.Value;
            }
            return ResolveCell(node, context, cell, cell.GetRow(), firstColumn);
        }

        // The result is a jagged array of rows by columns, where cells with no stored data stay
        // null; for example, rows 3..5 and columns 2..3 give a 3×2 array.
        object[][] values = new object[lastRow - firstRow + 1][];
        for (int index = 0; index <= lastRow - firstRow; index++) {
            values[index] = new object[lastColumn - firstColumn + 1];
        }

        RowCollection2 rows = context.GetWorksheet().GetRows();
        // A result of -1 means no stored row falls in the range, so the all-null array is
        // returned.
        int rowIndex = rows.FindIndexInRange(firstRow, lastRow);
        if (rowIndex == -1) {
            return values;
        }
        // The walk starts at the first stored row in range and stops at the first one numbered
        // beyond lastRow, so it relies on rows being kept in ascending number order.
        for (; rowIndex < rows.Count; rowIndex++) {
            Track row = rows.GetAt(rowIndex);
            int rowNumber = row.ChannelNumber;
            if (rowNumber > lastRow) {
                return values;
            }
            for (int column = firstColumn; column <= lastColumn; column++) {
                Cell3 rowCell = row.FindAt(column);
                if (rowCell != null) {
                    values[rowNumber - firstRow][column - firstColumn] = ResolveCell(rowCell);
                }
            }
        }
        return values;
    }

    private object CollectRangeValues(FormulaNode2 node, SheetContext context, Cell3 cell, int firstRow, int lastRow, int firstColumn, int lastColumn) {
        // When GetMaxRow is -1 the block shrinks to the single row lastRow; otherwise lastRow is
        // clamped to maxRow but never below firstRow. For example, rows 10..1000 with maxRow 50
        // become 10..50, while 60..100 become the single row 60.
        int maxRow = context.GetWorksheet().GetMaxRow();
        if (maxRow == -1) {
            firstRow = lastRow;
        } else if (lastRow > maxRow) {
            lastRow = maxRow;
            if (firstRow > lastRow) {
                lastRow = firstRow;
            }
        }

        object[][] values = new object[lastRow - firstRow + 1][];
        for (int index = 0; index <= lastRow - firstRow; index++) {
            values[index] = new object[lastColumn - firstColumn + 1];
        }

        for (int rowNumber = firstRow; rowNumber <= lastRow; rowNumber++) {
            // Each row number is looked up on its own, and rows that are absent are skipped,
            // leaving nulls.
            Track row = context.GetWorksheet().GetRows().GetByRowNumber(rowNumber);
            if (row == null) {
                continue;
            }
            for (int column = firstColumn; column <= lastColumn; column++) {
                Cell3 rowCell = row.FindAt(column);
                if (rowCell != null) {
                    values[rowNumber - firstRow][column - firstColumn] = ResolveCell(rowCell);
                }
            }
        }
        return values;
    }

    private object EvaluateFunctionArguments(FormulaNode2 node, Cell3 cell) {
        // Child 0 gives the function name and child 1 must be a CellRange5. Each later child is an
        // argument: null yields the value error and an error value is returned as is.
        object functionName = Evaluate((FormulaNode2)node.GetChildren()[0], cell);
        if (functionName == null) {
            return ErrorValue2.Value;
        }
        object target = Evaluate((FormulaNode2)node.GetChildren()[1], cell);
        if (!(target is CellRange5)) {
            return ErrorValue2.Value;
        }
        object[] arguments = new object[node.GetChildren().Count - 2];
        for (int index = 2; index < node.GetChildren().Count; index++) {
            object argument = Evaluate((FormulaNode2)node.GetChildren()[index], cell);
            if (argument == null) {
                return ErrorValue2.Value;
            }
            if (argument is ErrorValue2) {
                return argument;
            }
            arguments[index - 2] = argument;
        }
        CellRange5 range = (CellRange5)target;
        // The call runs on the range's workbook, located at the range's row and column.
        return range.Worksheet.GetWorkbook().CallFunction(range.Location.Row, range.Location.Column, functionName.ToString(), arguments);
    }

    private object CollectRangeValuesWithFlag(FormulaNode2 node, SheetContext context, Cell3 cell, int firstRow, int lastRow, int firstColumn, int lastColumn, bool flag) {
        // This delegates to the wider overload, passing false as its extra flag.
        return CollectRangeValuesWithFlag(node, context, cell, firstRow, lastRow, firstColumn, lastColumn, flag, false);
    }
}

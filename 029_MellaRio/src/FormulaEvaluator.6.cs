/*
 * Turns a rectangular cell range into a value for formula evaluation. ExtractRange either cuts a
 * multi-row range down to the cell in the evaluating cell's row or reads the whole area through
 * ReadArea. CopyCells builds a row-by-column array of resolved values, clamped to the sheet's used
 * rows, and its overload with a single flag hands the work to EvaluateOperand.
 */
using System;

internal partial class FormulaEvaluator
{
    internal object ExtractRange(
        FormulaNode2 node, SheetContext sheet, Cell3 evalCell,
        int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        string funcName;
        // This branch runs only for a function with an empty name, evaluated from a non-formula
        // cell, over a range of more than one row.
        if (node.GetFunction() != null
                && evalCell != null
                && !evalCell.IsFormula()
                && (funcName = node.GetFunction().GetName()) != null
                && funcName == ""
                && firstRow != lastRow)
        {
            // same column as the current, evaluate to the same row.
            if (firstColumn == lastColumn)
            {
                // For example, rows 5 to 9 evaluated from row 7 resolve the cell at row 7 in
                // firstColumn, while row 12 gives NA.
                if (evalCell.GetRow() < firstRow || evalCell.GetRow() > lastRow)
                {
                    return ErrorValue2.NA;
                }
                return ResolveReference(
                    node, sheet, evalCell, evalCell.GetRow(), firstColumn);
            }
            else
            {
                return ErrorValue2.NA;
            }
        }

        SerializationState state = ReadArea(
            sheet.GetWorkbook(), firstRow, firstColumn, lastRow, lastColumn,
            true, true, true);
        // A null state from ReadArea comes back as a null result rather than an error.
        if (state == null)
        {
            return null;
        }
        return state.Value;
    }

    private object CopyCells(
        FormulaNode2 node, SheetContext sheet, Cell3 evalCell,
        int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        int rowCount = sheet.GetCellRecords().GetMaxRow();

        // With firstRow 0, lastRow 999 and a max row of 9, the array gets 10 rows; with firstRow
        // 20 it keeps one row at 20. A max row of -1 shrinks the range to lastRow alone.
        if (rowCount != -1)
        {
            if (lastRow > rowCount)
            {
                lastRow = rowCount;
                if (firstRow > lastRow)
                {
                    lastRow = firstRow;
                }
            }
        }
        else
        {
            firstRow = lastRow;
        }

        object[][] values
            = new object[lastRow - firstRow + 1][];
        for (int index = 0; index <= lastRow - firstRow; index++)
        {
            values[index] = new object[lastColumn - firstColumn + 1];
        }

        int row;
        int column;
        Track track;
        Cell3 cell;
        for (row = firstRow; row <= lastRow; row++)
        {
            track = sheet.GetCellRecords().GetRows().GetRow(row);
            // Missing rows and cells leave null entries, so the array keeps its full rectangle.
            if (track == null)
            {
                continue;
            }

            for (column = firstColumn; column <= lastColumn; column++)
            {
                cell = track.FindAt(column);
                if (cell == null)
                {
                    continue;
                }

                try
                {
                    object value = ResolveValue(cell);
                    values[row - firstRow][column - firstColumn] = value;
                }
                catch (RecordException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // A RecordException passes through unchanged; any other failure becomes
                    // WrongCellValue, with the cell address and sheet name.
                    throw new RecordException(
                            ErrorCode.WrongCellValue,
                            e.Message + " at " + cell.Address() + " in " + sheet.GetName());
                }
            }
        }
        return values;
    }

    private object CopyCells(
        FormulaNode2 node, SheetContext sheet, Cell3 evalCell,
        int firstRow, int lastRow, int firstColumn, int lastColumn, bool single)
    {
        // The single flag passes through, and the last EvaluateOperand argument is always false.
        return EvaluateOperand(node, sheet, evalCell,
                        firstRow, lastRow, firstColumn, lastColumn, single, false);
    }
}

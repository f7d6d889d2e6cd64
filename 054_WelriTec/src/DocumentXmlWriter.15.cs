/*
 * Works out the borders to write for a table cell by combining the cell's own borders with
 * row-level or table-level defaults. GetTableBorders resolves each side in turn, taking the first
 * border whose style is not None from the cell, then from the outer or inside borders of the
 * fallback set, and copies it into a new Borders object. For a vertically merged cell it walks
 * down the rows below, using GetRowSplitCount to match cells across rows by summed widths, and
 * finds the continuation cell whose bottom border closes the merged region.
 */
using System;
using Word = WelriTec;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Returns null for a null cell. Otherwise it returns a new Borders where only sides that
    /// resolve to a style other than None are filled, each with its style, color, width and space
    /// copied from the chosen source.
    /// </summary>
    private Word.Documents.Borders GetTableBorders(Word.TableCell cell)
    {
        Word.Documents.Borders borders = null;
        // Despite its name this holds the cell's own borders, which take priority on every side.
        Word.Documents.Borders tableBorders = null;

        Word.Formatting.RowFormat tableFormat = null;

        // The fallback border set is the row's own borders when the row has table property
        // exceptions, and the table's borders otherwise.
        Word.Documents.Borders currentBorders = null;
        // Holds the bottom border of the last continuation cell found below; it is read only when
        // op is set.
        Word.Formatting.Border currentBorder = null;
        Word.Formatting.Border mostRight = null;
        Word.Formatting.Border mostDown = null;
        Word.Formatting.Border mostLeft = null;
        Word.Formatting.Border mostUp = null;

        Word.Formatting.Border diagonalLine = null;

        // Set once at least one cell below continues this cell's vertical merge.
        bool op = false;

        int column = 0;
        int row = 0;
        int cellCount = 0;
        int rowCount = 0;
        int belowRow = 0;
        int belowColumn = 0;

        if (cell == null)
        {
            return null;
        }

        borders = new Word.Documents.Borders();
        tableBorders = cell.CellFormat.Borders;
        tableFormat = cell.OwnerRow.OwnerTable.TableFormat;

        if (cell.OwnerRow.HasTblPrEx == true)
        {
            currentBorders = cell.OwnerRow.RowFormat.Borders;
        }
        else
        {
            currentBorders = tableFormat.Borders;
        }

        column = cell.GetCellIndex();
        row = cell.OwnerRow.GetRowIndex();
        // These are last valid indexes, not counts, so column == cellCount and row == rowCount
        // mark the right and bottom edges of the table.
        cellCount = cell.OwnerRow.Cells.Count - 1;
        rowCount = cell.OwnerRow.OwnerTable.Rows.Count - 1;

        // Walks down while the aligned cell below has VerticalMerge Continue. It stops at the
        // first cell that is not a continuation, or when the lower row has no cell at that offset.
        // For example, a cell in row 1 merged through rows 2 and 3 ends with currentBorder taken
        // from row 3.
        for (belowRow = row + 1; belowRow <= rowCount; belowRow++)
        {
            // Columns are matched by horizontal offset rather than by index, because rows can hold
            // different numbers of cells.
            belowColumn = GetRowSplitCount(cell, column, belowRow);

            if (belowColumn >= cell.OwnerRow.OwnerTable.Rows[belowRow].Cells.Count)
            {
                break;
            }

            Word.TableCell belowCell = cell.OwnerRow.OwnerTable.Rows[belowRow].Cells[belowColumn];

            if (belowCell.CellFormat.VerticalMerge != Word.Documents.CellMerge.Continue)
            {
                break;
            }

            currentBorder = belowCell.CellFormat.Borders.Bottom;

            // A continuation cell in the last row with no bottom border of its own takes the
            // fallback set's bottom border, which is the table's outer edge.
            if (currentBorder.BorderType == Word.Documents.BorderStyle.None && belowRow == rowCount)
            {
                currentBorder = currentBorders.Bottom;
            }

            op = true;
        }

        // The left side is resolved in this order: the cell's own left border; at column 0, the
        // fallback outer left border; otherwise the cell's inside vertical border, then the
        // fallback inside vertical border. Top and right follow the same order with their own
        // outer edge tests.
        if (tableBorders.Left.BorderType != Word.Documents.BorderStyle.None)
        {
            mostLeft = tableBorders.Left;
        }
        else if (column == 0)
        {
            mostLeft = currentBorders.Left;
        }
        else if (tableBorders.Vertical.BorderType != Word.Documents.BorderStyle.None)
        {
            mostLeft = tableBorders.Vertical;
        }
        else
        {
            mostLeft = currentBorders.Vertical;
        }

        if (mostLeft.BorderType != Word.Documents.BorderStyle.None)
        {
            borders.Left.BorderType = mostLeft.BorderType;
            borders.Left.Color = mostLeft.Color;
            borders.Left.LineWidth = mostLeft.LineWidth;
            borders.Left.Space = mostLeft.Space;
        }

        if (tableBorders.Top.BorderType != Word.Documents.BorderStyle.None)
        {
            mostUp = tableBorders.Top;
        }
        else if (row == 0)
        {
            mostUp = currentBorders.Top;
        }
        else if (tableBorders.Horizontal.BorderType != Word.Documents.BorderStyle.None)
        {
            mostUp = tableBorders.Horizontal;
        }
        else
        {
            mostUp = currentBorders.Horizontal;
        }

        if (mostUp.BorderType != Word.Documents.BorderStyle.None)
        {
            borders.Top.BorderType = mostUp.BorderType;
            borders.Top.Color = mostUp.Color;
            borders.Top.LineWidth = mostUp.LineWidth;
            borders.Top.Space = mostUp.Space;
        }

        if (tableBorders.Right.BorderType != Word.Documents.BorderStyle.None)
        {
            mostRight = tableBorders.Right;
        }
        else if (column == cellCount)
        {
            mostRight = currentBorders.Right;
        }
        else if (tableBorders.Vertical.BorderType != Word.Documents.BorderStyle.None)
        {
            mostRight = tableBorders.Vertical;
        }
        else
        {
            mostRight = currentBorders.Vertical;
        }

        if (mostRight.BorderType != Word.Documents.BorderStyle.None)
        {
            borders.Right.BorderType = mostRight.BorderType;
            borders.Right.Color = mostRight.Color;
            borders.Right.LineWidth = mostRight.LineWidth;
            borders.Right.Space = mostRight.Space;
        }

        // A merged cell draws its bottom where the merge ends, so the last continuation cell's
        // bottom border replaces the cell's own.
        if (op == true)
        {
            mostDown = currentBorder;
        }
        else
        {
            mostDown = tableBorders.Bottom;
        }

        // When nothing has set the bottom, the edge test uses this cell's own row index, not the
        // row where a merge ends.
        if (mostDown.BorderType == Word.Documents.BorderStyle.None)
        {
            if (row == rowCount)
            {
                mostDown = currentBorders.Bottom;
            }
            else if (tableBorders.Horizontal.BorderType != Word.Documents.BorderStyle.None)
            {
                mostDown = tableBorders.Horizontal;
            }
            else
            {
                mostDown = currentBorders.Horizontal;
            }
        }

        if (mostDown.BorderType != Word.Documents.BorderStyle.None)
        {
            borders.Bottom.BorderType = mostDown.BorderType;
            borders.Bottom.Color = mostDown.Color;
            borders.Bottom.LineWidth = mostDown.LineWidth;
            borders.Bottom.Space = mostDown.Space;
        }

        // Diagonals have no edge or inside variant, so the cell's own line is used first and the
        // fallback set's line second. diagonalLine is then reused for the up diagonal.
        if (tableBorders.DiagonalDown.BorderType != Word.Documents.BorderStyle.None)
        {
            diagonalLine = tableBorders.DiagonalDown;
        }
        else
        {
            diagonalLine = currentBorders.DiagonalDown;
        }

        if (diagonalLine.BorderType != Word.Documents.BorderStyle.None)
        {
            borders.DiagonalDown.BorderType = diagonalLine.BorderType;
            borders.DiagonalDown.Color = diagonalLine.Color;
            borders.DiagonalDown.LineWidth = diagonalLine.LineWidth;
            borders.DiagonalDown.Space = diagonalLine.Space;
        }

        if (tableBorders.DiagonalUp.BorderType != Word.Documents.BorderStyle.None)
        {
            diagonalLine = tableBorders.DiagonalUp;
        }
        else
        {
            diagonalLine = currentBorders.DiagonalUp;
        }

        if (diagonalLine.BorderType != Word.Documents.BorderStyle.None)
        {
            borders.DiagonalUp.BorderType = diagonalLine.BorderType;
            borders.DiagonalUp.Color = diagonalLine.Color;
            borders.DiagonalUp.LineWidth = diagonalLine.LineWidth;
            borders.DiagonalUp.Space = diagonalLine.Space;
        }
        return borders;
    }
    /// <summary>
    /// Finds the index of the cell in row rowIndex that starts at the same horizontal offset as the
    /// given column, by summing cell widths. For example, widths 20 and 30 before the column give
    /// offset 50. A lower row with widths 20, 30 and 40 reaches 50 at index 1 and returns 2. A
    /// lower row with widths 60 and 40 passes 50 inside index 0 and returns 0. Returns the cell
    /// count of that row when no cell reaches the offset.
    /// </summary>
    private int GetRowSplitCount(Word.TableCell cell, int column, int rowIndex)
    {
        float width = 0;
        float offset = 0;
        int index = 0;
        for (int y = 0; y < column; y++)
        {
            offset += cell.OwnerRow.Cells[y].Width;
        }
        // offset comes from widths in the cell's own row, while width sums the cells of the lower
        // row, so the comparison treats both rows as starting at the same left edge.
        for (index = 0; index < cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells.Count; index++)
        {
            width += cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[index].Width;
            if (offset == width)
            {
                return index + 1;
            }
            if (offset < width)
            {
                return index;
            }
        }
        return index;
    }
}

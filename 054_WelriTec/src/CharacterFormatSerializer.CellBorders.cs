/*
 * Works out the borders actually drawn around a table cell by merging the cell's own borders with
 * row-level or table-level borders into a new Borders object. For each side, a border set on the
 * cell wins. Otherwise a cell on the table's outer edge takes the outer table border, and an inner
 * cell takes the cell's inner border or else the table's inner border. The bottom side first
 * follows a vertical merge downward, using FindCellIndexForWidth to find the cell below by summed
 * widths.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class CharacterFormatSerializer
{
    /// <summary>
    /// Returns null for a null cell; any side whose chosen border has style None is left as the
    /// default of the new Borders.
    /// </summary>
    private Borders ResolveCellBorders(TableCell cell)
    {
        if (cell == null)
        {
            return null;
        }

        Borders result = new Borders();
        Borders cellBorders = cell.CellFormat.Borders;

        //Row level borders override the table borders
        Borders tableBorders;
        // When the row has its own exception properties, its borders replace the table's for every
        // side, diagonals included, not just the ones it sets.
        if (cell.OwnerRow.HasTblPrEx)
        {
            tableBorders = cell.OwnerRow.RowFormat.Borders;
        }
        else
        {
            tableBorders = cell.OwnerRow.OwnerTable.TableFormat.Borders;
        }

        Border mergedBottom = null;
        bool isMerged = false;
        int cellIndex = cell.GetCellIndex();
        int rowIndex = cell.OwnerRow.GetRowIndex();
        int lastCellIndex = cell.OwnerRow.Cells.Count - 1;
        int lastRowIndex = cell.OwnerRow.OwnerTable.Rows.Count - 1;

        //Follow a vertical merge down to the bottom border of the merged region
        for (int i = rowIndex + 1; i <= lastRowIndex; i++)
        {
            // Each later row is checked at the same horizontal position, and the loop stops at the
            // first row that has no cell there or whose cell does not continue the merge, so
            // mergedBottom holds the bottom of the last continuing cell.
            TableRow row = cell.OwnerRow.OwnerTable.Rows[i];
            int index = FindCellIndexForWidth(cell, cellIndex, i);
            if (index >= row.Cells.Count)
            {
                break;
            }

            TableCell below = row.Cells[index];
            if (below.CellFormat.VerticalMerge != CellMerge.Continue)
            {
                break;
            }

            // A continuing cell in the table's last row with no bottom border takes the table's
            // outer bottom; elsewhere a None bottom is kept and handled by the fallback further
            // down.
            if (below.CellFormat.Borders.Bottom.BorderType == BorderStyle.None && i == lastRowIndex)
            {
                mergedBottom = tableBorders.Bottom;
            }
            else
            {
                mergedBottom = below.CellFormat.Borders.Bottom;
            }
            isMerged = true;
        }

        //Left border
        Border left;
        // Example: a middle cell with no left border and no cell-level Vertical border gets
        // tableBorders.Vertical, while the first cell would get tableBorders.Left.
        if (cellBorders.Left.BorderType != BorderStyle.None)
        {
            left = cellBorders.Left;
        }
        else if (cellIndex == 0)
        {
            left = tableBorders.Left;
        }
        else if (cellBorders.Vertical.BorderType != BorderStyle.None)
        {
            left = cellBorders.Vertical;
        }
        else
        {
            left = tableBorders.Vertical;
        }
        // Properties are copied one by one into the result's own Border rather than sharing the
        // source object.
        if (left.BorderType != BorderStyle.None)
        {
            result.Left.BorderType = left.BorderType;
            result.Left.Color = left.Color;
            result.Left.LineWidth = left.LineWidth;
            result.Left.Space = left.Space;
        }

        //Top border
        Border top;
        if (cellBorders.Top.BorderType != BorderStyle.None)
        {
            top = cellBorders.Top;
        }
        else if (rowIndex == 0)
        {
            top = tableBorders.Top;
        }
        else if (cellBorders.Horizontal.BorderType != BorderStyle.None)
        {
            top = cellBorders.Horizontal;
        }
        else
        {
            top = tableBorders.Horizontal;
        }
        if (top.BorderType != BorderStyle.None)
        {
            result.Top.BorderType = top.BorderType;
            result.Top.Color = top.Color;
            result.Top.LineWidth = top.LineWidth;
            result.Top.Space = top.Space;
        }

        //Right border
        Border right;
        if (cellBorders.Right.BorderType != BorderStyle.None)
        {
            right = cellBorders.Right;
        }
        else if (cellIndex == lastCellIndex)
        {
            right = tableBorders.Right;
        }
        else if (cellBorders.Vertical.BorderType != BorderStyle.None)
        {
            right = cellBorders.Vertical;
        }
        else
        {
            right = tableBorders.Vertical;
        }
        if (right.BorderType != BorderStyle.None)
        {
            result.Right.BorderType = right.BorderType;
            result.Right.Color = right.Color;
            result.Right.LineWidth = right.LineWidth;
            result.Right.Space = right.Space;
        }

        //Bottom border
        Border bottom = isMerged ? mergedBottom : cellBorders.Bottom;
        // The fallback tests rowIndex of the starting cell, not the merge's last row, so a merged
        // region that ends above the last row with no bottom gets a horizontal border.
        if (bottom.BorderType == BorderStyle.None)
        {
            if (rowIndex == lastRowIndex)
            {
                bottom = tableBorders.Bottom;
            }
            else if (cellBorders.Horizontal.BorderType != BorderStyle.None)
            {
                bottom = cellBorders.Horizontal;
            }
            else
            {
                bottom = tableBorders.Horizontal;
            }
        }
        if (bottom.BorderType != BorderStyle.None)
        {
            result.Bottom.BorderType = bottom.BorderType;
            result.Bottom.Color = bottom.Color;
            result.Bottom.LineWidth = bottom.LineWidth;
            result.Bottom.Space = bottom.Space;
        }

        //Diagonal borders
        Border diagonalDown;
        // Diagonals have no edge case, so only the cell's own setting and then the table or row
        // setting are tried.
        if (cellBorders.DiagonalDown.BorderType != BorderStyle.None)
        {
            diagonalDown = cellBorders.DiagonalDown;
        }
        else
        {
            diagonalDown = tableBorders.DiagonalDown;
        }
        if (diagonalDown.BorderType != BorderStyle.None)
        {
            result.DiagonalDown.BorderType = diagonalDown.BorderType;
            result.DiagonalDown.Color = diagonalDown.Color;
            result.DiagonalDown.LineWidth = diagonalDown.LineWidth;
            result.DiagonalDown.Space = diagonalDown.Space;
        }

        Border diagonalUp;
        if (cellBorders.DiagonalUp.BorderType != BorderStyle.None)
        {
            diagonalUp = cellBorders.DiagonalUp;
        }
        else
        {
            diagonalUp = tableBorders.DiagonalUp;
        }
        if (diagonalUp.BorderType != BorderStyle.None)
        {
            result.DiagonalUp.BorderType = diagonalUp.BorderType;
            result.DiagonalUp.Color = diagonalUp.Color;
            result.DiagonalUp.LineWidth = diagonalUp.LineWidth;
            result.DiagonalUp.Space = diagonalUp.Space;
        }

        return result;
    }

    /// <summary>
    /// Returns the index in row rowIndex of the cell starting at the same left offset as the given
    /// cell. Example: own widths 100, 50 with cellIndex 1 give offset 100. Other-row widths 60, 60,
    /// 30 reach 120 at i = 1, so it returns 1. Other-row widths 100, 50 hit 100 exactly at i = 0,
    /// which also returns 1.
    /// </summary>
    private int FindCellIndexForWidth(TableCell cell, int cellIndex, int rowIndex)
    {
        //Horizontal offset of the cell inside its own row
        float offset = 0f;
        for (int i = 0; i < cellIndex; i++)
        {
            offset += cell.OwnerRow.Cells[i].Width;
        }

        //Find the cell of the other row that lies at the same offset
        float width = 0f;
        // The result can equal this count, which the caller treats as no cell below and uses to
        // stop the merge walk.
        int cellCount = cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells.Count;
        for (int i = 0; i < cellCount; i++)
        {
            width += cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[i].Width;
            // The offset and width are compared with exact float equality, so widths that do not
            // add up exactly fall to the less-than test.
            if (offset == width)
            {
                // When the offset equals the full width of the other row, there is no next cell,
                // so the index one past the last cell is returned.
                if (i == cellCount - 1)
                {
                    return cellCount;
                }
                return i + 1;
            }
            if (offset < width)
            {
                return i;
            }
        }
        // Reached only when the offset lies beyond the other row's total width, and returns the
        // index one past the last cell.
        return cellCount;
    }
}

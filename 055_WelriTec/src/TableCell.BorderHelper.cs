/*
 * Works out the borders to write for a table cell by merging the cell's own borders with row-level
 * or table-level defaults, depending on the cell's place in the table. ResolveCellBorders walks
 * the rows below to find the bottom edge of a vertical merge, and uses FindMatchingCellIndex to
 * line up cells across rows by their summed widths.
 */
using WelriTec;
using WelriTec.Documents;
using Border = WelriTec.Formatting.Border;
using RowFormat = WelriTec.Formatting.RowFormat;

internal partial class DocumentXmlWriter
{
    /// <summary>
    /// Returns null for a null cell. Otherwise returns a new Borders in which each side is filled
    /// in only when a non-None source was found, so sides with no border are left as the new
    /// Borders has them.
    /// </summary>
    private Borders ResolveCellBorders(TableCell cell)
    {
        if (cell == null)
            return null;

        Borders resolved = new Borders();
        Borders own = cell.CellFormat.Borders;
        RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
        // Row-level borders win over the table's when the row has its own table-property
        // exceptions.
        Borders defaults = cell.OwnerRow.HasTblPrEx ? cell.OwnerRow.RowFormat.Borders : tableFormat.Borders;

        Border mergedBottom = null;
        bool isMerged = false;
        int cellIndex = cell.GetCellIndex();
        int rowIndex = cell.OwnerRow.GetRowIndex();
        int lastCellIndex = cell.OwnerRow.Cells.Count - 1;
        int lastRowIndex = cell.OwnerRow.OwnerTable.Rows.Count - 1;

        //A vertically merged cell takes its bottom border from the last row of the merge.
        for (int row = rowIndex + 1; row <= lastRowIndex; row++)
        {
            // Cells are matched by horizontal position rather than by index, so rows with
            // different cell counts still line up.
            int index = FindMatchingCellIndex(cell, cellIndex, row);
            // A result equal to the row's cell count means no cell lines up, which ends the merge.
            if (index >= cell.OwnerRow.OwnerTable.Rows[row].Cells.Count)
                break;
            TableCell below = cell.OwnerRow.OwnerTable.Rows[row].Cells[index];
            if (below.CellFormat.VerticalMerge != CellMerge.Continue)
                break;
            // Each continuation row overwrites mergedBottom, so the last row of the merge decides
            // the bottom. Only when that row is the table's last and has no bottom of its own does
            // the outer default apply.
            if (below.CellFormat.Borders.Bottom.BorderType != BorderStyle.None || row != lastRowIndex)
                mergedBottom = below.CellFormat.Borders.Bottom;
            else
                mergedBottom = defaults.Bottom;
            isMerged = true;
        }

        //Left border.
        Border left;
        // Explicit side first. The first cell then takes the outer left default, and inner cells
        // take the inner vertical border, either the cell's or the default.
        if (own.Left.BorderType != BorderStyle.None)
            left = own.Left;
        else if (cellIndex == 0)
            left = defaults.Left;
        else if (own.Vertical.BorderType != BorderStyle.None)
            left = own.Vertical;
        else
            left = defaults.Vertical;
        if (left.BorderType != BorderStyle.None)
        {
            resolved.Left.BorderType = left.BorderType;
            resolved.Left.Color = left.Color;
            resolved.Left.LineWidth = left.LineWidth;
            resolved.Left.Space = left.Space;
        }

        //Top border.
        Border top;
        // Same order as the left side, keyed on the first row and the horizontal borders.
        if (own.Top.BorderType != BorderStyle.None)
            top = own.Top;
        else if (rowIndex == 0)
            top = defaults.Top;
        else if (own.Horizontal.BorderType != BorderStyle.None)
            top = own.Horizontal;
        else
            top = defaults.Horizontal;
        if (top.BorderType != BorderStyle.None)
        {
            resolved.Top.BorderType = top.BorderType;
            resolved.Top.Color = top.Color;
            resolved.Top.LineWidth = top.LineWidth;
            resolved.Top.Space = top.Space;
        }

        //Right border.
        Border right;
        // The last cell in the row falls back to the outer right default instead of the vertical
        // one.
        if (own.Right.BorderType != BorderStyle.None)
            right = own.Right;
        else if (cellIndex == lastCellIndex)
            right = defaults.Right;
        else if (own.Vertical.BorderType != BorderStyle.None)
            right = own.Vertical;
        else
            right = defaults.Vertical;
        if (right.BorderType != BorderStyle.None)
        {
            resolved.Right.BorderType = right.BorderType;
            resolved.Right.Color = right.Color;
            resolved.Right.LineWidth = right.LineWidth;
            resolved.Right.Space = right.Space;
        }

        //Bottom border.
        Border bottom = isMerged ? mergedBottom : own.Bottom;
        // The fallback is chosen by the cell's own row, even when the bottom came from a merge.
        if (bottom.BorderType == BorderStyle.None)
        {
            if (rowIndex == lastRowIndex)
                bottom = defaults.Bottom;
            else if (own.Horizontal.BorderType != BorderStyle.None)
                bottom = own.Horizontal;
            else
                bottom = defaults.Horizontal;
        }
        if (bottom.BorderType != BorderStyle.None)
        {
            resolved.Bottom.BorderType = bottom.BorderType;
            resolved.Bottom.Color = bottom.Color;
            resolved.Bottom.LineWidth = bottom.LineWidth;
            resolved.Bottom.Space = bottom.Space;
        }

        //Diagonal borders.
        Border diagonalDown = own.DiagonalDown.BorderType != BorderStyle.None ? own.DiagonalDown : defaults.DiagonalDown;
        if (diagonalDown.BorderType != BorderStyle.None)
        {
            resolved.DiagonalDown.BorderType = diagonalDown.BorderType;
            resolved.DiagonalDown.Color = diagonalDown.Color;
            resolved.DiagonalDown.LineWidth = diagonalDown.LineWidth;
            resolved.DiagonalDown.Space = diagonalDown.Space;
        }

        Border diagonalUp = own.DiagonalUp.BorderType != BorderStyle.None ? own.DiagonalUp : defaults.DiagonalUp;
        if (diagonalUp.BorderType != BorderStyle.None)
        {
            resolved.DiagonalUp.BorderType = diagonalUp.BorderType;
            resolved.DiagonalUp.Color = diagonalUp.Color;
            resolved.DiagonalUp.LineWidth = diagonalUp.LineWidth;
            resolved.DiagonalUp.Space = diagonalUp.Space;
        }

        return resolved;
    }

    /// <summary>
    /// Sums the widths before cellIndex to get the cell's left offset. It then returns the cell in
    /// the target row that spans that offset. Example: widths 100, 50, 50 and cellIndex 2 give
    /// offset 150. In a row 150, 50 the first sum equals 150, so it returns 1. In a row 100, 100
    /// the sums 100 and 200 pass 150 at index 1, so it also returns 1.
    /// </summary>
    private int FindMatchingCellIndex(TableCell cell, int cellIndex, int rowIndex)
    {
        //Horizontal offset of the cell within its own row.
        float offset = 0f;
        for (int i = 0; i < cellIndex; i++)
            offset += cell.OwnerRow.Cells[i].Width;

        int cellCount = cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells.Count;
        float position = 0f;
        for (int i = 0; i < cellCount; i++)
        {
            position += cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[i].Width;
            // An exact edge match points to the next cell, except at the last cell, which returns
            // its own index. The float comparison is exact.
            if (offset == position)
                return i == cellCount - 1 ? i : i + 1;
            if (offset < position)
                return i;
        }
        return cellCount;
    }
}

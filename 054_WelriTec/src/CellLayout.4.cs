/*
 * Computes the insets that a vertical box layout uses for one table cell: padding inside the
 * border, plus margins made of cell spacing and half the width of each border edge. The
 * constructor sets the cell's index from its previous sibling's layout. It then resolves paddings
 * and border widths, then merge flags, text direction, vertical alignment and wrapping. Each
 * border width comes from comparing this cell's edge with the facing edge of a neighbouring cell,
 * or with the table's inner or outer borders. Neighbours in other rows are matched by horizontal
 * offset, not by index, and the border passes also record outcome flags on this layout and, for a
 * right edge, on layouts of other cells.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using Spire.Layouting;

/// <summary>
/// Per-cell layout state; the inset, bound and flag properties are plain storage with setters, some
/// of them filled by the border passes the constructor runs.
/// </summary>
internal class CellLayout : LayoutInfo
{
    private RectangleF m_bounds = default(RectangleF);

    private TableCell m_cell;
    private bool m_isSized;
    private bool m_isBorderUpdated;
    private bool m_hasRightMerge;
    private bool m_isVerticalMergeStart;
    private float m_leftInset;
    private float m_topInset;
    private float m_rightInset;
    private float m_bottomInset;
    private bool m_isVerticalMergeContinue;
    private bool m_isHorizontalMergeContinue;
    private bool m_isLeftmostCell;
    private bool m_isTopmostCell;
    private float m_extraHeight;
    /// <summary>
    /// Starts at -1; the constructor replaces it before any padding, border or merge code reads it.
    /// </summary>
    private int m_cellIndex = -1;

    internal CellLayout(TableCell cell)
        : base(ChildrenLayoutDirection.Vertical)
    {
        m_cell = cell;
        // The index is the previous sibling's layout index plus one; if there is no sibling, or
        // the sibling's layout is not a CellLayout, the index is 0.
        if (cell.PreviousSibling != null)
        {
            CellLayout previous = ((cell.PreviousSibling as ILayoutEntity).GetLayoutInfo() as CellLayout);
            if (previous != null)
            {
                CellIndex = previous.CellIndex + 1;
            }
            else
            {
                CellIndex = 0;
            }
        }
        else
        {
            CellIndex = 0;
        }
        // Must follow the index assignment, because paddings, border widths and merge flags all
        // read CellIndex.
        UpdatePaddings();
        UpdateMergeFlags();
        CellFormat cellFormat = m_cell.CellFormat;
        // Any nonzero text direction is treated as vertical text.
        if (cellFormat.TextDirection != 0)
        {
            SetTextVertical(true);
        }
        base.SetVerticalAlignment(cellFormat.VerticalAlignment);
        SetTextWrap(cellFormat.TextWrap);
    }

    internal RectangleF Bounds
    {
        get { return m_bounds; }
        set { m_bounds = value; }
    }

    internal float ExtraHeight
    {
        get { return m_extraHeight; }
        set { m_extraHeight = value; }
    }

    public int CellIndex
    {
        get { return m_cellIndex; }
        set { m_cellIndex = value; }
    }

    internal bool IsSized
    {
        get { return m_isSized; }
        set { m_isSized = value; }
    }

    /// <summary>
    /// Written by GetBottomBorderWidth during construction.
    /// </summary>
    internal bool IsBorderUpdated
    {
        get { return m_isBorderUpdated; }
        set { m_isBorderUpdated = value; }
    }

    /// <summary>
    /// Written by GetLeftBorderWidth during construction, and by another cell's right-border pass
    /// when both facing edges are Cleared.
    /// </summary>
    internal bool HasRightMerge
    {
        get { return m_hasRightMerge; }
        set { m_hasRightMerge = value; }
    }

    /// <summary>
    /// Written by GetRightBorderWidth during construction, and can be cleared later by the
    /// right-border pass of a cell in a lower row.
    /// </summary>
    internal bool IsVerticalMergeStart
    {
        get { return m_isVerticalMergeStart; }
        set { m_isVerticalMergeStart = value; }
    }

    internal float LeftInset
    {
        get { return m_leftInset; }
        set { m_leftInset = value; }
    }

    internal float TopInset
    {
        get { return m_topInset; }
        set { m_topInset = value; }
    }

    internal float RightInset
    {
        get { return m_rightInset; }
        set { m_rightInset = value; }
    }

    internal float BottomInset
    {
        get { return m_bottomInset; }
        set { m_bottomInset = value; }
    }

    internal bool IsVerticalMergeContinue
    {
        get { return m_isVerticalMergeContinue; }
        set { m_isVerticalMergeContinue = value; }
    }

    internal bool IsHorizontalMergeContinue
    {
        get { return m_isHorizontalMergeContinue; }
        set { m_isHorizontalMergeContinue = value; }
    }

    internal bool IsLeftmostCell
    {
        get { return m_isLeftmostCell; }
        set { m_isLeftmostCell = value; }
    }

    internal bool IsTopmostCell
    {
        get { return m_isTopmostCell; }
        set { m_isTopmostCell = value; }
    }

    private void UpdateMergeFlags()
    {
        CellFormat cellFormat = m_cell.CellFormat;
        int cellIndex = CellIndex;
        // A horizontal merge start is kept only when another cell follows in the row; a Start on
        // the last cell has nothing to merge with.
        SetHorizontalMergeStart(cellFormat.HorizontalMerge == CellMerge.Start && cellIndex < m_cell.OwnerRow.Cells.Count - 1);
        SetHorizontalMergeContinue(cellFormat.HorizontalMerge == CellMerge.Continue);
        SetVerticalMergeStart(cellFormat.VerticalMerge == CellMerge.Start);
        SetVerticalMergeContinue(cellFormat.VerticalMerge == CellMerge.Continue);
    }

    private void UpdatePaddings()
    {
        float left = m_cell.CellFormat.Paddings.Left;
        float right = m_cell.CellFormat.Paddings.Right;
        float top = m_cell.CellFormat.Paddings.Top;
        float bottom = m_cell.CellFormat.Paddings.Bottom;
        int cellIndex = CellIndex;
        // The row position comes from the row's layout, not from the table's row list.
        int rowIndex = (((ILayoutEntity)m_cell.OwnerRow).GetLayoutInfo() as LayoutInfo).GetIndex();
        int lastCellIndex = m_cell.OwnerRow.Cells.Count - 1;
        int lastRowIndex = m_cell.OwnerRow.OwnerTable.Rows.Count - 1;
        float leftBorder = GetLeftBorderWidth(cellIndex);
        float topBorder = GetTopBorderWidth(cellIndex, rowIndex);
        float rightBorder = GetRightBorderWidth(cellIndex, lastCellIndex);
        float bottomBorder = GetBottomBorderWidth(cellIndex, lastCellIndex, rowIndex, lastRowIndex);
        // Spacing is doubled and added to every margin; with spacing 2 and a 1.5 left border, the
        // left margin is 2 * 2 + 0.75 = 4.75.
        float spacing = 0f;
        if (m_cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            spacing = m_cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
        }
        // Cells that share the table's paddings use the row's override when the row has one, else
        // the table's. Top and bottom are then raised to the largest value among the row's cells
        // that keep their own paddings.
        if (m_cell.CellFormat.SamePaddingsAsTable)
        {
            if (m_cell.OwnerRow.HasTblPrEx)
            {
                left = m_cell.OwnerRow.RowFormat.Paddings.Left;
                right = m_cell.OwnerRow.RowFormat.Paddings.Right;
                top = m_cell.OwnerRow.RowFormat.Paddings.Top;
                bottom = m_cell.OwnerRow.RowFormat.Paddings.Bottom;
            }
            else
            {
                left = m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.Left;
                right = m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.Right;
                top = m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.Top;
                bottom = m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.Bottom;
            }
            for (int i = 0; i < m_cell.OwnerRow.Cells.Count; i++)
            {
                if (!m_cell.OwnerRow.Cells[i].CellFormat.SamePaddingsAsTable)
                {
                    AdjustTopPadding(ref top, i);
                }
            }
            for (int j = 0; j < m_cell.OwnerRow.Cells.Count; j++)
            {
                if (!m_cell.OwnerRow.Cells[j].CellFormat.SamePaddingsAsTable)
                {
                    AdjustBottomPadding(ref bottom, j);
                }
            }
        }
        else
        {
            // Cells with their own paddings resolve each side through fallbacks, and top and
            // bottom are raised against every other cell in the row.
            left = GetLeftPadding();
            right = GetRightPadding();
            top = GetTopPadding();
            bottom = GetBottomPadding();
        }
        // Left and right padding each give up half the border width. For example, padding 5.4 with
        // a 1.5 border leaves 5.4 - 0.75 = 4.65, and a border wider than twice the padding clamps
        // to 0.
        GetPaddings().SetLeft((left - leftBorder <= 0f) ? 0f : (left - leftBorder));
        // Top and bottom are not reduced by the border; a non-positive result falls back to the
        // row's padding when that is positive, otherwise 0.
        GetPaddings().SetTop((top > 0f) ? top : ((m_cell.OwnerRow.RowFormat.Paddings.Top > 0f) ? m_cell.OwnerRow.RowFormat.Paddings.Top : 0f));
        GetPaddings().SetRight((right - rightBorder <= 0f) ? 0f : (right - rightBorder));
        GetPaddings().SetBottom((bottom > 0f) ? bottom : ((m_cell.OwnerRow.RowFormat.Paddings.Bottom > 0f) ? m_cell.OwnerRow.RowFormat.Paddings.Bottom : 0f));
        // Margins carry spacing plus the border half widths, so the border lies outside the
        // padding.
        GetMargins().SetLeft(spacing + leftBorder);
        GetMargins().SetTop(spacing + topBorder);
        GetMargins().SetRight(spacing + rightBorder);
        GetMargins().SetBottom(spacing + bottomBorder);
    }

    /// <summary>
    /// Returns half the width used for the left edge. With cell spacing, it takes this cell's own
    /// left edge if styled, else the table's inner vertical border. In the first column the table's
    /// outer left border takes the place of the inner one.
    /// </summary>
    private float GetLeftBorderWidth(int cellIndex)
    {
        WelriTec.Documents.Borders borders = m_cell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = m_cell.OwnerRow.OwnerTable.TableFormat.Borders;
        WelriTec.Documents.Borders rowBorders = m_cell.OwnerRow.RowFormat.Borders;
        float width = borders.Left.LineWidth / 2f;
        if (m_cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            if (borders.Left.BorderType != BorderStyle.None)
            {
                width = borders.Left.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Vertical.LineWidth / 2f;
            }
            return width;
        }
        if (cellIndex <= 0)
        {
            if (borders.Left.BorderType != BorderStyle.None)
            {
                width = borders.Left.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Left.LineWidth / 2f;
            }
            return width;
        }
        // The neighbour is the cell to the left, or, when this cell continues a vertical merge,
        // the cell above that starts the merge at that position.
        TableCell previousCell = GetMergeStartCell(cellIndex - 1);
        // When both edges are defined, the wider wins: own 1 against the neighbour's right 3 gives
        // 1.5 and sets HasRightMerge true.
        if (borders.Left.BorderType != BorderStyle.None && previousCell.CellFormat.Borders.Right.IsBorderDefined)
        {
            HasRightMerge = ResolveBorderWidth(borders.Left.LineWidth, previousCell.CellFormat.Borders.Right.LineWidth, true, ref width);
            return width;
        }
        if (borders.Left.BorderType != BorderStyle.None)
        {
            HasRightMerge = ResolveBorderWidth(borders.Left.LineWidth, tableBorders.Vertical.LineWidth, true, ref width);
            return width;
        }
        // No own style and no neighbour edge: the table's inner vertical border applies and the
        // flag is left as it was.
        if (!previousCell.CellFormat.Borders.Right.IsBorderDefined)
        {
            width = tableBorders.Vertical.LineWidth / 2f;
            return width;
        }
        // The neighbour's right edge is used only when it is strictly wider than the table's inner
        // vertical border.
        if (tableBorders.Vertical.LineWidth < previousCell.CellFormat.Borders.Right.LineWidth)
        {
            width = previousCell.CellFormat.Borders.Right.LineWidth / 2f;
            HasRightMerge = true;
            return width;
        }
        // With HasNoneStyle on the left edge, the width drops to 0 and the flag is set.
        if (borders.Left.HasNoneStyle)
        {
            HasRightMerge = true;
            width = 0f;
            return width;
        }
        width = tableBorders.Vertical.LineWidth / 2f;
        // Otherwise the flag is true only when neither the row nor the table has a styled inner
        // vertical border.
        HasRightMerge = rowBorders.Vertical.BorderType == BorderStyle.None && tableBorders.Vertical.BorderType == BorderStyle.None;
        return width;
    }

    /// <summary>
    /// Same rules as GetLeftBorderWidth applied to the top edge: rows take the place of columns,
    /// the table's inner horizontal border and outer top border are used, and the outcome goes to
    /// IsSized.
    /// </summary>
    private float GetTopBorderWidth(int cellIndex, int rowIndex)
    {
        WelriTec.Documents.Borders borders = m_cell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = m_cell.OwnerRow.OwnerTable.TableFormat.Borders;
        WelriTec.Documents.Borders rowBorders = m_cell.OwnerRow.RowFormat.Borders;
        float width = borders.Top.LineWidth / 2f;
        if (m_cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            if (borders.Top.BorderType != BorderStyle.None)
            {
                width = borders.Top.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Horizontal.LineWidth / 2f;
            }
            return width;
        }
        if (rowIndex <= 0)
        {
            if (borders.Top.BorderType != BorderStyle.None)
            {
                width = borders.Top.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Top.LineWidth / 2f;
            }
            return width;
        }
        // The neighbour above is matched by horizontal offset in the previous row, then may be
        // moved to the cell starting a horizontal merge there.
        TableCell cellAbove = GetCellInRow(rowIndex - 1);
        if (borders.Top.BorderType != BorderStyle.None && cellAbove.CellFormat.Borders.Bottom.IsBorderDefined)
        {
            IsSized = ResolveBorderWidth(borders.Top.LineWidth, cellAbove.CellFormat.Borders.Bottom.LineWidth, true, ref width);
            return width;
        }
        if (borders.Top.BorderType != BorderStyle.None)
        {
            IsSized = ResolveBorderWidth(borders.Top.LineWidth, tableBorders.Horizontal.LineWidth, true, ref width);
            return width;
        }
        if (!cellAbove.CellFormat.Borders.Bottom.IsBorderDefined)
        {
            width = tableBorders.Horizontal.LineWidth / 2f;
            return width;
        }
        if (tableBorders.Horizontal.LineWidth < cellAbove.CellFormat.Borders.Bottom.LineWidth)
        {
            width = cellAbove.CellFormat.Borders.Bottom.LineWidth / 2f;
            IsSized = true;
            return width;
        }
        width = tableBorders.Horizontal.LineWidth / 2f;
        IsSized = rowBorders.Horizontal.BorderType == BorderStyle.None && tableBorders.Horizontal.BorderType == BorderStyle.None;
        return width;
    }

    /// <summary>
    /// Returns half the width for the right edge, resolved against the next cell's left edge, and
    /// stores the comparison result in IsVerticalMergeStart.
    /// </summary>
    private float GetRightBorderWidth(int cellIndex, int lastCellIndex)
    {
        WelriTec.Documents.Borders borders = m_cell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = m_cell.OwnerRow.OwnerTable.TableFormat.Borders;
        // For a horizontal merge the right edge belongs to the last merged cell. With cellIndex 1,
        // cells 2 and 3 set to Continue and cell 4 not, mergeEnd is 4 and cell 3's borders are
        // used.
        int mergeEnd = GetHorizontalMergeEnd(cellIndex, lastCellIndex);
        if (mergeEnd - 1 > cellIndex)
        {
            borders = m_cell.OwnerRow.Cells[mergeEnd - 1].CellFormat.Borders;
        }
        float width = borders.Right.LineWidth / 2f;
        if (m_cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            if (borders.Right.BorderType != BorderStyle.None)
            {
                width = borders.Right.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Vertical.LineWidth / 2f;
            }
            return width;
        }
        // If the merge runs to the row end, mergeEnd is lastCellIndex + 1 and the outer right
        // border applies, just as for the last cell.
        if (cellIndex >= lastCellIndex || mergeEnd > lastCellIndex)
        {
            if (borders.Right.BorderType != BorderStyle.None)
            {
                width = borders.Right.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Right.LineWidth / 2f;
            }
            return width;
        }
        // The next cell sits at mergeEnd, or is the start of a vertical merge above it when this
        // cell continues one.
        TableCell nextCell = GetMergeStartCell(mergeEnd);
        // Unlike the left edge, a right edge with HasNoneStyle still takes part in the comparison.
        // On a tie, this cell's width is kept and the flag is false.
        if ((borders.Right.BorderType != BorderStyle.None || borders.Right.HasNoneStyle) && nextCell.CellFormat.Borders.Left.IsBorderDefined)
        {
            IsVerticalMergeStart = ResolveBorderWidth(borders.Right.LineWidth, nextCell.CellFormat.Borders.Left.LineWidth, false, ref width);
        }
        else if (borders.Right.BorderType != BorderStyle.None)
        {
            IsVerticalMergeStart = ResolveBorderWidth(borders.Right.LineWidth, tableBorders.Vertical.LineWidth, false, ref width);
        }
        else if (!nextCell.CellFormat.Borders.Left.IsBorderDefined)
        {
            // Neither edge is defined: the table's inner vertical border applies and the flag is
            // set true.
            width = tableBorders.Vertical.LineWidth / 2f;
            IsVerticalMergeStart = true;
        }
        else
        {
            IsVerticalMergeStart = ResolveBorderWidth(tableBorders.Vertical.LineWidth, nextCell.CellFormat.Borders.Left.LineWidth, false, ref width);
        }
        // The extra work below runs only for a Cleared right edge whose next cell was taken from
        // an earlier row.
        if (borders.Right.BorderType != BorderStyle.Cleared)
        {
            return width;
        }
        int nextRowIndex = (((ILayoutEntity)nextCell.OwnerRow).GetLayoutInfo() as LayoutInfo).GetIndex();
        int rowIndex = (((ILayoutEntity)m_cell.OwnerRow).GetLayoutInfo() as LayoutInfo).GetIndex();
        if (nextRowIndex >= rowIndex)
        {
            return width;
        }
        // When the next cell's left edge is also Cleared, that cell's layout is marked with
        // HasRightMerge.
        if (nextCell.CellFormat.Borders.Left.BorderType == BorderStyle.Cleared)
        {
            (((ILayoutEntity)nextCell).GetLayoutInfo() as CellLayout).HasRightMerge = true;
        }
        int nextCellIndex = (((ILayoutEntity)nextCell).GetLayoutInfo() as CellLayout).CellIndex;
        // A next cell at index 0 has no cell to its left, so nothing more is cleared.
        if (nextCellIndex <= 0)
        {
            return width;
        }
        // For each row from the next cell's row up to this row (this row excluded), the cell to
        // the left of the matched position has IsVerticalMergeStart cleared. With the next cell in
        // row 1 and this cell in row 3, rows 1 and 2 are touched.
        for (int i = nextRowIndex; i < rowIndex; i++)
        {
            int index = FindCellIndexByPosition(nextCell, nextCellIndex, i);
            if (index > 0)
            {
                (((ILayoutEntity)m_cell.OwnerRow.OwnerTable.Rows[i].Cells[index - 1]).GetLayoutInfo() as CellLayout).IsVerticalMergeStart = false;
            }
        }
        return width;
    }

    /// <summary>
    /// Returns half the width for the bottom edge, resolved against the row that ends this cell's
    /// vertical merge, and records the result in IsBorderUpdated.
    /// </summary>
    private float GetBottomBorderWidth(int cellIndex, int lastCellIndex, int rowIndex, int lastRowIndex)
    {
        WelriTec.Documents.Borders borders = m_cell.CellFormat.Borders;
        WelriTec.Documents.Borders tableBorders = m_cell.OwnerRow.OwnerTable.TableFormat.Borders;
        float width = borders.Bottom.LineWidth / 2f;
        if (m_cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            if (borders.Bottom.BorderType != BorderStyle.None)
            {
                width = borders.Bottom.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Horizontal.LineWidth / 2f;
            }
            return width;
        }
        // If every lower row continues the merge, this row's own index comes back and is then used
        // as the row below.
        int belowRowIndex = GetVerticalMergeEnd(cellIndex, rowIndex, lastRowIndex);
        // Only this cell's own row is tested, so a merge reaching the table's end still goes
        // through the neighbour comparison below.
        if (rowIndex >= lastRowIndex)
        {
            if (borders.Bottom.BorderType != BorderStyle.None)
            {
                width = borders.Bottom.LineWidth / 2f;
            }
            else
            {
                width = tableBorders.Bottom.LineWidth / 2f;
            }
            return width;
        }
        int belowCellIndex = FindCellIndexByPosition(m_cell, cellIndex, belowRowIndex);
        TableCell cellBelow = GetCellInRow(belowRowIndex);
        if (borders.Bottom.BorderType != BorderStyle.None && cellBelow.CellFormat.Borders.Top.IsBorderDefined)
        {
            IsBorderUpdated = ResolveBorderWidth(borders.Bottom.LineWidth, cellBelow.CellFormat.Borders.Top.LineWidth, false, ref width);
        }
        else if (borders.Bottom.BorderType != BorderStyle.None)
        {
            IsBorderUpdated = ResolveBorderWidth(borders.Bottom.LineWidth, tableBorders.Horizontal.LineWidth, false, ref width);
        }
        else if (cellBelow.CellFormat.Borders.Top.IsBorderDefined)
        {
            IsBorderUpdated = ResolveBorderWidth(tableBorders.Horizontal.LineWidth, cellBelow.CellFormat.Borders.Top.LineWidth, false, ref width);
        }
        else if (borders.Bottom.HasNoneStyle)
        {
            IsBorderUpdated = true;
            width = 0f;
        }
        else
        {
            width = tableBorders.Horizontal.LineWidth / 2f;
        }
        // A styled bottom edge overrides the flag from the cascade: the flag is then true only for
        // a Cleared edge.
        if (borders.Bottom.BorderType != BorderStyle.None)
        {
            IsBorderUpdated = borders.Bottom.BorderType == BorderStyle.Cleared;
        }
        // The flag is dropped again when the cell below, at the matched position, is narrower than
        // this cell.
        if (IsBorderUpdated && m_cell.OwnerRow.OwnerTable.Rows[belowRowIndex].Cells[belowCellIndex].Width < m_cell.Width && borders.Bottom.BorderType != BorderStyle.None)
        {
            IsBorderUpdated = false;
        }
        return width;
    }

    /// <summary>
    /// Returns the cell at cellIndex in this row unless this cell continues a vertical merge below
    /// the first row. In that case it returns the cell that starts the merge in the nearest row
    /// above, matched by offset. A row-above cell that neither starts nor continues a merge, or a
    /// failed search, falls back to this row.
    /// </summary>
    private TableCell GetMergeStartCell(int cellIndex)
    {
        int rowIndex = (((ILayoutEntity)m_cell.OwnerRow).GetLayoutInfo() as LayoutInfo).GetIndex();
        if (rowIndex <= 0 || m_cell.CellFormat.VerticalMerge != CellMerge.Continue)
        {
            return m_cell.OwnerRow.Cells[cellIndex];
        }
        int index = FindCellIndexByPosition(m_cell, cellIndex, rowIndex - 1);
        if (m_cell.OwnerRow.OwnerTable.Rows[rowIndex - 1].Cells[index].CellFormat.VerticalMerge != CellMerge.Continue)
        {
            if (m_cell.OwnerRow.OwnerTable.Rows[rowIndex - 1].Cells[index].CellFormat.VerticalMerge == CellMerge.Start)
            {
                return m_cell.OwnerRow.OwnerTable.Rows[rowIndex - 1].Cells[index];
            }
            return m_cell.OwnerRow.Cells[cellIndex];
        }
        for (int i = rowIndex - 1; i >= 0; i--)
        {
            index = FindCellIndexByPosition(m_cell, cellIndex, i);
            if (m_cell.OwnerRow.OwnerTable.Rows[i].Cells[index].CellFormat.VerticalMerge == CellMerge.Start)
            {
                return m_cell.OwnerRow.OwnerTable.Rows[i].Cells[index];
            }
        }
        return m_cell.OwnerRow.Cells[cellIndex];
    }

    /// <summary>
    /// Finds the cell in rowIndex at this cell's offset. If both that cell and its left neighbour
    /// continue a horizontal merge, it returns the nearest Start to the left. If the left neighbour
    /// is a Start and the matched cell is not, it returns the left neighbour.
    /// </summary>
    private TableCell GetCellInRow(int rowIndex)
    {
        int cellIndex = CellIndex;
        int index = FindCellIndexByPosition(m_cell, cellIndex, rowIndex);
        if (index <= 0)
        {
            return m_cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[index];
        }
        if (m_cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[index - 1].CellFormat.HorizontalMerge == CellMerge.Continue
            && m_cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[index].CellFormat.HorizontalMerge == CellMerge.Continue)
        {
            for (int i = index - 1; i >= 0; i--)
            {
                if (m_cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[i].CellFormat.HorizontalMerge == CellMerge.Start)
                {
                    return m_cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[i];
                }
            }
            return m_cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[index];
        }
        if (m_cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[index - 1].CellFormat.HorizontalMerge == CellMerge.Start
            && m_cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[index].CellFormat.HorizontalMerge != CellMerge.Start)
        {
            return m_cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[index - 1];
        }
        return m_cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[index];
    }

    /// <summary>
    /// Keeps the wider of two edge widths and writes half of it; returns true only when the other
    /// edge is strictly wider. For example, 1.5 against 3 writes 1.5 and returns true, and 2
    /// against 2 writes 1 and returns false.
    /// </summary>
    private bool ResolveBorderWidth(float width, float otherWidth, bool isLeading, ref float halfWidth)
    {
        if (width < otherWidth)
        {
            halfWidth = otherWidth / 2f;
            return true;
        }
        halfWidth = width / 2f;
        return false;
    }

    /// <summary>
    /// Sums the widths before cellIndex in the cell's own row, then walks the target row until the
    /// running sum reaches that offset. An exact boundary returns the cell starting there, except
    /// at the target row's last cell. Own widths 100, 50 with cellIndex 1 give offset 100: a target
    /// row 60, 40, 50 returns 2, and a row 120, 30 returns 0. An offset past the row's end returns
    /// 0.
    /// </summary>
    private int FindCellIndexByPosition(TableCell cell, int cellIndex, int rowIndex)
    {
        int result = 0;
        float offset = 0f;
        for (int i = 0; i < cellIndex; i++)
        {
            offset += cell.OwnerRow.Cells[i].Width;
        }
        float position = 0f;
        for (int j = 0; j < cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells.Count; j++)
        {
            position += cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[j].Width;
            if (offset == position)
            {
                if (j == cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells.Count - 1)
                {
                    return j;
                }
                return j + 1;
            }
            if (offset < position)
            {
                return j;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first index after cellIndex that is not a Continue. If all following cells
    /// continue the merge, it returns lastCellIndex + 1.
    /// </summary>
    private int GetHorizontalMergeEnd(int cellIndex, int lastCellIndex)
    {
        for (int i = cellIndex + 1; i < lastCellIndex + 1; i++)
        {
            if (m_cell.OwnerRow.Cells[i].CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                return i;
            }
        }
        return lastCellIndex + 1;
    }

    /// <summary>
    /// Scans lower rows by plain cell index rather than by offset; a row too short to hold that
    /// index ends the merge.
    /// </summary>
    private int GetVerticalMergeEnd(int cellIndex, int rowIndex, int lastRowIndex)
    {
        for (int i = rowIndex + 1; i < lastRowIndex + 1; i++)
        {
            if (cellIndex >= m_cell.OwnerRow.OwnerTable.Rows[i].Cells.Count)
            {
                return i;
            }
            if (m_cell.OwnerRow.OwnerTable.Rows[i].Cells[cellIndex].CellFormat.VerticalMerge != CellMerge.Continue)
            {
                return i;
            }
        }
        return rowIndex;
    }

    /// <summary>
    /// Uses the cell's own left padding unless it equals -0.05. In that case it takes the row's
    /// paddings when they hold key 1 or any value, else the table's by the same test, else 5.4.
    /// </summary>
    private float GetLeftPadding()
    {
        float left = m_cell.CellFormat.Paddings.Left;
        if (left == -0.05f)
        {
            if (m_cell.OwnerRow.RowFormat.Paddings.HasKey(1) || !m_cell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                left = m_cell.OwnerRow.RowFormat.Paddings.Left;
            }
            else if (m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(1) || !m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                left = m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.Left;
            }
            else
            {
                left = 5.4f;
            }
        }
        return left;
    }

    /// <summary>
    /// Same fallback chain as GetLeftPadding for the right side, tested with key 4.
    /// </summary>
    private float GetRightPadding()
    {
        float right = m_cell.CellFormat.Paddings.Right;
        if (right == -0.05f)
        {
            if (m_cell.OwnerRow.RowFormat.Paddings.HasKey(4) || !m_cell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                right = m_cell.OwnerRow.RowFormat.Paddings.Right;
            }
            else if (m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(4) || !m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                right = m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.Right;
            }
            else
            {
                right = 5.4f;
            }
        }
        return right;
    }

    private float GetTopPadding()
    {
        float top = m_cell.CellFormat.Paddings.Top;
        // Top also falls back when it is 0 and HasValue(2) reports no stored value, and its last
        // fallback is 0 rather than 5.4.
        if (top == -0.05f || (top == 0f && !m_cell.CellFormat.Paddings.HasValue(2)))
        {
            if (m_cell.OwnerRow.RowFormat.Paddings.HasKey(2) || !m_cell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                top = m_cell.OwnerRow.RowFormat.Paddings.Top;
            }
            else if (m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(2) || !m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                top = m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.Top;
            }
            else
            {
                top = 0f;
            }
        }
        // The result is raised to any larger resolved top among the row's other cells; own 0
        // against another cell's 3 gives 3.
        for (int i = 0; i < m_cell.OwnerRow.Cells.Count; i++)
        {
            if (CellIndex != i)
            {
                AdjustTopPadding(ref top, i);
            }
        }
        return top;
    }

    /// <summary>
    /// Resolves another cell's top padding through the same chain, reading that cell's row and
    /// table, and only ever raises top.
    /// </summary>
    private void AdjustTopPadding(ref float top, int cellIndex)
    {
        TableCell tableCell = m_cell.OwnerRow.Cells[cellIndex];
        float cellTop = tableCell.CellFormat.Paddings.Top;
        if (cellTop == -0.05f || (cellTop == 0f && !tableCell.CellFormat.Paddings.HasValue(2)))
        {
            if (tableCell.OwnerRow.RowFormat.Paddings.HasKey(2) || !tableCell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                cellTop = tableCell.OwnerRow.RowFormat.Paddings.Top;
            }
            else if (tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(2) || !tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                cellTop = tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Top;
            }
            else
            {
                cellTop = 0f;
            }
        }
        if (cellTop > top)
        {
            top = cellTop;
        }
    }

    /// <summary>
    /// Bottom counterpart of GetTopPadding, using key 3 and the same raise against every other cell
    /// in the row.
    /// </summary>
    private float GetBottomPadding()
    {
        float bottom = m_cell.CellFormat.Paddings.Bottom;
        if (bottom == -0.05f || (bottom == 0f && !m_cell.CellFormat.Paddings.HasValue(3)))
        {
            if (m_cell.OwnerRow.RowFormat.Paddings.HasKey(3) || !m_cell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                bottom = m_cell.OwnerRow.RowFormat.Paddings.Bottom;
            }
            else if (m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(3) || !m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                bottom = m_cell.OwnerRow.OwnerTable.TableFormat.Paddings.Bottom;
            }
            else
            {
                bottom = 0f;
            }
        }
        for (int i = 0; i < m_cell.OwnerRow.Cells.Count; i++)
        {
            if (CellIndex != i)
            {
                AdjustBottomPadding(ref bottom, i);
            }
        }
        return bottom;
    }

    /// <summary>
    /// Bottom counterpart of AdjustTopPadding; it only ever raises bottom.
    /// </summary>
    private void AdjustBottomPadding(ref float bottom, int cellIndex)
    {
        TableCell tableCell = m_cell.OwnerRow.Cells[cellIndex];
        float cellBottom = tableCell.CellFormat.Paddings.Bottom;
        if (cellBottom == -0.05f || (cellBottom == 0f && !tableCell.CellFormat.Paddings.HasValue(3)))
        {
            if (tableCell.OwnerRow.RowFormat.Paddings.HasKey(3) || !tableCell.OwnerRow.RowFormat.Paddings.IsEmpty)
            {
                cellBottom = tableCell.OwnerRow.RowFormat.Paddings.Bottom;
            }
            else if (tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.HasKey(3) || !tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty)
            {
                cellBottom = tableCell.OwnerRow.OwnerTable.TableFormat.Paddings.Bottom;
            }
            else
            {
                cellBottom = 0f;
            }
        }
        if (cellBottom > bottom)
        {
            bottom = cellBottom;
        }
    }
}

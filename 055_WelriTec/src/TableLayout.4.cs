/*
 * Lays out table rows, framed tables and repeated header rows. KeepRowsWithNext trims a row count
 * back past rows that keep with the next. ComputeFrameBounds and ArrangeFrameCells size
 * ContentContainer from its row and cell boxes. ProcessTableRows hands leading header rows to
 * LayoutRow, which rebuilds a row box and runs row layout and page splitting. The fields
 * rowsPending, lastIndex and firstIndex carry the header-repeat state from one call to the next.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Linq;

internal partial class TableLayout : LayoutBase
{
	/// <summary>
	/// Shrinks rowCount so that it leaves out a trailing run of rows whose first cell's first
	/// paragraph has KeepFollow set. Example: rowCount 5, with rows 3 and 4 keeping with next and
	/// row 2 not, gives 3. If every counted row keeps with next, the result is 0.
	/// </summary>
	private void KeepRowsWithNext(Table targetTable, ref int rowCount)
	{
		// An out-of-range count leaves rowCount untouched, which also keeps the Rows index below
		// in range.
		if (rowCount < 1 || targetTable.Rows.Count < rowCount)
		{
			return;
		}
		int index = rowCount - 1;
		while (index >= 0)
		{
			TableRow tableRow = targetTable.Rows[index];
			// A row with no cells, or whose first cell has no paragraphs, stops the walk as if it
			// did not keep with next.
			if (tableRow.Cells.Count <= 0 || tableRow.Cells[0].Paragraphs.Count <= 0 || !tableRow.Cells[0].Paragraphs[0].Format.KeepFollow)
			{
				break;
			}
			rowCount--;
			index--;
		}
	}

    /// <summary>
    /// Follows the last child at each level down to the deepest last box and reports whether that
    /// box's key is a page break. A null box gives false.
    /// </summary>
    private bool ContainsPageBreak(LayoutBox box)
    {
        if (box == null)
        {
            return false;
        }
        LayoutBox current = box;
        while (current.ᜆ().Count > 0)
        {
            current = current.ᜆ()[current.ᜆ().Count - 1];
        }
        return current.ᜑ() is Break && (current.ᜑ() as Break).BreakType == BreakType.PageBreak;
    }

    /// <summary>
    /// Resizes ContentContainer while keeping its location. The box grows to span at least the row
    /// box plus the owner's offsets, or takes a fixed frame height.
    /// </summary>
    private void ComputeFrameBounds(LayoutBase owner)
    {
        RectangleF containerBounds = this.ContentContainer.ᜐ();
        RectangleF rowBounds = this.RowLayout.ᜐ();
        double rightOffset;
        // When boe is set, no owner offsets are added to the right or bottom edge.
        if (this.boe)
        {
            rightOffset = 0.0;
        }
        else
        {
            rightOffset = owner.bop();
        }
        double bottomOffset;
        if (this.boe)
        {
            bottomOffset = 0.0;
        }
        else
        {
            bottomOffset = owner.ᜠ();
        }
        SizeF size = rowBounds.Size;
        // Example: a container right of 110, a row right of 120 and an offset of 5 give a right of
        // 125. With a container left of 10, the width becomes 115.
        double right = System.Math.Max((double)rowBounds.Right + rightOffset, (double)containerBounds.Right);
        // Only a framed table with a non-auto height rule and a nonzero frame height reaches this
        // branch. Every other case takes the growing bottom below.
        if (owner.ᜡ() is TableCell && (owner.ᜡ() as TableCell).OwnerRow.OwnerTable.IsFrame && (owner.ᜡ() as TableCell).OwnerRow.OwnerTable.FrameFormat.FrameHeightRule != FrameSizeRule.Auto && (owner.ᜡ() as TableCell).OwnerRow.OwnerTable.FrameFormat.FrameHeight != 0)
        {
            float frameHeightEx = (owner.ᜡ() as TableCell).OwnerRow.OwnerTable.FrameFormat.FrameHeightEx;
            double bottom = 0.0;
            FrameSizeRule frameHeightRule = (owner.ᜡ() as TableCell).OwnerRow.OwnerTable.FrameFormat.FrameHeightRule;
            if (frameHeightRule == FrameSizeRule.AtLeast)
            {
                // AtLeast matches the default path: the bottom only grows to cover the row.
                bottom = System.Math.Max((double)rowBounds.Bottom + bottomOffset, (double)containerBounds.Bottom);
            }
            else if (frameHeightRule == FrameSizeRule.Exact)
            {
                // For an exact rule the bottom is the container top plus the frame height, so
                // the height equals frameHeightEx. With a frame height
                // of 100 and a top of 20, the height is 100.
                bottom = (double)containerBounds.Top + (double)frameHeightEx;
            }
            size = new SizeF((float)(right - (double)containerBounds.Left), (float)(bottom - (double)containerBounds.Top));
        }
        else
        {
            double bottom = System.Math.Max((double)rowBounds.Bottom + bottomOffset, (double)containerBounds.Bottom);
            size = new SizeF((float)(right - (double)containerBounds.Left), (float)(bottom - (double)containerBounds.Top));
        }
        this.ContentContainer.ᜀ(new RectangleF(containerBounds.Location, size));
    }

    /// <summary>
    /// With no header rows pending, it only advances lastIndex. Otherwise it lays out each leading
    /// header row of the parent table in order and clears rowsPending at the first body row. It
    /// also clears rowsPending at once when the row at lastIndex is null or is itself a header.
    /// </summary>
    private void ProcessTableRows()
    {
        if (!this.rowsPending)
        {
            this.lastIndex++;
            return;
        }
        // ParentContext must be a Table here, and lastIndex must be a valid row index.
        Table parentTable = this.ParentContext as Table;
        TableRow tableRow = parentTable.Rows[this.lastIndex];
        if (tableRow == null || tableRow.IsHeader)
        {
            this.rowsPending = false;
            return;
        }
        for (int i = 0; i < parentTable.Rows.Count; i++)
        {
            TableRow row = parentTable.Rows[i];
            if (!row.IsHeader)
            {
                this.rowsPending = false;
                return;
            }
            this.LayoutRow(row);
        }
    }

    /// <summary>
    /// Lays out one header row again as a fresh box at bof's location. If the firstIndex counter
    /// has caught up with lastIndex, it steps lastIndex past the row instead.
    /// </summary>
    private void LayoutRow(TableRow headerRow)
    {
        if (!headerRow.IsHeader)
        {
            return;
        }
        this.firstIndex++;
        if (this.lastIndex == this.firstIndex)
        {
            this.lastIndex++;
            return;
        }
        // The new box starts with zero size; the row layout that follows sizes it.
        this.ContentContainer = new LayoutBox(this.ParentContext.ᜀ(this.CellIndex));
        this.ContentContainer.ᜀ(new RectangleF(this.bof.ᜆ().Location, default(SizeF)));
        int cellPosition = 0;
        while (cellPosition < (this.ContentContainer.ᜑ() as TableRow).Cells.Count)
        {
            int itemPosition = 0;
            while (itemPosition < (this.ContentContainer.ᜑ() as TableRow).Cells[cellPosition].Items.Count)
            {
                Paragraph paragraph = (this.ContentContainer.ᜑ() as TableRow).Cells[cellPosition].Items[itemPosition] as Paragraph;
                if (paragraph != null)
                {
                    // Each text range gets TextToSplit reset to its whole Text before the row is
                    // laid out again.
                    for (int i = 0; i < paragraph.Items.Count; i++)
                    {
                        if (paragraph.Items[i] is TextRange)
                        {
                            (paragraph.Items[i] as TextRange).TextToSplit = (paragraph.Items[i] as TextRange).Text;
                        }
                    }
                }
                itemPosition++;
            }
            cellPosition++;
        }
        // Row layout runs before page splitting, and cellIndex is reset afterwards.
        this.PrepareTableRowLayout();
        this.SplitTableAcrossPages();
        this.cellIndex = -1;
        TableRow nextRow = headerRow.NextSibling as TableRow;
        // Header repetition stops once the following sibling is missing or is not a header row.
        if (nextRow == null || !nextRow.IsHeader)
        {
            this.rowsPending = false;
        }
    }

    /// <summary>
    /// Sets ContentContainer's height from its child cell boxes, the rowHeights table and the
    /// container's own key data. The width comes from bof when that width is positive.
    /// </summary>
    private void ArrangeFrameCells()
    {
        RectangleF bounds = this.ContentContainer.ᜐ();
        this.ContentContainer.ᜑ();
        double maxExtent = 0.0;
        for (int i = 0; i < this.ContentContainer.ᜆ().Count; i++)
        {
            LayoutBox cellBox = this.ContentContainer.ᜆ()[i];
            sprṖ cellInfo = cellBox.ᜑ().ᜀ() as sprṖ;
            bool cellFlag = cellInfo.axu();
            bool nextCellFlag = false;
            maxExtent = System.Math.Max(maxExtent, ((spr᷃)cellBox.ᜑ().ᜀ()).ᜀ().ᜃ() + ((spr᷃)cellBox.ᜑ().ᜀ()).ᜀ().ᜆ());
            // The lookup in the next row is skipped when CellIndex equals ParentContext.ᜃ() minus
            // one.
            if (this.CellIndex != this.ParentContext.ᜃ() - 1)
            {
                int column = this.FindMatchingColumn(this.CellIndex, i);
                CellNode nextCell = this.ParentContext.ᜀ(this.CellIndex + 1, column);
                if (nextCell != null)
                {
                    nextCellFlag = (((LayoutKey)nextCell).ᜀ() as sprṖ).axu();
                }
            }
            // A flagged cell raises the height to its row height only when the aligned cell below
            // is not flagged too.
            if ((cellFlag || cellInfo.axt()) && !nextCellFlag)
            {
                int heightIndex = i;
                if (this.CellIndex > 0 && this.bod.ᜆ().Count > 0)
                {
                    // Past the first row, when bod holds children, the height index comes from
                    // FindMergeStartRow by the cell's X position rather than from i.
                    heightIndex = this.FindMergeStartRow(cellBox.ᜐ().X, i);
                }
                bounds.Height = (float)System.Math.Max(this.rowHeights[heightIndex], (double)bounds.Height);
            }
        }
        sprṖ containerInfo = this.ContentContainer.ᜑ().ᜀ() as sprṖ;
        double contentHeight = containerInfo.axy();
        if (!containerInfo.axr())
        {
            contentHeight += (float)maxExtent;
        }
        if (this.bof.ᜆ().Width > 0f)
        {
            bounds.Width = this.bof.ᜆ().Width;
        }
        // Height is chosen in this order: a positive contentHeight when axr holds. For ᝁ,
        // contentHeight, plus a measured mark string in the first cell's break font when axy is
        // zero. Otherwise, the tallest qualifying child or contentHeight.
        if (containerInfo.axr() && contentHeight > 0.0)
        {
            bounds.Height = (float)contentHeight;
        }
        else if (containerInfo.ᝁ())
        {
            if (containerInfo.axy() != 0.0)
            {
                bounds.Height = (float)contentHeight;
            }
            else
            {
                SizeF markSize = this.bon().ᜁ(ColumnCollection.b("┄", 17), this.table.Rows[this.CellIndex].Cells[0].LastParagraph.BreakCharacterFormat.Font, (StringFormat)null);
                bounds.Height = (float)contentHeight + markSize.Height;
            }
        }
        else
        {
            bool hasFlaggedCell = false;
            for (int j = 0; j < this.ContentContainer.ᜆ().Count; j++)
            {
                if (this.ContentContainer.ᜆ()[j].ᜑ().ᜀ().ᜊ())
                {
                    hasFlaggedCell = true;
                    break;
                }
            }
            if (!hasFlaggedCell)
            {
                bounds.Height = (float)System.Math.Max((double)bounds.Height, contentHeight);
            }
            else
            {
                // Only unflagged, vertically unmerged children backed by a TableCell, directly or
                // through a CellLayout, count toward maxHeight.
                float maxHeight = 0f;
                for (int k = 0; k < this.ContentContainer.ᜆ().Count; k++)
                {
                    float height = this.ContentContainer.ᜆ()[k].ᜐ().Height;
                    LayoutKey key = this.ContentContainer.ᜆ()[k].ᜑ();
                    TableCell tableCell;
                    if (key is TableCell)
                    {
                        tableCell = key as TableCell;
                    }
                    else if (key is CellLayout && (key as CellLayout).ᜁ() is TableCell)
                    {
                        tableCell = (key as CellLayout).ᜁ() as TableCell;
                    }
                    else
                    {
                        tableCell = null;
                    }
                    if (!key.ᜀ().ᜊ() && maxHeight < height && tableCell != null && tableCell.CellFormat.VerticalMerge == CellMerge.None)
                    {
                        maxHeight = height;
                    }
                }
                bounds.Height = (float)System.Math.Max((double)maxHeight, contentHeight);
            }
            // Fit-shape-to-text overrides the height chosen above with the row layout height plus
            // maxExtent.
            if (this.table.TextBoxFormat != null && this.table.TextBoxFormat.IsFitShapeToText)
            {
                bounds.Height = this.RowLayout.ᜐ().Height + (float)maxExtent;
            }
        }
        this.ContentContainer.ᜀ(bounds);
    }

    /// <summary>
    /// Maps a cell in row rowIndex to the cell in the next row whose span covers its left edge,
    /// using cumulative LayoutWidth. Example: widths 30,40 with columnIndex 1 give an edge at 30. A
    /// next row of 20,20,30 first passes 30 at index 1, so the result is 1. An exact edge match
    /// returns the following cell, or the same cell if it is the last; no match returns 0.
    /// </summary>
    private int FindMatchingColumn(int rowIndex, int columnIndex)
    {
        int result = 0;
        float nextRowWidth = 0f;
        float currentRowWidth = 0f;
        for (int i = 0; i < columnIndex; i++)
        {
            currentRowWidth += (this.ParentContext as Table).Rows[rowIndex].Cells[i].LayoutWidth;
        }
        for (int i = 0; i < (this.ParentContext as Table).Rows[rowIndex + 1].Cells.Count; i++)
        {
            nextRowWidth += (this.ParentContext as Table).Rows[rowIndex + 1].Cells[i].LayoutWidth;
            if (currentRowWidth < nextRowWidth)
            {
                result = i;
                break;
            }
            if (currentRowWidth == nextRowWidth)
            {
                if (i != (this.ParentContext as Table).Rows[rowIndex + 1].Cells.Count - 1)
                {
                    result = i + 1;
                }
                else
                {
                    result = i;
                }
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Lays out the cells and then the row heights from startIndex, in that order. Nothing happens
    /// when startIndex is not below the number of ContentContainer children.
    /// </summary>
    private void LayoutRowsFrom(int startIndex)
    {
        if (startIndex < this.ContentContainer.ᜆ().Count)
        {
            this.LayoutRowCells(startIndex);
            this.LayoutRowHeights(startIndex);
        }
    }
}

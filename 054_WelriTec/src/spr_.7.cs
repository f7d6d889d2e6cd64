/*
 * Draws one table cell's four edge borders and its two diagonals. Each edge's Border comes from
 * the cell's own borders first, then falls back to the row's borders (when the row carries its own
 * table-property overrides with something set) or else the table's borders. Which edges to skip
 * for merged cells is worked out by scanning the merged cells to the right and in the rows below.
 * When the section aligns borders with page edges, drawing is clipped for the whole call and the
 * clip is undone at the end. Each drawn edge writes its line width back onto the cell's layout
 * info.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
internal partial class spr᪼ : RendererBase, IDisposable
{
	/// <summary>
	/// Draws the borders of a table cell.
	/// </summary>
	internal virtual void ᜁ(TableCell cell, spr᪃ cellLayout)
	{
		// An empty rectangle ends the call before any clipping is set up, so nothing needs
		// restoring.
		RectangleF cellBounds = cellLayout.dpv();
		if (cellBounds.IsEmpty)
			return;
		Borders cellBorders = cell.CellFormat.Borders;
		RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
		// Row-level borders win only if the row has its own property exception and those borders
		// are not NoBorder or carry an explicit type.
		Borders rowBorders;
		if (cell.OwnerRow.HasTblPrEx &&
			(!cell.OwnerRow.RowFormat.Borders.NoBorder || cell.OwnerRow.RowFormat.Borders.HasBorderTypeValue))
			rowBorders = cell.OwnerRow.RowFormat.Borders;
		else
			rowBorders = tableFormat.Borders;
		spr᪃ ownerLayout = ᜀ(cellLayout);
		spr᪃ parentLayout = ownerLayout.ᜃ();
		Section section = cell.ᝎ();
		bool alignBordersAndEdges = section.PageSetup.AlignBordersAndEdges;
		GraphicsState savedState = null;
		if (alignBordersAndEdges)
		{	// clip the drawing to the page edges
			ᜀ(section, cellLayout);
			// float.MinValue marks the fields as unset, so the clip then falls back to a range
			// from -1 to the width of ᜂ() plus 1.
			float clipLeft = lastPageWidth == float.MinValue ? -1f : lastPageWidth;
			float clipRight = lastPageHeight == float.MinValue ? ᜂ().Width + 1f : lastPageHeight;
			RectangleF clipRect = new RectangleF(clipLeft, -1f, clipRight - clipLeft, ᜂ().Height);
			// The clip goes through one of two paths; the restore block at the end must take the
			// same branch.
			if (byr())
			{
				ᜍ().ᜀ();
				ᜍ().ᜀ(clipRect);
			}
			else
			{
				savedState = ᜐ().Save();
				ᜐ().SetClip(clipRect);
			}
		}

		Border bottomBorder = null;
		bool hasBottomBorder = false;
		bool drawLeftPerRow = false;
		bool drawRightPerRow = false;
		bool hasCellSpacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f;
		int cellIndex = (((LayoutElement2)cell).GetLayoutInfo() as CellLayout).ColumnIndex;
		int rowIndex = (((LayoutElement2)cell.OwnerRow).GetLayoutInfo() as CellLayoutInfo).Index();
		// Trailing Continue cells are not counted as columns. For example, with 5 cells where
		// cells 3 and 4 are Continue, the loop steps down from 4 and stops at 2, so lastCellIndex
		// is 2.
		int lastCellIndex = cell.OwnerRow.Cells.Count - 1;
		if (cell.OwnerRow.Cells[lastCellIndex].CellFormat.HorizontalMerge == CellMerge.Continue)
		{	// skip trailing horizontally merged cells
			for (int mergeIndex = lastCellIndex; mergeIndex >= 0; mergeIndex--)
			{
				if (cell.OwnerRow.Cells[mergeIndex].CellFormat.HorizontalMerge != CellMerge.Continue)
					break;
				lastCellIndex--;
			}
		}

		int lastRowIndex = cell.OwnerRow.OwnerTable.Rows.Count - 1;
		int nextCellIndex = cellIndex;
		int lastMergedRowIndex = rowIndex;
		// If cellIndex is 1, cell 2 is Continue and cell 3 is not, nextCellIndex becomes 3. If no
		// such cell exists, it stays equal to cellIndex.
		int spanEnd = cellIndex + 1;
		while (spanEnd < lastCellIndex + 1)
		{	// find the cell after the one this cell spans over
			if (cell.OwnerRow.Cells[spanEnd].CellFormat.HorizontalMerge != CellMerge.Continue)
			{
				nextCellIndex = spanEnd;
				break;
			}
			spanEnd++;
		}

		// The scan stops at the first row whose matching cell is out of range or not a vertical
		// Continue, and lastMergedRowIndex records that row. If every remaining row continues, it
		// keeps rowIndex.
		for (int rowCursor = rowIndex + 1; rowCursor < lastRowIndex + 1; rowCursor++)
		{	// walk the vertically merged cells below
			TableRow mergedRow = cell.OwnerRow.OwnerTable.Rows[rowCursor];
			// The result is used as this cell's column position within the row being scanned.
			int mergedCellIndex = ᜀ(cell, cellIndex, rowCursor);
			if (mergedCellIndex >= mergedRow.Cells.Count)
			{
				lastMergedRowIndex = rowCursor;
				break;
			}
			TableCell mergedCell = mergedRow.Cells[mergedCellIndex];
			if (mergedCell.CellFormat.VerticalMerge != CellMerge.Continue)
			{
				lastMergedRowIndex = rowCursor;
				break;
			}
			// A cleared right edge on the neighbour in any merged row forces the left border to be
			// drawn per row segment.
			if (mergedCellIndex > 0 &&
				mergedRow.Cells[mergedCellIndex - 1].CellFormat.Borders.Right.BorderType == BorderStyle.Cleared)
				drawLeftPerRow = true;
			if (mergedCellIndex < mergedRow.Cells.Count - 1)
			{
				BorderStyle rightStyle = mergedCell.CellFormat.Borders.Right.BorderType;
				if ((rightStyle == BorderStyle.None || rightStyle == BorderStyle.Cleared) &&
					(mergedRow.Cells[mergedCellIndex + 1].CellFormat.Borders.Left.BorderType == BorderStyle.None ||
					mergedRow.Cells[mergedCellIndex + 1].CellFormat.Borders.Left.BorderType == BorderStyle.Cleared))
					drawRightPerRow = true;
			}
			// bottomBorder ends up holding the value from the last continuing row. On the table's
			// final row, a None bottom falls back to the row-level bottom.
			if (mergedCell.CellFormat.Borders.Bottom.BorderType == BorderStyle.None && rowCursor == lastRowIndex)
				bottomBorder = rowBorders.Bottom;
			else
				bottomBorder = mergedCell.CellFormat.Borders.Bottom;
			hasBottomBorder = true;
		}

		Border nextCellLeft = cell.OwnerRow.Cells[nextCellIndex].CellFormat.Borders.Left;
		CellLayoutInfo cellRenderInfo = cellLayout.dpy().GetLayoutInfo() as CellLayoutInfo;
		CellLayout cellInfo = cellLayout.dpy().GetLayoutInfo() as CellLayout;
		bool isSplitted = (parentLayout.dpy() as i).ᜁ().IsSplitted;
		bool isFirstFragment = (ownerLayout.dpy().GetLayoutInfo() as CellLayoutInfo).IsFirstRow();
		bool isLastFragment = (ownerLayout.dpy().GetLayoutInfo() as CellLayoutInfo).IsLastRow();
		bool skipTop = cellInfo.IsMergedWithPrevious && (!isFirstFragment || !isSplitted);
		bool skipBottom = cellInfo.IsSpanStart && (!isLastFragment || isFirstFragment || !isSplitted);
		bool skipLeft = cellInfo.IsHorizontalMergeStart;
		bool skipRight = cellInfo.IsVerticalMergeStart;
		skipRight &= nextCellLeft.BorderType != BorderStyle.Cleared;
		if (nextCellIndex == cellIndex)
			skipRight = false;

		// A bottom skipped for a span is restored when no row continued the merge, or when the
		// cell below has a cleared top while the merged bottom is visible.
		if (skipBottom && hasBottomBorder)
		{
			if (lastMergedRowIndex == rowIndex)
				skipBottom = false;
			else
			{
				int belowCellIndex = ᜀ(cell, cellIndex, lastMergedRowIndex);
				if (cell.OwnerRow.OwnerTable.Rows[lastMergedRowIndex].Cells[belowCellIndex].CellFormat.Borders.Top.BorderType == BorderStyle.Cleared &&
					bottomBorder.BorderType != BorderStyle.None)
					skipBottom = false;
			}
		}
		// If the cell's own bottom is None or Cleared, the skip survives only when the merged
		// bottom is also None or Cleared.
		if (skipBottom && hasBottomBorder &&
			(cellBorders.Bottom.BorderType == BorderStyle.None || cellBorders.Bottom.BorderType == BorderStyle.Cleared))
			skipBottom = bottomBorder.BorderType == BorderStyle.None || bottomBorder.BorderType == BorderStyle.Cleared;

		// The right side is cut back to the value from cellLayout.ᜍ(), and the right border is
		// then suppressed. For example, a rectangle at x 10 with width 100 and a value of 90 ends
		// with width 80.
		if (cellLayout.dpt() == BookmarkStart.b(@"", 14) && cellBounds.Width > 0f)
		{	// clip to the maximum width as calculated
			cellBounds.Width = cellBounds.Width - (cellBounds.Right - cellLayout.ᜍ());
			skipRight = true;
		}

		if (!skipLeft)
		{
			Border leftBorder;
			// The cell's own edge wins unless it is None and EqualsDefined. Otherwise the first
			// column takes the row's Left edge (or Vertical when cells are spaced), and inner
			// columns take the cell's Vertical, then the row's Vertical.
			if (cellBorders.Left.BorderType != BorderStyle.None || !cellBorders.Left.EqualsDefined)
				leftBorder = cellBorders.Left;
			else if (cellIndex == 0)
				leftBorder = hasCellSpacing ? rowBorders.Vertical : rowBorders.Left;
			else
				leftBorder = cellBorders.Vertical.BorderType != BorderStyle.None ? cellBorders.Vertical : rowBorders.Vertical;
			if (leftBorder.BorderType != BorderStyle.None)
			{
				// Each rectangle from cellLayout.ᜐ() is taken as one row's slice of the merged
				// cell, counted from rowIndex.
				if (cell.CellFormat.VerticalMerge == CellMerge.Start && drawLeftPerRow && cellIndex > 0 && cellLayout.ᜐ().Count > 0)
				{	// draw the left border row by row
					int segmentRowIndex = rowIndex;
					Table table = cell.OwnerRow.OwnerTable;
					int segmentCount = cellLayout.ᜐ().Count;
					// Each segment maps to the next table row, so the row index rises by one per
					// segment.
					for (int segment = 0; segment < segmentCount; segment++)
					{
						int segmentCellIndex = ᜀ(cell, cellIndex, segmentRowIndex);
						TableRow segmentRow = table.Rows[segmentRowIndex];
						_ = segmentRow.Cells[segmentCellIndex - 1];
						RectangleF segmentBounds = cellLayout.ᜐ()[segment];
						ᜀ(leftBorder, new PointF(segmentBounds.Left, segmentBounds.Top), new PointF(segmentBounds.Left, segmentBounds.Bottom));
						segmentRowIndex++;
					}
				}
				else
				{
					ᜀ(leftBorder, new PointF(cellBounds.Left, cellBounds.Top), new PointF(cellBounds.Left, cellBounds.Bottom));
				}
				// Only a CellLayout result receives the drawn edge's width and flag; other layout
				// info types are left untouched.
				if (cellRenderInfo is CellLayout)
				{
					(cellRenderInfo as CellLayout).PaddingTop = leftBorder.LineWidth;
					(cellRenderInfo as CellLayout).IsBorderCollapsed = true;
				}
			}
		}

		if (!skipTop)
		{
			Border topBorder;
			// A top edge counts as outer on the table's first row, or on the first fragment of a
			// split row.
			if (cellBorders.Top.BorderType != BorderStyle.None || !cellBorders.Top.EqualsDefined)
				topBorder = cellBorders.Top;
			else if (rowIndex == 0 || (isSplitted && isFirstFragment))
				topBorder = hasCellSpacing ? rowBorders.Horizontal : rowBorders.Top;
			else
				topBorder = cellBorders.Horizontal.BorderType != BorderStyle.None ? cellBorders.Horizontal : rowBorders.Horizontal;
			if (topBorder.BorderType != BorderStyle.None)
			{
				ᜀ(topBorder, new PointF(cellBounds.Left, cellBounds.Top), new PointF(cellBounds.Right, cellBounds.Top));
				if (cellRenderInfo is CellLayout)
				{
					(cellRenderInfo as CellLayout).PaddingLeft = topBorder.LineWidth;
					(cellRenderInfo as CellLayout).IsVerticalMergeContinue = true;
				}
			}
		}

		if (!skipRight)
		{
			Border rightBorder;
			// The outer test compares against lastCellIndex, so a cell followed only by trailing
			// Continue cells gets the row's Right edge.
			if (cellBorders.Right.BorderType != BorderStyle.None || !cellBorders.Right.EqualsDefined)
				rightBorder = cellBorders.Right;
			else if (cellIndex == lastCellIndex)
				rightBorder = hasCellSpacing ? rowBorders.Vertical : rowBorders.Right;
			else
				rightBorder = cellBorders.Vertical.BorderType != BorderStyle.None ? cellBorders.Vertical : rowBorders.Vertical;
			if (rightBorder.BorderType != BorderStyle.None)
			{
				// Per-row drawing applies only to a vertical merge start, when some merged row had
				// no visible right or left edge between this cell and its neighbour.
				if (cell.CellFormat.VerticalMerge == CellMerge.Start && drawRightPerRow && cellIndex != lastCellIndex && cellLayout.ᜐ().Count > 0)
				{	// draw the right border row by row
					int segmentRowIndex = rowIndex;
					int segmentCount = cellLayout.ᜐ().Count;
					for (int segment = 0; segment < segmentCount; segment++)
					{
						int segmentCellIndex = ᜀ(cell, cellIndex, segmentRowIndex);
						TableRow segmentRow = cell.OwnerRow.OwnerTable.Rows[segmentRowIndex];
						BorderStyle nextLeftStyle = segmentRow.Cells[segmentCellIndex + 1].CellFormat.Borders.Left.BorderType;
						bool nextLeftVisible = nextLeftStyle != BorderStyle.Cleared && nextLeftStyle != BorderStyle.None;
						// A segment is drawn when the neighbour's left edge in that row is
						// visible, or when the border is the Vertical one.
						if (nextLeftVisible || rightBorder.BorderPosition == Border.BorderPositions.Vertical)
						{
							RectangleF segmentBounds = cellLayout.ᜐ()[segment];
							ᜀ(rightBorder, new PointF(segmentBounds.Right, segmentBounds.Top), new PointF(segmentBounds.Right, segmentBounds.Bottom));
						}
						segmentRowIndex++;
					}
				}
				else
				{
					ᜀ(rightBorder, new PointF(cellBounds.Right, cellBounds.Top), new PointF(cellBounds.Right, cellBounds.Bottom));
				}
				if (cellRenderInfo is CellLayout)
				{
					(cellRenderInfo as CellLayout).PaddingBottom = rightBorder.LineWidth;
					(cellRenderInfo as CellLayout).IsBordersResolved = true;
				}
			}
		}

		if (!skipBottom)
		{
			// A merged cell uses the bottom border from its last continuing row instead of its
			// own.
			Border cellBottom = hasBottomBorder ? bottomBorder : cellBorders.Bottom;
			Border bottomToDraw;
			// The bottom falls back to the outer edge on the last row, on the last fragment of a
			// split row, or when ᜀ(cell, rowIndex) returns true.
			if (cellBottom.BorderType != BorderStyle.None || !cellBottom.EqualsDefined)
				bottomToDraw = cellBottom;
			else if (rowIndex == lastRowIndex || (isSplitted && !isFirstFragment && isLastFragment) || ᜀ(cell, rowIndex))
				bottomToDraw = hasCellSpacing ? rowBorders.Horizontal : rowBorders.Bottom;
			else
				bottomToDraw = cellBorders.Horizontal.BorderType != BorderStyle.None ? cellBorders.Horizontal : rowBorders.Horizontal;
			if (bottomToDraw.BorderType != BorderStyle.None)
			{
				ᜀ(bottomToDraw, new PointF(cellBounds.Left, cellBounds.Bottom), new PointF(cellBounds.Right, cellBounds.Bottom));
				if (cellRenderInfo is CellLayout)
				{
					(cellRenderInfo as CellLayout).PaddingRight = bottomToDraw.LineWidth;
					(cellRenderInfo as CellLayout).IsHorizontalMergeContinue = true;
				}
			}
		}

		// Diagonals are not affected by any merge skip; a None on the cell falls back to the
		// row-level diagonal.
		Border diagonalDown = cellBorders.DiagonalDown.BorderType != BorderStyle.None ? cellBorders.DiagonalDown : rowBorders.DiagonalDown;
		if (diagonalDown.BorderType != BorderStyle.None)
			ᜀ(diagonalDown, new PointF(cellBounds.Left, cellBounds.Top), new PointF(cellBounds.Right, cellBounds.Bottom));
		Border diagonalUp = cellBorders.DiagonalUp.BorderType != BorderStyle.None ? cellBorders.DiagonalUp : rowBorders.DiagonalUp;
		if (diagonalUp.BorderType != BorderStyle.None)
			ᜀ(diagonalUp, new PointF(cellBounds.Left, cellBounds.Bottom), new PointF(cellBounds.Right, cellBounds.Top));

		// savedState is set only in the non-byr() branch, so the null check guards against
		// restoring a state that was never saved.
		if (alignBordersAndEdges)
		{	// restore the clipping state
			if (byr())
			{
				ᜍ().ᜄ();
				ᜍ().ᜃ();
			}
			else if (savedState != null)
			{
				ᜐ().ResetClip();
				ᜐ().Restore(savedState);
			}
		}
	}
}

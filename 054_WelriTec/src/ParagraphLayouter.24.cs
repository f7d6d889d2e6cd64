/*
 * Draws the border lines of one table cell's layout block. Each side's border comes from the
 * cell's own format, with the row's exception borders or the table's borders as fallback. Merge
 * and row-split state decides which sides are skipped, and the remaining edges and both diagonals
 * are drawn through DrawBorderSegment. When the section aligns borders with page edges, drawing is
 * clipped horizontally to bounds from MeasureMarginSpace and the clip is undone at the end. After
 * a side is drawn, its line width and a flag are written onto the owner's layout info when that
 * info is a CellLayout.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
	internal virtual void ApplyBorders(TableCell cell, LayoutBlock block)
	{
		// Returning here, before any clip is set, means there is nothing to restore.
		RectangleF bounds = block.Bounds();
		if (bounds.IsEmpty)
			return;

		Borders cellBorders = cell.CellFormat.Borders;
		RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
		Borders outerBorders;
		// Row-level borders replace the table's only when the row has table-property exceptions
		// and its borders are either present or carry an explicit border type.
		if (cell.OwnerRow.HasTblPrEx
			&& (!cell.OwnerRow.RowFormat.Borders.NoBorder || cell.OwnerRow.RowFormat.Borders.HasBorderTypeValue))
			outerBorders = cell.OwnerRow.RowFormat.Borders;
		else
			outerBorders = tableFormat.Borders;

		LayoutBlock outerBlock = GetOutermostParent(block);
		LayoutBlock parentBlock = outerBlock.Parent();
		Section section = cell.OwnerSection();
		bool alignToPage = section.PageSetup.AlignBordersAndEdges;
		GraphicsState savedState = null;
		if (alignToPage)
		{
			MeasureMarginSpace(section, block);
			// MinValue marks an unmeasured bound, and the clip then extends one unit past the page
			// on that side. For example, on a 600-wide page with neither bound measured, the clip
			// spans -1 to 601.
			float clipLeft = LeftBound == float.MinValue ? -1f : LeftBound;
			float clipRight = TopBound == float.MinValue ? PageSize.Width + 1f : TopBound;
			RectangleF clipRect = new RectangleF(clipLeft, -1f, clipRight - clipLeft, PageSize.Height);
			// Whichever mechanism is chosen here, clip stack or saved Graphics state, the cleanup
			// at the end takes the same branch to undo it.
			if (HasClipStack())
			{
				ClipStack().Push();
				ClipStack().SetClip(clipRect);
			}
			else
			{
				savedState = CurrentGraphics().Save();
				CurrentGraphics().SetClip(clipRect);
			}
		}

		Border mergedBottom = null;
		bool hasMergedRows = false;
		bool leftNeighbourCleared = false;
		bool rightNeighbourOpen = false;
		bool hasCellSpacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f;
		int column = ((object)((LayoutElement2)cell).GetLayoutInfo() as CellLayout).ColumnIndex;
		int rowIndex = ((object)((LayoutElement2)cell.OwnerRow).GetLayoutInfo() as CellBorderState).Index();
		int lastColumn = cell.OwnerRow.Cells.Count - 1;
		// Trailing cells that continue a horizontal merge are dropped, so lastColumn is the last
		// real cell. For example, with five cells whose last two continue a merge, lastColumn
		// becomes 2.
		if (cell.OwnerRow.Cells[lastColumn].CellFormat.HorizontalMerge == CellMerge.Continue)
		{
			for (int index = lastColumn; index >= 0; index--)
			{
				TableCell current = cell.OwnerRow.Cells[index];
				if (current.CellFormat.HorizontalMerge != CellMerge.Continue)
					break;
				lastColumn--;
			}
		}

		int lastRow = cell.OwnerRow.OwnerTable.Rows.Count - 1;
		int nextColumn = column;
		int belowRow = rowIndex;
		// nextColumn is the first following cell that does not continue a horizontal merge. When
		// there is none it stays equal to column, and that later forces the right border to be
		// drawn.
		for (int scan = column + 1; scan < lastColumn + 1; scan++)
		{
			if (cell.OwnerRow.Cells[scan].CellFormat.HorizontalMerge != CellMerge.Continue)
			{
				nextColumn = scan;
				break;
			}
		}

		// Walks down while the cell at the same width continues a vertical merge. belowRow becomes
		// the first row that breaks the merge, or stays rowIndex if the merge runs to the table's
		// end. mergedBottom ends as the last merged row's bottom. The flags record any cleared
		// neighbour on the left and any right side left open by both cells.
		for (int row = rowIndex + 1; row < lastRow + 1; row++)
		{
			int cellIndex = GetCellIndexAtWidth(cell, column, row);
			TableRow tableRow = cell.OwnerRow.OwnerTable.Rows[row];
			if (cellIndex >= tableRow.Cells.Count
				|| tableRow.Cells[cellIndex].CellFormat.VerticalMerge != CellMerge.Continue)
			{
				belowRow = row;
				break;
			}
			if (cellIndex > 0
				&& tableRow.Cells[cellIndex - 1].CellFormat.Borders.Right.BorderType == BorderStyle.Cleared)
				leftNeighbourCleared = true;
			if (cellIndex < tableRow.Cells.Count - 1)
			{
				BorderStyle rightStyle = tableRow.Cells[cellIndex].CellFormat.Borders.Right.BorderType;
				if (rightStyle == BorderStyle.None || rightStyle == BorderStyle.Cleared)
				{
					BorderStyle neighbourStyle = tableRow.Cells[cellIndex + 1].CellFormat.Borders.Left.BorderType;
					if (neighbourStyle == BorderStyle.None || neighbourStyle == BorderStyle.Cleared)
						rightNeighbourOpen = true;
				}
			}
			// On the table's last row, a missing bottom border falls back to the outer bottom.
			if (tableRow.Cells[cellIndex].CellFormat.Borders.Bottom.BorderType == BorderStyle.None && row == lastRow)
				mergedBottom = outerBorders.Bottom;
			else
				mergedBottom = tableRow.Cells[cellIndex].CellFormat.Borders.Bottom;
			hasMergedRows = true;
		}

		Border nextLeft = cell.OwnerRow.Cells[nextColumn].CellFormat.Borders.Left;
		CellBorderState borderState = (object)block.Owner().GetLayoutInfo() as CellBorderState;
		CellLayout cellLayout = (object)block.Owner().GetLayoutInfo() as CellLayout;
		bool isSplitRow = ((object)parentBlock.Owner() as FrameHost).HostRow().IsSplitted;
		bool isFirstFragment = ((object)outerBlock.Owner().GetLayoutInfo() as CellBorderState).IsFirstRow();
		bool isLastFragment = ((object)outerBlock.Owner().GetLayoutInfo() as CellBorderState).IsLastRow();

		// A cell merged with the previous one skips its top unless it is the first fragment of a
		// split row.
		bool skipTop = cellLayout.IsMergedWithPrevious && (!isFirstFragment || !isSplitRow);
		bool skipBottom = cellLayout.IsSpanStart && (!isLastFragment || isFirstFragment || !isSplitRow);
		bool skipLeft = cellLayout.IsHorizontalMergeStart;
		bool skipRight = cellLayout.IsVerticalMergeStart;
		// The right side is drawn anyway when the next cell clears its left border, or when there
		// is no next cell.
		skipRight &= !(nextLeft.BorderType == BorderStyle.Cleared);
		if (nextColumn == column)
			skipRight = false;

		// The bottom is restored when the merge reaches the table's end, or when the row below
		// clears its top and the merged bottom has a style.
		if (skipBottom && hasMergedRows)
		{
			if (belowRow == rowIndex)
			{
				skipBottom = false;
			}
			else
			{
				int belowIndex = GetCellIndexAtWidth(cell, column, belowRow);
				if (cell.OwnerRow.OwnerTable.Rows[belowRow].Cells[belowIndex].CellFormat.Borders.Top.BorderType == BorderStyle.Cleared
					&& mergedBottom.BorderType != BorderStyle.None)
					skipBottom = false;
			}
		}
		// When the cell's own bottom is None or Cleared, the merged rows' bottom alone decides
		// whether the bottom is skipped.
		if (skipBottom && hasMergedRows
			&& (cellBorders.Bottom.BorderType == BorderStyle.None || cellBorders.Bottom.BorderType == BorderStyle.Cleared))
		{
			skipBottom = mergedBottom.BorderType == BorderStyle.None || mergedBottom.BorderType == BorderStyle.Cleared;
		}

		// For blocks with this label, the width is trimmed so the right edge lands at Ascent(),
		// and the right border is suppressed.
		if (block.Label == BookmarkStart.GetString("", 4) && bounds.Width > 0f)
		{
			bounds.Width = bounds.Width - (bounds.Right - block.Ascent());
			skipRight = true;
		}

		if (!skipLeft)
		{
			Border leftBorder;
			// A defined None falls back by position. The first column uses the outer left border,
			// or the outer vertical when cells are spaced. Inner columns use the cell's vertical
			// border, then the outer vertical.
			if (cellBorders.Left.BorderType == BorderStyle.None && cellBorders.Left.EqualsDefined)
			{
				if (column == 0)
					leftBorder = hasCellSpacing ? outerBorders.Vertical : outerBorders.Left;
				else
					leftBorder = cellBorders.Vertical.BorderType != BorderStyle.None ? cellBorders.Vertical : outerBorders.Vertical;
			}
			else
			{
				leftBorder = cellBorders.Left;
			}
			if (leftBorder.BorderType != BorderStyle.None)
			{
				// For a merge start beside a cleared neighbour, each segment gets its own left
				// edge instead of one full-height line.
				if (cell.CellFormat.VerticalMerge == CellMerge.Start && leftNeighbourCleared && column > 0
					&& block.Segments().Count > 0)
				{
					int segmentCount = block.Segments().Count;
					for (int segment = 0; segment < segmentCount; segment++)
					{
						RectangleF part = block.Segments()[segment];
						DrawBorderSegment(leftBorder, new PointF(part.Left, part.Top), new PointF(part.Left, part.Bottom));
					}
				}
				else
				{
					DrawBorderSegment(leftBorder, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
				}
				// borderState and cellLayout are the same layout info cast two ways. These writes
				// happen only when that info is a CellLayout.
				if ((object)borderState is CellLayout)
				{
					((object)borderState as CellLayout).PaddingTop = leftBorder.LineWidth;
					((object)borderState as CellLayout).IsBorderCollapsed = true;
				}
			}
		}

		if (!skipTop)
		{
			Border topBorder;
			if (cellBorders.Top.BorderType == BorderStyle.None && cellBorders.Top.EqualsDefined)
			{
				// The first fragment of a split row is treated like the table's top row.
				if (rowIndex == 0 || (isSplitRow && isFirstFragment))
					topBorder = hasCellSpacing ? outerBorders.Horizontal : outerBorders.Top;
				else
					topBorder = cellBorders.Horizontal.BorderType != BorderStyle.None ? cellBorders.Horizontal : outerBorders.Horizontal;
			}
			else
			{
				topBorder = cellBorders.Top;
			}
			if (topBorder.BorderType != BorderStyle.None)
			{
				DrawBorderSegment(topBorder, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top));
				if ((object)borderState is CellLayout)
				{
					((object)borderState as CellLayout).PaddingLeft = topBorder.LineWidth;
					((object)borderState as CellLayout).IsVerticalMergeContinue = true;
				}
			}
		}

		if (!skipRight)
		{
			Border rightBorder;
			if (cellBorders.Right.BorderType == BorderStyle.None && cellBorders.Right.EqualsDefined)
			{
				if (column == lastColumn)
					rightBorder = hasCellSpacing ? outerBorders.Vertical : outerBorders.Right;
				else
					rightBorder = cellBorders.Vertical.BorderType != BorderStyle.None ? cellBorders.Vertical : outerBorders.Vertical;
			}
			else
			{
				rightBorder = cellBorders.Right;
			}
			if (rightBorder.BorderType != BorderStyle.None)
			{
				if (cell.CellFormat.VerticalMerge == CellMerge.Start && rightNeighbourOpen && column != lastColumn
					&& block.Segments().Count > 0)
				{
					int segmentCount = block.Segments().Count;
					// Segments are taken as one per row, starting at rowIndex. A segment's right
					// edge is drawn only when that row's neighbour shows a left border, or when
					// this border sits in the vertical position.
					int row = rowIndex;
					for (int segment = 0; segment < segmentCount; segment++)
					{
						int cellIndex = GetCellIndexAtWidth(cell, column, row);
						TableRow tableRow = cell.OwnerRow.OwnerTable.Rows[row];
						BorderStyle neighbourStyle = tableRow.Cells[cellIndex + 1].CellFormat.Borders.Left.BorderType;
						bool drawSegment = neighbourStyle != BorderStyle.Cleared && neighbourStyle != BorderStyle.None;
						if (drawSegment || rightBorder.BorderPosition == Border.BorderPositions.Vertical)
						{
							RectangleF part = block.Segments()[segment];
							DrawBorderSegment(rightBorder, new PointF(part.Right, part.Top), new PointF(part.Right, part.Bottom));
						}
						row++;
					}
				}
				else
				{
					DrawBorderSegment(rightBorder, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
				}
				if ((object)borderState is CellLayout)
				{
					((object)borderState as CellLayout).PaddingBottom = rightBorder.LineWidth;
					((object)borderState as CellLayout).IsBordersResolved = true;
				}
			}
		}

		if (!skipBottom)
		{
			// Vertically merged cells use the last merged row's bottom instead of their own.
			Border bottomBorder = hasMergedRows ? mergedBottom : cellBorders.Bottom;
			if (bottomBorder.BorderType == BorderStyle.None && bottomBorder.EqualsDefined)
			{
				// The outer bottom applies on the table's last row, on the final fragment of a
				// split row, or at the bottom of a vertical merge.
				bool isLastRow = rowIndex == lastRow
					|| (isSplitRow && !isFirstFragment && isLastFragment)
					|| IsBottomOfVerticalMerge(cell, rowIndex);
				if (isLastRow)
					bottomBorder = hasCellSpacing ? outerBorders.Horizontal : outerBorders.Bottom;
				else
					bottomBorder = cellBorders.Horizontal.BorderType != BorderStyle.None ? cellBorders.Horizontal : outerBorders.Horizontal;
			}
			if (bottomBorder.BorderType != BorderStyle.None)
			{
				DrawBorderSegment(bottomBorder, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
				if ((object)borderState is CellLayout)
				{
					((object)borderState as CellLayout).PaddingRight = bottomBorder.LineWidth;
					((object)borderState as CellLayout).IsHorizontalMergeContinue = true;
				}
			}
		}

		// Diagonals fall back to the outer borders and are drawn whatever the skip flags say.
		Border diagonalDown = cellBorders.DiagonalDown.BorderType != BorderStyle.None ? cellBorders.DiagonalDown : outerBorders.DiagonalDown;
		if (diagonalDown.BorderType != BorderStyle.None)
			DrawBorderSegment(diagonalDown, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Bottom));

		Border diagonalUp = cellBorders.DiagonalUp.BorderType != BorderStyle.None ? cellBorders.DiagonalUp : outerBorders.DiagonalUp;
		if (diagonalUp.BorderType != BorderStyle.None)
			DrawBorderSegment(diagonalUp, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top));

		if (alignToPage)
		{
			// The clip-stack path returns early. Otherwise the saved Graphics state, if one was
			// taken, is restored.
			if (HasClipStack())
			{
				ClipStack().ResetClip();
				ClipStack().Pop();
				return;
			}
			if (savedState != null)
			{
				CurrentGraphics().ResetClip();
				CurrentGraphics().Restore(savedState);
			}
		}
	}
}

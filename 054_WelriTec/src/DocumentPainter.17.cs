/*
 * Draws the border lines of one laid-out table cell. Each side's border comes from the cell's own
 * borders, falling back to the row's exception borders or the table's borders, and is stroked
 * unless a skip rule applies. Before drawing, it scans right for the next cell that does not
 * continue a horizontal merge, and down through rows that continue a vertical merge, to collect
 * the merged run's bottom border and whether neighbouring borders there are cleared. Each drawn
 * side's line width is passed to the cell's layout info, and diagonals are drawn last across the
 * full bounds.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentPainter : DocumentLayouter, System.IDisposable
{
	/// <summary>
	/// Expects the block to sit inside a row block whose parent is owned by a FrameLayoutItem, and
	/// whose owner info casts to CellLayoutInfo and TableCell.f, since the casts below are
	/// dereferenced without checks.
	/// </summary>
	internal virtual void DrawCellBorders(TableCell cell, LayoutBlock layout)
	{
		RectangleF bounds = layout.Bounds();
		// An empty rectangle draws nothing and leaves the layout info untouched.
		if (bounds.IsEmpty)
		{
			return;
		}

		Borders cellBorders = cell.CellFormat.Borders;
		RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
		// A row carrying HasTblPrEx uses its own row-format borders as the outer fallback instead
		// of the table's borders.
		Borders outerBorders = cell.OwnerRow.HasTblPrEx ? cell.OwnerRow.RowFormat.Borders : tableFormat.Borders;
		LayoutBlock rowBlock = FindEnclosingRow(layout);
		LayoutBlock rowParent = rowBlock.Parent();
		Border mergedBottom = null;
		bool isMergedDown = false;
		bool mergedLeftCleared = false;
		bool mergedRightCleared = false;
		int cellIndex = cell.GetCellIndex();
		int rowIndex = cell.OwnerRow.GetRowIndex();
		int lastCellIndex = cell.OwnerRow.Cells.Count - 1;
		int lastRowIndex = cell.OwnerRow.OwnerTable.Rows.Count - 1;
		// Stays equal to cellIndex when the cell is last or every later cell continues a
		// horizontal merge, and that case forces the right side to be drawn.
		int nextCellIndex = cellIndex;
		int mergeEndRow = rowIndex;

		// Example: with cellIndex 1, and cells 2 and 3 set to Continue, the scan stops at 4, so
		// the right-hand neighbour's left border is read from cell 4.
		for (int i = cellIndex + 1; i <= lastCellIndex; i++)
		{
			if (cell.OwnerRow.Cells[i].CellFormat.HorizontalMerge != CellMerge.Continue)
			{
				nextCellIndex = i;
				break;
			}
		}

		// mergeEndRow becomes the first row below whose matching cell does not continue the
		// vertical merge. It stays rowIndex when the merge runs to the last row or there are no
		// rows below.
		for (int r = rowIndex + 1; r <= lastRowIndex; r++)
		{
			TableRow belowRow = cell.OwnerRow.OwnerTable.Rows[r];
			int belowIndex = FindCellIndexByWidth(cell, cellIndex, r);
			if (belowIndex >= belowRow.Cells.Count || belowRow.Cells[belowIndex].CellFormat.VerticalMerge != CellMerge.Continue)
			{
				mergeEndRow = r;
				break;
			}
			// Set if any continuing row's left neighbour has a cleared right border, which
			// switches the left side to per-segment drawing.
			if (belowIndex > 0 && belowRow.Cells[belowIndex - 1].CellFormat.Borders.Right.BorderType == BorderStyle.Cleared)
			{
				mergedLeftCleared = true;
			}
			if (belowIndex < belowRow.Cells.Count - 1)
			{
				BorderStyle belowRight = belowRow.Cells[belowIndex].CellFormat.Borders.Right.BorderType;
				if (belowRight == BorderStyle.None || belowRight == BorderStyle.Cleared)
				{
					BorderStyle nextLeft = belowRow.Cells[belowIndex + 1].CellFormat.Borders.Left.BorderType;
					if (nextLeft == BorderStyle.None || nextLeft == BorderStyle.Cleared)
					{
						mergedRightCleared = true;
					}
				}
			}
			Border belowBottom = belowRow.Cells[belowIndex].CellFormat.Borders.Bottom;
			// Ends holding the last continuing row's bottom border, replaced by the outer bottom
			// only when that border is None on the table's last row.
			mergedBottom = (belowBottom.BorderType != BorderStyle.None || r != lastRowIndex) ? belowBottom : outerBorders.Bottom;
			isMergedDown = true;
		}

		Border nextLeftBorder = cell.OwnerRow.Cells[nextCellIndex].CellFormat.Borders.Left;
		CellLayoutInfo layoutInfo = layout.Owner().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo;
		TableCell.f cellInfo = layout.Owner().__n6b86b273ff34fce19d6b804e() as TableCell.f;
		bool isSplit = (rowParent.Owner() as FrameLayoutItem).__n4e07408562bedb8b60ce05c1().IsSplitted;
		bool rowIsFirst = (rowBlock.Owner().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo).aos();
		bool rowIsLast = (rowBlock.Owner().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo).aou();

		// On a split frame, the top is kept for a first row and the bottom for a last row that is
		// not also first.
		bool skipTop = cellInfo.amr() && (!rowIsFirst || !isSplit);
		bool skipBottom = cellInfo.amt() && (!rowIsLast || rowIsFirst || !isSplit);
		bool skipLeft = cellInfo.amv();
		bool skipRight = cellInfo.amx() && nextLeftBorder.BorderType != BorderStyle.Cleared;
		if (nextCellIndex == cellIndex)
		{
			skipRight = false;
		}

		// A merge reaching the table's end keeps the bottom. A merge ending earlier keeps it when
		// the ending row's top is cleared and the merged bottom exists.
		if (skipBottom && isMergedDown)
		{
			if (mergeEndRow == rowIndex)
			{
				skipBottom = false;
			}
			else
			{
				int endIndex = FindCellIndexByWidth(cell, cellIndex, mergeEndRow);
				if (cell.OwnerRow.OwnerTable.Rows[mergeEndRow].Cells[endIndex].CellFormat.Borders.Top.BorderType == BorderStyle.Cleared
					&& mergedBottom.BorderType != BorderStyle.None)
				{
					skipBottom = false;
				}
			}
		}
		// A cell without its own bottom is skipped only if the merged bottom is also absent.
		if (skipBottom && isMergedDown)
		{
			BorderStyle ownBottom = cellBorders.Bottom.BorderType;
			if (ownBottom == BorderStyle.None || ownBottom == BorderStyle.Cleared)
			{
				skipBottom = mergedBottom.BorderType == BorderStyle.None || mergedBottom.BorderType == BorderStyle.Cleared;
			}
		}

		// Shrinking Width also moves bounds.Right, where the top, bottom and diagonal lines end,
		// and the right edge is then not drawn.
		if (layout.Label() == Spire.CompoundFile.Doc.ClipboardData.b("", 5) && bounds.Width > 0f)
		{
			bounds.Width -= bounds.Right - layout.Padding();
			skipRight = true;
		}

		if (!skipLeft)
		{
			Border left;
			// Fallback order: own Left, then the outer Left for the first cell, then own Vertical,
			// then outer Vertical. When EqualsDefined is false, a None border is used as is, which
			// leaves the side undrawn.
			if (cellBorders.Left.BorderType != BorderStyle.None || !cellBorders.Left.EqualsDefined)
			{
				left = cellBorders.Left;
			}
			else if (cellIndex == 0)
			{
				left = outerBorders.Left;
			}
			else if (cellBorders.Vertical.BorderType != BorderStyle.None)
			{
				left = cellBorders.Vertical;
			}
			else
			{
				left = outerBorders.Vertical;
			}

			if (left.BorderType != BorderStyle.None)
			{
				// BoundsList entries pair with consecutive rows from rowIndex. A segment is
				// skipped where the left neighbour's right border is cleared.
				if (cell.CellFormat.VerticalMerge == CellMerge.Start && mergedLeftCleared && cellIndex > 0 && layout.BoundsList().Count > 0)
				{
					Table table = cell.OwnerRow.OwnerTable;
					int segmentCount = layout.BoundsList().Count;
					int segmentRowIndex = rowIndex;
					for (int i = 0; i < segmentCount; i++, segmentRowIndex++)
					{
						int segmentCellIndex = FindCellIndexByWidth(cell, cellIndex, segmentRowIndex);
						TableRow segmentRow = table.Rows[segmentRowIndex];
						if (segmentRow.Cells[segmentCellIndex - 1].CellFormat.Borders.Right.BorderType != BorderStyle.Cleared)
						{
							RectangleF segment = layout.BoundsList()[i];
							DrawBorderLine(left, new PointF(segment.Left, segment.Top), new PointF(segment.Left, segment.Bottom));
						}
					}
				}
				else
				{
					DrawBorderLine(left, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
				}

				// The drawn width is passed on so later steps can account for the stroke.
				if (layoutInfo is TableCell.f)
				{
					(layoutInfo as TableCell.f).ams(left.LineWidth);
					(layoutInfo as TableCell.f).anb(true);
				}
			}
		}

		if (!skipTop)
		{
			Border top;
			if (cellBorders.Top.BorderType != BorderStyle.None || !cellBorders.Top.EqualsDefined)
			{
				top = cellBorders.Top;
			}
			else if (rowIndex == 0 || (isSplit && rowIsFirst))
			{
				top = outerBorders.Top;
			}
			else if (cellBorders.Horizontal.BorderType != BorderStyle.None)
			{
				top = cellBorders.Horizontal;
			}
			else
			{
				top = outerBorders.Horizontal;
			}

			if (top.BorderType != BorderStyle.None)
			{
				DrawBorderLine(top, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top));
				if (layoutInfo is TableCell.f)
				{
					(layoutInfo as TableCell.f).amu(top.LineWidth);
					(layoutInfo as TableCell.f).ang(true);
				}
			}
		}

		if (!skipRight)
		{
			Border right;
			if (cellBorders.Right.BorderType != BorderStyle.None || !cellBorders.Right.EqualsDefined)
			{
				right = cellBorders.Right;
			}
			else if (cellIndex == lastCellIndex)
			{
				right = outerBorders.Right;
			}
			else if (cellBorders.Vertical.BorderType != BorderStyle.None)
			{
				right = cellBorders.Vertical;
			}
			else
			{
				right = outerBorders.Vertical;
			}

			if (right.BorderType != BorderStyle.None)
			{
				// Per segment, the right edge is drawn when the next cell has a real left border,
				// or when the resolved border is positioned Vertical.
				if (cell.CellFormat.VerticalMerge == CellMerge.Start && mergedRightCleared && cellIndex != lastCellIndex && layout.BoundsList().Count > 0)
				{
					int segmentCount = layout.BoundsList().Count;
					int segmentRowIndex = rowIndex;
					for (int i = 0; i < segmentCount; i++, segmentRowIndex++)
					{
						int segmentCellIndex = FindCellIndexByWidth(cell, cellIndex, segmentRowIndex);
						TableRow segmentRow = cell.OwnerRow.OwnerTable.Rows[segmentRowIndex];
						BorderStyle nextLeft = segmentRow.Cells[segmentCellIndex + 1].CellFormat.Borders.Left.BorderType;
						bool hasNextLeft = nextLeft != BorderStyle.Cleared && nextLeft != BorderStyle.None;
						if (hasNextLeft || right.BorderPosition == Border.BorderPositions.Vertical)
						{
							RectangleF segment = layout.BoundsList()[i];
							DrawBorderLine(right, new PointF(segment.Right, segment.Top), new PointF(segment.Right, segment.Bottom));
						}
					}
				}
				else
				{
					DrawBorderLine(right, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
				}

				if (layoutInfo is TableCell.f)
				{
					(layoutInfo as TableCell.f).amy(right.LineWidth);
					(layoutInfo as TableCell.f).ank(true);
				}
			}
		}

		if (!skipBottom)
		{
			// A vertically merged cell uses the bottom of its last continuing row, so the line
			// lands at the bottom of the merged block.
			Border bottom = isMergedDown ? mergedBottom : cellBorders.Bottom;
			if (bottom.BorderType == BorderStyle.None && bottom.EqualsDefined)
			{
				// The outer Bottom applies to the table's last row and to the last, non-first row
				// of a split frame.
				if (rowIndex == lastRowIndex || (isSplit && !rowIsFirst && rowIsLast))
				{
					bottom = outerBorders.Bottom;
				}
				else if (cellBorders.Horizontal.BorderType != BorderStyle.None)
				{
					bottom = cellBorders.Horizontal;
				}
				else
				{
					bottom = outerBorders.Horizontal;
				}
			}

			if (bottom.BorderType != BorderStyle.None)
			{
				DrawBorderLine(bottom, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
				if (layoutInfo is TableCell.f)
				{
					(layoutInfo as TableCell.f).anb(bottom.LineWidth);
					(layoutInfo as TableCell.f).ani(true);
				}
			}
		}

		// Diagonals ignore the skip flags and span the full bounds, taking the cell's own diagonal
		// first and the outer one otherwise.
		Border diagonalDown = cellBorders.DiagonalDown.BorderType != BorderStyle.None ? cellBorders.DiagonalDown : outerBorders.DiagonalDown;
		if (diagonalDown.BorderType != BorderStyle.None)
		{
			DrawBorderLine(diagonalDown, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
		}

		Border diagonalUp = cellBorders.DiagonalUp.BorderType != BorderStyle.None ? cellBorders.DiagonalUp : outerBorders.DiagonalUp;
		if (diagonalUp.BorderType != BorderStyle.None)
		{
			DrawBorderLine(diagonalUp, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top));
		}
	}
}

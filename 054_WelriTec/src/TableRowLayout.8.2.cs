/*
 * Stretches a vertically merged table cell so that it reaches down to the bottom of the row being
 * laid out, then lays out that cell's content again inside its new bounds. LayoutRowCells walks up
 * one column from the row above the current one until it finds the layout item of the first cell
 * in the merge. It extends that item's box and segment list, registers the item in the riz() map,
 * and may resize the row. ResolveCellBounds then lays the content out again and removes the item
 * from the map. AddNonOverlappingRect merges segments that start at the same top.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableRowLayout : LayoutBase2
{
	private void LayoutRowCells(int cellIndex)
	{
		int column = cellIndex;
		int prevRow = rjc() - 1;
		int startRow = 0;
		RectangleF rowBounds = ria.Box;
		float spannedHeight = 0f;
		bool isHeaderRow = (ria.Owner as TableRow).IsHeader;
		// Counts the children that are not leading header rows; header rows are assumed to come
		// first, so counting stops at the first row that is not a header.
		int bodyRowCount = CurrentLayoutContext.Children.Count;
		foreach (LayoutItem child in CurrentLayoutContext.Children)
		{
			if (!(child.Owner is TableRow) || !(child.Owner as TableRow).IsHeader)
			{
				break;
			}
			bodyRowCount--;
		}

		LayoutItem item;
		while (true)
		{
			if (prevRow <= -1)
			{
				return;
			}
			// For each earlier row, the loop looks up the cell's layout flags; it stops as soon as
			// a row belongs to neither pfl() nor pfn(), because the merge chain has ended.
			cellIndex = FindVerticalSpanEnd(prevRow, column);
			CellLayout cellLayout = ((DocumentElement2)rjb().__n5feceb66ffc86f38d952786c(prevRow, cellIndex)).__n6b86b273ff34fce19d6b804e() as CellLayout;
			if (!cellLayout.pfl() && !cellLayout.pfn())
			{
				return;
			}
			// A continuation cell directly below a row outside the merge is flagged with pfm(true)
			// before going on.
			if (prevRow > 0 && cellLayout.pfn())
			{
				cellIndex = FindVerticalSpanEnd(prevRow - 1, column);
				ContentNode previousNode = rjb().__n5feceb66ffc86f38d952786c(prevRow - 1, cellIndex);
				if (previousNode != null)
				{
					CellLayout previousCellLayout = ((DocumentElement2)previousNode).__n6b86b273ff34fce19d6b804e() as CellLayout;
					if (!previousCellLayout.pfl() && !previousCellLayout.pfn())
					{
						cellLayout.pfm(true);
					}
				}
			}
			// Once startRow takes the current row index, rows are addressed relative to the end of
			// CurrentLayoutContext.Children rather than by absolute index.
			if (rin || (rim == prevRow && ril))
			{
				if (cellLayout.pfn())
				{
					cellLayout.pfm(bodyRowCount == rjc() - prevRow);
				}
				startRow = rjc();
				rim = prevRow;
			}

			// For example, with 5 children, rjc() at 7 and prevRow at 5, the height is read from
			// child 5 - (7 - 5) = 3; out-of-range indexes add nothing.
			int heightRowIndex = startRow != 0 ? CurrentLayoutContext.Children.Count - (rjc() - prevRow) : prevRow;
			if (heightRowIndex >= 0 && heightRowIndex < CurrentLayoutContext.Children.Count)
			{
				spannedHeight += CurrentLayoutContext.Children.ivk(heightRowIndex).Box.Height;
			}

			// The merge start is already in this layout context, so its item is picked and the
			// walk stops.
			if (cellLayout.pfl() && CurrentLayoutContext.Children.Count + startRow > prevRow)
			{
				int childRowIndex = CurrentLayoutContext.Children.Count - (rjc() - prevRow);
				if (CurrentLayoutContext.Children.Count == 0)
				{
					return;
				}
				if (startRow == 0)
				{
					item = CurrentLayoutContext.Children.ivk(prevRow).Children.ivk(cellIndex);
				}
				else
				{
					// Guard checks on the row and cell indexes return early instead of throwing.
					if (childRowIndex < 0 || childRowIndex > CurrentLayoutContext.Children.Count)
					{
						return;
					}
					if (cellIndex >= CurrentLayoutContext.Children.ivk(childRowIndex).Children.Count)
					{
						return;
					}
					item = CurrentLayoutContext.Children.ivk(childRowIndex).Children.ivk(cellIndex);
				}
				break;
			}

			// The merge start row has no laid-out child here, so a fresh item is built, stretched
			// to the row bottom minus the iqn() offset, and the method returns without further
			// work.
			if (cellLayout.pfl() && CurrentLayoutContext.Children.Count <= prevRow)
			{
				LayoutItem spanItem = new LayoutItem((DocumentElement2)rjb().__n5feceb66ffc86f38d952786c(prevRow, cellIndex));
				bool spanIsHeader = false;
				if (spanItem.Owner is TableCell)
				{
					spanIsHeader = ((spanItem.Owner as TableCell).Owner as TableRow).IsHeader;
				}
				else if (spanItem.Owner is ElementWrapper && (spanItem.Owner as ElementWrapper).crh() is TableCell)
				{
					spanIsHeader = (((spanItem.Owner as ElementWrapper).crh() as TableCell).Owner as TableRow).IsHeader;
				}
				// Merges that cross the boundary between header and body rows are left alone.
				if (isHeaderRow != spanIsHeader)
				{
					return;
				}
				RectangleF spanBounds = spanItem.Box;
				spanBounds.Height = rowBounds.Bottom - spanItem.Box.Top;
				spanBounds.Height -= (float)spanItem.Owner.__n6b86b273ff34fce19d6b804e().__nc6f3ac57944a531490cd3990().iqn();
				spanItem.Box = spanBounds;
				return;
			}

			prevRow--;
		}

		bool itemIsHeader = false;
		if (item.Owner is TableCell)
		{
			itemIsHeader = ((item.Owner as TableCell).Owner as TableRow).IsHeader;
		}
		else if (item.Owner is ElementWrapper && (item.Owner as ElementWrapper).crh() is TableCell)
		{
			itemIsHeader = (((item.Owner as ElementWrapper).crh() as TableCell).Owner as TableRow).IsHeader;
		}
		if (isHeaderRow != itemIsHeader)
		{
			return;
		}

		RectangleF itemBounds = item.Box;
		// The original box is kept as the first segment before the row's slice is merged in.
		if (item.Segments.Count == 0)
		{
			item.Segments.Add(item.Box);
		}
		itemBounds.Height = rowBounds.Bottom - item.Box.Top;
		AddNonOverlappingRect(item.Segments, new RectangleF(itemBounds.X, rowBounds.Y, itemBounds.Width, rowBounds.Height));
		item.Box = itemBounds;
		if (!riz().ContainsKey(item.Owner))
		{
			riz().Add(item.Owner, item);
		}

		// The height is only finalized when the current row's cell is the last one in the merge,
		// meaning the next row's cell does not continue the vertical merge.
		if (!(ria.Children.ivk(column).Owner.__n6b86b273ff34fce19d6b804e() as CellLayout).pfn())
		{
			return;
		}
		if (rjc() != rii.Rows.Count - 1)
		{
			if (rjc() >= rii.Rows.Count - 1)
			{
				return;
			}
			if (rii.Rows[rjc() + 1].Cells[FindSplitColumn(rjc(), column)].CellFormat.VerticalMerge == CellMerge.Continue)
			{
				return;
			}
		}

		if (rii.Rows[rjc()].HeightType != TableRowHeightType.Exactly && item.Children.ivk(0).Children.Count > 0)
		{
			TableCell cell = null;
			if (item.Owner is TableCell)
			{
				cell = item.Owner as TableCell;
			}
			else if (item.Owner is ElementWrapper && (item.Owner as ElementWrapper).crh() is TableCell)
			{
				cell = (item.Owner as ElementWrapper).crh() as TableCell;
			}

			if (cell != null && cell.CellFormat.VerticalMerge != CellMerge.Continue)
			{
				TextDirection direction = cell.CellFormat.TextDirection;
				// For non-top-to-bottom text, the row height is the larger of the set and measured
				// heights, and the item height adds the earlier rows' heights on top of it.
				if (direction != TextDirection.TopToBottom)
				{
					float measuredHeight = ria.MeasureRowHeight();
					float rowHeight = Math.Max(rii.Rows[rjc()].Height, measuredHeight);
					spannedHeight += rowHeight;
					item.Box = new RectangleF(item.Box.Location, new SizeF(item.Box.Width, spannedHeight));
					ria.Box = new RectangleF(ria.Box.Location, new SizeF(ria.Box.Width, rowHeight));
					for (int i = 0; i < column; i++)
					{
						// Earlier columns are laid out again, because the row box they depend on
						// has changed.
						LayoutRowCells2(i);
					}
				}
				else if (direction != TextDirection.TopToBottomRotated
					&& direction != TextDirection.LeftToRightRotated
					&& direction != TextDirection.RightToLeftRotated
					&& direction != TextDirection.LeftToRight)
				{
					RectangleF itemBox = item.Box;
					if (FloatComparer.cnw(itemBox.Height, item.Children.ivk(0).Box.Height, 0.5f) < 0)
					{
						item.Box = new RectangleF(item.Box.Location, new SizeF(item.Box.Width, item.Children.ivk(0).Box.Height));
						ria.Box = new RectangleF(ria.Box.Location, new SizeF(ria.Box.Width, item.Box.Bottom - ria.Box.Top));
						for (int i = 0; i < column; i++)
						{
							LayoutRowCells2(i);
						}
					}
				}
			}
		}

		ResetFloatingWrap(item);
		ProcessFootnoteItems(item);
		rje();
		ResolveCellBounds(item);
		rjf();
	}

	private void AddNonOverlappingRect(List<RectangleF> rects, RectangleF rect)
	{
		float bottom = rect.Bottom;
		// Decrementing i after a Remove keeps the next element from being skipped, since the list
		// shifts down by one.
		for (int i = 0; i < rects.Count; i++)
		{
			RectangleF existing = rects[i];
			// Any segment whose top lies within 0.005 of the new top is absorbed; for example, an
			// existing segment from 10 to 30 and a new one from 10 to 25 become one segment from
			// 10 to 30.
			if (FloatComparer.cnw(rect.Top, existing.Top, 0.005) != 0)
			{
				continue;
			}
			bottom = Math.Max(bottom, existing.Bottom);
			rects.Remove(existing);
			i--;
		}
		rect.Height = bottom - rect.Top;
		rects.Add(rect);
	}

	private void ResolveCellBounds(LayoutItem item)
	{
		RectangleF bounds = item.Box;
		TableCell cell = null;
		if (item.Owner is TableCell)
		{
			cell = item.Owner as TableCell;
		}
		else if (item.Owner is ElementWrapper && (item.Owner as ElementWrapper).crh() is TableCell)
		{
			cell = (item.Owner as ElementWrapper).crh() as TableCell;
		}

		// When there is no cell, TopToBottom is used, so the switch below only dereferences cell
		// when a cell exists.
		TextDirection direction = cell != null ? cell.CellFormat.TextDirection : TextDirection.TopToBottom;
		switch (direction)
		{
			case TextDirection.RightToLeft:
			case TextDirection.LeftToRightRotated:
			case TextDirection.LeftToRight:
			case TextDirection.RightToLeftRotated:
				float clientHeight = cell.apd().PageSetup.ClientHeight;
				// For these directions the box is turned: the old height becomes the width, and
				// the page client height becomes the height.
				bounds = new RectangleF(bounds.Location, new SizeF(bounds.Height, clientHeight));
				break;
		}

		if (cell != null && cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
		{
			// Each edge gains twice the cell spacing; with a spacing of 1.5, the width grows by 3
			// and X moves left by 3.
			bounds.Width += cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
			bounds.X -= cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
			bounds.Height += cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
			bounds.Y -= cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
		}

		ResetFloatingWrap(item);
		LayoutBase2 layout = LayoutBase2.oyn(item.Owner, oxx, (float)PageMetrics.tng());
		LayoutItem laidOut = layout.oyn(bounds);
		// The new layout replaces child 0, and the owner leaves riz() so that it is not processed
		// a second time.
		item.Children.ivh(0, laidOut);
		riz().Remove(item.Owner);
	}
}

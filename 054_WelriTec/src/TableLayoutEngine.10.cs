/*
 * Extends the layout boxes of table cells in earlier rows down to the bottom of the current row
 * context, then lays out each extended cell again. LayoutPageRows walks rows upward from rhh() -
 * 1, picks the cell at the spanned column through ComputeSpanEnd, and stops at the first cell
 * where neither pdq() nor pds() holds. For a matching cell it grows the bounds, merges its row
 * rectangles through MergeRowRectangles and registers it in rhe(). It may then enlarge the row
 * height and rerun LayoutRow for earlier columns, before handing the item to AdjustCellBounds.
 * AdjustCellBounds builds a new cell layout and removes the rhe() entry again. The fields rgs, rgr
 * and rgq carry state between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableLayoutEngine : LayoutBase2
{
	/// <summary>
	/// Returns after handling at most one cell: the first pdq() cell found, or the first cell with
	/// neither flag, ends the walk.
	/// </summary>
	private void LayoutPageRows(int columnIndex)
	{
		int startColumn = columnIndex;
		// The walk starts one row above rhh() and moves toward row 0.
		int rowIndex = rhh() - 1;
		int repeatedRowCount = 0;
		RectangleF contextBounds = LayoutContext.itg();
		float accumulatedHeight = 0f;
		// An item whose row header flag differs from this context row's flag ends the walk without
		// changes.
		bool isHeaderContext = (LayoutContext.itk() as TableRow).IsHeader;
		while (rowIndex > -1)
		{
			columnIndex = ComputeSpanEnd(rowIndex, startColumn);
			CellContext cellContext = ((LayoutItem2)rhg().__n5feceb66ffc86f38d952786c(rowIndex, columnIndex)).__n6b86b273ff34fce19d6b804e() as CellContext;
			if (!cellContext.pdq() && !cellContext.pds())
			{
				return;
			}
			// A pds() cell whose cell in the row above has neither flag is marked with pdr(true).
			if (rowIndex > 0 && cellContext.pds())
			{
				columnIndex = ComputeSpanEnd(rowIndex - 1, startColumn);
				BodyElement previousElement = rhg().__n5feceb66ffc86f38d952786c(rowIndex - 1, columnIndex);
				if (previousElement != null)
				{
					CellContext previousContext = ((LayoutItem2)previousElement).__n6b86b273ff34fce19d6b804e() as CellContext;
					if (!previousContext.pdq() && !previousContext.pds())
					{
						cellContext.pdr(true);
					}
				}
			}
			// Once this branch runs, geometry rows are indexed from the end of the list, and
			// rowIndex is kept in rgr.
			if (rgs || (rgr == rowIndex && rgq))
			{
				if (cellContext.pds())
				{
					cellContext.pdr(GeometryHelper.itl().Count == rhh() - rowIndex);
				}
				repeatedRowCount = rhh();
				rgr = rowIndex;
			}
			// Example: rhh() = 5, rowIndex = 3 and four geometry rows give index 4 - 2 = 2, the
			// second row from the end.
			int geometryIndex = repeatedRowCount != 0 ? GeometryHelper.itl().Count - (rhh() - rowIndex) : rowIndex;
			// An index outside the geometry list adds no height.
			if (geometryIndex >= 0 && geometryIndex < GeometryHelper.itl().Count)
			{
				accumulatedHeight += GeometryHelper.itl().iue(geometryIndex).itg().Height;
			}
			if (cellContext.pdq())
			{
				if (GeometryHelper.itl().Count + repeatedRowCount > rowIndex)
				{
					int geometryRow = GeometryHelper.itl().Count - (rhh() - rowIndex);
					if (GeometryHelper.itl().Count == 0)
					{
						return;
					}
					if (repeatedRowCount != 0)
					{
						if (geometryRow < 0 || geometryRow > GeometryHelper.itl().Count)
						{
							return;
						}
						if (columnIndex > GeometryHelper.itl().iue(geometryRow).itl().Count)
						{
							return;
						}
					}
					LayoutItem item = repeatedRowCount == 0
						? GeometryHelper.itl().iue(rowIndex).itl().iue(columnIndex)
						: GeometryHelper.itl().iue(geometryRow).itl().iue(columnIndex);
					bool itemIsHeader = false;
					if (item.itk() is TableCell)
					{
						itemIsHeader = ((item.itk() as TableCell).Owner as TableRow).IsHeader;
					}
					else if (item.itk() is LayoutNode && (item.itk() as LayoutNode).cqd() is TableCell)
					{
						itemIsHeader = (((item.itk() as LayoutNode).cqd() as TableCell).Owner as TableRow).IsHeader;
					}
					if (isHeaderContext != itemIsHeader)
					{
						return;
					}
					RectangleF itemBounds = item.itg();
					if (item.isf().Count == 0)
					{
						item.isf().Add(item.itg());
					}
					// The height is stretched so the cell ends at the context's bottom edge.
					itemBounds.Height = contextBounds.Bottom - item.itg().Top;
					// Stores a rectangle with the context's vertical extent at the cell's X and
					// width, replacing any stored rectangle with the same top.
					MergeRowRectangles(item.isf(), new RectangleF(itemBounds.X, contextBounds.Y, itemBounds.Width, contextBounds.Height));
					item.irv(itemBounds);
					if (!rhe().ContainsKey(item.itk()))
					{
						rhe().Add(item.itk(), item);
					}
					// The steps below run only when the context's own cell at startColumn
					// satisfies pds().
					if (!(LayoutContext.itl().iue(startColumn).itk().__n6b86b273ff34fce19d6b804e() as CellContext).pds())
					{
						return;
					}
					// Except on the table's last row, the method stops here if the next row's cell
					// continues the vertical merge.
					if (rhh() != rgn.Rows.Count - 1)
					{
						if (rhh() >= rgn.Rows.Count - 1)
						{
							return;
						}
						if (rgn.Rows[rhh() + 1].Cells[FindCellIndexAtOffset(rhh(), startColumn)].CellFormat.VerticalMerge == CellMerge.Continue)
						{
							return;
						}
					}
					if (rgn.Rows[rhh()].HeightType != TableRowHeightType.Exactly && item.itl().iue(0).itl().Count > 0)
					{
						TableCell cell = null;
						if (item.itk() is TableCell)
						{
							cell = item.itk() as TableCell;
						}
						else if (item.itk() is LayoutNode && (item.itk() as LayoutNode).cqd() is TableCell)
						{
							cell = (item.itk() as LayoutNode).cqd() as TableCell;
						}
						if (cell != null && cell.CellFormat.VerticalMerge != CellMerge.Continue)
						{
							if (cell.CellFormat.TextDirection != TextDirection.TopToBottom)
							{
								// Example: a row Height of 20 and its() of 30 give 30, which is
								// added to the accumulated height and also set as the context
								// height.
								float contextHeight = LayoutContext.its();
								float rowHeight = Math.Max(rgn.Rows[rhh()].Height, contextHeight);
								accumulatedHeight += rowHeight;
								item.irv(new RectangleF(item.itg().Location, new SizeF(item.itg().Width, accumulatedHeight)));
								LayoutContext.irv(new RectangleF(LayoutContext.itg().Location, new SizeF(LayoutContext.itg().Width, rowHeight)));
								// Earlier columns are laid out again so they match the new row
								// height.
								for (int index = 0; index < startColumn; index++)
								{
									LayoutRow(index);
								}
							}
							else if (FloatComparer.taldaren(item.itg().Height, item.itl().iue(0).itg().Height, 0.5f) < 0)
							{
								item.irv(new RectangleF(item.itg().Location, new SizeF(item.itg().Width, item.itl().iue(0).itg().Height)));
								LayoutContext.irv(new RectangleF(LayoutContext.itg().Location, new SizeF(LayoutContext.itg().Width, item.itg().Bottom - LayoutContext.itg().Top)));
								for (int index = 0; index < startColumn; index++)
								{
									LayoutRow(index);
								}
							}
						}
					}
					ProcessFloatingShapes(item);
					ProcessFootnotes(item);
					// The floating shape state is saved before AdjustCellBounds and restored after
					// it, so changes made during relayout are undone.
					SaveFloatingShapeState();
					AdjustCellBounds(item);
					RestoreFloatingShapeState();
					return;
				}
				else if (GeometryHelper.itl().Count <= rowIndex)
				{
					LayoutItem splitItem = new LayoutItem((LayoutItem2)rhg().__n5feceb66ffc86f38d952786c(rowIndex, columnIndex));
					bool splitIsHeader = false;
					if (splitItem.itk() is TableCell)
					{
						splitIsHeader = ((splitItem.itk() as TableCell).Owner as TableRow).IsHeader;
					}
					else if (splitItem.itk() is LayoutNode && (splitItem.itk() as LayoutNode).cqd() is TableCell)
					{
						splitIsHeader = (((splitItem.itk() as LayoutNode).cqd() as TableCell).Owner as TableRow).IsHeader;
					}
					if (isHeaderContext != splitIsHeader)
					{
						return;
					}
					RectangleF splitBounds = splitItem.itg();
					splitBounds.Height = contextBounds.Bottom - splitItem.itg().Top;
					splitBounds.Height -= (float)splitItem.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().iph();
					splitItem.irv(splitBounds);
					return;
				}
			}
			rowIndex--;
		}
	}

	/// <summary>
	/// Replaces every rectangle whose top matches rowRect's top within 0.005 with one rectangle
	/// whose bottom is the furthest of them. Example: existing 10..40 and new 10..30 merge into
	/// 10..40.
	/// </summary>
	private void MergeRowRectangles(List<RectangleF> rectangles, RectangleF rowRect)
	{
		float bottom = rowRect.Bottom;
		for (int i = 0; i < rectangles.Count; i++)
		{
			RectangleF existing = rectangles[i];
			if (FloatComparer.taldaren((double)rowRect.Top, (double)existing.Top, 0.005) == 0)
			{
				bottom = Math.Max(bottom, existing.Bottom);
				rectangles.Remove(existing);
				// This step back keeps the loop from skipping the element that shifts into the
				// removed slot.
				i--;
			}
		}
		rowRect.Height = bottom - rowRect.Top;
		rectangles.Add(rowRect);
	}

	private void AdjustCellBounds(LayoutItem item)
	{
		RectangleF bounds = item.itg();
		TableCell cell;
		if (item.itk() is TableCell)
		{
			cell = item.itk() as TableCell;
		}
		else if (item.itk() is LayoutNode && (item.itk() as LayoutNode).cqd() is TableCell)
		{
			cell = (item.itk() as LayoutNode).cqd() as TableCell;
		}
		else
		{
			cell = null;
		}
		// An item with no cell counts as TopToBottom, so the swap below, which reads cell, never
		// sees null.
		TextDirection direction = cell != null ? cell.CellFormat.TextDirection : TextDirection.TopToBottom;
		switch (direction)
		{
		case TextDirection.RightToLeft:
		case TextDirection.LeftToRightRotated:
		case TextDirection.LeftToRight:
		case TextDirection.RightToLeftRotated:
		{
			float clientHeight = cell.aom().PageSetup.ClientHeight;
			// For these directions, width takes the old height and height takes the page's client
			// height.
			bounds = new RectangleF(bounds.Location, new SizeF(bounds.Height, clientHeight));
			break;
		}
		}
		if (cell != null && cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
		{
			// Each edge moves by twice the spacing. Example: a spacing of 3 adds 6 to width and
			// height and moves X and Y back by 6.
			bounds.Width += cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
			bounds.X -= cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
			bounds.Height += cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
			bounds.Y -= cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
		}
		ProcessFloatingShapes(item);
		// The new cell layout result is passed to iub at index 0 of the item's list.
		LayoutBase2 cellLayout = LayoutBase2.ows(item.itk(), currentTableCell, (float)LayoutHelper.tll());
		LayoutItem cellItem = cellLayout.ows(bounds);
		item.itl().iub(0, cellItem);
		// Drops the rhe() entry that LayoutPageRows added for this item.
		rhe().Remove(item.itk());
	}
}

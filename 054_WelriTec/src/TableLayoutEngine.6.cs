/*
 * Lays out one table row and decides whether it stays on the current page, moves as a whole or is
 * split, recording where layout resumes in nextContent and the outcome in status. If layout has
 * already stopped or is disabled, it only finalizes the rows placed so far: it fixes merged cell
 * bounds, trims trailing rows and marks a split. Otherwise it computes the row height and, after a
 * previous split, checks keep-with-next, header and break-across-pages rules. A row that fits is
 * added to parentItem and may be realigned. lastRowIndex, rowItem and cellNodes are shared state
 * that these steps read and rewrite.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;

internal partial class TableLayoutEngine : LayoutBase2
{
	private void LayoutRows()
	{
		// Offsets are reset for every row, so values from an earlier row never carry over.
		startOffset = 0;
		endOffset = 0;
		bool isFit = true;
		TableRow tableRow = GetBody().GetChildAt(GetRowIndex()) as TableRow;
		Table table = tableRow.OwnerTable;
		// This branch runs when an earlier step already set a status or layout is disabled, so
		// only the rows placed so far are finished off.
		if (status != LayoutStatus.None || !layoutEnabled)
		{
			//finish the layout of rows that were already placed
			if (parentItem.GetChildren().Count <= 0 || table == null || table.IsFrame)
			{
				return;
			}
			if (GetCellItems().Count > 0)
			{
				// AdjustCellBounds runs over a copied list of the cell items rather than over the
				// collection itself.
				List<LayoutItem> tempMergeItems = new List<LayoutItem>();
				foreach (LayoutItem item in GetCellItems().Values)
				{
					tempMergeItems.Add(item);
				}
				foreach (LayoutItem item in tempMergeItems)
				{
					AdjustCellBounds(item);
				}
				tempMergeItems.Clear();
			}
			// A wrapped table that must not break is first sent whole to the next page from row 0.
			// Once it is marked split, status is cleared so it is placed anyway and is not moved
			// again and again.
			if (table.TableFormat.WrapTextAround && table.DontBreakWrappedTables)
			{
				FloatingObject floatingTable = (FloatingObject)table;
				if (floatingTable.GetLayoutInfo().IsSplitted)
				{
					status = LayoutStatus.None;
					return;
				}
				nextContent = new FieldContent(GetBody(), 0);
				status = LayoutStatus.MoveToNextPage;
				floatingTable.GetLayoutInfo().IsSplitted = true;
				return;
			}
			if (!table.TableFormat.WrapTextAround)
			{
				// TrimTableRows may lower lastRowIndex. The same number of trailing row items are
				// then removed. For example, 5 trimmed to 3 removes 2 items. The old index is
				// restored if the trim reaches row 0 or would leave parentItem with no rows.
				int previousRowIndex = lastRowIndex;
				TrimTableRows(layoutTable, ref lastRowIndex);
				if (previousRowIndex > lastRowIndex)
				{
					if (lastRowIndex > 0)
					{
						int removeCount = previousRowIndex - lastRowIndex;
						if (parentItem.GetChildren().Count - removeCount <= 0)
						{
							lastRowIndex = previousRowIndex;
						}
						else
						{
							while (removeCount > 0)
							{
								parentItem.GetChildren().RemoveAt(parentItem.GetChildren().Count - 1);
								removeCount--;
							}
						}
					}
					else
					{
						lastRowIndex = previousRowIndex;
					}
				}
			}
			// Layout resumes at the first row after the last one kept.
			nextContent = new FieldContent(GetBody(), lastRowIndex + 1);
			GetRowState().IsSplitted = true;
			status = LayoutStatus.Split;
			ProcessFloatingShapes(rowItem);
			ProcessFootnotes(rowItem);
			return;
		}
		ComputeRowHeight();
		if (tableRow.LayoutData.ShouldSkip())
		{
			return;
		}
		bool keepWithNext = false;
		int savedRowIndex = 0;
		// Non-breaking wrapped tables are excluded, and these rules apply only when the previous
		// attempt ended in a split.
		if ((!table.TableFormat.WrapTextAround || !table.DontBreakWrappedTables) && previousStatus == LayoutStatus.Split)
		{
			int laidOutCount = parentItem != null ? parentItem.GetChildren().Count : 0;
			// Skipped only when the laid-out rows are all repeated headers and the row cannot
			// break across pages.
			if (laidOutCount <= 0 || laidOutCount - repeatedHeaderCount > 0 || tableRow.RowFormat.IsBreakAcrossPages)
			{
				keepWithNext = HasKeepWithNextParagraph(cellNodes);
				savedRowIndex = lastRowIndex;
				if (keepWithNext)
				{
					TrimTableRows(layoutTable, ref lastRowIndex);
					// Trimming back to row 0 would leave nothing on the page, so keep-with-next is
					// dropped.
					if (lastRowIndex == 0)
					{
						keepWithNext = false;
						lastRowIndex = savedRowIndex;
					}
					else if (table.TableFormat.WrapTextAround)
					{
						lastRowIndex = savedRowIndex;
					}
				}
				if (!tableRow.RowFormat.IsBreakAcrossPages || tableRow.IsHeader || keepWithNext)
				{
					//the row is moved as a whole
					if (keepWithNext && !table.TableFormat.WrapTextAround && savedRowIndex > lastRowIndex)
					{
						if (lastRowIndex > 0)
						{
							int removeCount = savedRowIndex - lastRowIndex;
							if (parentItem.GetChildren().Count - removeCount <= 0)
							{
								lastRowIndex = savedRowIndex;
							}
							else
							{
								while (removeCount > 0)
								{
									parentItem.GetChildren().RemoveAt(parentItem.GetChildren().Count - 1);
									removeCount--;
								}
							}
						}
						else
						{
							lastRowIndex = savedRowIndex;
						}
					}
					// The row is not added here (isFit false) unless it is a header at the top of
					// its container. That header is marked invalid, and in compatibility mode 15
					// it continues with its cell nodes.
					if (tableRow.RowFormat.IsBreakAcrossPages || tableRow.IsRowCanSplit)
					{
						nextContent = new FieldContent(GetBody(), GetRowIndex() + 1);
						tableRow.IsRowCanSplit = false;
						if (tableRow.IsHeader && rowItem.GetBounds().Y == GetParent().GetContainerItem().GetBounds().Y)
						{
							GetRowState().IsHeaderValid = false;
							if (tableRow.Document.Settings.GetCompatibilityMode() == 15)
							{
								nextContent = new FieldContent(GetBody(), GetRowIndex() + 1, cellNodes);
								GetRowState().IsSplitted = true;
								status = LayoutStatus.Split;
							}
						}
						else
						{
							GetRowState().IsSplitted = true;
							status = LayoutStatus.Split;
							isFit = false;
							ProcessFloatingShapes(rowItem);
							ProcessFootnotes(rowItem);
						}
					}
				}
				else
				{
					//the row is split, the rest of its content goes to the next page
					GetRowState().IsSplitted = true;
					bool needSplitted = false;
					TableRow nextRow = tableRow.NextSibling as TableRow;
					LayoutNode[] cellRects = new LayoutNode[cellNodes.Length];
					float mheight = float.MinValue;
					// For AtLeast rows the declared height is the minimum. float.MinValue means
					// "no limit" here.
					float tableHeight = tableRow.HeightType == TableRowHeightType.AtLeast ? tableRow.Height : float.MinValue;
					if (nextRow != null)
					{
						needSplitted = true;
						// A combined split needs a node for every cell and a matching cell in the
						// next row. Any cell with remaining content, or too tall for the minimum,
						// must be continued by a vertically merged cell.
						for (int i = 0; i < cellNodes.Length; i++)
						{
							LayoutNode cellRect = cellNodes[i];
							if (cellRect == null || nextRow.Cells.Count <= i)
							{
								needSplitted = false;
								break;
							}
							TableCell cell = nextRow.Cells[i];
							if ((cellRect.GetCurrentChild() != null || (mheight != float.MinValue && FloatComparer.Compare(tableHeight, mheight, false) < 0))
								&& cell.CellFormat.VerticalMerge != CellMerge.Continue)
							{
								needSplitted = false;
								break;
							}
							// mheight tracks the tallest finished cell.
							if (cellRect.GetCurrentChild() == null && tableHeight != float.MinValue)
							{
								RectangleF cellBounds = rowItem.GetChildren().GetAt(i).GetBounds();
								mheight = Math.Max(cellBounds.Height, mheight);
							}
							if (cellRect.GetCurrentChild() != null)
							{
								cellRects[i] = new LayoutNode(cellRect.GetOwner(), cellRect.GetCurrentChild(), cellRect.GetChildIndex());
							}
							else
							{
								// A finished cell continues from the first child of the next row's
								// cell.
								cellRects[i] = new LayoutNode(cell, cell.FirstChild as LayoutItem2, 0);
							}
						}
					}
					// The simple split carries the unfinished cell content into the next row.
					if (!needSplitted)
					{
						nextContent = new FieldContent(GetBody(), GetRowIndex() + 1, cellNodes);
						status = LayoutStatus.Split;
					}
					else
					{
						mheight = Math.Max(mheight, tableHeight);
						if (mheight == float.MinValue)
						{
							mheight = rowItem.GetBounds().Height;
						}
						// Cells taller than the target lose their last lines one at a time, and
						// each cell's resume point steps back one child. For example, a 50-high
						// cell with a target of 40 and a 12-high last line drops one line and
						// becomes 38.
						if (FloatComparer.Compare(rowItem.GetBounds().Height, mheight, false) > 0)
						{
							for (int i = 0; i < cellRects.Length; i++)
							{
								TableCell cell = cellRects[i].GetOwner() as TableCell;
								// Only cells owned by this row are shrunk.
								if (cell.OwnerRow != tableRow)
								{
									continue;
								}
								LayoutItem cellItem = rowItem.GetChildren().GetAt(i);
								LayoutItem lastBlock = cellItem.GetChildren().Last();
								while (FloatComparer.Compare(cellItem.GetBounds().Height, mheight, false) > 0 && lastBlock.GetChildren().Count > 0)
								{
									float lineHeight = lastBlock.GetChildren().Last().GetBounds().Height;
									RectangleF cellBounds = cellItem.GetBounds();
									cellItem.SetBounds(new RectangleF(cellBounds.Location, new SizeF(cellBounds.Width, cellBounds.Height - lineHeight)));
									RectangleF blockBounds = lastBlock.GetBounds();
									lastBlock.SetBounds(new RectangleF(blockBounds.Location, new SizeF(blockBounds.Width, blockBounds.Height - lineHeight)));
									int childIndex = cellRects[i].GetChildIndex() > 0 ? cellRects[i].GetChildIndex() - 1 : 0;
									cellRects[i] = new LayoutNode(cellRects[i].GetOwner(), cell.ChildObjects[childIndex] as LayoutItem2, childIndex);
									// Floating shapes in the removed line are handled before the
									// line is discarded.
									ProcessFloatingShapes(lastBlock.GetChildren().Last());
									lastBlock.GetChildren().Remove(lastBlock.GetChildren().Last());
								}
							}
						}
						RectangleF rowRect = rowItem.GetBounds();
						rowItem.SetBounds(new RectangleF(rowRect.Location, new SizeF(rowRect.Width, mheight)));
						// Resumes two rows on, because cellRects already holds the next row's
						// cells.
						nextContent = new FieldContent(GetBody(), GetRowIndex() + 2, cellRects);
						status = LayoutStatus.Split;
					}
				}
			}
		}
		if (isFit)
		{
			// Each cell index of the row is laid out before the row item is attached to
			// parentItem.
			for (int i = 0; i < layoutTable.Rows[GetRowIndex()].Cells.Count; i++)
			{
				LayoutAllRows(i);
			}
			parentItem.GetChildren().Add(rowItem);
			UpdateViewBounds();
			UpdateBottomLimit();
			AdjustFooterRect();
			// Left-aligned point-width tables with grid before or after are shifted by the row's
			// own alignment. Centered example: page 500 wide, row 300 gives an indent of 100, plus
			// the gap between the page and layout left edges.
			if (table.PreferredTableWidth.GetWidthType() == WidthUnit2.Point
				&& table.TableFormat.HorizontalAlignment == RowAlignment.Left
				&& (tableRow.RowFormat.GridAfterWidth.GetValue() > 0f || tableRow.RowFormat.GridBeforeWidth.GetValue() > 0f))
			{
				switch (tableRow.RowFormat.HorizontalAlignment)
				{
					case RowAlignment.Center:
					{
						float rowIndent = (pageRect.Width - rowItem.GetBounds().Width) / 2f;
						float offset = pageRect.Left - layoutRect.Left + rowIndent;
						rowItem.Offset(offset, 0d, true);
						break;
					}
					case RowAlignment.Right:
					{
						// The shift makes the row's right edge meet the page's right edge.
						float rowIndent = pageRect.Right - rowItem.GetBounds().Right;
						float offset = rowIndent;
						rowItem.Offset(offset, 0d, true);
						break;
					}
				}
			}
		}
		// An empty row or an overflowing owner forces a split that resumes two rows on.
		if (rowItem.IsEmpty() || rowItem.GetLayoutInfo().GetOwner().HasOverflow())
		{
			nextContent = new FieldContent(GetBody(), GetRowIndex() + 2);
			status = LayoutStatus.Split;
			ProcessFloatingShapes(rowItem);
			ProcessFootnotes(rowItem);
		}
	}
}

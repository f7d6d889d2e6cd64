/*
 * Lays out table rows as layout elements: it trims trailing rows that keep with the next, detects
 * a page break at the end of an element, sizes a frame box, lays out header rows again, and
 * computes row heights. The field sdp holds the current row element, which ApplyFrameSize,
 * SplitRowTextRuns, ComputeRowHeights and LayoutFromRow read or replace. The counters sdl and sdk
 * are advanced by ProcessTableRows and SplitRowTextRuns, and both clear the flag sdj.
 * SplitRowTextRuns builds a new sdp before calling LayoutRowCells and then SplitTableRow.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TableLayoutEngine : TableLayoutBase
{
	/// <summary>
	/// Walks back from the last counted row and lowers rowCount once for each row whose first
	/// cell's first paragraph has KeepFollow set. It stops at the first row without it, or at a row
	/// with no cells or paragraphs. For example, with 4 rows where rows 2 and 3 keep with the next,
	/// rowCount goes from 4 to 2. If rowCount is below 1 or larger than Rows.Count, it is left
	/// unchanged.
	/// </summary>
	private void TrimTrailingRows(Table table, ref int rowCount)
	{
		if (rowCount < 1)
		{
			return;
		}
		if (table.Rows.Count < rowCount)
		{
			return;
		}
		for (int i = rowCount - 1; i > -1; i--)
		{
			TableRow tableRow = table.Rows[i];
			if (tableRow.Cells.Count <= 0)
			{
				return;
			}
			if (tableRow.Cells[0].Paragraphs.Count <= 0)
			{
				return;
			}
			if (!tableRow.Cells[0].Paragraphs[0].Format.KeepFollow)
			{
				return;
			}
			rowCount--;
		}
	}

	/// <summary>
	/// Follows the last child at each level down to a leaf, then checks whether that leaf's item is
	/// a Break of type PageBreak. A null element gives false.
	/// </summary>
	private bool IsPageBreakAtEnd(LayoutElement element)
	{
		if (element == null)
		{
			return false;
		}
		LayoutElement last = element;
		while (last.cvr().Count > 0)
		{
			last = last.cvr()[last.cvr().Count - 1];
		}
		if (last == null)
		{
			return false;
		}
		Break lastBreak = last.cwv() as Break;
		if (lastBreak == null)
		{
			return false;
		}
		return lastBreak.BreakType == BreakType.PageBreak;
	}

	/// <summary>
	/// Grows sdp's rectangle so it also covers sdq's rectangle plus offsets taken from layout; the
	/// offsets are zero when csz is set. Right and bottom never fall below their current values.
	/// For example, a current right of 100 with content right 90 and offset 15 gives 105.
	/// </summary>
	private void ApplyFrameSize(TableLayoutBase layout)
	{
		RectangleF bounds = sdp.cwu();
		RectangleF contentBounds = sdq.cwu();
		double rightOffset = csz ? 0.0 : layout.cto();
		double bottomOffset = csz ? 0.0 : layout.ctp();
		double right = Math.Max(contentBounds.Right + rightOffset, (double)bounds.Right);
		SizeF size;
		TableCell tableCell = layout.ctq() as TableCell;
		// The frame rule applies only when the cell's table is a frame with a non-Auto height rule
		// and a nonzero height. AtLeast keeps the larger bottom, and Exact pins the bottom to top
		// plus FrameHeightEx.
		if (tableCell != null && tableCell.OwnerRow.OwnerTable.IsFrame && tableCell.OwnerRow.OwnerTable.FrameFormat.FrameHeightRule != FrameSizeRule.Auto && tableCell.OwnerRow.OwnerTable.FrameFormat.FrameHeight != 0)
		{
			float frameHeight = tableCell.OwnerRow.OwnerTable.FrameFormat.FrameHeightEx;
			double bottom = 0.0;
			switch (tableCell.OwnerRow.OwnerTable.FrameFormat.FrameHeightRule)
			{
			case FrameSizeRule.AtLeast:
				bottom = Math.Max(contentBounds.Bottom + bottomOffset, (double)bounds.Bottom);
				break;
			case FrameSizeRule.Exact:
				bottom = bounds.Top + frameHeight;
				break;
			}
			size = new SizeF((float)(right - bounds.Left), (float)(bottom - bounds.Top));
		}
		else
		{
			double bottom = Math.Max(contentBounds.Bottom + bottomOffset, (double)bounds.Bottom);
			size = new SizeF((float)(right - bounds.Left), (float)(bottom - bounds.Top));
		}
		// The location is kept and only the size changes.
		sdp.cwj(new RectangleF(bounds.Location, size));
	}

	/// <summary>
	/// When sdj is clear, only sdl advances. Otherwise sdj is cleared if the row at sdl is null or
	/// a header. If not, each leading header row is passed to SplitRowTextRuns, and sdj is cleared
	/// at the first non-header row.
	/// </summary>
	private void ProcessTableRows()
	{
		if (!sdj)
		{
			sdl++;
			return;
		}
		Table table = sel() as Table;
		TableRow tableRow = table.Rows[sdl];
		if (tableRow == null || tableRow.IsHeader)
		{
			sdj = false;
			return;
		}
		for (int i = 0; i < table.Rows.Count; i++)
		{
			TableRow headerRow = table.Rows[i];
			if (!headerRow.IsHeader)
			{
				sdj = false;
				return;
			}
			SplitRowTextRuns(headerRow);
		}
	}

	/// <summary>
	/// Ignores non-header rows. When sdk, after its increment, equals sdl, sdl advances and no
	/// layout happens. Otherwise a new sdp is built at the column origin with zero size so later
	/// steps can grow it.
	/// </summary>
	private void SplitRowTextRuns(TableRow row)
	{
		if (!row.IsHeader)
		{
			return;
		}
		sdk++;
		if (sdl == sdk)
		{
			sdl++;
			return;
		}
		sdp = new LayoutElement(sel().__n6b86b273ff34fce19d6b804e(sem()));
		LayoutElement rowElement = sdp;
		RectangleF columnBounds = ctc.snh();
		rowElement.cwj(new RectangleF(columnBounds.Location, default(SizeF)));
		for (int cellIndex = 0; cellIndex < (sdp.cwv() as TableRow).Cells.Count; cellIndex++)
		{
			for (int itemIndex = 0; itemIndex < (sdp.cwv() as TableRow).Cells[cellIndex].Items.Count; itemIndex++)
			{
				Paragraph paragraph = (sdp.cwv() as TableRow).Cells[cellIndex].Items[itemIndex] as Paragraph;
				if (paragraph == null)
				{
					continue;
				}
				for (int i = 0; i < paragraph.Items.Count; i++)
				{
					TextRange textRange = paragraph.Items[i] as TextRange;
					if (textRange != null)
					{
						// Copies Text into TextToSplit so that SplitTableRow starts from each
						// run's full text.
						textRange.TextToSplit = textRange.Text;
					}
				}
			}
		}
		LayoutRowCells();
		SplitTableRow();
		// sdm is reset after the split, and sdj is cleared once the next sibling is not a header
		// row.
		sdm = -1;
		TableRow nextRow = row.NextSibling as TableRow;
		if (nextRow == null || !nextRow.IsHeader)
		{
			sdj = false;
		}
	}

	/// <summary>
	/// Height starts as the largest sdr entry among children that count (bkn or bkl) and whose cell
	/// below does not have bkn. maxPadding is the largest mvj plus mvg over the children.
	/// </summary>
	private void ComputeRowHeights()
	{
		RectangleF bounds = sdp.cwu();
		double maxPadding = 0.0;
		for (int i = 0; i < sdp.cvr().Count; i++)
		{
			LayoutElement child = sdp.cvr()[i];
			CellLayoutInfo2 childInfo = child.cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2;
			bool countsForHeight = childInfo.bkn();
			bool continuesBelow = false;
			maxPadding = Math.Max(maxPadding, child.cwv().__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90().mvj() + child.cwv().__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90().mvg());
			// The last row has no row below, so continuesBelow stays false.
			if (sem() != sel().__n4e07408562bedb8b60ce05c1() - 1)
			{
				int cellIndex = FindCellEndIndex(sem(), i);
				DocumentNode cellBelow = sel().__n5feceb66ffc86f38d952786c(sem() + 1, cellIndex);
				if (cellBelow != null)
				{
					continuesBelow = (((LayoutItem2)cellBelow).__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2).bkn();
				}
			}
			if ((countsForHeight || childInfo.bkl()) && !continuesBelow)
			{
				int rowIndex = i;
				if (sem() > 0 && csy.cvr().Count > 0)
				{
					// For rows after the first, when csy has children, the sdr index comes from
					// FindRowAtY on the child's X position.
					rowIndex = FindRowAtY(child.cwu().X, i);
				}
				bounds.Height = (float)Math.Max(sdr[rowIndex], (double)bounds.Height);
			}
		}
		CellLayoutInfo2 rowInfo = sdp.cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2;
		double height = rowInfo.bkv();
		if (!rowInfo.bkh())
		{
			height += (float)maxPadding;
		}
		if (ctc.snh().Width > 0f)
		{
			bounds.Width = ctc.snh().Width;
		}
		// bkh with a positive bkv gives that exact height. Without bkh, maxPadding has already
		// been added.
		if (rowInfo.bkh() && height > 0.0)
		{
			bounds.Height = (float)height;
		}
		else if (rowInfo.__n2c624232cdd221771294dfbb())
		{
			if (rowInfo.bkv() != 0.0)
			{
				bounds.Height = (float)height;
			}
			else
			{
				// When bkv is zero, one measured line is used, based on the break character font
				// of the first cell's last paragraph.
				float lineHeight = ctm().lhn(ColumnCollection.b("", 18), sdx.Rows[sem()].Cells[0].LastParagraph.BreakCharacterFormat.Font, (StringFormat)null).Height;
				bounds.Height = (float)height + lineHeight;
			}
		}
		else
		{
			bool anyChildFlagged = false;
			for (int i = 0; i < sdp.cvr().Count; i++)
			{
				if (sdp.cvr()[i].cwv().__n6b86b273ff34fce19d6b804e().__n2c624232cdd221771294dfbb())
				{
					anyChildFlagged = true;
					break;
				}
			}
			if (!anyChildFlagged)
			{
				bounds.Height = (float)Math.Max((double)bounds.Height, height);
			}
			else
			{
				float maxCellHeight = 0f;
				for (int i = 0; i < sdp.cvr().Count; i++)
				{
					float cellHeight = sdp.cvr()[i].cwu().Height;
					LayoutItem2 item = sdp.cvr()[i].cwv();
					TableCell tableCell;
					if (item is TableCell)
					{
						tableCell = item as TableCell;
					}
					else if (item is CellWrapper && (item as CellWrapper).lzc() is TableCell)
					{
						tableCell = (item as CellWrapper).lzc() as TableCell;
					}
					else
					{
						tableCell = null;
					}
					// Vertically merged cells and cells with the flag set do not set the tallest
					// cell height.
					if (!item.__n6b86b273ff34fce19d6b804e().__n2c624232cdd221771294dfbb() && maxCellHeight < cellHeight && tableCell != null && tableCell.CellFormat.VerticalMerge == CellMerge.None)
					{
						maxCellHeight = cellHeight;
					}
				}
				bounds.Height = (float)Math.Max((double)maxCellHeight, height);
			}
			// A fit-to-text text box replaces the height with sdq's height plus maxPadding.
			if (sdx.TextBoxFormat != null && sdx.TextBoxFormat.IsFitShapeToText)
			{
				bounds.Height = sdq.cwu().Height + (float)maxPadding;
			}
		}
		sdp.cwj(bounds);
	}

	/// <summary>
	/// Finds the next row's cell containing the summed LayoutWidth offset of the cells before
	/// cellIndex. For example, widths 50,50 and cellIndex 1 give offset 50; next-row widths
	/// 30,40,30 reach 70 at j=1, which is greater than 50, so it returns 1. An exact boundary
	/// returns the following cell, or the last one at the end, and 0 if nothing matches. It
	/// requires a row at rowIndex + 1.
	/// </summary>
	private int FindCellEndIndex(int rowIndex, int cellIndex)
	{
		Table table = sel() as Table;
		float offset = 0f;
		for (int i = 0; i < cellIndex; i++)
		{
			offset += table.Rows[rowIndex].Cells[i].LayoutWidth;
		}
		float nextOffset = 0f;
		for (int j = 0; j < table.Rows[rowIndex + 1].Cells.Count; j++)
		{
			nextOffset += table.Rows[rowIndex + 1].Cells[j].LayoutWidth;
			if (offset < nextOffset)
			{
				return j;
			}
			if (offset == nextOffset)
			{
				if (j == table.Rows[rowIndex + 1].Cells.Count - 1)
				{
					return j;
				}
				return j + 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Skips indexes beyond sdp's children. Cell widths are fitted before row heights are set.
	/// </summary>
	private void LayoutFromRow(int rowIndex)
	{
		if (rowIndex >= sdp.cvr().Count)
		{
			return;
		}
		FitCellWidths(rowIndex);
		SetRowHeights(rowIndex);
	}
}

/*
 * Adjusts the layout elements of a table after a row has been placed. It trims nested-table
 * content that runs past a cell's bottom, maps a cell position in the current row sem() to the
 * aligned cell in another row by summed widths, and stretches vertically merged cells from earlier
 * rows down to the current row's bottom. LayoutMergedCells walks upward from the row before sem(),
 * calls FindColumnEnd for each row, and for the last row of a merge hands the cell to
 * PlaceFloatingObjects and NormalizeCellLayout. The fields sec, seb and sea and the sej() map are
 * shared between calls, and NormalizeCellLayout removes the entry that LayoutMergedCells added to
 * sej().
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableLayoutEngine : TableLayoutBase
{
	private void ReflowRowCells(LayoutElement col)
	{
		// Cells of a table with a TextBoxFormat are left unchanged, and so are cells whose first
		// child does not end in a nested Table.
		if (col.cwv() is TableCell && (col.cwv() as TableCell).OwnerRow.OwnerTable.TextBoxFormat != null)
		{
			return;
		}
		if (!(col.cvr()[0].cvr()[col.cvr()[0].cvr().Count - 1].cwv() is Table))
		{
			return;
		}
		LayoutElement tableColumn = col.cvr()[0].cvr()[col.cvr()[0].cvr().Count - 1];
		// Nothing is trimmed unless the nested table reaches at least to this cell's bottom.
		if (!(tableColumn.cwu().Bottom >= col.cwu().Bottom))
		{
			return;
		}
		for (int j = 0; j < tableColumn.cvr().Count; j++)
		{
			LayoutElement columnToCorrect = tableColumn.cvr()[j];
			for (int k = 0; k < columnToCorrect.cvr().Count; k++)
			{
				if (!(columnToCorrect.cwu().Bottom >= col.cwu().Bottom))
				{
					break;
				}
				// Items are removed while columnToCorrect itself starts at or below the cell's
				// bottom; k is stepped back so the item that moves into slot k is checked next.
				if (columnToCorrect.cwu().Top >= col.cwu().Bottom)
				{
					columnToCorrect.cvr().RemoveAt(k);
					k--;
					continue;
				}
				(columnToCorrect.cvr()[k].cwv().__n6b86b273ff34fce19d6b804e() as TableCell.i).bja(true);
				// For example, a cell bottom of 200 with mvj() 5 and mvg() 3 gives 192.
				float bottom = (float)(col.cwu().Bottom - (col.cwv().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb()
					.mvj() + col.cwv().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb()
					.mvg()));
				// With an item Y of 150 and a bottom of 192, this passes 42 as the second and
				// fourth arguments.
				columnToCorrect.cwj(0f, bottom - columnToCorrect.cvr()[k].cwu().Y, 0f, bottom - columnToCorrect.cvr()[k].cwu().Y);
			}
		}
	}

	/// <summary>
	/// Sums the widths of the cells before startCellIndex in row sem(), then walks the given row
	/// until its running width reaches that sum. Rows 50,50 and 30,40,30 with startCellIndex 2 both
	/// reach 100, so this returns 3. If a row falls short, startCellIndex is returned.
	/// </summary>
	private int FindColumnEnd(int row, int startCellIndex)
	{
		if (startCellIndex == 0)
		{
			return startCellIndex;
		}
		float rowWidth = 0f;
		float targetWidth = 0f;
		for (int index = 0; index < startCellIndex; index++)
		{
			targetWidth += sdx.Rows[sem()].Cells[index].LayoutWidth;
		}
		for (int cellIndex = 0; cellIndex < sdx.Rows[row].Cells.Count; cellIndex++)
		{
			rowWidth += sdx.Rows[row].Cells[cellIndex].LayoutWidth;
			if (Math.Round(rowWidth, 1) == Math.Round(targetWidth, 1))
			{
				return cellIndex + 1;
			}
			if (Math.Round(rowWidth, 1) > Math.Round(targetWidth, 1))
			{
				// An overshoot within the same whole unit counts as a rounding difference (99.6
				// against 99.2 returns cellIndex + 1). Crossing into the next unit (100.3 against
				// 100.0) returns the cell that spans the boundary.
				if (Math.Ceiling(rowWidth) != Math.Ceiling(targetWidth))
				{
					return cellIndex;
				}
				return cellIndex + 1;
			}
		}
		return startCellIndex;
	}

	private void LayoutMergedCells(int beginCellIndex)
	{
		// columnIndex keeps the current row's position, and beginCellIndex is recomputed for each
		// earlier row.
		int columnIndex = beginCellIndex;
		int rowIndex = sem() - 1;
		int rowOffset = 0;
		RectangleF currentLocation = sdp.cwu();
		bool isHeader = (sdp.cwv() as TableRow).IsHeader;
		while (rowIndex > -1)
		{
			beginCellIndex = FindColumnEnd(rowIndex, columnIndex);
			CellLayoutInfo2 cellInfo = ((LayoutItem2)sel().__n5feceb66ffc86f38d952786c(rowIndex, beginCellIndex)).__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2;
			if (!cellInfo.bkl() && !cellInfo.bkn())
			{
				return;
			}
			if (rowIndex > 0 && cellInfo.bkn())
			{
				DocumentNode previousNode = sel().__n5feceb66ffc86f38d952786c(rowIndex - 1, beginCellIndex);
				if (previousNode != null)
				{
					CellLayoutInfo2 previousInfo = ((LayoutItem2)previousNode).__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2;
					if (!previousInfo.bkl() && !previousInfo.bkn())
					{
						cellInfo.bkm(true);
					}
				}
			}
			// rowOffset switches node lookup to counting back from the end of RectangleHelper's
			// children.
			if (sec || (seb == rowIndex && sea))
			{
				if (cellInfo.bkn())
				{
					cellInfo.bkm(RectangleHelper.cvr().Count == sem() - rowIndex);
				}
				rowOffset = sem();
				seb = rowIndex;
			}
			if (cellInfo.bkl() && RectangleHelper.cvr().Count + rowOffset > rowIndex)
			{
				if (RectangleHelper.cvr().Count == 0)
				{
					return;
				}
				LayoutElement node;
				if (rowOffset == 0)
				{
					node = RectangleHelper.cvr()[rowIndex].cvr()[beginCellIndex];
				}
				else
				{
					// For example, with 3 children, sem() 5 and rowIndex 3, this picks index 1.
					node = RectangleHelper.cvr()[RectangleHelper.cvr().Count - (sem() - rowIndex)].cvr()[beginCellIndex];
				}
				bool nodeIsHeader = false;
				if (node.cwv() is TableCell)
				{
					nodeIsHeader = ((node.cwv() as TableCell).Owner as TableRow).IsHeader;
				}
				else if (node.cwv() is CellWrapper && (node.cwv() as CellWrapper).lzc() is TableCell)
				{
					nodeIsHeader = (((node.cwv() as CellWrapper).lzc() as TableCell).Owner as TableRow).IsHeader;
				}
				if (isHeader != nodeIsHeader)
				{
					return;
				}
				RectangleF tableCellLocation = node.cwu();
				// Stores the cell's original rectangle once, before the first per-row slice is
				// added.
				if (node.cwt().Count == 0)
				{
					node.cwt().Add(node.cwu());
				}
				// A node top of 100 and a current bottom of 180 give a height of 80.
				tableCellLocation.Height = currentLocation.Bottom - node.cwu().Top;
				node.cwt().Add(new RectangleF(tableCellLocation.X, currentLocation.Y, tableCellLocation.Width, currentLocation.Height));
				node.cwj(tableCellLocation);
				if (!sej().ContainsKey(node.cwv()))
				{
					sej().Add(node.cwv(), node);
				}
				if (!(sdp.cvr()[columnIndex].cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2).bkn())
				{
					return;
				}
				// The cell is finalized only at the last row of the merge, when no following row
				// continues the vertical merge.
				if (sem() != sdx.Rows.Count - 1)
				{
					if (sem() >= sdx.Rows.Count - 1)
					{
						return;
					}
					if (sdx.Rows[sem() + 1].Cells[FindCellEndIndex(sem(), columnIndex)].CellFormat.VerticalMerge == CellMerge.Continue)
					{
						return;
					}
				}
				PlaceFloatingObjects(node);
				NormalizeCellLayout(node);
				return;
			}
			if (cellInfo.bkl() && RectangleHelper.cvr().Count <= rowIndex)
			{
				LayoutElement obj = new LayoutElement((LayoutItem2)sel().__n5feceb66ffc86f38d952786c(rowIndex, beginCellIndex));
				bool objIsHeader = false;
				if (obj.cwv() is TableCell)
				{
					objIsHeader = ((obj.cwv() as TableCell).Owner as TableRow).IsHeader;
				}
				else if (obj.cwv() is CellWrapper && (obj.cwv() as CellWrapper).lzc() is TableCell)
				{
					objIsHeader = (((obj.cwv() as CellWrapper).lzc() as TableCell).Owner as TableRow).IsHeader;
				}
				if (isHeader != objIsHeader)
				{
					return;
				}
				RectangleF oldLocation = obj.cwu();
				oldLocation.Height = currentLocation.Bottom - obj.cwu().Top;
				// The new element's height runs to the current row's bottom, less mvj() of its
				// cell.
				oldLocation.Height -= (float)obj.cwv().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().mvj();
				obj.cwj(oldLocation);
				return;
			}
			rowIndex--;
		}
	}

	/// <summary>
	/// Rebuilds the content of a finished merged cell for its final bounds. Vertical text swaps the
	/// axes, and cell spacing widens the cell by twice the spacing to the left.
	/// </summary>
	private void NormalizeCellLayout(LayoutElement col)
	{
		TableCell tableCell = null;
		RectangleF currentLocation = col.cwu();
		if (col.cwv() is TableCell)
		{
			tableCell = col.cwv() as TableCell;
		}
		else if (col.cwv() is CellWrapper && (col.cwv() as CellWrapper).lzc() is TableCell)
		{
			tableCell = (col.cwv() as CellWrapper).lzc() as TableCell;
		}
		TextDirection textDirection = tableCell != null ? tableCell.CellFormat.TextDirection : TextDirection.LeftToRight;
		switch (textDirection)
		{
		case TextDirection.TopToBottom:
		case TextDirection.LeftToRightRotated:
		case TextDirection.RightToLeft:
		case TextDirection.RightToLeftRotated:
		{
			// For vertical text the size is swapped: the width becomes the old height and the
			// height becomes the page's client height.
			float width = tableCell.apf().PageSetup.ClientHeight;
			currentLocation = new RectangleF(currentLocation.Location, new SizeF(currentLocation.Height, width));
			break;
		}
		}
		if (tableCell != null && tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
		{
			currentLocation.Width += tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
			currentLocation.X -= tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
		}
		TableLayoutBase locationHelper = TableLayoutBase.ctt(col.cwv(), ctd, (float)ColumnBounds.smx());
		LayoutElement rlcTemp = locationHelper.ctt(currentLocation);
		// The freshly laid-out element replaces the cell's first child.
		col.cvr()[0] = rlcTemp;
		sej().Remove(col.cwv());
	}
}

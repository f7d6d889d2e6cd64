/*
 * Adjusts finished table layout boxes after the fact. ClipNestedTable trims a nested table that
 * runs past the bottom of its cell and marks the cells it crosses as split. ExtendVerticalMerge
 * walks up from the current row to a vertical merge's start cell and stretches that cell's box
 * down to the current row, adding a fragment for each covered row. MapColumnToRow finds the
 * matching column in rows whose cell widths differ. When the merge ends, RelayoutCell lays the
 * start cell out again and drops it from LayoutCache.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class TableLayout : LayoutBase
{
	/// <summary>
	/// Only acts when the last box in the cell's first child is a table that reaches or passes the
	/// cell's bottom. Cells of tables with a TextBoxFormat are left alone.
	/// </summary>
	private void ClipNestedTable(LayoutBox box)
	{
		TableCell cell = box.Entity as TableCell;
		if (cell != null && cell.OwnerRow.OwnerTable.TextBoxFormat != null)
		{
			return;
		}
		if (!(box.Children[0].Children[box.Children[0].Children.Count - 1].Entity is WelriTec.Table))
		{
			return;
		}
		LayoutBox tableBox = box.Children[0].Children[box.Children[0].Children.Count - 1];
		if (!(tableBox.Bounds.Bottom >= box.Bounds.Bottom))
		{
			return;
		}
		for (int i = 0; i < tableBox.Children.Count; i++)
		{
			LayoutBox rowBox = tableBox.Children[i];
			for (int j = 0; j < rowBox.Children.Count; j++)
			{
				// This row test sits inside the cell loop, so a row with no cell boxes is never
				// checked.
				if (!(rowBox.Bounds.Bottom >= box.Bounds.Bottom))
				{
					break;
				}
				// A row that starts at or below the cell bottom loses its cell boxes. j is stepped
				// back so the box that moves into index j is not skipped.
				if (rowBox.Bounds.Top >= box.Bounds.Bottom)
				{
					rowBox.Children.RemoveAt(j);
					j--;
					continue;
				}
				(rowBox.Children[j].Entity.LayoutInfo as TableCell.CellLayoutInfo).SetSplit(true);
				// The limit is the outer cell's bottom less its top and bottom margins. Its
				// distance from the cell's Y is passed as both the second and fourth AdjustBounds
				// arguments.
				float bottom = (float)(box.Bounds.Bottom - (((BoxLayoutInfo)box.Entity.LayoutInfo).Margins.Bottom + ((BoxLayoutInfo)box.Entity.LayoutInfo).Margins.Top));
				rowBox.AdjustBounds(0f, bottom - rowBox.Children[j].Bounds.Y, 0f, bottom - rowBox.Children[j].Bounds.Y);
			}
		}
	}

	/// <summary>
	/// Finds the column in rowIndex that starts at the same horizontal offset as columnIndex does
	/// in row CellIndex. Widths are compared after rounding to one decimal.
	/// </summary>
	private int MapColumnToRow(int rowIndex, int columnIndex)
	{
		float width = 0f;
		float offset = 0f;
		if (columnIndex == 0)
		{
			return columnIndex;
		}
		for (int i = 0; i < columnIndex; i++)
		{
			offset += iht.Rows[CellIndex].Cells[i].LayoutWidth;
		}
		for (int i = 0; i < iht.Rows[rowIndex].Cells.Count; i++)
		{
			width += iht.Rows[rowIndex].Cells[i].LayoutWidth;
			// Example: row CellIndex with widths 50 and 50 gives offset 50 for column 1. A target
			// row of 30 and 20 reaches 50 at i = 1, so 2 is returned.
			if (Math.Round(width, 1) == Math.Round(offset, 1))
			{
				columnIndex = i + 1;
				return columnIndex;
			}
			// With 30 and 40 the width reaches 70 against 50, so the straddling cell 1 is
			// returned. With 50.26 against 50.1 both round up to 51, so i + 1 is returned.
			if (Math.Round(width, 1) > Math.Round(offset, 1))
			{
				if (Math.Ceiling(width) != Math.Ceiling(offset))
				{
					columnIndex = i;
					return columnIndex;
				}
				columnIndex = i + 1;
				return columnIndex;
			}
		}
		// A target row narrower than the offset gives back the input column.
		return columnIndex;
	}

	/// <summary>
	/// Each earlier row maps the column afresh. The walk stops at the first cell that is neither a
	/// merge start nor a continue.
	/// </summary>
	private void ExtendVerticalMerge(int columnIndex)
	{
		int column = columnIndex;
		int rowIndex = CellIndex - 1;
		int startRow = 0;
		RectangleF rowBounds = ihl.Bounds;
		bool isHeader = (ihl.Entity as TableRow).IsHeader;
		for (; rowIndex > -1; rowIndex--)
		{
			columnIndex = MapColumnToRow(rowIndex, column);
			CellMergeInfo mergeInfo = ((LayoutKey)ParentContext.GetCell(rowIndex, columnIndex)).LayoutInfo as CellMergeInfo;
			if (!mergeInfo.IsVerticalMergeStart && !mergeInfo.IsVerticalMergeContinue)
			{
				return;
			}
			// A continue cell whose upper neighbour is not merged begins a new merge, so it is
			// flagged as a restart.
			if (rowIndex > 0 && mergeInfo.IsVerticalMergeContinue)
			{
				CellNode previous = ParentContext.GetCell(rowIndex - 1, columnIndex);
				if (previous != null)
				{
					CellMergeInfo previousInfo = ((LayoutKey)previous).LayoutInfo as CellMergeInfo;
					if (!previousInfo.IsVerticalMergeStart && !previousInfo.IsVerticalMergeContinue)
					{
						mergeInfo.SetMergeRestart(true);
					}
				}
			}
			// The restart flag is set only when BodyLayout holds exactly as many rows as lie
			// between this row and CellIndex.
			if (ihy || (ihx == rowIndex && ihw))
			{
				if (mergeInfo.IsVerticalMergeContinue)
				{
					mergeInfo.SetMergeRestart(BodyLayout.Children.Count == CellIndex - rowIndex);
				}
				startRow = CellIndex;
				ihx = rowIndex;
			}
			// With a nonzero startRow, the start box is found by counting back CellIndex -
			// rowIndex rows from the end of BodyLayout.
			if (mergeInfo.IsVerticalMergeStart && BodyLayout.Children.Count + startRow > rowIndex)
			{
				if (BodyLayout.Children.Count == 0)
				{
					return;
				}
				LayoutBox startBox;
				if (startRow == 0)
				{
					startBox = BodyLayout.Children[rowIndex].Children[columnIndex];
				}
				else
				{
					startBox = BodyLayout.Children[BodyLayout.Children.Count - (CellIndex - rowIndex)].Children[columnIndex];
				}
				bool startIsHeader = false;
				if (startBox.Entity is TableCell)
				{
					startIsHeader = ((startBox.Entity as TableCell).Owner as TableRow).IsHeader;
				}
				else if (startBox.Entity is CellLayout && (startBox.Entity as CellLayout).Source is TableCell)
				{
					startIsHeader = (((startBox.Entity as CellLayout).Source as TableCell).Owner as TableRow).IsHeader;
				}
				if (isHeader != startIsHeader)
				{
					return;
				}
				RectangleF bounds = startBox.Bounds;
				// The first fragment keeps the start cell's own bounds. Each later call appends
				// the current row's span, so fragments stay in row order.
				if (startBox.Fragments.Count == 0)
				{
					startBox.Fragments.Add(startBox.Bounds);
				}
				bounds.Height = rowBounds.Bottom - startBox.Bounds.Top;
				startBox.Fragments.Add(new RectangleF(bounds.X, rowBounds.Y, bounds.Width, rowBounds.Height));
				startBox.SetBounds(bounds);
				if (!LayoutCache.ContainsKey(startBox.Entity))
				{
					LayoutCache.Add(startBox.Entity, startBox);
				}
				if (!(ihl.Children[column].Entity.LayoutInfo as CellMergeInfo).IsVerticalMergeContinue)
				{
					return;
				}
				// Relayout waits for the merge's last row and is skipped while the next row's
				// matching cell still continues. In the table's last row it happens at once.
				if (CellIndex != iht.Rows.Count - 1)
				{
					if (CellIndex >= iht.Rows.Count - 1)
					{
						return;
					}
					if (iht.Rows[CellIndex + 1].Cells[FindMatchingColumn(CellIndex, column)].CellFormat.VerticalMerge == CellMerge.Continue)
					{
						return;
					}
				}
				ArrangeFloatingObjects(startBox);
				RelayoutCell(startBox);
				return;
			}
			// A start row not yet in BodyLayout gets a fresh box ending at the current row's
			// bottom, less the cell's bottom margin.
			if (!mergeInfo.IsVerticalMergeStart || BodyLayout.Children.Count > rowIndex)
			{
				continue;
			}
			LayoutBox cellBox = new LayoutBox((LayoutKey)ParentContext.GetCell(rowIndex, columnIndex));
			bool cellIsHeader = false;
			if (cellBox.Entity is TableCell)
			{
				cellIsHeader = ((cellBox.Entity as TableCell).Owner as TableRow).IsHeader;
			}
			else if (cellBox.Entity is CellLayout && (cellBox.Entity as CellLayout).Source is TableCell)
			{
				cellIsHeader = (((cellBox.Entity as CellLayout).Source as TableCell).Owner as TableRow).IsHeader;
			}
			if (isHeader != cellIsHeader)
			{
				return;
			}
			RectangleF cellBounds = cellBox.Bounds;
			cellBounds.Height = rowBounds.Bottom - cellBox.Bounds.Top;
			cellBounds.Height -= (float)((BoxLayoutInfo)cellBox.Entity.LayoutInfo).Margins.Bottom;
			cellBox.SetBounds(cellBounds);
			return;
		}
	}

	private void RelayoutCell(LayoutBox box)
	{
		RectangleF r = box.Bounds;
		TableCell tableCell;
		if (box.Entity is TableCell)
		{
			tableCell = box.Entity as TableCell;
		}
		else if (box.Entity is CellLayout && (box.Entity as CellLayout).Source is TableCell)
		{
			tableCell = (box.Entity as CellLayout).Source as TableCell;
		}
		else
		{
			tableCell = null;
		}
		TextDirection textDirection = (tableCell != null) ? tableCell.CellFormat.TextDirection : TextDirection.LeftToRight;
		// For vertical and rotated text the box is laid out sideways: width becomes the cell
		// height and height the section's client height.
		switch (textDirection)
		{
		case TextDirection.TopToBottom:
		case TextDirection.LeftToRightRotated:
		case TextDirection.RightToLeft:
		case TextDirection.RightToLeftRotated:
		{
			float height = tableCell.GetSection().PageSetup.ClientHeight;
			r = new RectangleF(r.Location, new SizeF(r.Height, height));
			break;
		}
		}
		// Example: a spacing of 1.5 widens the box by 3 and moves X left by 3.
		if (tableCell != null && tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
		{
			r.Width += tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
			r.X -= tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
		}
		LayoutBase layout = LayoutBase.Create(box.Entity, LayoutArea, (float)ColumnLayout.Width);
		LayoutBox result = layout.Layout(r);
		box.Children[0] = result;
		// A later pass through ExtendVerticalMerge can add this cell to the cache again.
		LayoutCache.Remove(box.Entity);
	}
}

/*
 * Finishes table cell layout when rows reach past the table's bottom or a vertically merged cell
 * spans several rows. LayoutTableRow walks upward from the row above the selected one, using
 * FindColumnIndex to match cell positions across rows by cumulative width, and finds the box of
 * the cell that starts the merge. It stretches that box to the current row's bottom and hands it
 * to AdjustCellBounds, which lays the content out again. FitCellsToPage trims or shortens rows of
 * a nested last table that reach the table box's bottom. The fields xcz, crz and xdh and the cell
 * map are state the methods share: LayoutTableRow adds a cell to the map and AdjustCellBounds
 * removes it.
 */
using System;

internal partial class TableLayoutEngine : TableLayoutBase
{
	private void FitCellsToPage(LayoutBox3 tableBox)
	{
		// When the enclosing cell's table has a text-box format, nothing is trimmed.
		if (tableBox.Container() is WelriTec.TableCell && ((WelriTec.TableCell)tableBox.Container()).OwnerRow.OwnerTable.TextBoxFormat != null)
		{
			return;
		}

		// The child index is taken from the first column's own child count, so the column's last
		// child is inspected.
		if (!(tableBox.Children()[0].Children()[tableBox.Children()[0].Children().Count - 1].Container() is WelriTec.Table))
		{
			return;
		}

		LayoutBox3 lastBox = tableBox.Children()[0].Children()[tableBox.Children()[0].Children().Count - 1];
		System.Drawing.RectangleF rectangleF = lastBox.Bounds();

		//table is split
		if (rectangleF.Bottom < tableBox.Bounds().Bottom)
		{
			return;
		}

		// Each row of the nested table is visited, and a row ending above the table box's bottom
		// stops its cell loop at once.
		for (int i = 0; i < lastBox.Children().Count; i++)
		{
			LayoutBox3 rowBox = lastBox.Children()[i];

			for (int j = 0; j < rowBox.Children().Count; j++)
			{
				if (rowBox.Bounds().Bottom < tableBox.Bounds().Bottom)
				{
					break;
				}

				// After removing cell j the index steps back so the cell that slides into slot j
				// is checked next.
				if (rowBox.Bounds().Top >= tableBox.Bounds().Bottom)
				{
					// The test depends only on the row, not on j, so a row starting at or below
					// the bottom loses every cell, one removal per pass.
					rowBox.Children().cxg(j);
					j--;
					continue;
				}

				(rowBox.Children()[j].Container().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo).ofc(true);
				System.Drawing.RectangleF rectangleF2 = tableBox.Bounds();
				// Target bottom is the table box's bottom less the qej() and qeg() values of the
				// container's format; for example, 700 less 5 and 5 gives 690, and a cell at Y 650
				// resizes the row to 40.
				float bottom = (float)(rectangleF2.Bottom - (tableBox.Container().__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367().qej() + tableBox.Container().__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367().qeg()));
				rowBox.ResizeToFit(0f, bottom - rowBox.Children()[j].Bounds().Y, 0f, bottom - rowBox.Children()[j].Bounds().Y);
			}
		}
	}

	/// <summary>
	/// Maps a cell index in the selected row to a cell index in rowIndex by summing the widths
	/// before it and finding where the other row's running width reaches that sum, compared at one
	/// decimal place.
	/// </summary>
	private int FindColumnIndex(int rowIndex, int cellIndex)
	{
		float rowWidth = 0f, selectedWidth = 0f;

		if (cellIndex == 0)
		{
			return cellIndex;
		}

		for (int i = 0; i < cellIndex; i++)
		{
			selectedWidth += xdh.Rows[GetSelectedIndex()].Cells[i].LayoutWidth;
		}

		for (int i = 0; i < xdh.Rows[rowIndex].Cells.Count; i++)
		{
			rowWidth += xdh.Rows[rowIndex].Cells[i].LayoutWidth;

			if (Math.Round(rowWidth, 1) == Math.Round(selectedWidth, 1))
			{
				return i + 1;
			}

			if (Math.Round(rowWidth, 1) > Math.Round(selectedWidth, 1))
			{
				// Row 40, 40 overshoots to 80 and returns 1; a near miss such as 50.26 against
				// 50.14 shares ceiling 51 and returns i + 1.
				if (Math.Ceiling(rowWidth) != Math.Ceiling(selectedWidth))
				{
					return i;
				}

				return i + 1;
			}
		}

		// If the running width never reaches the sum, the original index is kept.
		return cellIndex;
	}

	/// <summary>
	/// Walks rows upward to the box of the cell that begins a vertical merge and stretches it down
	/// to the current row xcz. height collects the heights of the row boxes passed on the way.
	/// </summary>
	private void LayoutTableRow(int cellIndex)
	{
		int startIndex = cellIndex;
		int rowIndex = GetSelectedIndex() - 1;
		int firstIndex = 0;
		System.Drawing.RectangleF rowBounds = xcz.Bounds();
		float height = 0f;
		bool isHeader = ((WelriTec.TableRow)xcz.Container()).IsHeader;
		int boxIndex = 0;
		LayoutBox3 cellBox;

		while (true)
		{
			if (rowIndex <= -1)
			{
				return;
			}

			cellIndex = FindColumnIndex(rowIndex, startIndex);
			CellFormat3 cellFormat = ((LayoutItem)GetHost().__n5feceb66ffc86f38d952786c(rowIndex, cellIndex)).__n6b86b273ff34fce19d6b804e() as CellFormat3;

			// The walk stops when the cell is in neither the jvn() nor the jvp() state.
			if (!cellFormat.jvn() && !cellFormat.jvp())
			{
				return;
			}

			if (rowIndex > 0 && cellFormat.jvp())
			{
				cellIndex = FindColumnIndex(rowIndex - 1, startIndex);
				DocumentContext2 previous = GetHost().__n5feceb66ffc86f38d952786c(rowIndex - 1, cellIndex);

				if (previous != null)
				{
					CellFormat3 previousFormat = ((LayoutItem)previous).__n6b86b273ff34fce19d6b804e() as CellFormat3;

					if (!previousFormat.jvn() && !previousFormat.jvp())
					{
						cellFormat.jvo(true);
					}
				}
			}

			// Once firstIndex is set, crz indices are counted back from its end rather than taken
			// as rowIndex.
			if (xdm || (xdl == rowIndex && xdk))
			{
				if (cellFormat.jvp())
				{
					cellFormat.jvo(crz.Children().Count == GetSelectedIndex() - rowIndex);
				}

				firstIndex = GetSelectedIndex();
				xdl = rowIndex;
			}

			// Example: crz holding 3 rows, selected index 5 and rowIndex 3 give 3 - (5 - 3) = 1.
			int index = firstIndex != 0 ? crz.Children().Count - (GetSelectedIndex() - rowIndex) : rowIndex;

			if (index >= 0 && index < crz.Children().Count)
			{
				height += crz.Children()[index].Bounds().Height;
			}

			if (cellFormat.jvn())
			{
				if (crz.Children().Count + firstIndex > rowIndex)
				{
					boxIndex = crz.Children().Count - (GetSelectedIndex() - rowIndex);

					if (crz.Children().Count == 0)
					{
						return;
					}

					if (firstIndex == 0)
					{
						cellBox = crz.Children()[rowIndex].Children()[cellIndex];
						break;
					}

					if (boxIndex < 0 || boxIndex >= crz.Children().Count || cellIndex >= crz.Children()[boxIndex].Children().Count)
					{
						return;
					}

					cellBox = crz.Children()[boxIndex].Children()[cellIndex];
					break;
				}

				// If crz has no box yet for the starting row, a new box is built, stretched to the
				// row's bottom less qej(), and the method ends without relaying content.
				if (crz.Children().Count <= rowIndex)
				{
					LayoutBox3 box = new LayoutBox3((LayoutItem)GetHost().__n5feceb66ffc86f38d952786c(rowIndex, cellIndex));
					bool isBoxHeader = false;

					if (box.Container() is WelriTec.TableCell)
					{
						isBoxHeader = ((WelriTec.TableRow)((WelriTec.TableCell)box.Container()).Owner).IsHeader;
					}
					else if (box.Container() is LayoutContainer && ((LayoutContainer)box.Container()).oyz() is WelriTec.TableCell)
					{
						isBoxHeader = ((WelriTec.TableRow)((WelriTec.TableCell)((LayoutContainer)box.Container()).oyz()).Owner).IsHeader;
					}

					if (isHeader != isBoxHeader)
					{
						return;
					}

					System.Drawing.RectangleF boxBounds = box.Bounds();
					boxBounds.Height = rowBounds.Bottom - box.Bounds().Top;
					boxBounds.Height -= (float)box.Container().__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367().qej();
					box.Bounds(boxBounds);
					return;
				}
			}

			// Each pass moves one row up until a starting cell box is found or a return ends the
			// walk.
			rowIndex--;
		}

		bool isCellHeader = false;

		if (cellBox.Container() is WelriTec.TableCell)
		{
			isCellHeader = ((WelriTec.TableRow)((WelriTec.TableCell)cellBox.Container()).Owner).IsHeader;
		}
		else if (cellBox.Container() is LayoutContainer && ((LayoutContainer)cellBox.Container()).oyz() is WelriTec.TableCell)
		{
			isCellHeader = ((WelriTec.TableRow)((WelriTec.TableCell)((LayoutContainer)cellBox.Container()).oyz()).Owner).IsHeader;
		}

		if (isHeader != isCellHeader)
		{
			return;
		}

		System.Drawing.RectangleF cellBounds = cellBox.Bounds();

		// The cell's own bounds go in as the first line bound, so the row's bounds follow it.
		if (cellBox.LineBounds().Count == 0)
		{
			cellBox.LineBounds().Add(cellBox.Bounds());
		}

		cellBounds.Height = rowBounds.Bottom - cellBox.Bounds().Top;
		cellBox.LineBounds().Add(new System.Drawing.RectangleF(cellBounds.X, rowBounds.Y, cellBounds.Width, rowBounds.Height));
		cellBox.Bounds(cellBounds);

		if (!GetCellMap().ContainsKey(cellBox.Container()))
		{
			GetCellMap().Add(cellBox.Container(), cellBox);
		}

		// Further work needs the cell at startIndex in the current row to be in the jvp() state.
		if (!(xcz.Children()[startIndex].Container().__n6b86b273ff34fce19d6b804e() as CellFormat3).jvp())
		{
			return;
		}

		// Unless this is the last row, it stops when the next row's matching cell continues the
		// merge, so only the merge's final row grows the cell.
		if (GetSelectedIndex() != xdh.Rows.Count - 1)
		{
			if (GetSelectedIndex() >= xdh.Rows.Count - 1
				|| xdh.Rows[GetSelectedIndex() + 1].Cells[FindMatchingCellIndex(GetSelectedIndex(), startIndex)].CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Continue)
			{
				return;
			}
		}

		// Rows of exact height, and cells whose first child is empty, keep their size.
		if (xdh.Rows[GetSelectedIndex()].HeightType != WelriTec.Documents.TableRowHeightType.Exactly && cellBox.Children()[0].Children().Count > 0)
		{
			WelriTec.TableCell tableCell = null;

			if (cellBox.Container() is WelriTec.TableCell)
			{
				tableCell = (WelriTec.TableCell)cellBox.Container();
			}
			else if (cellBox.Container() is LayoutContainer && ((LayoutContainer)cellBox.Container()).oyz() is WelriTec.TableCell)
			{
				tableCell = (WelriTec.TableCell)((LayoutContainer)cellBox.Container()).oyz();
			}

			if (tableCell != null && tableCell.CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue)
			{
				if (tableCell.CellFormat.TextDirection != WelriTec.Documents.TextDirection.TopToBottom)
				{
					// Example: row Height 20 and tallest cell 28 add 28 to the rows above; cells
					// before startIndex are then refitted.
					float maxHeight = xcz.MaxCellHeight();
					float rowHeight = Math.Max(xdh.Rows[GetSelectedIndex()].Height, maxHeight);
					height += rowHeight;
					cellBox.Bounds(new System.Drawing.RectangleF(cellBox.Bounds().Location, new System.Drawing.SizeF(cellBox.Bounds().Width, height)));
					xcz.Bounds(new System.Drawing.RectangleF(xcz.Bounds().Location, new System.Drawing.SizeF(xcz.Bounds().Width, rowHeight)));

					for (int i = 0; i < startIndex; i++)
					{
						FitRowHeights(i);
					}
				}
				else if (FloatComparer.aayf(cellBox.Bounds().Height, cellBox.Children()[0].Bounds().Height, 0.5f) < 0)
				{
					cellBox.Bounds(new System.Drawing.RectangleF(cellBox.Bounds().Location, new System.Drawing.SizeF(cellBox.Bounds().Width, cellBox.Children()[0].Bounds().Height)));
					xcz.Bounds(new System.Drawing.RectangleF(xcz.Bounds().Location, new System.Drawing.SizeF(xcz.Bounds().Width, cellBox.Bounds().Bottom - xcz.Bounds().Top)));

					for (int i = 0; i < startIndex; i++)
					{
						FitRowHeights(i);
					}
				}
			}
		}

		// Floating objects and footnotes are placed before the content is laid out again, inside a
		// saved layout state.
		ArrangeFloatingObjects(cellBox);
		ProcessFootnotes(cellBox);
		PushLayoutState();
		AdjustCellBounds(cellBox);
		PopLayoutState();
	}

	/// <summary>
	/// Builds the rectangle a cell's content is laid out into, lays it out again, and replaces the
	/// cell's first child.
	/// </summary>
	private void AdjustCellBounds(LayoutBox3 cellBox)
	{
		WelriTec.TableCell tableCell = null;

		if (cellBox.Container() is WelriTec.TableCell)
		{
			tableCell = (WelriTec.TableCell)cellBox.Container();
		}
		else if (cellBox.Container() is LayoutContainer)
		{
			if (((LayoutContainer)cellBox.Container()).oyz() is WelriTec.TableCell)
			{
				tableCell = (WelriTec.TableCell)((LayoutContainer)cellBox.Container()).oyz();
			}
		}

		System.Drawing.RectangleF rectangleF = cellBox.Bounds();

		//用于单元格方向旋转
		WelriTec.Documents.TextDirection textDirection = tableCell != null ? tableCell.CellFormat.TextDirection : WelriTec.Documents.TextDirection.TopToBottom;

		switch (textDirection)
		{
			case WelriTec.Documents.TextDirection.RightToLeft:
			case WelriTec.Documents.TextDirection.LeftToRightRotated:
			case WelriTec.Documents.TextDirection.LeftToRight:
			case WelriTec.Documents.TextDirection.RightToLeftRotated:
				{
					float clientHeight = (float)tableCell.amu().PageSetup.ClientHeight;
					// For these four directions the width takes the old height and the height
					// becomes the page's client height.
					rectangleF = new System.Drawing.RectangleF(rectangleF.Location, new System.Drawing.SizeF(rectangleF.Height, clientHeight));
					break;
				}
		}

		// Example: cell spacing 2 widens the box by 4 and shifts X left by 4; height and Y change
		// the same way.
		if (tableCell != null && tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0)
		{
			rectangleF.Width += tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2;
			rectangleF.X -= tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2;
			rectangleF.Height += tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2;
			rectangleF.Y -= tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2;
		}

		ArrangeFloatingObjects(cellBox);
		TableLayoutBase layout = TableLayoutBase.csu(cellBox.Container(), cse, (float)csd.xmu());
		LayoutBox3 content = layout.csu(rectangleF);
		cellBox.Children()[0] = content;
		// Removes the map entry LayoutTableRow added for this cell.
		GetCellMap().Remove(cellBox.Container());
	}
}

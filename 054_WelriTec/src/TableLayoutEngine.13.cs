/*
 * Sizes and places table cells during layout. CollectColumnBoundaries and MeasureTableWidth work
 * from the cell widths stored on the table model. MeasureTableWidth can also estimate widths from
 * cell content and write them back to the cells. ApplyRowPadding and LayoutRowCells then fit a
 * row's rectangle and lay its cell out, redoing the layout when content overlaps. PlaceTableCells
 * then moves nested tables that stick out past the row's right edge.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class TableLayoutEngine : LayoutBase2
{
	/// <summary>
	/// Returns the distinct running sums of cell widths across every row, sorted ascending. For
	/// example, rows with widths 50,50 and 100 give 50 and 100, because the second row's single
	/// edge at 100 duplicates the first row's end.
	/// </summary>
	private ArrayList CollectColumnBoundaries(Table table)
	{
		ArrayList columnWidthList = new ArrayList();
		int rowCount = table.Rows.Count;
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			TableRow row = table.Rows[rowIndex];
			float lastColumnWidth = 0f;
			int columnCount = row.Cells.Count;
			for (int j = 0; j < columnCount; j++)
			{
				TableCell cell = row.Cells[j];
				lastColumnWidth += cell.LayoutWidth;
				if (!columnWidthList.Contains(lastColumnWidth))
				{
					columnWidthList.Add(lastColumnWidth);
				}
			}
		}
		columnWidthList.Sort();
		return columnWidthList;
	}

	private float MeasureTableWidth(Table table, float width)
	{
		float leftPadding = table.TableFormat.Paddings.Left;
		float rightPadding = table.TableFormat.Paddings.Right;
		// Tables whose layout width is above 11 skip measuring entirely and report zero.
		if (table.LayoutWidth > 11f)
		{
			return 0f;
		}
		// Only the first cell of the first row is checked; if it is percentage-based, the caller's
		// width is returned as is.
		if (table.Rows[0].Cells[0].WidthType == WidthUnit2.Percentage)
		{
			return width;
		}
		float result;
		using (LayoutContext2 context = new LayoutContext2())
		{
			int rowCount = table.Rows.Count;
			for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
			{
				RowLayout rowLayout = new RowLayout(context);
				TableRow row = rgn.Rows[rowIndex];
				int columnIndex = 0;
				int cellCount = row.Cells.Count;
				for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
				{
					TableCell cell = row.Cells[cellIndex];
					// Sets the smallest width a cell may have before its content is measured: the
					// sum of the two paddings, but never under 10. Paddings of 3 and 4 give 7, so
					// the minimum becomes 10.
					float minWidth = rightPadding + leftPadding < 10f ? 10f : rightPadding + leftPadding;
					Cell cellLayout = new Cell(rowLayout);
					if (cell.WidthType != WidthUnit2.Percentage)
					{
						cellLayout.rmu(cell.LayoutWidth);
					}
					else
					{
						float tableWidth = table.LayoutWidth;
						if (table.PreferredTableWidth.voh() == WidthUnit2.Percentage)
						{
							tableWidth = table.bzb();
						}
						cellLayout.rmu(tableWidth * cell.Scaling / 100f);
					}
					cellLayout.rmy(cell.CellFormat.HorizontalMerge);
					cellLayout.rna((int)cell.GridSpanEx);
					// Cells wider than the minimum, and cells with no paragraphs, keep their
					// declared width and skip content measuring and column indexing.
					if (cell.LayoutWidth > minWidth || cell.Paragraphs.Count <= 0)
					{
						rowLayout.AddCell(cellIndex, cellLayout);
						continue;
					}

					float contentWidth = 0f;
					float maxWidth = 0f;
					float cellWidth = 0f;
					if (cell.Paragraphs[0].Items.Count > 0)
					{
						for (int paragraphIndex = 0; paragraphIndex < cell.Paragraphs.Count; paragraphIndex++)
						{
							foreach (object item in cell.Paragraphs[paragraphIndex].Items)
							{
								if (item is TextRange)
								{
									SizeF textSize = default(SizeF);
									string text = (item as TextRange).Text;
									if (owl().egw())
									{
										FontHandle fontHandle = owl().ell((item as TextRange).CharacterFormat);
										owl().eli(text, fontHandle, (StringFormat)null);
									}
									else
									{
										Font font = owl().ele((item as TextRange).CharacterFormat);
										owl().elr(text, font, (StringFormat)null);
									}
									SizeF pageSize = (item as TextRange).Document.Sections[0].PageSetup.PageSize;
									// The usable width is the first section's page width minus its
									// left and right margins.
									float pageWidth = pageSize.Width - (item as TextRange).Document.Sections[0].PageSetup.Margins.Left - (item as TextRange).Document.Sections[0].PageSetup.Margins.Right;
									contentWidth += textSize.Width;
									if (contentWidth > pageWidth)
									{
										// Once the content runs past the usable width, it is
										// capped at an equal share of it. For example, 468 points
										// over 3 cells gives 156.
										contentWidth = pageWidth / row.Cells.Count;
									}
								}
								else if (item is DocPicture)
								{
									contentWidth += (item as DocPicture).Width;
								}
								else if (item is Table)
								{
									// A nested table is measured recursively with the same
									// available width.
									contentWidth += MeasureTableWidth(item as Table, width);
								}
								else if (item is TextBox)
								{
									contentWidth += (item as TextBox).Format.Width;
								}
							}
							// contentWidth is not reset between paragraphs, so maxWidth holds the
							// total accumulated so far.
							maxWidth = Math.Max(maxWidth, contentWidth);
						}
					}

					// A cell with no measured content gets a 2-point width. Otherwise, paddings of
					// 1 or less are raised to 5.5. For example, content of 40 with zero paddings
					// gives 40 + 5.5 + 5.5 = 51.
					cellWidth = maxWidth == 0f ? 2f : maxWidth;
					if (maxWidth != 0f)
					{
						// These assignments change the shared padding variables, so later cells
						// use the raised values and get a minimum width of 11.
						leftPadding = leftPadding <= 1f ? 5.5f : leftPadding;
						rightPadding = rightPadding <= 1f ? 5.5f : rightPadding;
						cellWidth = maxWidth + leftPadding + rightPadding;
					}
					cellLayout.rmu(cellWidth);
					cellLayout.rmy(row.Cells[cellIndex].CellFormat.HorizontalMerge);
					cellLayout.rna((int)row.Cells[cellIndex].GridSpanEx);
					// The column index moves past the previous cell's grid span. A first cell that
					// spans 2 puts the second cell at column 2.
					if (cellIndex > 0)
					{
						if (row.Cells[cellIndex - 1].GridSpanEx > 1)
						{
							columnIndex += row.Cells[cellIndex - 1].GridSpanEx;
						}
						else
						{
							columnIndex++;
						}
					}
					cellLayout.rmx(columnIndex);
					rowLayout.AddCell(cellIndex, cellLayout);
				}
				if (rowLayout.CellTotal() > 0)
				{
					context.rjo(rowIndex, rowLayout);
				}
			}

			// Widths are written back only when every row produced a layout. Each cell is then
			// switched to point width, and the cell box's width array is updated at the same
			// index.
			if (context.rjc() > 0 && context.rjc() == table.Rows.Count)
			{
				for (int rowIndex = 0; rowIndex < context.rjc(); rowIndex++)
				{
					RowLayout rowLayout = context.rjx(rowIndex);
					for (int cellIndex = 0; cellIndex < rowLayout.CellTotal(); cellIndex++)
					{
						Cell cellLayout = rowLayout.GetCellAt(cellIndex);
						float cellWidth = context.rka(cellLayout.rnc());
						table.Rows[rowIndex].Cells[cellIndex].LayoutWidth = cellWidth;
						table.Rows[rowIndex].Cells[cellIndex].WidthType = WidthUnit2.Point;
						rhf().CellsWidth[cellIndex] = cellWidth;
					}
				}
			}
			result = context.rjq();
		}
		return result;
	}

	private void ApplyRowPadding(ref RectangleF rect, bool align)
	{
		CellBox cellBox = rhf();
		// The table width must be calculated before the rectangle is aligned or clipped.
		if (!rgn.IsHasCaculatedCellWidth)
		{
			CalculateTableWidth(rgn, rect.Width);
		}
		Paddings paddings = new Paddings();
		if (align)
		{
			AlignRowRectangle(ref rect);
		}
		// The row is clipped to the cell box height only when that height is positive and smaller.
		if (rhf().Height > 0f && cellBox.Height < rect.Height)
		{
			rect.Height = cellBox.Height;
		}
		ExpandForCellSpacing(ref rect);
		ows(rect, paddings);
	}

	private void LayoutRowCells(LayoutBase2 parent, RectangleF bounds)
	{
		LayoutItem cellItem = null;
		TableCell ownerCell = parent.owp() is TableCell
			? parent.owp() as TableCell
			: (object)(parent.owp() as LayoutNode).cqd() as TableCell;
		// previousCell is the cell to the left of the current index in the current row, or null
		// for the first cell.
		TableCell previousCell = rgc > 0 ? rgn.Rows[rhh()].Cells[rgc - 1] : null;

		// A cell that continues a horizontal merge, next to a merged neighbour, gets an item with
		// the given bounds and no content layout of its own.
		if (ownerCell != null && ownerCell.CellFormat.HorizontalMerge == CellMerge.Continue
			&& previousCell != null && previousCell.CellFormat.HorizontalMerge != CellMerge.None)
		{
			cellItem = new LayoutItem((LayoutItem2)ownerCell);
			cellItem.irv(bounds);
		}
		else
		{
			((object)parent.owj() as CellContext).pdn(((object)LayoutContext.itk().__n6b86b273ff34fce19d6b804e() as CellContext).pdm());
			((object)parent.owj() as CellContext).pdv((float)(bounds.X + parent.owj().__neb1e33e8a81b697b75855af6().ipa() + parent.owj().__ne29c9c180c6279b0b02abd6a().ipa()));
			((object)parent.owj() as CellContext).pdx((float)(bounds.Y + parent.owj().__neb1e33e8a81b697b75855af6().ipd() + parent.owj().__ne29c9c180c6279b0b02abd6a().ipd()));
			cellItem = parent.ows(bounds);

			// Checks whether the bounds of any laid-out child overlap the item. An overlap
			// triggers floating-shape and footnote handling, a forced relayout of the previous
			// item, and a fresh layout from it.
			bool overlaps = false;
			for (int i = 0; i < cellItem.itl().Count; i++)
			{
				overlaps = owl().ehu().lgx(cellItem.itl().iue(i).itg(), cellItem.itk(), true);
				if (overlaps)
				{
					break;
				}
			}
			if (overlaps)
			{
				ProcessFloatingShapes(cellItem);
				ProcessFootnotes(LayoutMetrics);
				LayoutBase2 previous = FindPreviousItem();
				previous.ows(true);
				ArrangeFloatingTable(ownerCell);
				cellItem = previous.ows(bounds);
			}
		}

		LayoutTableCell(cellItem);
		LayoutItem2 owner = parent.owp();
		RectangleF itemBounds = cellItem.itg();
		// The cell item is wrapped in a new row item with the same bounds, and that becomes
		// LayoutMetrics.
		LayoutItem rowItem = new LayoutItem(owner, itemBounds.Location);
		rowItem.itl().iuc(cellItem);
		rowItem.isn(cellItem.ism());
		rowItem.irv(cellItem.itg());
		LayoutMetrics = rowItem;
		RectangleF cellBounds = cellItem.itg();
		// Edges are rounded so that sub-point differences do not flag the row as overflowing.
		if (Math.Round(cellBounds.Right) > Math.Round(bounds.Right + parent.owj().__neb1e33e8a81b697b75855af6().ipf()))
		{
			LayoutMetrics.irt(WelriTec.BookmarkStart.b("", 14));
		}
	}

	private void PlaceTableCells(LayoutItem row, float x)
	{
		for (int i = 0; i < row.itl().iue(0).itl().Count; i++)
		{
			if (!(row.itl().iue(0).itl().iue(i).itk() is Table))
			{
				continue;
			}
			RectangleF rowBounds = row.itg();
			// Only nested tables whose right edge extends past the row's right edge are moved.
			if (!(rowBounds.Right < row.itl().iue(0).itl().iue(i).itg().Right))
			{
				continue;
			}

			LayoutItem tableItem = row.itl().iue(0).itl().iue(i);
			bool movable = true;
			// Text-box tables set in front of or behind text stay where they are.
			if ((tableItem.itk() as Table).IsTextBox)
			{
				if ((tableItem.itk() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
				{
					movable = false;
				}
				else
				{
					movable = (tableItem.itk() as Table).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind;
				}
			}
			if (!movable)
			{
				continue;
			}

			tableItem.irt(WelriTec.BookmarkStart.b("", 1));
			tableItem.irv(x);
			for (int rowIndex = 0; rowIndex < tableItem.itl().Count; rowIndex++)
			{
				LayoutItem rowItem = tableItem.itl().iue(rowIndex);
				rowItem.irt(WelriTec.BookmarkStart.b("", 1));
				rowItem.irv(x);
				if (rowItem.itl().Count > 0)
				{
					for (int cellIndex = 0; cellIndex < rowItem.itl().Count; cellIndex++)
					{
						RectangleF cellBounds = rowItem.itl().iue(cellIndex).itg();
						// A cell that straddles x is moved to x, and its row is adjusted by the
						// distance from the row's left edge. Cells that start entirely right of x
						// get empty bounds and have iub(0) called on their children.
						if (cellBounds.Right > x && rowItem.itl().iue(cellIndex).itg().Left < x)
						{
							rowItem.itl().iue(cellIndex).irt(WelriTec.BookmarkStart.b("", 1));
							rowItem.itl().iue(cellIndex).irv(x);
							rowItem.irt(x - row.itg().X, 0f, x - row.itg().X, 0f);
						}
						else if (rowItem.itl().iue(cellIndex).itg().Left > x)
						{
							rowItem.itl().iue(cellIndex).irv(default(RectangleF));
							rowItem.itl().iue(cellIndex).itl().iub(0);
						}
					}
				}
			}
		}
	}
}

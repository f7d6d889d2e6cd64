using System;

using WelriTec;

internal class TableLayoutEngine : LayoutBase
{
	private void LayoutCellWidths(Table table, LayoutStateScope layoutState, float width, float availableWidth)
	{
		if (table == null)
		{
			throw new NullReferenceException();
		}
		if (layoutState == null)
		{
			throw new NullReferenceException();
		}

		if (table.PreferredTableWidth.bij() != FtsWidth.Point)
		{
			availableWidth = (float)Math.Round(availableWidth + table.TableFormat.Paddings.PaddingWidth, 2);
		}
		width = (float)Math.Round(width, 2);

		if (layoutState.qdk() <= 0 || layoutState.qdk() != table.Rows.Count)
			return;

		float scale = 1;
		if (layoutState.qdh() && !layoutState.qdu())
		{
			width = (float)Math.Round(width, 2);
			layoutState.qec(width);
			float maxLayoutWidthOfTable = (float)Math.Round(layoutState.qdy(), 2);
			FtsWidth t = table.PreferredTableWidth.bij();
			switch (t)
			{
				case FtsWidth.Auto:
					{
						if (width < maxLayoutWidthOfTable)
						{
							scale = width / maxLayoutWidthOfTable;
						}
					}
					break;
				case FtsWidth.Point:
					{
						if (width < maxLayoutWidthOfTable)
						{
							width = maxLayoutWidthOfTable;
							table.LayoutWidth = width;
						}
						scale = width / maxLayoutWidthOfTable;
					}
					break;
				case FtsWidth.Percentage:
				default:
					{
						scale = width / maxLayoutWidthOfTable;
					}
					break;
			}

			if ((table.PreferredTableWidth.bij() != FtsWidth.Point && !table.GrowAuotFit && width > availableWidth)
				|| (table.TableFormat.LayoutType == LayoutType.AutoFit && table.IsInCell && width > availableWidth))
			{
				scale = availableWidth / width;
			}
		}
		else
		{
			if (layoutState.qdi())
			{
				layoutState.qed(width);
			}
			else if (layoutState.qdm())
			{
				layoutState.qee(width);
			}
			else
			{
				layoutState.qeg();
			}

			layoutState.qec(width);
			float maxLayoutWidthOfTable = (float)Math.Round(layoutState.qdy(), 2);
			if (table.PreferredTableWidth.bij() != FtsWidth.Auto && width > 0 && maxLayoutWidthOfTable > 0 && width != maxLayoutWidthOfTable)
			{
				layoutState.qdw(width);
			}
			else if (table.PreferredTableWidth.bij() == FtsWidth.Auto && width > 0 && maxLayoutWidthOfTable > 0
				&& !table.GrowAuotFit && maxLayoutWidthOfTable - availableWidth > 1)
			{
				layoutState.qdw(availableWidth);
			}

			scale = 1;
			if (layoutState.qdj() && !layoutState.qdp() && layoutState.qdq())
			{
				layoutState.qeq();
			}

			layoutState.qec(width);
			float currentWidth = layoutState.qdy();
			if (table.PreferredWidth.Type == WidthType.Auto && currentWidth != width && currentWidth <= availableWidth)
			{
				table.LayoutWidth = currentWidth;
			}
			if (currentWidth > table.LayoutWidth)
			{
				scale = (float)Math.Round(table.LayoutWidth / currentWidth, 2);
			}
		}

		for (int r = 0; r < layoutState.qdk(); r++)
		{
			CellCollection cells = layoutState.qee(r);
			int startCol = 0;
			int cellIndex = 0;
			int? leftIndent = cells.GetLeftIndent();
			if (leftIndent.HasValue)
			{
				startCol = leftIndent.Value;
			}

			for (int i = 0; i < cells.GetCount(); i++)
			{
				Cell cell = cells.FindCell(i);
				if (cell.qhb())
				{
					continue;
				}

				float cellWidth = 0;
				int columnCount = layoutState.qdo().Count;
				int lastColumn = layoutState.qeb();
				if (columnCount > 1 && lastColumn == columnCount - 1)
				{
					cellWidth = layoutState.qec(startCol + cellIndex, cell);
					startCol += cell.qhc() - 1;
				}
				else if (cell.qhc() <= 1)
				{
					cellWidth = layoutState.qeh(cell.qhe());
				}
				else
				{
					for (int col = cell.qhe(); col < cell.qhc() + cell.qhe(); col++)
					{
						cellWidth += layoutState.qeh(col);
					}
				}

				table.Rows[r].Cells[cellIndex].LayoutWidth = cellWidth * scale;
				cellIndex++;
			}
		}
	}

	private void LayoutRowWidths(Table table, LayoutStateScope layoutState, float width, float availableWidth)
	{
		if (table == null)
		{
			throw new NullReferenceException();
		}
		if (layoutState == null)
		{
			throw new NullReferenceException();
		}

		if (table.PreferredTableWidth.bij() != FtsWidth.Point)
		{
			availableWidth = (float)Math.Round(availableWidth + table.TableFormat.Paddings.PaddingWidth, 2);
		}
		width = (float)Math.Round(width, 2);

		if (layoutState.qdk() <= 0)
			return;

		layoutState.qec(width);
		float scale = 1;
		if ((table.PreferredTableWidth.bij() == FtsWidth.Point || table.PreferredTableWidth.bij() == FtsWidth.Percentage)
			&& width != layoutState.qdy())
		{
			scale = width / layoutState.qdy();
		}

		if (table.PreferredWidth.Type == WidthType.Auto && layoutState.qdy() != width)
		{
			table.LayoutWidth = layoutState.qdy();
		}

		for (int r = 0; r < layoutState.qdk(); r++)
		{
			CellCollection cells = layoutState.qee(r);
			int startCol = 0;
			int cellIndex = 0;
			int? leftIndent = cells.GetLeftIndent();
			if (leftIndent.HasValue)
			{
				startCol = leftIndent.Value;
			}

			for (int i = 0; i < cells.GetCount(); i++)
			{
				Cell cell = cells.FindCell(i);
				if (cell.qhb())
				{
					continue;
				}

				float cellWidth = 0;
				int columnCount = layoutState.qdo().Count;
				int lastColumn = layoutState.qeb();
				if (columnCount > 1 && lastColumn == columnCount - 1)
				{
					cellWidth = layoutState.qec(startCol + cellIndex, cell);
					startCol += cell.qhc() - 1;
				}
				else if (cell.qhc() <= 1)
				{
					cellWidth = layoutState.qeh(cell.qhe());
				}
				else
				{
					for (int col = cell.qhe(); col < cell.qhc() + cell.qhe(); col++)
					{
						cellWidth += layoutState.qeh(col);
					}
				}

				table.Rows[r].Cells[cellIndex].LayoutWidth = cellWidth * scale;
				cellIndex++;
			}
		}
	}
}

/*
 * Lays out the cell boxes of a table row: each box's width comes from the column widths and is
 * adjusted toward the cell's LayoutWidth, reduced by cell spacing, and possibly moved into the
 * next section column when it passes the bounds from bog. The height methods size each box from
 * the container height and, for vertically merged cells, search earlier laid-out rows in bod for
 * the box where the merge starts and subtract the height already used from rowHeights. The methods
 * share cellIndex, endRow, heightsLocked, rowHeights and cellIndexes.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class TableLayout : LayoutBase
{
	/// <summary>
	/// Finds the TableCell behind the box at index (directly, through a CellLayout, or none),
	/// computes its width, writes the bounds back, then may relocate the box and redistribute
	/// column widths.
	/// </summary>
	private void LayoutRowCells(int index)
	{
		LayoutBox box = ContentContainer.ᜆ()[index];
		object content = box.ᜑ();
		TableCell cell;
		if (content is TableCell)
		{
			cell = content as TableCell;
		}
		else if (content is CellLayout)
		{
			cell = (content as CellLayout).ᜁ() as TableCell;
		}
		else
		{
			cell = null;
		}
		RectangleF bounds = box.ᜐ();
		cellIndex = index;
		// Only the column-width comparisons use the shifted index; cellIndex keeps the unshifted
		// value, e.g. index 1 with endRow 2 is compared as 3.
		if (endRow > 0)
		{
			index += endRow;
		}
		if (index < columnWidths.Length)
		{
			bounds.Width = (float)(GetCellWidth(CellIndex, cellIndex) + GetCellWidth());
		}
		else if (index - endRow == columnWidths.Length - 1)
		{
			bounds.Width = GetCellWidth(CellIndex, cellIndex);
		}
		if (cell != null)
		{
			float layoutWidth = cell.LayoutWidth;
			if (bounds.Width > layoutWidth)
			{
				TextDirection direction = cell.CellFormat.TextDirection;
				// For these two directions a wider box is snapped to LayoutWidth only when the
				// excess is at most 0.5: 100.4 against 100 becomes 100, while 101 stays 101. Other
				// directions always snap.
				if (direction == default(TextDirection) || direction == TextDirection.TopToBottomRotated)
				{
					if (bounds.Width - layoutWidth <= 0.5)
					{
						bounds.Width = layoutWidth;
					}
				}
				else
				{
					bounds.Width = layoutWidth;
				}
			}
			// A cell spanning several columns always ends at its LayoutWidth, and CellLayout
			// content is never narrower than it.
			if (cell.Colspan > 1 && bounds.Width != layoutWidth)
			{
				bounds.Width = layoutWidth;
			}
			else if (content is CellLayout)
			{
				if (bounds.Width < layoutWidth)
				{
					bounds.Width = layoutWidth;
				}
				else if (bounds.Width > layoutWidth && cell.Colspan > 1)
				{
					bounds.Width = layoutWidth;
				}
			}
		}
		// A zero width falls back to the sum of four values read from the content's format.
		if (bounds.Width == 0f)
		{
			bounds.Width = (float)(((spr᷃)box.ᜑ().ᜀ()).ᜀ().ᜅ() + ((spr᷃)box.ᜑ().ᜀ()).ᜀ().ᜇ() + ((spr᷃)box.ᜑ().ᜀ()).ᜁ().ᜅ() + ((spr᷃)box.ᜑ().ᜀ()).ᜁ().ᜇ());
		}
		if (table.TableFormat.CellSpacing > 0f)
		{
			// Spacing is removed on both sides, so a spacing of 2 takes 4 off the width.
			bounds.Width -= table.TableFormat.CellSpacing * 2f;
		}
		box.ᜀ(bounds);
		RectangleF pageBounds = (bog as sprₔ).ᜍ();
		// The box is moved only when it passes these bounds and the table is not absolutely
		// positioned and sits directly in a section with more than one column.
		if (pageBounds.Right < box.ᜐ().Right)
		{
			TableCell ownerCell = content is TableCell ? content as TableCell : (content as CellLayout).ᜁ() as TableCell;
			if (!((sprṂ)ownerCell.OwnerRow.OwnerTable).ᜁ().UseAbsolutePosition && ownerCell.OwnerRow.OwnerTable.OwnerTextBody != null && ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase is Section)
			{
				Section section = ownerCell.OwnerRow.OwnerTable.OwnerTextBody.OwnerBase as Section;
				if (section.Columns.Count > 1)
				{
					int columnIndex = GetSectionColumnIndex(section);
					RectangleF columnBounds = (bog as sprₔ).ᜍ();
					if (columnBounds.Right + section.Columns[columnIndex].Space < box.ᜐ().Right)
					{
						box.ᜀ(ColumnCollection.b("", 10));
						box.ᜁ((bog as sprₔ).ᜍ().Right + section.Columns[columnIndex].Space);
					}
				}
			}
		}
		if (box.ᜧ() == ColumnCollection.b("", 10))
		{
			DistributeColumnWidths(box, (float)(box.ᜐ().Right - (((spr᷃)box.ᜑ().ᜀ()).ᜁ().ᜅ() + ((spr᷃)box.ᜑ().ᜀ()).ᜁ().ᜇ())));
		}
	}

	/// <summary>
	/// Adds each column's width and space in turn and returns the first column whose width covers
	/// the offset of bof.ᜈ().X from the left margin, or 0 if none does. For example, with columns
	/// 200 wide and 20 apart, an offset of 250 fails column 0, then 250 - 220 = 30 fits column 1.
	/// </summary>
	private int GetSectionColumnIndex(Section section)
	{
		ColumnCollection columns = section.Columns;
		int result = 0;
		float num = 0f;
		for (int i = 0; i < columns.Count; i++)
		{
			if (bof.ᜈ().X - section.PageSetup.Margins.Left - num <= columns[i].Width)
			{
				result = i;
				break;
			}
			num += columns[i].Width + columns[i].Space;
		}
		return result;
	}

	/// <summary>
	/// Sets the box height to the container height minus twice the cell spacing. Rows other than
	/// the last subtract one more value from the format, and without spacing the height is raised
	/// back to the container height.
	/// </summary>
	private void LayoutRowHeights(int index)
	{
		LayoutBox box = ContentContainer.ᜆ()[index];
		RectangleF bounds = box.ᜐ();
		RectangleF containerBounds = ContentContainer.ᜐ();
		bool continuesMerge = (box.ᜑ().ᜀ() as sprṖ).axu();
		if (CellIndex != ParentContext.ᜃ() - 1)
		{
			CellNode next = ParentContext.ᜀ(CellIndex + 1, index);
			if (next != null)
			{
				(((LayoutKey)next).ᜀ() as sprṖ).axu();
			}
		}
		// Only the first call with auto-fit enabled locks the heights and skips LayoutRow for that
		// box.
		if (allowAutoFit && !heightsLocked)
		{
			continuesMerge = false;
			heightsLocked = true;
		}
		if (continuesMerge)
		{
			LayoutRow(index);
		}
		float spacing = 0f;
		if (table.TableFormat.CellSpacing > 0f)
		{
			spacing = table.TableFormat.CellSpacing * 2f;
		}
		bounds.Height = containerBounds.Height - spacing;
		if (CellIndex != table.Rows.Count - 1)
		{
			bounds.Height -= (float)(((spr᷃)box.ᜑ().ᜀ()).ᜁ().ᜃ() - spacing);
		}
		if (bounds.Height < containerBounds.Height && table.TableFormat.CellSpacing <= 0f)
		{
			bounds.Height = containerBounds.Height;
		}
		box.ᜀ(bounds);
		// In later rows a box whose axt() is false takes its height from the merge start that
		// DistributeRowHeights finds; when axt() is true, its own rowHeights entry is reduced,
		// with zero as the floor.
		if (CellIndex > 0 && bod.ᜆ().Count > 0 && !(box.ᜑ().ᜀ() as sprṖ).axt())
		{
			DistributeRowHeights(box.ᜐ().X, containerBounds.Height);
		}
		else if ((box.ᜑ().ᜀ() as sprṖ).axt())
		{
			double remaining = rowHeights[cellIndex] - containerBounds.Height;
			rowHeights[cellIndex] = remaining > 0d ? remaining : 0d;
		}
		if (box.ᜆ()[0].ᜆ().Count > 0 && (ContentContainer.ᜑ().ᜀ() as sprṖ).axr())
		{
			TrimCells(box);
		}
	}

	/// <summary>
	/// Starting from the row above, walks back while rows report axu(). In each row reporting
	/// axt(), the box at the same index is shrunk by this box's height.
	/// </summary>
	private void ApplyVerticalMergeHeights(int index)
	{
		int row = CellIndex - 1;
		LayoutBox box = ContentContainer.ᜆ()[index];
		RectangleF bounds = box.ᜐ();
		bool continuesMerge = (box.ᜑ().ᜀ() as sprṖ).axu();
		if (!continuesMerge || row == ParentContext.ᜃ() - 1)
		{
			return;
		}
		float height = bounds.Height;
		bool previousContinues;
		do
		{
			CellNode node = ParentContext.ᜀ(row, index);
			bool previousStarts = (((LayoutKey)node).ᜀ() as sprṖ).axt();
			previousContinues = (((LayoutKey)node).ᜀ() as sprṖ).axu();
			if (previousContinues)
			{
				row--;
			}
			if (previousStarts && bod.ᜆ().Count > row)
			{
				RectangleF previousBounds = bod.ᜆ()[row].ᜆ()[index].ᜐ();
				bod.ᜆ()[row].ᜆ()[index].ᜀ(new RectangleF(previousBounds.Location, new SizeF(previousBounds.Width, previousBounds.Height - height)));
			}
		}
		while (previousContinues);
	}

	/// <summary>
	/// Scans the laid-out rows from last to first and takes the first box at or right of offsetX in
	/// each row. An axt() box returns its index only if cellIndexes records this row, a box with
	/// neither flag ends the search, and an axu() box moves on to the previous row.
	/// </summary>
	private int FindMergeStartRow(float offsetX, int defaultIndex)
	{
		for (int row = bod.ᜆ().Count - 1; row >= 0; row--)
		{
			for (int i = 0; i < bod.ᜆ()[row].ᜆ().Count; i++)
			{
				if (!(offsetX <= bod.ᜆ()[row].ᜆ()[i].ᜐ().X))
				{
					continue;
				}
				sprṖ format = bod.ᜆ()[row].ᜆ()[i].ᜑ().ᜀ() as sprṖ;
				if (format.axt())
				{
					return cellIndexes[i] == row ? i : defaultIndex;
				}
				if (!format.axu())
				{
					return defaultIndex;
				}
				break;
			}
		}
		return defaultIndex;
	}

	/// <summary>
	/// Scans earlier table rows backward and returns the first cell whose axv() exactly equals
	/// offset and whose axt() holds.
	/// </summary>
	private int FindCellIndexInRow(float offset, int defaultIndex)
	{
		for (int row = CellIndex - 1; row >= 0; row--)
		{
			for (int i = 0; i < table.Rows[row].Cells.Count; i++)
			{
				sprṖ format = ((DocumentBase)table.Rows[row].Cells[i]).ᜀ as sprṖ;
				if (offset == format.axv() && format.axt())
				{
					return i;
				}
			}
		}
		return defaultIndex;
	}

	/// <summary>
	/// Stops at the first row above that is too short to contain columnIndex, and returns
	/// defaultWidth if no cell with a Start merge is found.
	/// </summary>
	private float GetMergedCellWidth(int rowIndex, int columnIndex, float defaultWidth)
	{
		for (int row = rowIndex - 1; row >= 0; row--)
		{
			TableRow tableRow = table.Rows[row];
			if (columnIndex >= tableRow.Cells.Count)
			{
				break;
			}
			TableCell tableCell = tableRow.Cells[columnIndex];
			if (tableCell.CellFormat.VerticalMerge == CellMerge.Start)
			{
				return tableCell.LayoutWidth;
			}
		}
		return defaultWidth;
	}

	/// <summary>
	/// Uses the same backward scan as FindMergeStartRow, but subtracts height from the matching
	/// start's entry with zero as the floor: 50 minus 30 leaves 20, while 20 minus 30 leaves 0.
	/// </summary>
	private void DistributeRowHeights(float offsetX, float height)
	{
		for (int row = bod.ᜆ().Count - 1; row >= 0; row--)
		{
			for (int i = 0; i < bod.ᜆ()[row].ᜆ().Count; i++)
			{
				if (!(offsetX <= bod.ᜆ()[row].ᜆ()[i].ᜐ().X))
				{
					continue;
				}
				sprṖ format = bod.ᜆ()[row].ᜆ()[i].ᜑ().ᜀ() as sprṖ;
				if (format.axt())
				{
					if (cellIndexes[i] != row)
					{
						break;
					}
					double remaining = rowHeights[i] - height;
					rowHeights[i] = remaining > 0d ? remaining : 0d;
					return;
				}
				if (!format.axu())
				{
					return;
				}
				break;
			}
		}
	}
}

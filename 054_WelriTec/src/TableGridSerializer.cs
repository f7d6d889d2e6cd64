/*
 * Writes and reads a table's column grid, a list of widths stored under attribute key 5103, and
 * uses that grid to set each cell's width. Writing turns the table's grid positions into
 * per-column widths and, when the table format carries a revision, also writes the revised grid
 * nested inside. Reading fills a fresh list in place, and inside a grid-change element it moves
 * the previous list into the format revision. Cell widths are summed from the grid over each
 * cell's span, for both the live and the revised formatting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Formatting;

internal class TableGridSerializer
{
	private TableGridSerializer()
	{
	}

	internal static void WriteTableGrid(spr᥊ writer, Table table)
	{
		int label = 15;
		RowFormat tableFormat = table.TableFormat;
		List<float> tableGrid = table.TableGrid;
		ArrayList revisedGrid = tableFormat.HasFormatRevision ? GetGrid(tableFormat) : null;
		writer.ᜊ(BookmarkStart.b("", label));
		for (int i = 1; i < tableGrid.Count; i++)
		{
			// Each column width is the gap between adjacent positions, so positions 0, 1440 and
			// 4320 give 1440 and 2880 before t.ᜀ; a grid with fewer than two entries writes no
			// columns.
			int width = t.ᜀ(tableGrid[i] - tableGrid[i - 1], 0);
			writer.ᜀ(BookmarkStart.b("", label), new object[2]
			{
				BookmarkStart.b("", label),
				width
			});
		}
		if (revisedGrid != null)
		{
			writer.ᜊ(BookmarkStart.b("", label));
			writer.ᜊ(BookmarkStart.b("", label));
			foreach (int columnWidth in revisedGrid)
			{
				writer.ᜀ(BookmarkStart.b("", label), new object[2]
				{
					BookmarkStart.b("", label),
					columnWidth
				});
			}
			writer.ᜐ();
			writer.ᜐ();
		}
		writer.ᜐ();
	}

	internal static void ReadTableGrid(spr᳢ reader, RowFormat rowFormat)
	{
		int label = 11;
		ArrayList grid = new ArrayList();
		// The list is attached before reading, so widths added below go straight into the stored
		// attribute.
		rowFormat.SetAttr(5103, grid);
		while (reader.ᜃ(BookmarkStart.b("", label)))
		{
			string name = reader.ᜭ();
			if (name == BookmarkStart.b("", label))
			{
				int width = 0;
				while (reader.ᜧ())
				{
					string attribute = reader.ᜭ();
					if (attribute == BookmarkStart.b("", label))
					{
						width = reader.ᜏ();
					}
				}
				grid.Add(width);
			}
			else if (name == BookmarkStart.b("", label))
			{
				ReadGridChange(reader, rowFormat);
			}
			else
			{
				reader.ᜂ();
			}
		}
	}

	internal static void UpdateCellWidths(TableRow row)
	{
		UpdateCellWidths(row, false, false, 0);
	}

	internal static void UpdateCellWidths(TableRow row, bool updateWidth, bool usePercent, int totalWidth)
	{
		Table parentTable = row.ParentTable;
		if (!parentTable.TableFormat.HasKey(5103))
		{
			BuildGridFromFirstRow(parentTable);
		}
		// The live pass runs only when the table has a format revision, while the revised pass
		// below always runs.
		if (parentTable.TableFormat.HasFormatRevision)
		{
			ApplyGridWidths(row, false, updateWidth, usePercent, totalWidth);
		}
		ApplyGridWidths(row, true, updateWidth, usePercent, totalWidth);
	}

	private static void ApplyGridWidths(TableRow row, bool revised, bool updateWidth, bool usePercent, int totalWidth)
	{
		RowFormat rowFormat = GetFormat(row.RowFormat, revised);
		RowFormat tableFormat = GetFormat(row.ParentTable.TableFormat, revised);
		ArrayList grid = (ArrayList)tableFormat.ᜐ(5103);
		int gridBefore = (int)rowFormat.bos(5104);
		if (grid.Count <= 0)
		{
			return;
		}
		// Columns start at the row's offset from key 5104 and keep advancing across cells, so each
		// cell takes span columns from where the previous one ended, capped at the grid length.
		int column = gridBefore;
		foreach (TableCell cell in row.Cells)
		{
			int width = 0;
			CellFormat cellFormat = cell.CellFormat;
			short span = (short)GetFormat(cellFormat, revised).bos(3900);
			int end = Math.Min(column + span, grid.Count);
			while (column < end)
			{
				width += Convert.ToInt32(grid[column++]);
			}
			// Cells whose columns sum to 0, including cells that start past the end of the grid,
			// are left unchanged.
			if (width == 0)
			{
				continue;
			}
			if (revised)
			{
				if (updateWidth)
				{
					if (usePercent)
					{
						// Percent is the share of totalWidth, so 1440 of 7200 gives 20; the point
						// branch divides by 20, so 2880 becomes 144.
						cellFormat.RevisedPr.CellWidth = (float)width / (float)totalWidth * 100f;
						cellFormat.RevisedPr.WidthUnit = FtsWidth.Percentage;
					}
					else
					{
						cellFormat.RevisedPr.CellWidth = width / 20f;
						cellFormat.RevisedPr.WidthUnit = FtsWidth.Point;
					}
				}
				cellFormat.RevisedPr.TwipCellWidth = width;
			}
			else if (cellFormat.HasFormatRevision)
			{
				if (updateWidth)
				{
					if (usePercent)
					{
						cell.SetCellWidth((float)width / (float)totalWidth * 100f, CellWidthType.Percentage);
					}
					else
					{
						cell.SetCellWidth(width / 20f, CellWidthType.Point);
					}
				}
				cellFormat.TwipCellWidth = width;
			}
		}
	}

	private static RowFormat GetFormat(RowFormat rowFormat, bool revised)
	{
		if (revised)
		{
			// The revision is accepted on a copy, so the caller's format keeps its pending
			// revision.
			RowFormat copy = rowFormat.cdp();
			copy.AcceptFormatRevision();
			return copy;
		}
		return rowFormat;
	}

	private static CellFormat GetFormat(CellFormat cellFormat, bool revised)
	{
		if (revised)
		{
			CellFormat copy = (CellFormat)cellFormat.Clone();
			copy.AcceptFormatRevision();
			return copy;
		}
		return cellFormat;
	}

	private static void BuildGridFromFirstRow(Table table)
	{
		ArrayList grid = new ArrayList();
		table.TableFormat.SetAttr(5103, grid);
		foreach (TableCell cell in table.FirstRow.Cells)
		{
			float cellWidth = cell.CellFormat.CellWidth;
			// Cells without a positive width are skipped, so the grid can end up with fewer
			// columns than the row has cells.
			if (cellWidth > 0f)
			{
				grid.Add((int)Math.Round((double)(cellWidth * 20f), 2));
			}
		}
	}

	private static void ReadGridChange(spr᳢ reader, RowFormat rowFormat)
	{
		int label = 7;
		while (reader.ᜃ(BookmarkStart.b("", label)))
		{
			string name = reader.ᜭ();
			if (name == BookmarkStart.b("", label))
			{
				// The grid read so far becomes the revision's value, and ReadTableGrid then
				// attaches a new list to the row format for the changed grid.
				ArrayList grid = (ArrayList)rowFormat.ᜐ(5103);
				if (rowFormat.FormatRevision == null)
				{
					((WordAttrCollection)rowFormat).FormatRevision = new za(new RowFormat(), "", DateTime.MinValue);
				}
				rowFormat.FormatRevision.ᜀ().SetAttr(5103, grid);
				ReadTableGrid(reader, rowFormat);
			}
			else
			{
				reader.ᜂ();
			}
		}
	}

	private static ArrayList GetGrid(WordAttrCollection attributes)
	{
		return (ArrayList)attributes.ᜐ(5103);
	}
}

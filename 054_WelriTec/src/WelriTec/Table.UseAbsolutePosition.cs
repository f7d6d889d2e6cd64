// Written from its callers (the docx writer's grid-span routines DocxPackageWriter.WriteCellFormat
// CalculateCellSpan and DocxPackageWriter.WriteCellWidth CalculateGridSpan, the out renderings DocumentFieldWriter.12,
// DocumentExporter.13 and 055 DocxWriter.2, RowFormatSprmCodec, RowFormatConverter and the table grid helper 055
// TableGridLayout; and, without argument, for the table layout's percentage cells, TableLayoutEngine.ComputeCellWidths and its
// twins TableLayoutEngine.12.3/.18, FloatingTableLayout.10): the table's width in points and a cell's width in twips,
// which the writers compare with the table width (x 20) and with the grid edges (TableGrid, twips); and
// for the built TableLayoutEngine pieces: UseAbsolutePosition (the table's layout state), LayoutBounds (the laid-out
// bounds; the twins' LayoutBounds/LayoutRect) and DontBreakWrappedTables.
using WelriTec.Documents;

namespace WelriTec
{
	public partial class Table
	{
		/// <summary>
		/// Whether the table floats and is placed by its positioning (w:tblpPr) rather than in the flow of the text: the
		/// table format's WrapTextAround (the table layouter reads it from the table's layout state).
		/// </summary>
		internal bool UseAbsolutePosition
		{
			get { return TableFormat.WrapTextAround; }
		}

		/// <summary>
		/// The bounds the table layouter gave the laid-out table, its cell spacing and the outer halves of its borders
		/// included; a table that follows on the same page starts under it.
		/// </summary>
		internal System.Drawing.RectangleF LayoutBounds { get; set; }

		/// <summary>
		/// Whether a floating table may not be split over pages: the document's compatibility option
		/// DontBreakWrappedTables (w:doNotBreakWrappedTables, ECMA-376), as the docx readers set it.
		/// </summary>
		internal bool DontBreakWrappedTables
		{
			get { return Document.Settings.GetCompatibilityOptions().GetOption(CompatibilityOptions.DontBreakWrappedTables); }
		}

		/// <summary>
		/// The width of this table in points (see <see cref="GetTableWidth(Table)" />); the base of the widths of its
		/// percentage cells.
		/// </summary>
		internal float GetTableWidth()
		{
			return GetTableWidth(this);
		}

		/// <summary>
		/// The width of <paramref name="table" /> in points: its preferred width when that is in points (stored in
		/// twips); that percentage of the width it stands in (the owner cell, else the section's text area) when it is
		/// a percentage; else the cells of its first row added up.
		/// </summary>
		internal float GetTableWidth(Table table)
		{
			if (table == null)
			{
				return 0f;
			}
			PreferredWidth preferred = table.PreferredTableWidth;
			switch (preferred.ResolvedWidthType)
			{
				case FtsWidth.Point:
					return preferred.WidthValue / 20f;
				case FtsWidth.Percentage:
					return GetOwnerWidth(table) * preferred.WidthValue / 100f;
			}
			float width = 0f;
			TableRow row = table.FirstRow;
			if (row != null)
			{
				float rowWidth = 0f;
				foreach (TableCell cell in row.Cells)
				{
					rowWidth += cell.WidthType == FtsWidth.Percentage ? 0f : cell.Width;
				}
				width = rowWidth;
			}
			if (width <= 0f && table.TableGrid.Count > 1)
			{
				width = table.TableGrid[table.TableGrid.Count - 1] / 20f;
			}
			if (width <= 0f)
			{
				width = table.LayoutWidth;
			}
			return width;
		}

		/// <summary>
		/// The width a table stands in, in points: its owner cell's (a nested table), else the text area of its section.
		/// </summary>
		private float GetOwnerWidth(Table table)
		{
			TableCell ownerCell = table.Owner as TableCell;
			if (ownerCell != null && ownerCell.OwnerRow != null && ownerCell.OwnerRow.OwnerTable != null)
			{
				Table ownerTable = ownerCell.OwnerRow.OwnerTable;
				return GetCellWidth(ownerCell, GetTableWidth(ownerTable), false) / 20f;
			}
			Section section = table.OwnerSection();
			if (section == null && table.Document != null && table.Document.Sections.Count > 0)
			{
				section = table.Document.Sections[0];
			}
			return section != null ? section.PageSetup.ClientWidth : table.LayoutWidth;
		}

		/// <summary>
		/// The width of <paramref name="cell" /> in twips, given the width of its table in points: a percentage cell
		/// takes its share (Scaling) of the table; a cell of automatic width with none set takes the grid columns it
		/// spans (the reader's <see cref="_ColumnWidths" />); any other its own width. With
		/// <paramref name="withMergedCells" /> a cell that starts a horizontal merge also takes the cells merged into it.
		/// </summary>
		internal float GetCellWidth(TableCell cell, float tableWidth, bool withMergedCells)
		{
			if (cell == null)
			{
				return 0f;
			}
			float width = GetOwnCellWidth(cell, tableWidth);
			if (withMergedCells && cell.CellFormat.HorizontalMerge == CellMerge.Start)
			{
				for (TableCell next = cell.NextSibling as TableCell; next != null && next.CellFormat.HorizontalMerge == CellMerge.Continue; next = next.NextSibling as TableCell)
				{
					width += GetOwnCellWidth(next, tableWidth);
				}
			}
			return width;
		}

		/// <summary>
		/// The width in twips of <paramref name="cell" /> of <paramref name="row" />, a cell that continues a vertical
		/// merge: its own width when it has one, else the width of the cell above that starts the merge (the cell of an
		/// earlier row beginning at the same grid column).
		/// </summary>
		internal float GetCellWidth(TableRow row, TableCell cell, float tableWidth)
		{
			if (cell == null)
			{
				return 0f;
			}
			float width = GetCellWidth(cell, tableWidth, false);
			if (width > 0f || row == null)
			{
				return width;
			}
			int column = GetStartColumn(row, cell);
			for (TableRow previous = row.PreviousSibling as TableRow; previous != null; previous = previous.PreviousSibling as TableRow)
			{
				foreach (TableCell above in previous.Cells)
				{
					if (GetStartColumn(previous, above) == column)
					{
						if (above.CellFormat.VerticalMerge != CellMerge.Continue)
						{
							return GetCellWidth(above, tableWidth, false);
						}
						break;
					}
				}
			}
			return width;
		}

		private float GetOwnCellWidth(TableCell cell, float tableWidth)
		{
			if (cell.WidthType == FtsWidth.Percentage)
			{
				return tableWidth * cell.Scaling / 100f * 20f;
			}
			System.Collections.ArrayList gridColumns = _ColumnWidths;
			if ((cell.WidthType == FtsWidth.Auto || cell.WidthType == FtsWidth.None) && cell.Width == 0f && gridColumns.Count > 0 && cell.OwnerRow != null)
			{
				int column = GetStartColumn(cell.OwnerRow, cell);
				int lastColumn = System.Math.Min(column + System.Math.Max((int)cell.GridSpan, 1), gridColumns.Count);
				float width = 0f;
				for (; column < lastColumn; column++)
				{
					width += System.Convert.ToSingle(gridColumns[column]);
				}
				return width;
			}
			return (float)System.Math.Round(cell.Width * 20f);
		}

		/// <summary>
		/// The grid column <paramref name="cell" /> starts at: the row's columns before its first cell and the spans of
		/// the cells before it.
		/// </summary>
		private static int GetStartColumn(TableRow row, TableCell cell)
		{
			int column = row.RowFormat.GridBefore;
			foreach (TableCell other in row.Cells)
			{
				if (other == cell)
				{
					break;
				}
				column += System.Math.Max((int)other.GridSpan, 1);
			}
			return column;
		}
	}
}

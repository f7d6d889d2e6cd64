// Written from its callers (the HTML writer CharacterFormatSerializer.Tables, the table layout
// TableLayoutEngine.Layout/.ComputeCellWidths and the RTF writer RtfExporter.TableStyles; the out renderings DocumentExporter.3.2/.3.3 and
// TableWriter.2 call it too, .3.3 under this name): applies the table's style (TableStyleName) to the table, so that
// writers and layout that read only the table's own formats see it. The style's table format goes under the table
// format, the conditional parts (corner cells, first/last row, first/last column, row and column bands: the cells
// the docx writer marks with them, DocumentContentCollection.Table) and then the whole style go under each row's
// format, each cell's format, its paragraphs' formats and their text's character formats. A value the table, row,
// cell or paragraph already has (set itself or through its own base: the table format, the paragraph style) stays,
// so applying twice changes nothing. The grid and the cell widths are not touched (the layout works them out).
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec
{
	public partial class Table
	{
		/// <summary>
		/// Gives the table, its rows, cells and their paragraphs the values of the table's style they do not set.
		/// </summary>
		internal void ApplyStyle()
		{
			TableStyle2 style = TableStyle;
			if (style == null)
			{
				return;
			}
			int rowCount = Rows.Count;
			for (int i = 0; i < rowCount; i++)
			{
				TableRow row = Rows[i] as TableRow;
				if (row == null)
				{
					continue;
				}
				int cellCount = row.Cells.Count;
				for (int j = 0; j < cellCount; j++)
				{
					TableCell cell = row.Cells[j] as TableCell;
					if (cell == null)
					{
						continue;
					}
					foreach (TableStyle2 part in GetStyleParts(style, i, rowCount, j, cellCount))
					{
						ApplyStyleFormat(part.GetCellFormat(), cell.CellFormat);
						ApplyStyleToCellItems(part, cell);
					}
					ApplyStyleFormat(style.GetCellFormat(), cell.CellFormat);
					ApplyStyleToCellItems(style, cell);
				}
				foreach (TableStyle2 part in GetStyleParts(style, i, rowCount, -1, 0))
				{
					ApplyStyleFormat(part.GetRowFormat(), row.RowFormat);
				}
			}
			ApplyStyleFormat(style.GetRowFormat(), TableFormat);
		}

		/// <summary>
		/// The conditional parts of <paramref name="style" /> that apply to the cell (or, with a cell index of -1, the
		/// row), the strongest first: corner cell, first/last row, first/last column, row band, column band.
		/// </summary>
		private List<TableStyle2> GetStyleParts(TableStyle2 style, int rowIndex, int rowCount, int cellIndex, int cellCount)
		{
			List<ConditionalFormattingCode> codes = new List<ConditionalFormattingCode>();
			bool firstRow = rowIndex == 0 && ApplyStyleForHeaderRow;
			bool lastRow = rowIndex != 0 && rowIndex == rowCount - 1 && ApplyStyleForLastRow;
			bool firstColumn = cellIndex == 0 && ApplyStyleForFirstColumn;
			bool lastColumn = cellIndex > 0 && cellIndex == cellCount - 1 && ApplyStyleForLastColumn;
			if (firstRow && firstColumn)
			{
				codes.Add(ConditionalFormattingCode.FirstRowFirstCell);
			}
			if (firstRow && lastColumn)
			{
				codes.Add(ConditionalFormattingCode.FirstRowLastCell);
			}
			if (lastRow && firstColumn)
			{
				codes.Add(ConditionalFormattingCode.LastRowFirstCell);
			}
			if (lastRow && lastColumn)
			{
				codes.Add(ConditionalFormattingCode.LastRowLastCell);
			}
			if (firstRow)
			{
				codes.Add(ConditionalFormattingCode.FirstRow);
			}
			if (lastRow)
			{
				codes.Add(ConditionalFormattingCode.LastRow);
			}
			if (firstColumn)
			{
				codes.Add(ConditionalFormattingCode.FirstColumn);
			}
			if (lastColumn)
			{
				codes.Add(ConditionalFormattingCode.LastColumn);
			}
			if (ApplyStyleForBandedRows && rowIndex != rowCount - 1)
			{
				if (rowIndex % 2 == 1)
				{
					codes.Add(ConditionalFormattingCode.OddRowBanding);
				}
				else if (rowIndex != 0)
				{
					codes.Add(ConditionalFormattingCode.EvenRowBanding);
				}
			}
			if (ApplyStyleForBandedColumns && cellIndex >= 0 && cellIndex != cellCount - 1)
			{
				if (cellIndex % 2 == 1)
				{
					codes.Add(ConditionalFormattingCode.OddColumnBanding);
				}
				else if (cellIndex != 0)
				{
					codes.Add(ConditionalFormattingCode.EvenColumnBanding);
				}
			}
			List<TableStyle2> parts = new List<TableStyle2>();
			Dictionary<ConditionalFormattingCode, TableStyle2> conditionalStyles = style.GetConditionalStyles();
			foreach (ConditionalFormattingCode code in codes)
			{
				TableStyle2 part;
				if (conditionalStyles.TryGetValue(code, out part) && part != null)
				{
					parts.Add(part);
				}
			}
			return parts;
		}

		// The part's paragraph and character formats under the cell's paragraphs and their text.
		private static void ApplyStyleToCellItems(TableStyle2 part, TableCell cell)
		{
			for (int k = 0; k < cell.ChildObjects.Count; k++)
			{
				Paragraph paragraph = cell.ChildObjects[k] as Paragraph;
				if (paragraph == null)
				{
					continue;
				}
				ApplyStyleFormat(part.GetParagraphFormat(), paragraph.Format);
				ApplyStyleFormat(part.CharacterFormat, paragraph.BreakCharacterFormat);
				for (int m = 0; m < paragraph.Items.Count; m++)
				{
					WelriTec.Fields.ParagraphBase item = paragraph.Items[m] as WelriTec.Fields.ParagraphBase;
					if (item != null)
					{
						ApplyStyleFormat(part.CharacterFormat, item.CharacterFormat);
					}
				}
			}
		}

		/// <summary>
		/// Sets on <paramref name="target" /> each value of <paramref name="source" /> it has neither itself nor through
		/// its base format; borders and paddings kept apart (a row's or cell's) side by side.
		/// </summary>
		private static void ApplyStyleFormat(FormatBase source, FormatBase target)
		{
			if (source == null || target == null)
			{
				return;
			}
			foreach (KeyValuePair<int, object> entry in new List<KeyValuePair<int, object>>(source.PropertiesHash))
			{
				if (target.HasValue(entry.Key))
				{
					continue;
				}
				Border border = entry.Value as Border;
				if (border != null)
				{
					// A border of its own for the target (stored under the key when it changes), as CopyPropertiesTo does.
					border.CopyPropertiesTo(new Border(target, entry.Key));
				}
				else if (!(entry.Value is FormatBase))
				{
					target[entry.Key] = entry.Value;
				}
			}
			RowFormat sourceRow = source as RowFormat;
			RowFormat targetRow = target as RowFormat;
			if (sourceRow != null && targetRow != null)
			{
				ApplyStyleBorders(sourceRow.Borders, targetRow.Borders);
				ApplyStyleFormat(sourceRow.Paddings, targetRow.Paddings);
			}
			CellFormat sourceCell = source as CellFormat;
			CellFormat targetCell = target as CellFormat;
			if (sourceCell != null && targetCell != null)
			{
				ApplyStyleBorders(sourceCell.Borders, targetCell.Borders);
				ApplyStyleFormat(sourceCell.Paddings, targetCell.Paddings);
			}
		}

		private static void ApplyStyleBorders(Borders source, Borders target)
		{
			ApplyStyleFormat(source.Left, target.Left);
			ApplyStyleFormat(source.Top, target.Top);
			ApplyStyleFormat(source.Bottom, target.Bottom);
			ApplyStyleFormat(source.Right, target.Right);
			ApplyStyleFormat(source.Horizontal, target.Horizontal);
			ApplyStyleFormat(source.Vertical, target.Vertical);
		}
	}
}

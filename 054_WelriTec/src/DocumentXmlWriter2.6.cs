/*
 * Converts a table into nested XML elements for its rows and cells, writing each cell's span,
 * merge, padding, width and content attributes. WriteTable drives the process: it first gathers a
 * sorted list of column edges from every row, then walks the rows and cells. For each cell it uses
 * the edges and the running horizontal position to work out grid spans, and looks at following
 * rows and cells to work out vertical spans and merged widths. Cells that continue a merge are
 * never written; only their width moves the position forward.
 */
using System;
using System.Collections.Generic;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using Spire.Layouting;

internal partial class DocumentXmlWriter2
{
	private void WriteTable(Table table)
	{
		// An empty table produces no output at all; any element still open is closed only after
		// this check.
		if (table.Rows.Count == 0)
		{
			return;
		}
		EndElementIfOpen(-1);
		List<float> columnEdges = GetColumnEdges(table);
		if (table != null && !table.IsHasCaculatedCellWidth)
		{
			table.ApplyStyle();
		}
		xmlWriter.WriteStartElement(ClipboardData.b("", 15));
		WriteTableProperties(table);
		int rowCount = table.Rows.Count;
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			TableRow row = table.Rows[rowIndex];
			xmlWriter.WriteStartElement(ClipboardData.b("", 15));
			float position = 0f;
			WriteRowProperties(row);
			int cellCount = row.Cells.Count;
			for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
			{
				TableCell cell = row.Cells[cellIndex];
				// A cell that continues a merge still adds its width to position, so the left
				// edges of later cells stay aligned with the column edges.
				if (cell.CellFormat.VerticalMerge == CellMerge.Continue || cell.CellFormat.HorizontalMerge == CellMerge.Continue)
				{
					position += cell.Width;
					continue;
				}
				if ((row.RowFormat.RowDescriptor != null && row.RowFormat.RowDescriptor.eca()) || row.IsHeader)
				{
					xmlWriter.WriteStartElement(ClipboardData.b("", 15));
				}
				else
				{
					xmlWriter.WriteStartElement(ClipboardData.b("", 15));
				}
				bool hasGridSpan = false;
				WriteCellProperties(columnEdges, position, cell, ref hasGridSpan);
				float width = GetMergedWidth(cell);
				string text = CellFormatToText(cell.CellFormat);
				Paddings paddings = null;
				// Padding falls back from cell to row to table; if all three are empty, a new
				// default Paddings is used.
				paddings = ((!cell.CellFormat.Paddings.IsEmpty) ? cell.CellFormat.Paddings : ((!cell.OwnerRow.RowFormat.Paddings.IsEmpty) ? cell.OwnerRow.RowFormat.Paddings : ((!cell.OwnerRow.OwnerTable.TableFormat.Paddings.IsEmpty) ? cell.OwnerRow.OwnerTable.TableFormat.Paddings : new Paddings())));
				text += PaddingsToText(paddings);
				// The width is written only when no gridSpan attribute was written, since a
				// spanned cell's width follows from the grid.
				if (width > 0f && !hasGridSpan)
				{
					text = text + ClipboardData.b("", 15) + width.ToString() + ClipboardData.b("", 15);
				}
				if (text.Length > 0)
				{
					xmlWriter.WriteAttributeString(ClipboardData.b("", 15), text);
				}
				if (table.IsFrame)
				{
					UnitConverter3.iqx().iqy(row.Height, PrintUnits.Point);
					string widthText = (width > 0f && !hasGridSpan) ? string.Format(ClipboardData.b("", 15), width) : ClipboardData.b("", 15);
					float frameHeight = table.FirstRow.Cells[0].Paragraphs[0].Format.FrameHeight;
					// The first paragraph's frame height is divided by 20 and then converted; the
					// first cell of the first row must have at least one paragraph.
					frameHeight /= 20f;
					frameHeight = UnitConverter3.iqx().iqy(frameHeight, PrintUnits.Point);
					xmlWriter.WriteStartElement(ClipboardData.b("", 15));
					xmlWriter.WriteAttributeString(ClipboardData.b("", 15), string.Format(ClipboardData.b("", 15), frameHeight, widthText));
				}
				// An empty cell still gets a single child element carrying the cell's character
				// format.
				if (cell.Items.Count == 0)
				{
					xmlWriter.WriteStartElement(ClipboardData.b("", 15));
					WriteCharacterFormat(cell.CharacterFormat);
					xmlWriter.WriteEndElement();
				}
				foreach (BodyRegion region in cell.Items)
				{
					WriteBodyRegion(region);
				}
				if (table.IsFrame)
				{
					// Closes the frame element opened above, before the cell element itself is
					// closed.
					xmlWriter.WriteEndElement();
				}
				EndElementIfOpen(-1);
				xmlWriter.WriteEndElement();
				position += cell.Width;
			}
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Starts with the cell's own bottom border. It then checks the cell at the same index in this
	/// row and every later row, and each one marked Continue replaces the result, so the last such
	/// cell in the table wins.
	/// </summary>
	private Border GetEffectiveBottomBorder(TableCell cell)
	{
		Border result = cell.CellFormat.Borders.Bottom;
		TableRow ownerRow = cell.OwnerRow;
		Table ownerTable = ownerRow.OwnerTable;
		int rowIndex = ownerTable.Rows.IndexOf(ownerRow);
		int cellIndex = ownerRow.Cells.IndexOf(cell);
		for (int i = rowIndex; i < ownerTable.Rows.Count; i++)
		{
			if (cellIndex < ownerTable.Rows[i].Cells.Count && ownerTable.Rows[i].Cells[cellIndex].CellFormat.VerticalMerge == CellMerge.Continue)
			{
				result = ownerTable.Rows[i].Cells[cellIndex].CellFormat.Borders.Bottom;
			}
		}
		return result;
	}

	/// <summary>
	/// Works the same way along the row: the right border of the last Continue cell from this index
	/// onward wins.
	/// </summary>
	private Border GetEffectiveRightBorder(TableCell cell)
	{
		Border result = cell.CellFormat.Borders.Right;
		TableRow ownerRow = cell.OwnerRow;
		int cellIndex = ownerRow.Cells.IndexOf(cell);
		for (int i = cellIndex; i < ownerRow.Cells.Count; i++)
		{
			if (ownerRow.Cells[i].CellFormat.HorizontalMerge == CellMerge.Continue)
			{
				result = ownerRow.Cells[i].CellFormat.Borders.Right;
			}
		}
		return result;
	}

	private void WriteGridColumns(List<float> columnEdges)
	{
		if (columnEdges.Count == 0)
		{
			return;
		}
		float num = 0f;
		xmlWriter.WriteStartElement(ClipboardData.b("", 1));
		xmlWriter.WriteAttributeString(ClipboardData.b("", 1), string.Format(ClipboardData.b("", 1), ClipboardData.b("", 1), ClipboardData.b("", 1)));
		int count = columnEdges.Count;
		for (int i = 0; i < count; i++)
		{
			xmlWriter.WriteStartElement(ClipboardData.b("", 1));
			if (i != 0)
			{
				// Each column width is the distance to the previous edge; the first column runs
				// from zero. For example, edges [100, 150, 300] give widths 100, 50 and 150.
				num = columnEdges[i] - columnEdges[i - 1];
			}
			else
			{
				num = columnEdges[i];
			}
			xmlWriter.WriteAttributeString("w", string.Format(ClipboardData.b("", 1), ClipboardData.b("", 1), num));
			xmlWriter.WriteEndElement();
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteCellProperties(List<float> columnEdges, float position, TableCell cell, ref bool hasGridSpan)
	{
		int gridSpan = 1;
		int rowSpan = 1;
		// A merge start counts the Continue cells after it in the row. Other cells take their span
		// from the edge list, and the position is rounded to two decimals so it matches the
		// rounding used in GetColumnEdges.
		if (cell.CellFormat.HorizontalMerge == CellMerge.Start)
		{
			gridSpan = GetGridSpan(cell);
		}
		else
		{
			position = (float)Math.Round(position, 2);
			gridSpan = CountSpannedColumns(columnEdges, position, cell.Width);
		}
		if (gridSpan > 1)
		{
			xmlWriter.WriteAttributeString("gridSpan", gridSpan.ToString());
			hasGridSpan = true;
			gridSpan = 1;
		}
		if (cell.CellFormat.VerticalMerge == CellMerge.Start)
		{
			// The vMerge attribute carries the number of rows the cell covers, itself included.
			rowSpan = GetRowSpan(cell, position);
			xmlWriter.WriteAttributeString("vMerge", rowSpan.ToString());
		}
	}

	private int GetRowSpan(TableCell cell, float position)
	{
		int result = 1;
		TableRow ownerRow = cell.OwnerRow;
		Table ownerTable = ownerRow.OwnerTable;
		int rowIndex = ownerRow.GetRowIndex();
		int rowCount = ownerTable.Rows.Count;
		// The span grows only while the next row holds a Continue cell that starts at the same
		// position and has exactly the same width; the first mismatch ends it.
		for (int i = rowIndex + 1; i < rowCount; i++)
		{
			TableCell tableCell = FindCellByEdge(ownerTable.Rows[i], position);
			if (tableCell == null || cell.Width != tableCell.Width || tableCell.CellFormat.VerticalMerge != CellMerge.Continue)
			{
				break;
			}
			result++;
		}
		return result;
	}

	private TableCell FindCellByEdge(TableRow row, float position)
	{
		float num = 0f;
		int count = row.Cells.Count;
		for (int i = 0; i < count; i++)
		{
			// Returns null when no cell's rounded left edge equals position exactly.
			if ((float)Math.Round(num, 2) == position)
			{
				return row.Cells[i];
			}
			num += row.Cells[i].Width;
		}
		return null;
	}

	/// <summary>
	/// Collects the rounded right edge of every cell in every row, keeping each value once and
	/// sorting the result. For example, rows with widths [100, 200] and [150, 150] give [100, 150,
	/// 300]. Zero is never an edge itself.
	/// </summary>
	private List<float> GetColumnEdges(Table table)
	{
		List<float> result = new List<float>();
		int rowCount = table.Rows.Count;
		for (int i = 0; i < rowCount; i++)
		{
			TableRow tableRow = table.Rows[i];
			float num = 0f;
			int count = tableRow.Cells.Count;
			for (int j = 0; j < count; j++)
			{
				TableCell tableCell = tableRow.Cells[j];
				num += tableCell.Width;
				float edge = (float)Math.Round(num, 2);
				if (!result.Contains(edge))
				{
					result.Add(edge);
				}
			}
		}
		result.Sort();
		return result;
	}

	private int CountSpannedColumns(List<float> columnEdges, float start, float width)
	{
		// A cell at position 0 is not in the list, so index is -1 and counting starts at edges[0].
		// Any other start must already be an edge. Example: edges [100, 150, 300], start 100,
		// width 200 gives index 0 and end 300; 150 is passed, 300 is within 0.01, so the span is
		// 2.
		int index = columnEdges.IndexOf(start);
		if (index < 0 && start > 0f)
		{
			throw new InvalidOperationException();
		}
		int i = 1;
		float end = start + width;
		if (columnEdges.Count <= index + i)
		{
			return i;
		}
		while (end - columnEdges[index + i] > 0.01f)
		{
			i++;
		}
		return i;
	}

	private int GetGridSpan(TableCell cell)
	{
		int num = 1;
		int cellIndex = cell.adh();
		TableRow ownerRow = cell.OwnerRow;
		int count = ownerRow.Cells.Count;
		for (int i = cellIndex + 1; i < count; i++)
		{
			if (ownerRow.Cells[i].CellFormat.HorizontalMerge == CellMerge.Continue)
			{
				num++;
			}
		}
		return num;
	}

	private float GetMergedWidth(TableCell cell)
	{
		TableRow ownerRow = cell.OwnerRow;
		int cellIndex = ownerRow.Cells.IndexOf(cell);
		float width = cell.Width;
		// Only the run of contiguous Continue cells right after this one is added. A total of zero
		// or less is returned without conversion.
		for (int i = cellIndex + 1; i < ownerRow.Cells.Count; i++)
		{
			if (ownerRow.Cells[i].CellFormat.HorizontalMerge != CellMerge.Continue)
			{
				break;
			}
			width += ownerRow.Cells[i].Width;
		}
		if (width > 0f)
		{
			width = UnitConverter3.iqx().iqy(width, PrintUnits.Point);
		}
		return width;
	}
}

/*
 * Writes one table cell's formatting as XML through the shared writer, as a single properties
 * element whose children come from helper calls in a fixed order, and most helpers write nothing
 * for a default value. Grid span, merges, borders, shading, a revision block, stored extra XML,
 * wrap, paddings, text direction, fit text, vertical alignment and hide mark are each handled
 * here. The inRevision field is shared state: WriteCellFormat sets it around a recursive call so
 * WriteRowFormats reads shading from the revised format. MeasureCellSpan derives a column span
 * from cell widths and the table grid and stores it back on the cell.
 */
using System;
using System.Xml;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter
{
	/// <summary>
	/// Writes the cell properties.
	/// </summary>
	/// <param name="format">The cell format.</param>
	private void WriteCellFormat(CellFormat format)
	{
		// The owning cell is needed for grid, shading and revision data that the format object
		// itself does not expose.
		TableCell cell = format.OwnerBase as TableCell;
		RowFormat rowFormat = cell.OwnerRow.OwnerTable.TableFormat;
		RowFormat rowSelfFormat = cell.OwnerRow.RowFormat;
		writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
		ApplyCellStyle(cell);
		WriteCellWidth(cell);
		WriteGridSpan(cell);
		WriteMerges(format);
		// Borders are always wrapped in an element here, even when they are default, unlike
		// WriteBorders(CellFormat), which skips default borders.
		writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
		WriteBorders(format.Borders, 8);
		writer.WriteEndElement();
		WriteRowFormats(cell, rowFormat, rowSelfFormat);
		if (format.IsChangedFormat)
		{
			// The flag must be set before the recursive call and cleared after it, because
			// WriteRowFormats checks it to choose between the revision clone and the live format.
			inRevision = true;
			WriteRevisionRecord(cellElementNameList[0], format.FormatRevision);
			// The recursive call writes a complete nested properties element for the revised
			// format inside the revision record, which the following WriteEndElement closes.
			WriteCellFormat(cell.CellFormat.FormatRevision.Clone() as CellFormat);
			writer.WriteEndElement();
			inRevision = false;
		}
		WriteXmlProps(format);

		if (format.XmlProps2010.Count > 0)
		{
			for (int index = 0; index < format.XmlProps2010.Count; index++)
			{
				XmlReader xmlReader = CreateReader(format.XmlProps2010[index]);
				// Stored fragments whose root local name equals the cell properties name are
				// skipped; every other fragment is copied as it is.
				if (xmlReader.LocalName != cellElementNameList[0])
				{
					WriteStreamContent(format.XmlProps2010[index]);
				}
			}
		}
		if (!format.TextWrap)
		{
			writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
			writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], cellElementNameList[0]);
			writer.WriteEndElement();
		}
		if (!format.SamePaddingsAsTable)
		{
			writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
			WritePaddings(format.Paddings);
			writer.WriteEndElement();
		}
		WriteTextDirection(format);
		if (format.FitText)//Fit Text
		{
			writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
			writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], cellElementNameList[0]);
			writer.WriteEndElement();
		}
		WriteVerticalAlignment(format.VerticalAlignment);
		if (format.HideMark)
		{
			writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteVerticalAlignment(VerticalAlignment valign)
	{
		// Top writes no element at all, so it is treated as the implied value.
		if (valign == VerticalAlignment.Top)
		{
			return;
		}
		writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
		switch (valign)
		{
			case VerticalAlignment.Middle:
				writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], "center");
				break;
			case VerticalAlignment.Top:
				writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], "top");
				break;
			case VerticalAlignment.Bottom:
				writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], "bottom");
				break;
		}
		writer.WriteEndElement();
	}

	private void WriteTextDirection(CellFormat format)
	{
		// TopToBottom returns before any element is started, so it produces no output.
		if (format.TextDirection == TextDirection.TopToBottom)
		{
			return;
		}
		writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
		switch (format.TextDirection)
		{
			case TextDirection.TopToBottom:
			case TextDirection.LeftToRightRotated:
				writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], cellElementNameList[0]);
				break;
			case TextDirection.RightToLeftRotated:
				writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], cellElementNameList[0]);
				break;
			case TextDirection.LeftToRight:
				writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], cellElementNameList[0]);
				break;
			case TextDirection.TopToBottomRotated:
				writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], cellElementNameList[0]);
				break;
			case TextDirection.RightToLeft:
				writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], cellElementNameList[0]);
				break;
		}
		writer.WriteEndElement();
	}

	private void WriteRowFormats(TableCell cell, RowFormat rowFormat, RowFormat rowSelfFormat)
	{
		CellFormat format = inRevision ? cell.CellFormat.FormatRevision.Clone() as CellFormat : cell.CellFormat;
		// Shading is written only when at least one of keys 3, 4 or 5 has a value; otherwise
		// nothing is emitted.
		if (!format.HasValue(3) && !format.HasValue(4) && !format.HasValue(5))
		{
			return;
		}
		writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
		string backColorString;
		// An explicit back colour wins; a fixed value is written only when key 3 is present
		// without a colour.
		if (format.BackColor != Color.Empty)
		{
			writer.WriteAttributeString(texturePropertyElementsNameList[1], tagNames["w"], FormatColor(format.BackColor));
		}
		else if (format.HasKey(3))
		{
			writer.WriteAttributeString(texturePropertyElementsNameList[1], tagNames["w"], cellElementNameList[0]);
		}
		// The fore colour is read from the cell, not from the chosen format, so the revision pass
		// also uses the live cell's colour.
		if (cell.ForeColor == Color.Empty && cell.CellFormat.HasKey(4))
		{
			writer.WriteAttributeString(texturePropertyElementsNameList[1], tagNames["w"], cellElementNameList[0]);
		}
		else if (cell.ForeColor != Color.Empty)
		{
			writer.WriteAttributeString(texturePropertyElementsNameList[1], tagNames["w"], FormatColor(cell.ForeColor));
		}
		// The texture attribute is always written once the element is open.
		backColorString = FormatTexture(cell.TextureStyle);
		writer.WriteAttributeString("w", texturePropertyElementsNameList[1], tagNames["w"], backColorString);
		writer.WriteEndElement();
	}

	private void WriteMerges(CellFormat format)
	{
		if (format.HorizontalMerge != CellMerge.None)
		{
			writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
			switch (format.HorizontalMerge)
			{
				case CellMerge.Start:
					writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], cellElementNameList[0]);
					break;
				case CellMerge.Continue:
					writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], cellElementNameList[0]);
					break;
			}
			writer.WriteEndElement();
		}
		if (format.VerticalMerge != CellMerge.None)
		{
			writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
			switch (format.VerticalMerge)
			{
				case CellMerge.Start:
					writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], cellElementNameList[0]);
					break;
				case CellMerge.Continue:
					writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], cellElementNameList[0]);
					break;
			}
			writer.WriteEndElement();
		}
	}

	private void WriteBorders(CellFormat format)
	{
		if (format.Borders.IsDefault)
		{
			return;
		}
		writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
		WriteBorders(format.Borders, 8);
		writer.WriteEndElement();
	}

	private void WriteGridSpan(TableCell cell)
	{
		int gridBefore = cell.OwnerRow.RowFormat.GridBefore;
		// A negative GridBefore is clamped to 0 so it can serve as a grid index.
		if (gridBefore < 0)
		{
			gridBefore = 0;
		}
		// An explicit span greater than 1 is written directly and skips measuring.
		if (cell.GridSpan > 1)
		{
			writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
			writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], cell.GridSpan.ToString());
			writer.WriteEndElement();
			return;
		}
		// Measuring is attempted only for tables with a non-default table format, and a measured
		// span of 1 writes nothing.
		if (cell != null && cell.OwnerRow != null && cell.OwnerRow.OwnerTable != null && !cell.OwnerRow.OwnerTable.TableFormat.IsDefault)
		{
			int width = MeasureCellSpan(cell, gridBefore);
			if (width > 1)
			{
				writer.WriteStartElement(cellElementNameList[0], tagNames["w"]);
				writer.WriteAttributeString("w", cellElementNameList[0], tagNames["w"], width.ToString());
				writer.WriteEndElement();
			}
		}
	}

	private int MeasureCellSpan(TableCell cell, int gridIndex)
	{
		if (cell == null)
		{
			return 1;
		}
		int cellIndex = cell.PreviousCellIndex();
		Table table = cell.OwnerRow.OwnerTable;
		float cellSpacing = table.GetCellSpacing(table);
		float spacingWidth = cellSpacing * 20f;
		float cellWidth = table.CalculateCellWidth(cell, cellSpacing, false);
		if (cell.CellFormat.VerticalMerge == CellMerge.Continue)
		{
			cellWidth = table.CalculateCellWidth(cell.OwnerRow, cell, cellSpacing);
		}
		// A width equal to the spacing times 20 yields the rest of the grid, for example 6 grid
		// entries and gridIndex 1 give 6 - 1 - 1 = 4.
		if (cellWidth == spacingWidth)
		{
			return table.TableGrid.Count - 1 - gridIndex;
		}
		// The start boundary index is gridIndex + 1 plus the spans of all earlier siblings, for
		// example gridIndex 0 with earlier spans 1 and 2 gives 4.
		int checkIndex = gridIndex + 1;
		TableCell previous = cell.PreviousSibling as TableCell;
		while (previous != null)
		{
			checkIndex += previous.ColumnSpan;
			previous = previous.PreviousSibling as TableCell;
		}
		// A boundary index past the grid falls back to a span of 1.
		if (checkIndex >= table.TableGrid.Count)
		{
			return 1;
		}
		float gridEnd = table.TableGrid[checkIndex];
		float gridStart;
		// The first cell measures from its gridIndex entry; later cells measure from the boundary
		// just before checkIndex, so entries act as boundary positions.
		if (cellIndex <= 0)
		{
			gridStart = table.TableGrid[gridIndex];
		}
		else
		{
			gridStart = table.TableGrid[checkIndex - 1];
		}
		// A width within 10 of one grid column counts as a single column, and ColumnSpan is reset
		// so later siblings add the right offset.
		if (FloatComparer.Difference(cellWidth, gridEnd - gridStart) <= 10f)
		{
			cell.ColumnSpan = 1;
			return 1;
		}
		int index2 = checkIndex + 1;
		int gridSpan = 1;
		int gridCount = table.TableGrid.Count;
		// gridEnd advances one grid entry per pass and the span grows, until the difference is
		// zero or less or the grid runs out.
		while (FloatComparer.Difference(cellWidth, gridEnd - gridStart) > 0 && index2 != gridCount)
		{
			gridEnd = table.TableGrid[index2];
			gridSpan++;
			index2++;
		}
		// The span is stored on the cell so that later siblings in the row include it when they
		// compute their own start index.
		cell.ColumnSpan = gridSpan;
		return gridSpan;
	}
}

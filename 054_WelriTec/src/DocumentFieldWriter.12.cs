/*
 * Writes the formatting of a table cell as XML elements through the shared writer. WriteCellFormat
 * is the entry point: it opens one wrapper element, calls the helper methods below in a fixed
 * order, and closes the wrapper. Each helper writes its own child element, or writes nothing when
 * its value is the default. When the cell has a format revision, WriteCellFormat calls itself on a
 * clone of that revision. While that nested call runs it sets the isWritingRevision field, and
 * WriteCellShading reads that field to choose which format it takes its colours from.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Drawing;
using System.Xml;
using System;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// Serializes a class attributes into XmlWriter
	/// </summary>
	/// <param name="formatBase">Format to serialize</param>
	private void WriteCellFormat(CellFormat formatBase)
	{
		// The owner is cast to TableCell and dereferenced right away. This means the format must
		// belong to a cell whose row and table are both set.
		TableCell cell = formatBase.OwnerBase as TableCell;
		RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
		RowFormat rowFormat = cell.OwnerRow.RowFormat;

		// Opens the wrapper element that is closed on the last line. The calls below run in a
		// fixed order, and that order is the order the child elements appear in the output.
		writer.StartElementInNamespace(BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)]);
		ApplyCellStyle(cell);
		WriteCell2(cell);
		WriteGridSpan(cell);
		WriteCellMerge(formatBase);
		// Borders are always written inside their own element, even when they are default.
		// WriteCellBorders, by contrast, skips default borders.
		writer.StartElementInNamespace(BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)]);
		WriteBorders(formatBase.Borders, 8);

		writer.EndElement();

		WriteCellShading(cell, tableFormat, rowFormat);
		// A changed format opens a revision element and writes the revised properties inside it
		// through a nested call. The flag must be set before that call so WriteCellShading uses
		// the revision, and cleared afterwards so later cells use their live format.
		if (formatBase.IsChangedFormat)
		{
			isWritingRevision = true;
			WriteRevision(BookmarkStart.DecryptString("", 14), formatBase.FormatRevision);
			WriteCellFormat(cell.CellFormat.FormatRevision.Clone() as CellFormat);
			writer.EndElement();
			isWritingRevision = false;
		}
		WriteXmlProperties(formatBase);
		// Each stored XML fragment is opened to read its root name. Fragments whose root local
		// name equals the one checked below are not copied, and every other fragment is copied as
		// it is.
		for (int i = 0; i < formatBase.XmlProps2010.Count; i++)
		{
			XmlReader parser = OpenXmlReader(formatBase.XmlProps2010[i]);
			if (parser.LocalName != BookmarkStart.DecryptString("", 14))
				WriteStreamPart(formatBase.XmlProps2010[i]);
		}
		// Text wrap and fit text each produce a small element with a single attribute. Each is
		// written only when its flag differs from its usual state: TextWrap false or FitText true.
		if (!formatBase.TextWrap)
		{
			writer.StartElementInNamespace(BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)]);
			writer.WriteFullAttribute(BookmarkStart.DecryptString("", 14), BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)], BookmarkStart.DecryptString("", 14));
			writer.EndElement();
		}
		// Paddings are written only when the cell does not share its paddings with the table.
		if (!formatBase.SamePaddingsAsTable)
		{
			writer.StartElementInNamespace(BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)]);
			WritePaddings(formatBase.Paddings);
			writer.EndElement();
		}
		WriteTextDirection(formatBase);
		if (formatBase.FitText)
		{
			writer.StartElementInNamespace(BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)]);
			writer.WriteFullAttribute(BookmarkStart.DecryptString("", 14), BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)], BookmarkStart.DecryptString("", 14));
			writer.EndElement();
		}
		WriteVerticalAlignment(formatBase.VerticalAlignment);
		if (formatBase.HideMark)
		{
			writer.StartElementInNamespace(BookmarkStart.DecryptString("", 14), namespaceMap[BookmarkStart.DecryptString("", 14)]);
			writer.EndElement();
		}
		writer.EndElement();
	}

	private void WriteVerticalAlignment(VerticalAlignment value)
	{
		// Top is the value for which nothing is written. For Middle and Bottom, the element gets
		// an attribute with the matching value.
		if (value == VerticalAlignment.Top)
			return;
		writer.StartElementInNamespace(BookmarkStart.DecryptString("", 0), namespaceMap[BookmarkStart.DecryptString("", 0)]);
		switch (value)
		{
			case VerticalAlignment.Middle:
				writer.WriteFullAttribute(BookmarkStart.DecryptString("", 0), BookmarkStart.DecryptString("", 0), namespaceMap[BookmarkStart.DecryptString("", 0)], BookmarkStart.DecryptString("", 0));
				break;
			case VerticalAlignment.Bottom:
				writer.WriteFullAttribute(BookmarkStart.DecryptString("", 0), BookmarkStart.DecryptString("", 0), namespaceMap[BookmarkStart.DecryptString("", 0)], BookmarkStart.DecryptString("", 0));
				break;
		}
		writer.EndElement();
	}

	private void WriteTextDirection(CellFormat cellFormat)
	{
		// TopToBottom returns early, so no element is written for it. Each of the other directions
		// writes the element with its own attribute value.
		if (cellFormat.TextDirection == TextDirection.TopToBottom)
			return;
		writer.StartElementInNamespace(BookmarkStart.DecryptString("", 2), namespaceMap[BookmarkStart.DecryptString("", 2)]);
		switch (cellFormat.TextDirection)
		{
			case TextDirection.TopToBottom:
			case TextDirection.LeftToRightRotated:
				writer.WriteFullAttribute(BookmarkStart.DecryptString("", 2), BookmarkStart.DecryptString("", 2), namespaceMap[BookmarkStart.DecryptString("", 2)], BookmarkStart.DecryptString("", 2));
				break;
			case TextDirection.RightToLeft:
				writer.WriteFullAttribute(BookmarkStart.DecryptString("", 2), BookmarkStart.DecryptString("", 2), namespaceMap[BookmarkStart.DecryptString("", 2)], BookmarkStart.DecryptString("", 2));
				break;
			case TextDirection.LeftToRight:
				writer.WriteFullAttribute(BookmarkStart.DecryptString("", 2), BookmarkStart.DecryptString("", 2), namespaceMap[BookmarkStart.DecryptString("", 2)], BookmarkStart.DecryptString("", 2));
				break;
			case TextDirection.TopToBottomRotated:
				writer.WriteFullAttribute(BookmarkStart.DecryptString("", 2), BookmarkStart.DecryptString("", 2), namespaceMap[BookmarkStart.DecryptString("", 2)], BookmarkStart.DecryptString("", 2));
				break;
			case TextDirection.RightToLeftRotated:
				writer.WriteFullAttribute(BookmarkStart.DecryptString("", 2), BookmarkStart.DecryptString("", 2), namespaceMap[BookmarkStart.DecryptString("", 2)], BookmarkStart.DecryptString("", 2));
				break;
		}
		writer.EndElement();
	}

	private void WriteCellShading(TableCell cell, RowFormat tableFormat, RowFormat rowFormat)
	{
		CellFormat cellFormat = null;
		// While a revision is being written, the shading is taken from a clone of the revised
		// format instead of the live cell format.
		if (isWritingRevision)
			cellFormat = cell.CellFormat.FormatRevision.Clone() as CellFormat;
		else
			cellFormat = cell.CellFormat;

		// Nothing is written unless at least one of property keys 3, 4 or 5 holds a value.
		if (!cellFormat.HasValue(3) && !cellFormat.HasValue(4) && !cellFormat.HasValue(5))
			return;
		writer.StartElementInNamespace(BookmarkStart.DecryptString("", 18), namespaceMap[BookmarkStart.DecryptString("", 18)]);

		// A non-empty back colour is written as hex. If the colour is empty but key 3 is present,
		// a fixed value is written instead. The fore colour below follows the same pattern with
		// key 4.
		if (cellFormat.BackColor != Color.Empty)
			writer.WriteEncodedAttribute(BookmarkStart.DecryptString("", 18), namespaceMap[BookmarkStart.DecryptString("", 18)], ColorToHex(cellFormat.BackColor));
		else if (cellFormat.HasKey(3))
			writer.WriteEncodedAttribute(BookmarkStart.DecryptString("", 18), namespaceMap[BookmarkStart.DecryptString("", 18)], BookmarkStart.DecryptString("", 18));

		if (cell.ForeColor != Color.Empty)
			writer.WriteEncodedAttribute(BookmarkStart.DecryptString("", 18), namespaceMap[BookmarkStart.DecryptString("", 18)], ColorToHex(cell.ForeColor));
		else if (cell.CellFormat.HasKey(4))
			writer.WriteEncodedAttribute(BookmarkStart.DecryptString("", 18), namespaceMap[BookmarkStart.DecryptString("", 18)], BookmarkStart.DecryptString("", 18));

		// The texture attribute is always written once the shading element is open.
		string textureName = GetTextureName(cell.TextureStyle);
		writer.WriteFullAttribute(BookmarkStart.DecryptString("", 18), BookmarkStart.DecryptString("", 18), namespaceMap[BookmarkStart.DecryptString("", 18)], textureName);
		writer.EndElement();
	}

	private void WriteCellMerge(CellFormat cellFormat)
	{
		// Horizontal and vertical merges are handled separately, and each writes an element only
		// when it is not None. Start and Continue each map to their own attribute value.
		if (cellFormat.HorizontalMerge != CellMerge.None)
		{
			writer.StartElementInNamespace(BookmarkStart.DecryptString("", 5), namespaceMap[BookmarkStart.DecryptString("", 5)]);
			switch (cellFormat.HorizontalMerge)
			{
				case CellMerge.Start:
					writer.WriteFullAttribute(BookmarkStart.DecryptString("", 5), BookmarkStart.DecryptString("", 5), namespaceMap[BookmarkStart.DecryptString("", 5)], BookmarkStart.DecryptString("", 5));
					break;
				case CellMerge.Continue:
					writer.WriteFullAttribute(BookmarkStart.DecryptString("", 5), BookmarkStart.DecryptString("", 5), namespaceMap[BookmarkStart.DecryptString("", 5)], BookmarkStart.DecryptString("", 5));
					break;
			}
			writer.EndElement();
		}
		if (cellFormat.VerticalMerge != CellMerge.None)
		{
			writer.StartElementInNamespace(BookmarkStart.DecryptString("", 5), namespaceMap[BookmarkStart.DecryptString("", 5)]);
			switch (cellFormat.VerticalMerge)
			{
				case CellMerge.Start:
					writer.WriteFullAttribute(BookmarkStart.DecryptString("", 5), BookmarkStart.DecryptString("", 5), namespaceMap[BookmarkStart.DecryptString("", 5)], BookmarkStart.DecryptString("", 5));
					break;
				case CellMerge.Continue:
					writer.WriteFullAttribute(BookmarkStart.DecryptString("", 5), BookmarkStart.DecryptString("", 5), namespaceMap[BookmarkStart.DecryptString("", 5)], BookmarkStart.DecryptString("", 5));
					break;
			}
			writer.EndElement();
		}
	}

	private void WriteCellBorders(CellFormat cellFormat)
	{
		if (cellFormat.Borders.IsDefault)
			return;
		writer.StartElementInNamespace(BookmarkStart.DecryptString("", 18), namespaceMap[BookmarkStart.DecryptString("", 18)]);

		WriteBorders(cellFormat.Borders, 8);

		writer.EndElement();
	}

	private void WriteGridSpan(TableCell cell)
	{
		int gridBefore = cell.OwnerRow.RowFormat.GridBefore;
		// A negative count of grid columns before the row is clamped to 0.
		if (gridBefore < 0)
			gridBefore = 0;
		// An explicit span greater than 1 is written as it is, and no width-based calculation
		// follows.
		if (cell.GridSpan > 1)
		{
			writer.StartElementInNamespace(BookmarkStart.DecryptString("", 10), namespaceMap[BookmarkStart.DecryptString("", 10)]);
			writer.WriteFullAttribute(BookmarkStart.DecryptString("", 10), BookmarkStart.DecryptString("", 10), namespaceMap[BookmarkStart.DecryptString("", 10)], cell.GridSpan.ToString());
			writer.EndElement();
			return;
		}
		// With no explicit span, a span is derived from widths, but only when the cell has a table
		// and that table's format is not default. A span of 1 is never written.
		if (cell == null || cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null
			|| cell.OwnerRow.OwnerTable.TableFormat.IsDefault)
			return;
		int span = CalculateGridColumnIndex(cell, gridBefore);
		if (span > 1)
		{
			writer.StartElementInNamespace(BookmarkStart.DecryptString("", 10), namespaceMap[BookmarkStart.DecryptString("", 10)]);
			writer.WriteFullAttribute(BookmarkStart.DecryptString("", 10), BookmarkStart.DecryptString("", 10), namespaceMap[BookmarkStart.DecryptString("", 10)], span.ToString());
			writer.EndElement();
		}
	}

	/// <summary>
	/// Finds how many table grid columns the cell covers by comparing the cell width with the gaps
	/// between grid positions. The result is also cached in CalculatedGridSpan, and later cells
	/// read that cache when they sum the spans of their earlier siblings.
	/// </summary>
	private int CalculateGridColumnIndex(TableCell cell, int gridBefore)
	{
		if (cell == null)
			return 1;
		int cellIndex = cell.GetCellIndex();
		Table ownerTable = cell.OwnerRow.OwnerTable;
		float tableWidth = ownerTable.GetTableWidth(ownerTable);
		float tableWidthInTwips = tableWidth * 20f;
		float cellWidth = ownerTable.GetCellWidth(cell, tableWidth, false);
		// A cell that continues a vertical merge takes its width from the overload that also
		// receives the row.
		if (cell.CellFormat.VerticalMerge == CellMerge.Continue)
			cellWidth = ownerTable.GetCellWidth(cell.OwnerRow, cell, tableWidth);
		// A cell as wide as the table width times 20 covers every grid column after the gridBefore
		// ones. For example, with 6 grid entries and gridBefore 1, the result is 6 - 1 - 1 = 4.
		if (cellWidth == tableWidthInTwips)
			return ownerTable.TableGrid.Count - 1 - gridBefore;

		// The end grid index starts at gridBefore + 1 and adds the cached span of each earlier
		// sibling. For example, with gridBefore 0 and earlier spans of 1 and 2, gridIndex is 4.
		int gridIndex = gridBefore + 1;
		TableCell previousCell = cell.PreviousSibling as TableCell;
		while (previousCell != null)
		{
			gridIndex += previousCell.CalculatedGridSpan;
			previousCell = previousCell.PreviousSibling as TableCell;
		}
		// An index past the end of the grid falls back to a span of 1.
		if (gridIndex >= ownerTable.TableGrid.Count)
			return 1;

		float endPosition = ownerTable.TableGrid[gridIndex];
		float startPosition;
		if (cellIndex > 0)
			startPosition = ownerTable.TableGrid[gridIndex - 1];
		else
			startPosition = ownerTable.TableGrid[gridBefore];

		// If the comparison of the cell width with the width of one grid gap returns at most 10,
		// the cell spans one column and that result is cached.
		if (FloatComparer.Compare(cellWidth, endPosition - startPosition) <= 10f)
		{
			cell.CalculatedGridSpan = 1;
			return 1;
		}

		int nextIndex = gridIndex + 1;
		int span = 1;
		int gridCount = ownerTable.TableGrid.Count;
		// Moves the end position one grid entry at a time, adding one to the span each step, until
		// the cell width no longer exceeds the gap or the grid runs out. For example, with 6 grid
		// entries and gridIndex 4, the loop can run at most once, so the span is at most 2.
		while (FloatComparer.Compare(cellWidth, endPosition - startPosition) > 0 && nextIndex != gridCount)
		{
			endPosition = ownerTable.TableGrid[nextIndex];
			span++;
			nextIndex++;
		}
		cell.CalculatedGridSpan = span;
		return span;
	}
}

/*
 * Writes the cell-level property elements of a table to the shared xmlWriter, covering vertical
 * alignment, text direction, shading colours and texture, horizontal and vertical merge, and grid
 * span. Each method checks first whether there is anything to write and returns without output
 * when the value is the enum default or the format holds none of the entries it needs. Otherwise
 * it opens one element, adds attributes chosen by the value, and closes it. Every start is matched
 * by an end, so each call leaves the writer at the nesting depth it found it.
 */
using System;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec;
using System.Drawing;
using ClipboardData = Spire.CompoundFile.Doc.ClipboardData;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WriteVerticalAlignment(VerticalAlignment alignment)
	{
		// The default value means no alignment is set, so no element is written at all rather than
		// an empty one.
		if (alignment == default(VerticalAlignment))
		{
			return;
		}
		xmlWriter.WriteStartElement(ClipboardData.b("", 9), ClipboardData.b("", 9));
		// A value outside these three cases still produces the element, but with no attribute.
		switch (alignment)
		{
		case VerticalAlignment.Top:
			xmlWriter.WriteAttributeString(ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9));
			break;
		case VerticalAlignment.Middle:
			xmlWriter.WriteAttributeString(ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9));
			break;
		case VerticalAlignment.Bottom:
			xmlWriter.WriteAttributeString(ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9), ClipboardData.b("", 9));
			break;
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteTextDirection(CellFormat cellFormat)
	{
		// As with alignment, the default text direction writes nothing. Any value not matched
		// below yields an element without an attribute.
		if (cellFormat.TextDirection != default(TextDirection))
		{
			xmlWriter.WriteStartElement(ClipboardData.b("", 0), ClipboardData.b("", 0));
			TextDirection textDirection = cellFormat.TextDirection;
			switch (textDirection)
			{
			case TextDirection.TopToBottom:
				xmlWriter.WriteAttributeString(ClipboardData.b("", 0), ClipboardData.b("", 0), ClipboardData.b("", 0), ClipboardData.b("", 0));
				break;
			case TextDirection.LeftToRightRotated:
				xmlWriter.WriteAttributeString(ClipboardData.b("", 0), ClipboardData.b("", 0), ClipboardData.b("", 0), ClipboardData.b("", 0));
				break;
			case TextDirection.TopToBottomRotated:
				xmlWriter.WriteAttributeString(ClipboardData.b("", 0), ClipboardData.b("", 0), ClipboardData.b("", 0), ClipboardData.b("", 0));
				break;
			case TextDirection.RightToLeft:
				xmlWriter.WriteAttributeString(ClipboardData.b("", 0), ClipboardData.b("", 0), ClipboardData.b("", 0), ClipboardData.b("", 0));
				break;
			case TextDirection.RightToLeftRotated:
				xmlWriter.WriteAttributeString(ClipboardData.b("", 0), ClipboardData.b("", 0), ClipboardData.b("", 0), ClipboardData.b("", 0));
				break;
			}
			xmlWriter.WriteEndElement();
		}
	}

	private void WriteCellAppearance(TableCell cell, RowFormat rowFormat, RowFormat previousRowFormat)
	{
		CellFormat cellFormat = cell.CellFormat;
		// The element is written only if the format holds at least one of entries 4, 5 or 7.
		// Otherwise the cell produces no output here.
		if (!cellFormat.HasValue(4) && !cellFormat.HasValue(5) && !cellFormat.HasValue(7))
		{
			return;
		}
		xmlWriter.WriteStartElement(ClipboardData.b("", 17), ClipboardData.b("", 17));
		// A non-empty back colour is written as hex by ColorToHex. If the colour is empty but
		// entry 4 is present, a fixed string is written in its place, and if neither holds, the
		// attribute is left out.
		if (cellFormat.BackColor != Color.Empty)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", 17), ClipboardData.b("", 17), ColorToHex(cellFormat.BackColor));
		}
		else if (cellFormat.HasKey(4))
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", 17), ClipboardData.b("", 17), ClipboardData.b("", 17));
		}
		// The foreground colour is read from the cell itself, while the fallback check looks at
		// entry 5 of the cell's format.
		if (cell.ForeColor != Color.Empty)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", 17), ClipboardData.b("", 17), ColorToHex(cell.ForeColor));
		}
		else if (cell.CellFormat.HasKey(5))
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", 17), ClipboardData.b("", 17), ClipboardData.b("", 17));
		}
		// Once the element is open, the texture attribute is always written, even when only entry
		// 7 caused the element to be opened.
		string text = GetTextureStyleName(cell.TextureStyle);
		xmlWriter.WriteAttributeString(ClipboardData.b("", 17), ClipboardData.b("", 17), ClipboardData.b("", 17), text);
		xmlWriter.WriteEndElement();
	}

	private void WriteCellMerge(CellFormat cellFormat)
	{
		// Horizontal and vertical merge are independent. A cell can get both elements, and the
		// horizontal one is always written first.
		if (cellFormat.HorizontalMerge != default(CellMerge))
		{
			xmlWriter.WriteStartElement(ClipboardData.b("", 7), ClipboardData.b("", 7));
			CellMerge horizontalMerge = cellFormat.HorizontalMerge;
			switch (horizontalMerge)
			{
			case CellMerge.Start:
				xmlWriter.WriteAttributeString(ClipboardData.b("", 7), ClipboardData.b("", 7), ClipboardData.b("", 7), ClipboardData.b("", 7));
				break;
			case CellMerge.Continue:
				xmlWriter.WriteAttributeString(ClipboardData.b("", 7), ClipboardData.b("", 7), ClipboardData.b("", 7), ClipboardData.b("", 7));
				break;
			}
			xmlWriter.WriteEndElement();
		}
		// This return skips only the vertical element. Any horizontal element has already been
		// closed.
		if (cellFormat.VerticalMerge == default(CellMerge))
		{
			return;
		}
		xmlWriter.WriteStartElement(ClipboardData.b("", 7), ClipboardData.b("", 7));
		CellMerge verticalMerge = cellFormat.VerticalMerge;
		switch (verticalMerge)
		{
		case CellMerge.Start:
			xmlWriter.WriteAttributeString(ClipboardData.b("", 7), ClipboardData.b("", 7), ClipboardData.b("", 7), ClipboardData.b("", 7));
			break;
		case CellMerge.Continue:
			xmlWriter.WriteAttributeString(ClipboardData.b("", 7), ClipboardData.b("", 7), ClipboardData.b("", 7), ClipboardData.b("", 7));
			break;
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteCell2(TableCell cell)
	{
		int gridBefore = cell.OwnerRow.RowFormat.GridBefore;
		// A negative GridBefore is clamped to 0 before it reaches ComputeGridSpan.
		if (gridBefore < 0)
		{
			gridBefore = 0;
		}
		// An explicit GridSpan above 1 wins and ends the method. For example, GridSpan 3 writes
		// "3". Values of 0 or 1 fall through to the computed span.
		if (cell.GridSpan > 1)
		{
			xmlWriter.WriteStartElement(ClipboardData.b("", 5), ClipboardData.b("", 5));
			XmlWriter writer = xmlWriter;
			string prefix = ClipboardData.b("", 5);
			string localName = ClipboardData.b("", 5);
			string ns = ClipboardData.b("", 5);
			short gridSpan = cell.GridSpan;
			writer.WriteAttributeString(prefix, localName, ns, gridSpan.ToString());
			xmlWriter.WriteEndElement();
			return;
		}
		// When the owning table's DocxTableFormat.HasFormat is true, no computed span is written.
		if (cell == null || cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null || cell.OwnerRow.OwnerTable.DocxTableFormat.HasFormat)
		{
			return;
		}
		int span = ComputeGridSpan(cell, gridBefore);
		// A computed span is written only when it exceeds 1, so a result of 2 writes "2" and a
		// result of 1 writes nothing.
		if (span > 1)
		{
			xmlWriter.WriteStartElement(ClipboardData.b("", 5), ClipboardData.b("", 5));
			xmlWriter.WriteAttributeString(ClipboardData.b("", 5), ClipboardData.b("", 5), ClipboardData.b("", 5), span.ToString());
			xmlWriter.WriteEndElement();
		}
	}
}

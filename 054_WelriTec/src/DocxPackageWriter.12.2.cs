/*
 * Serializes table cells as XML through the shared writer field and namespaceMap; every element
 * and attribute name comes from BookmarkStart.b. WriteSdtCell wraps a cell in an outer element
 * that holds the SDT properties and an optional break character format, then hands the cell to
 * WriteCell. For SDT types other than None and RichText, it also brackets that output with
 * bookmark start and end markers. WriteCell writes the cell format and then each body item.
 * WriteCellFormat calls the smaller writers for grid span, merge, borders and shading, and later
 * for padding, text direction and vertical alignment, in a fixed order. The inRevision and
 * inBookmark fields are shared state set around nested calls, and WriteCellShading reads
 * inRevision to choose which CellFormat it reads.
 */
using System;
using System.Xml;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// A null cell writes nothing. inBookmark is set to true just before WriteBookmarkStart and
	/// reset to false on every path that reaches the end, including when no start marker was
	/// written.
	/// </summary>
	private void WriteSdtCell(StructureDocumentTagCell sdtCell)
	{
		if (sdtCell == null)
		{
			return;
		}
		bool hasBookmarks = sdtCell.SDTProperties.SDTTypeEx != SdtType.None && sdtCell.SDTProperties.SDTTypeEx != SdtType.RichText;
		if (hasBookmarks)
		{
			// The result of ayd() is used only if it is a BookmarkStart; otherwise no start marker
			// is written and inBookmark stays false.
			BookmarkStart bookmarkStart = sdtCell.ayd() as BookmarkStart;
			if (bookmarkStart != null)
			{
				inBookmark = true;
				WriteBookmarkStart(bookmarkStart);
			}
		}
		// This outer element is closed after the content element ends, so the properties and the
		// optional break-format element always come before the cell content inside it.
		writer.WriteStartElement(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)]);
		WriteSdtProperties(sdtCell.SDTProperties);
		// The character-format element appears only when BreakCharacterFormat is non-null.
		if (sdtCell.BreakCharacterFormat != null)
		{
			writer.WriteStartElement(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)]);
			WriteCharacterProperties(sdtCell.BreakCharacterFormat);
			writer.WriteEndElement();
		}
		writer.WriteStartElement(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)]);
		WriteCell(sdtCell);
		writer.WriteEndElement();
		writer.WriteEndElement();
		if (sdtCell.SDTProperties.SDTTypeEx != SdtType.None && sdtCell.SDTProperties.SDTTypeEx != SdtType.RichText)
		{
			// As with the start, only a BookmarkEnd result from ayf() produces an end marker.
			BookmarkEnd bookmarkEnd = sdtCell.ayf() as BookmarkEnd;
			if (bookmarkEnd != null)
			{
				WriteBookmarkEnd(bookmarkEnd);
			}
		}
		inBookmark = false;
	}

	/// <summary>
	/// The cell format is written before any content, then each item goes through WriteBodyRegion
	/// with false.
	/// </summary>
	private void WriteCell(TableCell tableCell)
	{
		writer.WriteStartElement(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
		WriteCellFormat(tableCell.CellFormat);
		if (tableCell.Items.Count > 0)
		{
			for (int i = 0; i < tableCell.Items.Count; i++)
			{
				WriteBodyRegion(tableCell.Items[i], false);
			}
			// When the last item is a table, an extra empty element is appended, so a table is
			// never the final child written for the cell.
			if (tableCell.Items.LastItem.DocumentObjectType == DocumentObjectType.Table)
			{
				writer.WriteStartElement(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
				writer.WriteEndElement();
			}
		}
		else
		{
			// A cell with no items still gets three nested elements: the innermost carries one
			// attribute, and the cell's CharacterFormat is written after it inside the middle
			// element.
			writer.WriteStartElement(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
			writer.WriteStartElement(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
			writer.WriteStartElement(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
			writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)], BookmarkStart.b("", 7));
			writer.WriteEndElement();
			WriteCharacterProperties(tableCell.CharacterFormat);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteCharacterFormatDiff(CharacterFormat format, CharacterFormat baseFormat)
	{
	}

	/// <summary>
	/// Assumes OwnerBase is a TableCell with an owner row and owner table; the table and row
	/// formats are read up front only to pass to WriteCellShading.
	/// </summary>
	private void WriteCellFormat(CellFormat cellFormat)
	{
		TableCell tableCell = cellFormat.OwnerBase as TableCell;
		RowFormat tableFormat = tableCell.OwnerRow.OwnerTable.TableFormat;
		RowFormat rowFormat = tableCell.OwnerRow.RowFormat;
		writer.WriteStartElement(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
		ApplyCellStyle(tableCell);
		FindStoryOwner(tableCell);
		WriteGridSpan(tableCell);
		WriteCellMerge(cellFormat);
		writer.WriteStartElement(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
		WriteBorders(cellFormat.Borders, 8);
		writer.WriteEndElement();
		WriteCellShading(tableCell, tableFormat, rowFormat);
		// For a changed format, the revised CellFormat from FormatRevision.abui() is written by a
		// recursive call to this method. inRevision is true during that call, so WriteCellShading
		// reads the revised format rather than the current one.
		if (cellFormat.IsChangedFormat)
		{
			inRevision = true;
			WriteRevisionInfo(BookmarkStart.b("", 12), cellFormat.FormatRevision);
			WriteCellFormat(tableCell.CellFormat.FormatRevision.abui() as CellFormat);
			writer.WriteEndElement();
			inRevision = false;
		}
		WriteXmlProps(cellFormat);
		// Each XmlProps2010 entry is opened with a reader and passed to kmb only when its local
		// name differs from the value of BookmarkStart.b("", 12); entries whose name matches are
		// skipped.
		if (cellFormat.XmlProps2010.Count > 0)
		{
			for (int index = 0; index < cellFormat.XmlProps2010.Count; index++)
			{
				XmlReader xmlReader = OpenReader(cellFormat.XmlProps2010[index]);
				if (xmlReader.LocalName != BookmarkStart.b("", 12))
				{
					kmb(cellFormat.XmlProps2010[index]);
				}
			}
		}
		// This and the blocks that follow emit an element only for a non-default state: TextWrap
		// false, FitText true or HideMark true.
		if (!cellFormat.TextWrap)
		{
			writer.WriteStartElement(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			writer.WriteAttributeString(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
			writer.WriteEndElement();
		}
		// Paddings are written only when the cell does not share the table's paddings.
		if (!cellFormat.SamePaddingsAsTable)
		{
			writer.WriteStartElement(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			WriteCellPadding(cellFormat.Paddings);
			writer.WriteEndElement();
		}
		WriteCellTextDirection(cellFormat);
		if (cellFormat.FitText)
		{
			writer.WriteStartElement(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			writer.WriteAttributeString(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)], BookmarkStart.b("", 12));
			writer.WriteEndElement();
		}
		WriteVerticalAlignment(cellFormat.VerticalAlignment);
		if (cellFormat.HideMark)
		{
			writer.WriteStartElement(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Top is the default and emits nothing; Middle and Bottom each write one element carrying a
	/// single attribute.
	/// </summary>
	private void WriteVerticalAlignment(VerticalAlignment verticalAlignment)
	{
		if (verticalAlignment == VerticalAlignment.Top)
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
		switch (verticalAlignment)
		{
		case VerticalAlignment.Top:
			writer.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
			break;
		case VerticalAlignment.Middle:
			writer.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
			break;
		case VerticalAlignment.Bottom:
			writer.WriteAttributeString(BookmarkStart.b("", 19), BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
			break;
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// TopToBottom is the default and returns early; LeftToRightRotated and any unlisted value
	/// share the default branch.
	/// </summary>
	private void WriteCellTextDirection(CellFormat cellFormat)
	{
		if (cellFormat.TextDirection == TextDirection.TopToBottom)
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)]);
		switch (cellFormat.TextDirection)
		{
		case TextDirection.RightToLeft:
			writer.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], BookmarkStart.b("", 16));
			break;
		case TextDirection.LeftToRight:
			writer.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], BookmarkStart.b("", 16));
			break;
		case TextDirection.TopToBottomRotated:
			writer.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], BookmarkStart.b("", 16));
			break;
		case TextDirection.RightToLeftRotated:
			writer.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], BookmarkStart.b("", 16));
			break;
		case TextDirection.TopToBottom:
		case TextDirection.LeftToRightRotated:
		default:
			writer.WriteAttributeString(BookmarkStart.b("", 16), BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], BookmarkStart.b("", 16));
			break;
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns without writing anything unless at least one of the keys 3, 4 or 5 has a value in
	/// the chosen format.
	/// </summary>
	private void WriteCellShading(TableCell tableCell, RowFormat tableFormat, RowFormat rowFormat)
	{
		CellFormat cellFormat;
		if (inRevision)
		{
			cellFormat = tableCell.CellFormat.FormatRevision.abui() as CellFormat;
		}
		else
		{
			cellFormat = tableCell.CellFormat;
		}
		if (!cellFormat.HasValue(3) && !cellFormat.HasValue(4) && !cellFormat.HasValue(5))
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)]);
		// Background attribute: a fixed value when BackColor is empty but key 3 is present, the
		// hex colour when BackColor is set, and no attribute when it is empty and the key is
		// absent.
		if (cellFormat.BackColor == Color.Empty && cellFormat.HasKey(3))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)], BookmarkStart.b("", 8));
		}
		else if (cellFormat.BackColor != Color.Empty)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)], ColorToHex(cellFormat.BackColor));
		}
		// The foreground branch reads tableCell.ForeColor and tableCell.CellFormat directly, not
		// the format chosen above.
		if (tableCell.ForeColor == Color.Empty && tableCell.CellFormat.HasKey(4))
		{
			writer.WriteAttributeString(BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)], BookmarkStart.b("", 8));
		}
		else if (tableCell.ForeColor != Color.Empty)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)], ColorToHex(tableCell.ForeColor));
		}
		// The texture attribute is written every time the element is emitted, whatever the colour
		// branches did.
		string value = GetTextureValue(tableCell.TextureStyle);
		writer.WriteAttributeString(BookmarkStart.b("", 8), BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)], value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Horizontal and vertical merges are handled independently. Each writes an element only when
	/// its value is not None, with an attribute for Start or Continue.
	/// </summary>
	private void WriteCellMerge(CellFormat cellFormat)
	{
		if (cellFormat.HorizontalMerge != CellMerge.None)
		{
			writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
			switch (cellFormat.HorizontalMerge)
			{
			case CellMerge.Start:
				writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
				break;
			case CellMerge.Continue:
				writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
				break;
			}
			writer.WriteEndElement();
		}
		if (cellFormat.VerticalMerge != CellMerge.None)
		{
			writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
			switch (cellFormat.VerticalMerge)
			{
			case CellMerge.Start:
				writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
				break;
			case CellMerge.Continue:
				writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
				break;
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// The borders element appears only when Borders is not default. It passes the same 8 that
	/// WriteCellFormat passes to WriteBorders.
	/// </summary>
	private void WriteCellBorders(CellFormat cellFormat)
	{
		if (!cellFormat.Borders.IsDefault)
		{
			writer.WriteStartElement(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)]);
			WriteBorders(cellFormat.Borders, 8);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// A negative GridBefore is clamped to 0 before it reaches kmv. An explicit GridSpan above 1 is
	/// written and the method returns, so GridSpan 3 writes "3" without calling kmv.
	/// </summary>
	private void WriteGridSpan(TableCell tableCell)
	{
		int gridBefore = tableCell.OwnerRow.RowFormat.GridBefore;
		if (gridBefore < 0)
		{
			gridBefore = 0;
		}
		if (tableCell.GridSpan > 1)
		{
			writer.WriteStartElement(BookmarkStart.b("", 9), namespaceMap[BookmarkStart.b("", 9)]);
			MarkupWriter markupWriter = writer;
			string prefix = BookmarkStart.b("", 9);
			string localName = BookmarkStart.b("", 9);
			string ns = namespaceMap[BookmarkStart.b("", 9)];
			short gridSpan = tableCell.GridSpan;
			markupWriter.WriteAttributeString(prefix, localName, ns, gridSpan.ToString());
			writer.WriteEndElement();
			return;
		}
		if (tableCell == null || tableCell.OwnerRow == null || tableCell.OwnerRow.OwnerTable == null)
		{
			return;
		}
		// With GridSpan 1 or less and a default table format, nothing is written.
		if (tableCell.OwnerRow.OwnerTable.TableFormat.IsDefault)
		{
			return;
		}
		// Only a span from kmv greater than 1 is written; a result of 1 or less leaves the span
		// out.
		int span = kmv(tableCell, gridBefore);
		if (span > 1)
		{
			writer.WriteStartElement(BookmarkStart.b("", 9), namespaceMap[BookmarkStart.b("", 9)]);
			writer.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9), namespaceMap[BookmarkStart.b("", 9)], span.ToString());
			writer.WriteEndElement();
		}
	}
}

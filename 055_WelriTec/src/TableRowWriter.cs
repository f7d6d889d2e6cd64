/*
 * Writes one table cell as Office Open XML markup through the shared xmlWriter. WriteTableCell
 * opens the tc element, lets WriteCellFormat emit the cell properties, then writes each body item,
 * adding a paragraph when the cell is empty or ends with a table. WriteCellFormat writes its
 * children in a fixed sequence and calls itself once for a tracked earlier format. The
 * inTrackedChange field stops that recursion from going deeper.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class TableRowWriter : IDisposable
{
	private void WriteTableCell(TableCell cell)
	{
		this.xmlWriter.WriteStartElement("", "tc", "");
		this.WriteCellFormat(cell.CellFormat);
		// A cell with items writes them in order; an empty cell falls through to a placeholder
		// paragraph below.
		if (cell.Items.Count > 0)
		{
			int i = 0;
			BodyRegion item = null;
			while (i < cell.Items.Count)
			{
				item = cell.Items[i];
				// Only the cell's final paragraph first takes in the cell's character properties,
				// so its paragraph mark inherits cell formatting.
				if (item is Paragraph && i == cell.Items.Count - 1)
				{
					Paragraph lastParagraph = item as Paragraph;
					if (lastParagraph.BreakCharacterFormat.Sprms != null)
					{
						this.WriteCharacterFormatChanges(lastParagraph.BreakCharacterFormat, cell.CharacterFormat);
					}
				}
				this.WriteBodyRegion(item, false);
				i++;
			}
			// A cell ending in a nested table gets an empty paragraph, so its content still ends
			// with a paragraph.
			if (cell.Items.LastItem.DocumentObjectType == DocumentObjectType.Table)
			{
				this.xmlWriter.WriteStartElement("", "p", "");
				this.xmlWriter.WriteEndElement();
			}
			this.xmlWriter.WriteEndElement();
			return;
		}
		// An empty cell still needs one paragraph; its paragraph-mark run properties carry the sz
		// attribute and the cell's character format.
		this.xmlWriter.WriteStartElement("", "p", "");
		this.xmlWriter.WriteStartElement("", "pPr", "");
		this.xmlWriter.WriteStartElement("", "rPr", "");
		this.xmlWriter.WriteAttributeString("", "sz", "", "2");
		this.xmlWriter.WriteEndElement();
		this.WriteRunProperties(cell.CharacterFormat);
		// These three closes end pPr, p and tc, in that order.
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteEndElement();
		this.xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Adds to cf each record of cfForCompare whose operation cf lacks, changing cf in place, so
	/// cf's own values win. For example, cf with bold and a compare format with bold and italic
	/// leaves cf with bold plus italic. Nothing changes if either collection is null.
	/// </summary>
	private void WriteCharacterFormatChanges(CharacterFormat cf, CharacterFormat cfForCompare)
	{
		SprmCollection sprms = cf.Sprms;
		SprmCollection sprmsForCompare = cfForCompare.Sprms;
		SinglePropertyModifierRecord spr = null;
		if (sprmsForCompare == null)
		{
			return;
		}
		if (sprms == null)
		{
			return;
		}
		int count = sprmsForCompare.GetCount();
		for (int i = 0; i < count; i++)
		{
			spr = sprmsForCompare.Get(i);
			if (sprms.FindByOperation(spr.GetOperation()) == null)
			{
				sprms.GetRecords().Add(spr);
			}
		}
	}

	private void WriteCellFormat(CellFormat cellFormat)
	{
		// Expects the format's owner to be a cell inside a row and table, whose formats feed the
		// shading step.
		TableCell tableCell = cellFormat.OwnerBase as TableCell;
		RowFormat tableFormat = tableCell.OwnerRow.OwnerTable.TableFormat;
		RowFormat rowFormat = tableCell.OwnerRow.RowFormat;
		this.xmlWriter.WriteStartElement("", "", "");
		this.WriteCellStyle(tableCell);
		this.WriteCellWidth(tableCell);
		this.WriteCellProperties(tableCell);
		this.WriteCellMerge(cellFormat);
		this.xmlWriter.WriteStartElement("", "tcBorders", "");
		this.WriteBorders(cellFormat.Borders, 8);
		this.xmlWriter.WriteEndElement();
		this.WriteCellShading(tableCell, tableFormat, rowFormat);
		// The flag is set before the recursive call so the nested call skips this block, and
		// cleared afterwards so later cells can write their own tracked format.
		if (tableCell.trackCellFormat != null && !this.inTrackedChange)
		{
			this.inTrackedChange = true;
			this.WriteElementWithAuthor("");
			this.WriteCellFormat(tableCell.TrackCellFormat);
			this.xmlWriter.WriteEndElement();
			this.inTrackedChange = false;
		}
		this.WriteXmlProperties(cellFormat);
		// Stored XML fragments are copied verbatim; a reader whose local name is empty is skipped.
		if (cellFormat.XmlProps2010.Count > 0)
		{
			for (int i = 0; i < cellFormat.XmlProps2010.Count; i++)
			{
				XmlReader reader = this.CreateReader(cellFormat.XmlProps2010[i]);
				if (reader.LocalName != "")
				{
					this.xmlWriter.WriteNode(reader, false);
				}
			}
		}
		if (!cellFormat.TextWrap)
		{
			this.xmlWriter.WriteStartElement("", "", "");
			this.xmlWriter.WriteAttributeString("", "", "", "");
			this.xmlWriter.WriteEndElement();
		}
		// Margins are written only when the cell's paddings differ from the table's.
		if (!cellFormat.SamePaddingsAsTable)
		{
			this.xmlWriter.WriteStartElement("", "tcMar", "");
			this.WritePaddingValues(cellFormat.Paddings);
			this.xmlWriter.WriteEndElement();
		}
		this.WriteTextDirection(cellFormat);
		if (cellFormat.FitText)
		{
			this.xmlWriter.WriteStartElement("", "", "");
			this.xmlWriter.WriteAttributeString("", "", "", "");
			this.xmlWriter.WriteEndElement();
		}
		this.WriteVerticalAlignment(cellFormat.VerticalAlignment);
		this.xmlWriter.WriteEndElement();
	}

	private void WriteVerticalAlignment(WelriTec.Documents.VerticalAlignment alignment)
	{
		// A zero alignment writes no vAlign element.
		if (alignment == 0)
		{
			return;
		}
		this.xmlWriter.WriteStartElement("", "vAlign", "");
		switch (alignment)
		{
		case WelriTec.Documents.VerticalAlignment.Top:
			this.xmlWriter.WriteAttributeString("", "val", "", "top");
			break;
		case WelriTec.Documents.VerticalAlignment.Middle:
			this.xmlWriter.WriteAttributeString("", "val", "", "center");
			break;
		case WelriTec.Documents.VerticalAlignment.Bottom:
			this.xmlWriter.WriteAttributeString("", "val", "", "bottom");
			break;
		}
		this.xmlWriter.WriteEndElement();
	}

	private void WriteTextDirection(CellFormat trackCellFormat)
	{
		// A zero direction writes no textDirection element.
		if (trackCellFormat.TextDirection == 0)
		{
			return;
		}
		this.xmlWriter.WriteStartElement("", "textDirection", "");
		switch (trackCellFormat.TextDirection)
		{
		case TextDirection.TopToBottom:
			this.xmlWriter.WriteAttributeString("", "val", "", "tb");
			break;
		case TextDirection.LeftToRightRotated:
			this.xmlWriter.WriteAttributeString("", "val", "", "btLr");
			break;
		case TextDirection.TopToBottomRotated:
			this.xmlWriter.WriteAttributeString("", "val", "", "tb");
			break;
		case TextDirection.RightToLeft:
			this.xmlWriter.WriteAttributeString("", "val", "", "tbRl");
			break;
		case TextDirection.RightToLeftRotated:
			this.xmlWriter.WriteAttributeString("", "val", "", "lrTbV");
			break;
		}
		this.xmlWriter.WriteEndElement();
	}
}

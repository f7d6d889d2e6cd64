/*
 * Table-style conditional formatting is written to xmlWriter here as nested XML elements.
 * WriteConditionalFormat opens one element whose attribute comes from ConditionalCodeName, then
 * nests paragraph, run, table, row and cell property blocks, skipping any whose format reports
 * IsDefault. WriteTableProperties and WriteRowProperties each open and close their own wrapping
 * element, so the nesting stays balanced only if every start is matched before the caller's end.
 * All element and attribute names come from BookmarkStart.b with a per-method key.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal partial class WordXmlWriter : IDisposable
{
	/// <summary>
	/// Produces one element for a single conditional region, with the region's name as an attribute
	/// and only non-default property blocks as children.
	/// </summary>
	private void WriteConditionalFormat(ConditionalFormattingCode code, TableStyleConditionalFormat format)
	{
		int key = 1;
		xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ConditionalCodeName(code));
		// Only the paragraph block gets a wrapper element opened here; no Paragraph instance is
		// passed, so only the format itself is serialized.
		if (!format.GetParagraphFormat().IsDefault)
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			WriteParagraphProperties(format.GetParagraphFormat(), (Paragraph)null);
			xmlWriter.WriteEndElement();
		}
		if (!format.CharacterFormat.IsDefault)
		{
			WriteRunProperties(format.CharacterFormat);
		}
		if (!format.GetTableFormat().IsDefault)
		{
			WriteTableProperties(format.GetTableFormat());
		}
		if (!format.GetRowFormat().IsDefault)
		{
			WriteRowProperties(format.GetRowFormat());
		}
		if (!format.GetCellFormat().IsDefault)
		{
			WriteRowProperties(format.GetCellFormat());
		}
		// Closes the element started at the top, so it must come after every nested block has been
		// written.
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Each of the twelve listed codes has its own case; any other enum value leaves result as the
	/// initial empty string.
	/// </summary>
	private string ConditionalCodeName(ConditionalFormattingCode code)
	{
		int key = 12;
		string result = "";
		switch (code)
		{
		case ConditionalFormattingCode.FirstRow:
			result = BookmarkStart.b("", key);
			break;
		case ConditionalFormattingCode.LastRow:
			result = BookmarkStart.b("", key);
			break;
		case ConditionalFormattingCode.OddRowBanding:
			result = BookmarkStart.b("", key);
			break;
		case ConditionalFormattingCode.EvenRowBanding:
			result = BookmarkStart.b("", key);
			break;
		case ConditionalFormattingCode.FirstColumn:
			result = BookmarkStart.b("", key);
			break;
		case ConditionalFormattingCode.LastColumn:
			result = BookmarkStart.b("", key);
			break;
		case ConditionalFormattingCode.OddColumnBanding:
			result = BookmarkStart.b("", key);
			break;
		case ConditionalFormattingCode.EvenColumnBanding:
			result = BookmarkStart.b("", key);
			break;
		case ConditionalFormattingCode.FirstRowLastCell:
			result = BookmarkStart.b("", key);
			break;
		case ConditionalFormattingCode.FirstRowFirstCell:
			result = BookmarkStart.b("", key);
			break;
		case ConditionalFormattingCode.LastRowLastCell:
			result = BookmarkStart.b("", key);
			break;
		case ConditionalFormattingCode.LastRowFirstCell:
			result = BookmarkStart.b("", key);
			break;
		}
		return result;
	}

	/// <summary>
	/// Emits the table-level block; borders and paddings are written only when non-default and also
	/// flagged by HasValue with ids 1 and 3 respectively.
	/// </summary>
	private void WriteTableProperties(TableStyleTableFormat format)
	{
		int key = 6;
		xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
		if (!format.GetBorders().IsDefault && format.HasValue(1))
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			WriteBorders(format.GetBorders(), 8);
			xmlWriter.WriteEndElement();
		}
		WriteBorders(format);
		// An empty child element is written when the format is not auto-fit; its presence alone
		// carries the meaning.
		if (!format.IsAutoFit())
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
		}
		if (!format.GetPaddings().IsDefault && format.HasValue(3))
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			WritePaddings(format.GetPaddings());
			xmlWriter.WriteEndElement();
		}
		// The table format's row settings are nested inside this element, before it is closed.
		WriteRowProperties(format.GetRowFormat());
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Row flags are written as empty marker elements, and spacing and alignment only when HasValue
	/// reports them set.
	/// </summary>
	private void WriteRowProperties(BorderFormat rowFormat)
	{
		int key = 1;
		xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
		if (rowFormat.IsCantSplit())
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
		}
		if (rowFormat.IsHeader())
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
		}
		if (!rowFormat.IsVisible())
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
		}
		// Cell spacing is multiplied by 20 before rounding, so 1.5 becomes 30; the second
		// attribute is a fixed value.
		if (rowFormat.HasValue(52))
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ToRoundedString(rowFormat.GetCellSpacing() * 20f));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
			xmlWriter.WriteEndElement();
		}
		if (rowFormat.HasValue(105))
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			RowAlignment alignment = rowFormat.GetHorizontalAlignment();
			// Center and Right get their own values; Left and any other alignment fall to the
			// default branch.
			switch (alignment)
			{
			case RowAlignment.Center:
				xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				break;
			case RowAlignment.Right:
				xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				break;
			default:
				xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
				break;
			}
			xmlWriter.WriteEndElement();
		}
		// Closes the element opened at the start of this method.
		xmlWriter.WriteEndElement();
	}
}

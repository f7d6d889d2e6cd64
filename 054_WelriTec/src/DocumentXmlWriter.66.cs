using System;
using System.Collections.Generic;
using WelriTec.Documents;

internal partial class DocumentXmlWriter : IDisposable
{
	#region Write Styles
	/// <summary>
	/// Writes each non-default part of the style in a fixed order: paragraph properties with list
	/// numbering, then character format, table, row and cell properties, and finally one element
	/// per conditional style. A section whose format reports IsDefault produces no output.
	/// </summary>
	private void WriteParagraph(CharacterStyle2 style)
	{
		if (!style.GetParagraphFormat().IsDefault)
		{
			xmlWriter.WriteStartElement("", "");

			// When there is no current list style but the list is not empty, only a positive level
			// number is written, paired with list id -1. A level of 0 or less writes nothing here.
			if (style.GetListFormat().CurrentListStyle == null && !style.GetListFormat().IsEmptyList)
			{
				if (style.GetListFormat().ListLevelNumber > 0)
					WriteListLevelElement(-1, style.GetListFormat().ListLevelNumber);
			}
			else
			{
				// These defaults of id 0 and level -1 are kept when the list is empty, so the list
				// element is still emitted. A non-empty list replaces them with its override id
				// and its own level number.
				int listId = 0;
				int levelNumber = -1;
				if (!style.GetListFormat().IsEmptyList)
				{
					listId = GetListOverrideId(style.GetListFormat());
					levelNumber = style.GetListFormat().ListLevelNumber;
				}
				WriteListLevelElement(listId, levelNumber);
			}

			// Paragraph properties follow the list element inside the same wrapper, which is
			// closed on the next line.
			WriteParagraph(style.GetParagraphFormat(), null);
			xmlWriter.WriteEndElement();
		}

		if (!style.CharacterFormat.IsDefault)
			WriteCharacterFormat3(style.CharacterFormat);

		if (!style.GetTableFormat().IsDefault)
			WriteRowProperties(style.GetTableFormat());
		if (!style.GetRowFormat().IsDefault)
			WriteRowProperties(style.GetRowFormat());
		if (!style.GetCellFormat().IsDefault)
			WriteCellProperties(style.GetCellFormat());

		// Conditional styles are written in the order GetConditionalStyles enumerates them.
		foreach (KeyValuePair<ConditionalFormattingCode, TableStyle2> entry in style.GetConditionalStyles())
			WriteConditionalFormat(entry.Key, entry.Value);
	}

	/// <summary>
	/// Writes one cnfStyle element whose val attribute comes from GetConditionalTypeName. The
	/// non-default parts of the conditional style are nested inside it, in the same order
	/// WriteParagraph uses.
	/// </summary>
	private void WriteConditionalFormat(ConditionalFormattingCode code, TableStyle2 properties)
	{
		xmlWriter.WriteStartElement("", "cnfStyle", "");
		xmlWriter.WriteAttributeString("val", "", GetConditionalTypeName(code));

		if (!properties.ParagraphFormatData().IsDefault)
		{
			xmlWriter.WriteStartElement("", "");
			WriteParagraph(properties.ParagraphFormatData(), null);
			xmlWriter.WriteEndElement();
		}

		if (!properties.CharacterFormat.IsDefault)
			WriteCharacterFormat3(properties.CharacterFormat);

		if (!properties.TableFormatData().IsDefault)
			WriteRowProperties(properties.TableFormatData());
		if (!properties.BorderFormatData().IsDefault)
			WriteRowProperties(properties.BorderFormatData());
		if (!properties.ShadingFormatData().IsDefault)
			WriteCellProperties(properties.ShadingFormatData());

		xmlWriter.WriteEndElement();
	}

	private string GetConditionalTypeName(ConditionalFormattingCode properties)
	{
		// A code matched by no case leaves the value as the empty string.
		string value = "";
		switch (properties)
		{
			case ConditionalFormattingCode.FirstRow:
				value = "10000";
				break;
			case ConditionalFormattingCode.LastRow:
				value = "01000";
				break;
			case ConditionalFormattingCode.OddRowBanding:
				value = "10";
				break;
			case ConditionalFormattingCode.EvenRowBanding:
				value = "10";
				break;
			case ConditionalFormattingCode.FirstColumn:
				value = "1000";
				break;
			case ConditionalFormattingCode.LastColumn:
				value = "0100";
				break;
			case ConditionalFormattingCode.OddColumnBanding:
				value = "01";
				break;
			case ConditionalFormattingCode.EvenColumnBanding:
				value = "01";
				break;
			case ConditionalFormattingCode.FirstRowLastCell:
				value = "0010";
				break;
			case ConditionalFormattingCode.FirstRowFirstCell:
				value = "1010";
				break;
			case ConditionalFormattingCode.LastRowLastCell:
				value = "0001";
				break;
			case ConditionalFormattingCode.LastRowFirstCell:
				value = "1001";
				break;
		}
		return value;
	}
	#endregion

	#region Write Cells
	/// <summary>
	/// The tcPr element is opened here and closed at the end, so every call writes it even when
	/// nothing inside is set.
	/// </summary>
	private void WriteCellProperties(CellFormat4 properties)
	{
		xmlWriter.WriteStartElement("tcPr", "");

		// Borders and paddings need both a non-default value and a positive HasValue check.
		// WriteCellBorders and WriteVerticalAlignment are called on every pass.
		if (!properties.GetBorders().IsDefault && properties.HasValue(1))
		{
			xmlWriter.WriteStartElement("", "");
			WriteBorders(properties.GetBorders(), 8);
			xmlWriter.WriteEndElement();
		}

		WriteCellBorders(properties);

		// noWrap is written when text wrapping is off, so the element marks the absence of
		// wrapping.
		if (!properties.IsTextWrap())
		{
			xmlWriter.WriteStartElement("noWrap", "");
			xmlWriter.WriteEndElement();
		}

		if (!properties.GetPaddings().IsDefault && properties.HasValue(3))
		{
			xmlWriter.WriteStartElement("", "");
			WritePaddings(properties.GetPaddings());
			xmlWriter.WriteEndElement();
		}

		WriteVerticalAlignment(properties.GetVerticalAlignment());
		xmlWriter.WriteEndElement();
	}
	#endregion

	#region Write Rows
	/// <summary>
	/// Opens trPr and writes each flag element only when its condition holds.
	/// </summary>
	private void WriteRowProperties(BorderFormat properties)
	{
		xmlWriter.WriteStartElement("trPr", "");

		if (properties.IsHeader())
		{
			xmlWriter.WriteStartElement("tblHeader", "");
			xmlWriter.WriteEndElement();
		}

		if (properties.IsHidden())
		{
			xmlWriter.WriteStartElement("", "");
			xmlWriter.WriteEndElement();
		}

		// cantSplit is emitted for rows that are not allowed to break across pages.
		if (!properties.IsBreakAcrossPages())
		{
			xmlWriter.WriteStartElement("cantSplit", "");
			xmlWriter.WriteEndElement();
		}

		// Height is multiplied by 20 before rounding, so a height of 12.5 is written as 250.
		if (properties.HasValue(52))
		{
			xmlWriter.WriteStartElement("", "");
			xmlWriter.WriteAttributeString("", "", FloatToRoundedString(properties.GetHeight() * 20f));
			xmlWriter.WriteAttributeString("", "", "");
			xmlWriter.WriteEndElement();
		}

		if (properties.HasValue(105))
		{
			xmlWriter.WriteStartElement("", "");
			RowAlignment alignment = properties.GetHorizontalAlignment();
			// The default branch covers any alignment other than Center and Right.
			switch (alignment)
			{
				case RowAlignment.Center:
					xmlWriter.WriteAttributeString("", "", "", "");
					break;
				case RowAlignment.Right:
					xmlWriter.WriteAttributeString("", "", "", "");
					break;
				default:
					xmlWriter.WriteAttributeString("", "", "", "");
					break;
			}
			xmlWriter.WriteEndElement();
		}

		// Closes the trPr element opened at the start.
		xmlWriter.WriteEndElement();
	}
	#endregion
}

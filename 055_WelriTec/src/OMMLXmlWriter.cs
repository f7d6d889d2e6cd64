/*
 * Writes one paragraph's property block to xmlWriter, in a fixed order that sets the order of the
 * child elements. It first writes a style reference, then the cell style once, then optional
 * flags, each only when HasValue reports the setting as present. Next come frame or border data,
 * alignment and the helper writers, then outline level and the break character format. It ends
 * with section properties for a section's last paragraph, a change-tracking record and the
 * trailing XML properties. It shares xmlWriter, document.StyleNameIds and the isFinished flag with
 * the rest of the class.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class OMMLXmlWriter
{
	/// <summary>
	/// format is used without a null check, so it must be non-null. A null paragraph skips the
	/// style, cell-style, inherited-frame, break-format and section steps.
	/// </summary>
	private void WriteParagraphProperties(ParagraphFormat format, Paragraph paragraph)
	{
		string offset = "";
		IParagraphStyle paragraphStyle = null;

		if (paragraph != null)
		{
			paragraphStyle = paragraph.GetStyle();
			if (paragraphStyle != null && paragraphStyle.Name != offset)
			{
				this.xmlWriter.WriteStartElement(offset, offset);
				Dictionary<string, string> dictionary = this.document.StyleNameIds;
				// When the style name is among the map's values, the loop writes the first key
				// whose value is that name and that also equals StyleId. For example, {"Heading1":
				// "heading 1"} with StyleId "Heading1" writes "Heading1". Otherwise the name
				// itself is written after the Replace.
				if (dictionary.ContainsValue(paragraphStyle.Name))
				{
					foreach (string key in dictionary.Keys)
					{
						if (dictionary[key] == paragraphStyle.Name && key == paragraphStyle.StyleId)
						{
							this.xmlWriter.WriteAttributeString(offset, offset, offset, key);
							break;
						}
					}
				}
				else
				{
					this.xmlWriter.WriteAttributeString(offset, offset, offset, paragraphStyle.Name.Replace(offset, string.Empty));
				}
				this.xmlWriter.WriteEndElement();
			}
		}

		// WriteCellStyle runs only while isFinished is set, and this clears it, so later cell
		// paragraphs skip it until the flag is set again.
		if (paragraph != null && paragraph.IsInCell && this.isFinished)
		{
			this.isFinished = false;
			this.WriteCellStyle(paragraph);
		}

		// For keys 10, 6 and 12, the attribute is added only when the flag is false, so a true
		// flag gives a bare element.
		if (format.HasValue(10))
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			if (!format.KeepFollow)
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			this.xmlWriter.WriteEndElement();
		}

		if (format.HasValue(6))
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			if (!format.KeepLines)
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			this.xmlWriter.WriteEndElement();
		}

		if (format.HasValue(89) && !format.OverflowPunc)
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			this.xmlWriter.WriteEndElement();
		}

		if (format.HasValue(12))
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			if (!format.PageBreakBefore)
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			this.xmlWriter.WriteEndElement();
		}

		// A frame set on the format writes borders. A frame only inherited from the paragraph
		// style is written as frame properties, but only inside a cell of a table that is not
		// itself a frame.
		if (format.IsFrame)
		{
			this.WriteBorders(format);
		}
		else if (paragraph != null
			&& paragraph.ParaStyle != null
			&& paragraph.ParaStyle.ParagraphFormat != null
			&& paragraph.ParaStyle.ParagraphFormat.IsFrame
			&& paragraph.IsInCell
			&& paragraph.OwnerTextBody.Owner.Owner is Table
			&& !(paragraph.OwnerTextBody.Owner.Owner as Table).IsFrame)
		{
			this.WriteFrameProperties(format, true);
		}

		// For keys 11, 81, 82, 80 and 90, each branch of the flag writes an attribute, so the
		// element always carries one.
		if (format.HasValue(11))
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			if (format.IsWidowControl)
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			else
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			this.xmlWriter.WriteEndElement();
		}

		if (format.HasValue(81))
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			if (format.AutoSpaceDE)
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			else
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			this.xmlWriter.WriteEndElement();
		}

		if (format.HasValue(82))
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			if (format.AutoSpaceDN)
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			else
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			this.xmlWriter.WriteEndElement();
		}

		if (format.HasValue(80))
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			if (format.AdjustRightIndent)
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			else
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			this.xmlWriter.WriteEndElement();
		}

		if (format.HasValue(90))
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			if (format.SnapToGrid)
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			else
			{
				this.xmlWriter.WriteAttributeString(offset, offset, offset, offset);
			}
			this.xmlWriter.WriteEndElement();
		}

		// The enum name is lowercased, so TextAlignment.Center is written as "center", and Auto
		// writes nothing.
		if (format.TextAlignment != TextAlignment.Auto)
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			this.xmlWriter.WriteAttributeString(offset, offset, offset, format.TextAlignment.ToString().ToLower());
			this.xmlWriter.WriteEndElement();
		}

		this.WriteParagraph(paragraph);
		this.WriteBorders(format, 8);
		this.WriteParagraphFormat(format);
		this.WriteTabs(format);

		// The attribute is added only when IsBidi is false, and its value is then "false".
		if (format.HasValue(31))
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			if (!format.IsBidi)
			{
				bool isBidi = format.IsBidi;
				this.xmlWriter.WriteAttributeString(offset, offset, offset, isBidi.ToString().ToLower());
			}
			this.xmlWriter.WriteEndElement();
		}

		this.WriteSpacing(format);
		this.WriteIndentation(format);

		if (format.IsContextualSpacing && format.HasValue(71))
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			this.xmlWriter.WriteEndElement();
		}

		this.WriteSuppressAutoHyphens(format);
		this.WriteMirrorIndents(format);
		// paragraphStyle stays null when paragraph is null or has no style.
		this.WriteParagraphProperties(format, paragraphStyle);

		// Only byte values 0 through 8 are written, so a level of 9 is skipped.
		if (format.HasValue(56) && (byte)format.OutlineLevel < 9)
		{
			this.xmlWriter.WriteStartElement(offset, offset);
			byte level = (byte)format.OutlineLevel;
			this.xmlWriter.WriteAttributeString(offset, offset, level.ToString());
			this.xmlWriter.WriteEndElement();
		}

		if (paragraph != null)
		{
			this.WriteBreakCharacterFormat(paragraph.BreakCharacterFormat);
		}

		// Section properties go on the last paragraph of a body that is not a header or footer,
		// and only when its section has a following section. They are skipped if the text contains
		// a carriage return after NormalizeNewlines.
		if (paragraph != null
			&& paragraph.NextSibling == null
			&& paragraph.OwnerTextBody != null
			&& !(paragraph.OwnerTextBody is HeaderFooter))
		{
			Section section = paragraph.OwnerTextBody.Owner as Section;
			if (section != null && section.NextSibling != null)
			{
				string text = this.NormalizeNewlines(paragraph.Text);
				if (!text.Contains("\r"))
				{
					this.WriteSectionProperties(section);
				}
			}
		}

		// The two end calls close the empty element and then the element WriteAuthorElement leaves
		// open.
		if (format.IsChangedFormat)
		{
			this.WriteAuthorElement(offset);
			this.xmlWriter.WriteStartElement(offset, offset);
			this.xmlWriter.WriteEndElement();
			this.xmlWriter.WriteEndElement();
		}

		this.WriteXmlProperties(format);
	}
}

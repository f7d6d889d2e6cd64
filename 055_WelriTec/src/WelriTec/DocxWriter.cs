/*
 * Writes one paragraph's formatting as XML elements through the shared writer. It emits an
 * optional style reference, table-cell data for the first cell paragraph, and a fixed sequence of
 * elements, each gated by HasKey or HasValue on the format. It hands lists, borders, shading,
 * tabs, spacing, indentation, mirroring, text direction and justification to helper methods. It
 * may also write the owning section's properties, and it ends with the format change and base
 * properties. Besides the writer and namespaces, it uses the isFirstCellParagraph field and
 * context.StyleNameIds.
 */
namespace WelriTec {
	using System;
	using System.Collections.Generic;

	using WelriTec.Collections;
	using WelriTec.Documents;
	using WelriTec.Formatting;
	using WelriTec.Interface;

	internal partial class DocxWriter : IDisposable
{
	private void WriteParagraphProperties(ParagraphFormat format, Paragraph paragraph, bool useBaseStyle)
	{
		// Every name lookup in this method passes this same key of 6.
		int key = 6;
		IParagraphStyle style = null;

		// The style block runs when a paragraph is given, or when the base style is requested and
		// the format has a base format.
		if (paragraph != null || (useBaseStyle && format.BaseFormat != null))
		{
			// useBaseStyle picks the source: the paragraph's own style, or the owner of the base
			// format. The as cast leaves style null when that owner is not an IParagraphStyle, and
			// then no style element is written.
			if (!useBaseStyle)
			{
				style = paragraph.GetStyle();
			}
			else
			{
				style = format.BaseFormat.OwnerBase as IParagraphStyle;
			}

			if (style != null && style.Name != ColumnCollection.b("", key))
			{
				writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
				Dictionary<string, string> styleNameIds = context.StyleNameIds;
				// StyleNameIds maps an id to a style name. When the name is among the values, the
				// keys are scanned for an id equal to StyleId, or whose name with the looked-up
				// text removed equals StyleId. For example, if id A1 maps to this style's name and
				// StyleId is A1, then A1 is written. The first match ends the scan. If nothing
				// matches, the element is closed without the attribute.
				if (styleNameIds.ContainsValue(style.Name))
				{
					foreach (string styleId in styleNameIds.Keys)
					{
						if (styleNameIds[styleId] != style.Name)
						{
							continue;
						}

						if (styleId == style.StyleId || styleNameIds[styleId].Replace(ColumnCollection.b("", key), string.Empty) == style.StyleId)
						{
							writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], styleId);
							break;
						}
					}
				}
				else
				{
					// For a name not in the map, StyleId is preferred; Name is used when StyleId
					// is null or empty. Either way the looked-up text is stripped before writing.
					string styleName = !string.IsNullOrEmpty(style.StyleId) ? style.StyleId : style.Name;
					writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], styleName.Replace(ColumnCollection.b("", key), string.Empty));
				}

				writer.WriteEndElement();
			}
		}

		// The flag is cleared before the call, so only the first in-cell paragraph seen while the
		// flag is true writes cell info.
		if (paragraph != null && paragraph.IsInCell && isFirstCellParagraph)
		{
			isFirstCellParagraph = false;
			WriteCellParagraphInfo(paragraph);
		}

		// The DivId number is written as its decimal text.
		if (format.HasValue(1461))
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], format.DivId.ToString());
			writer.WriteEndElement();
		}

		// The element is written whenever the key is present. The attribute is added only when
		// KeepFollow is false, so the bare element stands for true. The blocks for keys 1040 and
		// 1060 follow the same pattern.
		if (format.HasKey(1050))
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			if (!format.KeepFollow)
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}

			writer.WriteEndElement();
		}

		if (format.HasKey(1040))
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			if (!format.KeepLines)
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}

			writer.WriteEndElement();
		}

		// Only the false case of OverflowPunc produces output; true writes nothing here.
		if (format.HasKey(1090) && !format.OverflowPunc)
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			writer.WriteEndElement();
		}

		if (format.HasKey(1060))
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			if (!format.PageBreakBefore)
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}

			writer.WriteEndElement();
		}

		// The format's own frame settings take priority. Otherwise, an in-cell paragraph whose
		// style format is a frame gets frame properties, called with true, unless its table is
		// itself a frame.
		if (format.IsFrame)
		{
			WriteFrameProperties(format);
		}
		else if (paragraph != null && paragraph.ParaStyle != null && paragraph.ParaStyle.ParagraphFormat != null && paragraph.ParaStyle.ParagraphFormat.IsFrame && paragraph.IsInCell)
		{
			// Two Owner hops up from the text body reach the table. The as cast yields null for
			// any other owner, which skips the frame output.
			Table ownerTable = paragraph.OwnerTextBody.Owner.Owner as Table;
			if (ownerTable != null && !ownerTable.IsFrame)
			{
				WriteFrameProperties(format, true);
			}
		}

		// These four flags are written as empty elements, and only when the key is present and the
		// flag is true.
		if (format.HasKey(1080) && format.WordWrap)
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			writer.WriteEndElement();
		}

		if (format.HasKey(1100) && format.TopLinePunctuation)
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			writer.WriteEndElement();
		}

		if (format.HasKey(1130) && format.SuppressLineNumbers)
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			writer.WriteEndElement();
		}

		if (format.HasKey(1660) && format.FrameSuppressOverlap)
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			writer.WriteEndElement();
		}

		// Once the key is present, the element is always written, and the flag's value picks which
		// attribute value goes out.
		if (format.HasKey(1470))
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			if (format.IsWidowControl)
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}
			else
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}

			writer.WriteEndElement();
		}

		if (format.HasKey(1240))
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			if (format.AutoSpaceDE)
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}
			else
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}

			writer.WriteEndElement();
		}

		if (format.HasKey(1250))
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			if (format.AutoSpaceDN)
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}
			else
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}

			writer.WriteEndElement();
		}

		if (format.HasKey(1270))
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			if (format.AdjustRightIndent)
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}
			else
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}

			writer.WriteEndElement();
		}

		if (format.HasKey(1260))
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			if (format.SnapToGrid)
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}
			else
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], ColumnCollection.b("", key));
			}

			writer.WriteEndElement();
		}

		// The enum member's name is lowercased; for example, a member named Center is written as
		// center. Auto writes nothing.
		if (format.TextAlignment != TextAlignment.Auto)
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], format.TextAlignment.ToString().ToLower());
			writer.WriteEndElement();
		}

		// The output element order follows the order of calls here, so moving a helper call moves
		// its element within the properties.
		WriteListFormat(paragraph);
		WriteBorders(format, 8);
		WriteShading(format);
		WriteTabs(format);

		if (format.HasKey(1560))
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			// The attribute is written only when IsBidi is false, giving the text false. True
			// leaves a bare element.
			if (!format.IsBidi)
			{
				writer.WriteAttributeString(ColumnCollection.b("", key), ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], format.IsBidi.ToString().ToLower());
			}

			writer.WriteEndElement();
		}

		WriteSpacing(format);
		WriteIndentation(format);

		if (format.HasKey(1022) && format.IsContextualSpacing)
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			writer.WriteEndElement();
		}

		WriteMirrorIndents(format);
		WriteTextDirection(format);
		WriteJustification(format, style);

		// The level is cast to a byte and written only below 9; for example, level 2 is written as
		// 2.
		if (format.HasKey(1280) && (byte)format.OutlineLevel < 9)
		{
			writer.WriteStartElement(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)]);
			byte outlineLevel = (byte)format.OutlineLevel;
			writer.WriteAttributeString(ColumnCollection.b("", key), namespaces[ColumnCollection.b("", key)], outlineLevel.ToString());
			writer.WriteEndElement();
		}

		if (paragraph != null)
		{
			// The paragraph's break character format is written inside the paragraph properties.
			WriteCharacterFormat(paragraph.BreakCharacterFormat);
		}

		// Section properties are written only for the last paragraph in its text body at a section
		// end, outside any shape. The owning section must also have a following sibling, so the
		// final section is skipped here.
		if (paragraph != null && paragraph.NextSibling == null && paragraph.OwnerTextBody != null && paragraph.IsEndOfSection && paragraph.GetOwnerShape() == null)
		{
			Section section = paragraph.GetOwnerSection();
			if (section != null && section.NextSibling != null)
			{
				string text = NormalizeText(paragraph.Text);
				// If the normalized text still contains a carriage return, the section properties
				// are not written.
				if (!text.Contains('\r'.ToString()))
				{
					WriteSectionProperties(section);
				}
			}
		}

		// The change record is written when the format is marked changed, and the base properties
		// always come last.
		if (format.IsChangedFormat)
		{
			WriteFormatChange(format);
		}

		WriteFormatBaseProperties(format);
	}
}
}

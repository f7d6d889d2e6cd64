/*
 * Writes paragraph-level shading, border and list data through the shared xmlWriter, each method
 * emitting one element with its children or returning early when there is nothing to write.
 * Element and attribute names come from BookmarkStart.b using each method's local key.
 * WriteParagraph picks between a full list reference and an empty level-0 entry, and
 * WriteListFormat may instead attach the list to the paragraph's built-in style.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlWriter : IDisposable
{
	private void WriteParagraphFormat(ParagraphFormat format)
	{
		// Every element and attribute name below is looked up with this key.
		int key = 14;
		if (!format.jny())
		{
			return;
		}
		xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
		// A set colour is written as an RGB string; otherwise a fixed value is written only when
		// property 21 is stored, so unset colours add no attribute.
		if (format.BackColor != Color.Empty)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ToRgbString(format.BackColor));
		}
		else if (format.HasKey(21))
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
		}
		if (format.ForeColor != Color.Empty)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), ToRgbString(format.ForeColor));
		}
		else if (format.HasKey(32))
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
		}
		// The texture attribute is written on every call that gets past the jny check, even with
		// both colours empty.
		string texture = ToTextureName(format.TextureStyle);
		xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), texture);
		xmlWriter.WriteEndElement();
	}

	private void WriteBorders(ParagraphFormat format, int level)
	{
		int key = 19;
		Borders borders = format.Borders;
		if (borders.IsDefault)
		{
			return;
		}
		xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
		// Each side is written only when the format stores one of its two property keys and the
		// side was changed or has a visible style.
		if ((format.HasValue(59) || format.HasValue(63))
			&& (borders.Top.IsChanged || borders.Top.BorderType != BorderStyle.None))
		{
			WriteBorder(borders.Top, BookmarkStart.b("", key), level);
		}
		if ((format.HasValue(57) || format.HasValue(61))
			&& (borders.Left.IsChanged || borders.Left.BorderType != BorderStyle.None))
		{
			WriteBorder(borders.Left, BookmarkStart.b("", key), level);
		}
		if ((format.HasValue(60) || format.HasValue(64))
			&& (borders.Bottom.IsChanged || borders.Bottom.BorderType != BorderStyle.None))
		{
			WriteBorder(borders.Bottom, BookmarkStart.b("", key), level);
		}
		if (((format.HasValue(58) || format.HasValue(62)) && borders.Right.IsChanged)
			|| borders.Right.BorderType != BorderStyle.None)
		{
			WriteBorder(borders.Right, BookmarkStart.b("", key), level);
		}
		if (format.HasValue(66)
			&& (borders.Horizontal.IsChanged || borders.Horizontal.BorderType != BorderStyle.None))
		{
			WriteBorder(borders.Horizontal, BookmarkStart.b("", key), level);
		}
		if (format.HasValue(67)
			&& (borders.Vertical.IsChanged || borders.Vertical.BorderType != BorderStyle.None))
		{
			WriteBorder(borders.Vertical, BookmarkStart.b("", key), level);
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteParagraph(Paragraph paragraph)
	{
		if (paragraph == null)
		{
			return;
		}
		if (paragraph.ListFormat.ListType != ListType.NoList)
		{
			WriteListFormat(paragraph.ListFormat);
		}
		else if (paragraph.ListFormat.IsEmptyList)
		{
			// An empty list still emits an entry, with list id 0 and level 0.
			WriteListLevel(0, 0);
		}
	}

	private void WriteListFormat(ListFormat listFormat)
	{
		int key = 1;
		string styleName = null;
		if (listFormat.CurrentListStyle.IsBuiltInStyle && listFormat.OwnerParagraph != null)
		{
			styleName = listFormat.OwnerParagraph.StyleName;
		}
		int listId = FindListStyleId(listFormat);
		// Without a built-in style, or when the paragraph already holds a list reference, the list
		// is written on the paragraph itself.
		if (styleName == null || listFormat.OwnerParagraph.Format.HasListReference)
		{
			WriteListLevel(listId, listFormat.ListLevelNumber);
			return;
		}
		Document document = listFormat.OwnerParagraph.Document;
		ParagraphStyle style = document.Styles.FindByName(styleName, StyleType.ParagraphStyle) as ParagraphStyle;
		// A ListIndex other than -1 means the style already has a list, so nothing more is
		// written.
		if (style.ListIndex != -1)
		{
			return;
		}
		ListStyle listStyle = listFormat.OwnerParagraph.Document.ListStyles.FindByName(listFormat.CustomStyleName);
		style.ListIndex = listId;
		// A level is recorded on the style only for multi-level lists.
		if (listStyle.Levels.Count > 1)
		{
			style.ListLevel = listFormat.ListLevelNumber;
		}
		styleName = styleName.Replace(BookmarkStart.b("", key), "");
		listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = styleName;
	}

	private void WriteBorders(ParagraphFormat format)
	{
		// This overload delegates to WriteFrameProperties with false.
		WriteFrameProperties(format, false);
	}
}

/*
 * Writes parts of paragraph formatting to the shared XML writer: spacing, tab stops, shading,
 * borders and list numbering, with WriteParagraphProperties handing its work to WriteFrame. Each
 * element writer first checks whether there is anything to emit and returns before opening an
 * element, so every WriteStartElement is matched by the WriteEndElement at its end. Names come
 * from the tagNames field. WriteListStyle can also change the document: it may link a paragraph
 * style to a list instead of writing a numbering reference.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary> 
	/// Writes paragraph spacing
	/// </summary> 
	/// <param name="docFormat">paragraph format</param> 
	private void WriteSpacing(ParagraphFormat docFormat)
	{
		int stringKey = 10;
		// Returns before any element is opened when none of the seven spacing keys is set, so no
		// empty element is written.
		if (!docFormat.HasKey(1200) && !docFormat.HasKey(1210) && !docFormat.HasKey(1220) && !docFormat.HasKey(1230)
			&& !docFormat.HasKey(1225) && !docFormat.HasKey(1205) && !docFormat.HasKey(1650))
		{
			return;
		}

		writer.WriteStartElement(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)]);

		if (docFormat.HasKey(1200))
		{
			// The spacing value is scaled by 20 and formatted by ToValueString, so a BeforeSpacing
			// of 12 is written as 240.
			writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], ToValueString(docFormat.BeforeSpacing * 20f));
		}

		if (docFormat.HasKey(1210))
		{
			// Only the flag decides which constant attribute value is written; the numeric spacing
			// is not involved.
			if (docFormat.BeforeAutoSpacing)
			{
				writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));
			}
			else
			{
				writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));
			}
		}

		if (docFormat.HasKey(1220))
		{
			writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], ToValueString(docFormat.AfterSpacing * 20f));
		}

		if (docFormat.HasKey(1230))
		{
			if (docFormat.AfterAutoSpacing)
			{
				writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));
			}
			else
			{
				writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));
			}
		}

		if (docFormat.HasKey(1225))
		{
			// Character-based spacing is scaled by 100 rather than 20, so 1.5 is written as 150.
			float value = docFormat.SpacingAfterChar * 100f;
			writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], ToValueString(value));
		}

		if (docFormat.HasKey(1205))
		{
			float value = docFormat.SpacingBeforeChar * 100f;
			writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], ToValueString(value));
		}

		if (docFormat.HasKey(1650))
		{
			// The sign of LineSpacing is dropped before scaling, so -12 is written as 240; the
			// rule attribute below is written as a separate attribute.
			writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], ToValueString((float)Math.Abs(docFormat.LineSpacing) * 20f));
			LineSpacingRule lineSpacingRule = docFormat.LineSpacingRule;
			// Any rule other than AtLeast or Exactly falls to the default branch.
			switch (lineSpacingRule)
			{
			case LineSpacingRule.AtLeast:
				writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));
				break;
			case LineSpacingRule.Exactly:
				writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));
				break;
			default:
				writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));
				break;
			}
		}

		writer.WriteEndElement();
	}

	/// <summary> 
	/// Writes tab stop format
	/// </summary>
	private void WriteTab(Tab docTab)
	{
		int stringKey = 0;
		int iValue;
		writer.WriteStartElement(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)]);

		// The position branch runs when Position is non-zero or when there is no DeletePosition;
		// only a zero Position together with a non-zero DeletePosition takes the else branch.
		if (docTab.Position != 0f || docTab.DeletePosition == 0f)
		{
			// Position is scaled by 20 and rounded to an integer, so 36.4 becomes 728.
			iValue = (int)Math.Round((double)(docTab.Position * 20f));
			writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], iValue.ToString());
			writer.WriteAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], ToXmlValue(docTab.Justification));
		}
		else
		{
			// DeletePosition is rounded but not scaled, so 720.4 is written as 720.
			iValue = (int)Math.Round((double)docTab.DeletePosition);
			writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], iValue.ToString());
			writer.WriteAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));
		}

		// The leader attribute is left out entirely for NoLeader.
		if (docTab.TabLeader != TabLeader.NoLeader)
		{
			writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], ToXmlValue(docTab.TabLeader));
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes shading format.
	/// </summary>
	private void WriteShading(ParagraphFormat docFormat)
	{
		int stringKey = 12;
		// Nothing is written when the format reports no shading.
		if (!docFormat.HasShading())
		{
			return;
		}

		writer.WriteStartElement(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)]);

		// A non-empty BackColor wins; key 21 is checked only when BackColor is Color.Empty.
		// ForeColor and key 32 below follow the same rule.
		if (docFormat.BackColor != Color.Empty)
		{
			writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], ToXmlValue(docFormat.BackColor));
		}
		else if (docFormat.HasKey(21))
		{
			writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));
		}

		if (docFormat.ForeColor != Color.Empty)
		{
			writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], ToXmlValue(docFormat.ForeColor));
		}
		else if (docFormat.HasKey(32))
		{
			writer.WriteAttribute(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], BookmarkStart.b("", stringKey));
		}

		// The texture attribute is written on every shading element, even when neither color
		// attribute was written.
		string texture = ToXmlValue(docFormat.TextureStyle);
		writer.WriteAttribute(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)], texture);
		writer.WriteEndElement();
	}

	/// <summary> 
	/// Writes paragraph borders
	/// </summary> 
	private void WriteBorders(ParagraphFormat docFormat, int rightIndent)
	{
		int stringKey = 19;
		Borders borders = docFormat.Borders;
		// A default border set writes no element at all.
		if (borders.IsDefault)
		{
			return;
		}

		writer.WriteStartElement(BookmarkStart.b("", stringKey), tagNames[BookmarkStart.b("", stringKey)]);

		// Top, left and bottom are written when not default, or when one of their two format keys
		// has a value and the border is changed or has a style other than None.
		if (!borders.Top.IsDefault
			|| ((docFormat.HasValue(1350) || docFormat.HasValue(63))
				&& (borders.Top.IsChanged || borders.Top.BorderType != BorderStyle.None)))
		{
			WriteBorder(borders.Top, BookmarkStart.b("", stringKey), rightIndent);
		}

		if (!borders.Left.IsDefault
			|| ((docFormat.HasValue(1360) || docFormat.HasValue(61))
				&& (borders.Left.IsChanged || borders.Left.BorderType != BorderStyle.None)))
		{
			WriteBorder(borders.Left, BookmarkStart.b("", stringKey), rightIndent);
		}

		if (!borders.Bottom.IsDefault
			|| ((docFormat.HasValue(1370) || docFormat.HasValue(64))
				&& (borders.Bottom.IsChanged || borders.Bottom.BorderType != BorderStyle.None)))
		{
			WriteBorder(borders.Bottom, BookmarkStart.b("", stringKey), rightIndent);
		}

		// The right border uses a looser test: a style other than None is enough on its own, and
		// only the changed case needs one of the keys.
		if (!borders.Right.IsDefault
			|| borders.Right.BorderType != BorderStyle.None
			|| ((docFormat.HasValue(1380) || docFormat.HasValue(62)) && borders.Right.IsChanged))
		{
			WriteBorder(borders.Right, BookmarkStart.b("", stringKey), rightIndent);
		}

		// Horizontal and vertical borders are written only when not default; every side receives
		// the same rightIndent.
		if (!borders.Horizontal.IsDefault)
		{
			WriteBorder(borders.Horizontal, BookmarkStart.b("", stringKey), rightIndent);
		}

		if (!borders.Vertical.IsDefault)
		{
			WriteBorder(borders.Vertical, BookmarkStart.b("", stringKey), rightIndent);
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes list properties of a paragraph.
	/// </summary>
	private void WriteListProperties(ListFormat listFormat, bool isRevision)
	{
		// A real list with key 1 goes through WriteListStyle; otherwise only an empty list writes
		// a reference, with id 0 and level 0, and any other case writes nothing.
		if (listFormat.ListType != ListType.NoList && listFormat.HasKey(1))
		{
			WriteListStyle(listFormat, isRevision);
			return;
		}

		if (listFormat.IsEmptyList)
		{
			WriteNumberingReference(0, 0);
		}
	}

	/// <summary>
	/// Writes the list reference or links the paragraph style to the list.
	/// </summary>
	private void WriteListStyle(ListFormat listFormat, bool isRevision)
	{
		string styleName = null;
		Style style = null;

		// A style name is collected only for a built-in list style on a paragraph that has an
		// owner.
		if (listFormat.CurrentListStyle.IsBuiltInStyle && listFormat.OwnerParagraph != null)
		{
			ParagraphFormat format = listFormat.OwnerParagraph.Format;
			style = listFormat.OwnerParagraph.ParaStyle;
			if (isRevision)
			{
				// For revisions the style comes from the revised format's base format, and it is
				// null when there is no base format.
				format = format.FormatRevision.GetFormat() as ParagraphFormat;
				if (format.BaseFormat != null)
				{
					style = format.BaseFormat.OwnerBase as ParagraphStyle;
				}
				else
				{
					style = null;
				}
			}
			styleName = style != null ? style.Name : null;
		}

		int listId = GetListId(listFormat);
		// Without a style name, or when the paragraph has its own list reference, the list id and
		// level are written directly. Because of the short-circuit, a null owner paragraph reaches
		// this branch only with a null style name.
		if (styleName == null || listFormat.OwnerParagraph.Format.HasListReference)
		{
			WriteNumberingReference(listId, listFormat.ListLevelNumber);
			return;
		}

		Document document = listFormat.OwnerParagraph.Document;
		ParagraphStyle paragraphStyle = style as ParagraphStyle;
		// A style whose ListIndex is not -1 is already linked, so this paragraph writes nothing
		// further here.
		if (paragraphStyle.ListIndex != -1)
		{
			return;
		}

		ListStyle listStyle = listFormat.OwnerParagraph.Document.ListStyles.FindByName(listFormat.CustomStyleName);
		// The index is assigned before Update, so the style collection receives the linked style.
		paragraphStyle.ListIndex = listId;
		document.Styles.Update(paragraphStyle);
		// ListLevel is set only for list styles with more than one level.
		if (listStyle.Levels.Count > 1)
		{
			paragraphStyle.ListLevel = listFormat.ListLevelNumber;
		}

		// The adjusted name is stored on the list level picked by ListLevelNumber, which links
		// that level back to the paragraph style.
		styleName = styleName.Replace(BookmarkStart.b("", 1), "");
		listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = styleName;
	}

	/// <summary>
	/// Writes paragraph properties.
	/// </summary>
	private void WriteParagraphProperties(ParagraphFormat docFormat)
	{
		// The false argument is passed to WriteFrame unchanged; no other paragraph properties are
		// written here.
		WriteFrame(docFormat, false);
	}
}

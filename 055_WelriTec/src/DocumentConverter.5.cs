/*
 * Converts parts of a document model into Word binary output through the active writer.
 * Paragraphs, table rows and styles are each turned into paragraph, character and table properties
 * on that writer. Comment marks store start and end text positions in a shared map keyed by
 * comment id. List picture bullets are added to the shared picture list, and each level records
 * the index of its picture. Style export runs in two passes: the first assigns every style a slot
 * in the style table, and the second links base, next and linked styles by looking up those slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Core;
using WelriTec.Core.Biff_Records;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal sealed partial class DocumentConverter
{
	/// <summary>
	/// Turns on the special flag while the field code is written. Sets field vanish only when the
	/// character properties do not already hold sprm 2050. The special flag is turned off before
	/// the end mark is written.
	/// </summary>
	private void WriteField(string str)
	{
		GetActiveWriter().GetCharacterProperties().SetSpecial(true);
		if (!GetActiveWriter().GetCharacterProperties().HasSprm(2050))
		{
			GetActiveWriter().GetCharacterProperties().SetFieldVanish(true);
		}
		GetActiveWriter().WriteChunk(WordChunkType.FieldBeginMark);
		GetActiveWriter().WriteString(str);
		GetActiveWriter().GetCharacterProperties().SetSpecial(false);
		GetActiveWriter().WriteChunk(WordChunkType.FieldEndMark);
	}

	private void WriteComment(CommentMark commentMark)
	{
		// DictionaryEntry is a struct, so a changed entry must be stored back into the map.
		DictionaryEntry entry;
		if (commentMark.Type == CommentMarkType.CommentStart)
		{
			// The key holds the start text position, and the value stays 0 until the matching end
			// mark arrives.
			entry = new DictionaryEntry((GetActiveWriter() as WordDocumentWriter).GetTextPosition(), 0);
			// A repeated start for the same id is ignored, so the first start position is kept.
			if (!GetEntryMap().ContainsKey(commentMark.CommentId))
			{
				GetEntryMap().Add(commentMark.CommentId, entry);
			}
		}
		else if (GetEntryMap().ContainsKey(commentMark.CommentId))
		{
			entry = GetEntryMap()[commentMark.CommentId];
			entry.Value = (GetActiveWriter() as WordDocumentWriter).GetTextPosition();
			GetEntryMap()[commentMark.CommentId] = entry;
		}
	}

	private void WriteOleObject(DocOleObject oleObject)
	{
		Field field = oleObject.Field;
		// Builds the field value from scratch: the object type comes first, then link fields add
		// the "EMBED " prefix, the link path and a trailing space.
		field.m_fieldValue = string.Empty;
		if (!string.IsNullOrEmpty(oleObject.ObjectType))
		{
			field.m_fieldValue += oleObject.ObjectType;
		}
		if (field.Type == FieldType.FieldLink)
		{
			field.m_fieldValue = field.m_fieldValue + "EMBED " + oleObject.LinkPath.Replace(" ", " ") + " ";
		}
		WriteField(field);
	}

	private void ExportListPictures()
	{
		// Skips null styles, null level lists and null levels. A level with a picture bullet gets
		// the index of the picture just added; for example, with 3 pictures already present the
		// new one gets index 3.
		foreach (ListStyle listStyle in document.ListStyles)
		{
			if (listStyle == null || listStyle.Levels == null)
			{
				continue;
			}
			for (int i = 0; i < listStyle.Levels.Count; i++)
			{
				ListLevel listLevel = listStyle.Levels[i];
				if (listLevel == null)
				{
					continue;
				}
				if (listLevel.PicBullet != null)
				{
					GetPictures().Add(listLevel.PicBullet);
					int num = GetPictures().Count - 1;
					listLevel.CharacterFormat.ListPictureIndex = num;
					listLevel.CharacterFormat.ListHasPicture = true;
				}
			}
		}
	}

	private void WriteListFormat(ListFormat format)
	{
	}

	private void WriteParagraph(IParagraph paragraph)
	{
		WriteListFormat(paragraph.ListFormat, GetActiveWriter() as ContentWriter);
		FormatWriter.Write(GetActiveWriter().GetParagraphProperties(), paragraph.Format, paragraph as Paragraph);
		// The paragraph mark sprms are cleared before the break character format is written, so
		// nothing from the previous paragraph carries over.
		GetActiveWriter().GetParagraphMarkProperties().GetSprms().Clear();
		AppendBookmarkIndex(paragraph.BreakCharacterFormat.CharStyleName, true);
		CharacterFormatWriter.Write(paragraph.BreakCharacterFormat, GetActiveWriter().GetParagraphMarkProperties());
		ApplyParagraphStyle(GetActiveWriter(), paragraph);
	}

	private void ApplyParagraphStyle(WordWriter style, IParagraph paragraph)
	{
		// A null or whitespace-only style name resets the writer to style index 0. A name that is
		// not in the style table leaves the current index unchanged.
		string text = paragraph.StyleName;
		if (text == null || text.Trim().Length <= 0)
		{
			style.SetStyleIndex(0);
			return;
		}
		int result = style.GetStyles().IndexOf(text, false);
		if (result > -1)
		{
			style.SetStyleIndex(result);
		}
	}

	private void WriteTableRow(WordWriter style, TableRow tableRow, ITable table, bool writeParagraph)
	{
		RowDescriptor rtfRow = null;
		// When writeParagraph is true, the row's stored descriptor is reused. Otherwise the row
		// descriptor is refreshed and a new descriptor is built with one entry per cell, filled
		// with cell properties and the row grid.
		if (writeParagraph)
		{
			rtfRow = tableRow.RowFormat.RowDescriptor;
		}
		else
		{
			tableRow.RowFormat.UpdateRowDescriptor();
			rtfRow = (style as ContentWriter).CreateRowDescriptor(tableRow.Cells.Count);
			RowFormatSprmCodec.WriteCellProperties(rtfRow, tableRow);
			RowFormatSprmCodec.ReadTableRowGrid(rtfRow, tableRow, currentSection);
		}
		if (table is Table)
		{
			Table table2 = table as Table;
			rtfRow.SetWidthType(table2.PreferredTableWidth.GetWidthType());
			FtsWidth ftsWidth = table2.PreferredTableWidth.GetWidthType();
			switch (ftsWidth)
			{
			case FtsWidth.None:
			case FtsWidth.Auto:
				rtfRow.SetAutoWidth(true);
				rtfRow.SetPreferredWidth(0);
				break;
			// The percentage is scaled by 50 and cast to short; for example, 100 percent becomes
			// 5000 and 80 percent becomes 4000.
			case FtsWidth.Percentage:
				rtfRow.SetPreferredWidth((short)(table2.PreferredTableWidth.GetWidth() * 50f));
				break;
			case FtsWidth.Point:
				rtfRow.SetPreferredWidth((short)table2.PreferredTableWidth.GetWidth());
				break;
			}
		}
		rtfRow.SetCellSpacing((int)table.TableFormat.CellSpacing);
		BorderSet borders = (style as ContentWriter).CreateBorders();
		WriteRowOptions(style.GetParagraphProperties(), tableRow.RowFormat);
		// Borders come from the row unless the row has no border. In that case the table format is
		// used, and if that also has no border, the DOCX table format is used when it has one.
		RowFormat rFormat = tableRow.RowFormat.Borders.NoBorder ? table.TableFormat : tableRow.RowFormat;
		if (table is Table && rFormat.Borders.NoBorder && (table as Table).DocxTableFormat.HasFormat)
		{
			rFormat = (table as Table).DocxTableFormat.Format;
		}
		RowFormatSprmCodec.WriteTableBorders(borders, rFormat);
		// The same border set is given to both the row borders and the paragraph borders.
		style.GetParagraphProperties().SetRowBorders(borders);
		style.GetParagraphProperties().SetBorders(borders);
		style.GetParagraphProperties().SetRowDescriptor(rtfRow);
		// Revision flags are copied onto the row's character format before it is written, so the
		// written character properties carry them.
		if (tableRow.IsDeleteRevision)
		{
			tableRow.CharacterFormat.IsDeleteRevision = true;
		}
		if (tableRow.IsInsertRevision)
		{
			tableRow.CharacterFormat.IsInsertRevision = true;
		}
		FormatWriter.Write(style.GetParagraphProperties(), tableRow);
		CharacterFormatWriter.Write(tableRow.CharacterFormat, style.GetCharacterProperties());
	}

	private void WriteRowOptions(ContentProperties props, RowFormat rowFormat)
	{
		// Only sprm 29801 is read here. When it is present, its value is used as the table
		// alignment.
		if (rowFormat.Sprms == null)
		{
			return;
		}
		if (rowFormat.Sprms.Contains(29801))
		{
			props.GetTableProperties().SetAlignment(rowFormat.Sprms.GetValue(29801));
		}
	}

	private void WriteStyles(StyleWriter writer)
	{
		StyleTable styles = writer.GetStyles();
		CopyDefaultStyleFormatting();
		List<string> names = new List<string>();
		List<int> builtinIds = new List<int>();
		Style style = null;
		int count = document.Styles.Count;
		for (int i = 0; i < count; i++)
		{
			style = document.Styles[i] as Style;
			ParagraphStyle paragraphStyle = style as ParagraphStyle;
			TableStyleSource tableStyle = style as TableStyleSource;
			bool isCharacterStyle = style.StyleType == StyleType.CharacterStyle;
			int index;
			StyleEntry entry;
			// A blank or repeated name gets index -1, so it is never matched to an existing table
			// entry.
			if (style.Name.Trim().Length <= 0 || names.Contains(style.Name))
			{
				index = -1;
			}
			else
			{
				index = styles.IndexOf(style.Name, isCharacterStyle);
			}
			names.Add(style.Name);
			int styleId = style.StyleId;
			// Style ids 1 to 9 replace the slot whose number equals the id, while 105 replaces
			// slot 11 and 107 replaces slot 12. builtinIds makes sure only the first style with
			// each id takes its slot.
			if (((styleId > 0 && styleId < 10) || styleId == 105 || styleId == 107) && !builtinIds.Contains(styleId))
			{
				entry = new StyleEntry(styles, style.Name);
				entry.SetStyleId(styleId);
				if (styleId > 0 && styleId < 10)
				{
					styles.RemoveAt(entry.GetStyleId());
					styles.Insert(entry.GetStyleId(), entry);
				}
				else if (styleId == 105)
				{
					styles.RemoveAt(11);
					styles.Insert(11, entry);
				}
				else
				{
					styles.RemoveAt(12);
					styles.Insert(12, entry);
				}
				builtinIds.Add(styleId);
			}
			else if (index >= 0)
			{
				entry = styles.GetEntry(index);
			}
			else
			{
				// New entries are appended. Slots 13 and 14 are kept for the fixed-name styles
				// when the document has them, or filled with empty entries when it does not.
				index = styles.GetCount();
				string fixedName13 = document.Styles.FixedIndex13StyleName;
				string fixedName14 = document.Styles.FixedIndex14StyleName;
				bool hasFixed13 = document.Styles.FixedIndex13HasStyle && fixedName13 != null && fixedName13 != string.Empty;
				bool hasFixed14 = document.Styles.FixedIndex14HasStyle && fixedName14 != null && fixedName14 != string.Empty;
				if (index == 13 && hasFixed13)
				{
					entry = styles.Add(fixedName13, isCharacterStyle);
					entry.SetStyleId(styleId);
				}
				else if (index == 13)
				{
					styles.Insert(13, StyleEntry.Empty);
					if (hasFixed14)
					{
						continue;
					}
					styles.Insert(14, StyleEntry.Empty);
					index = styles.GetCount();
					entry = styles.Add(style.Name, isCharacterStyle);
					entry.SetStyleId(styleId);
				}
				else if (index == 14 && hasFixed14)
				{
					entry = styles.Add(fixedName14, isCharacterStyle);
					entry.SetStyleId(styleId);
					if (fixedName14 != style.Name)
					{
						// The fixed name took slot 14 instead of this style, so the current style
						// is processed again on the next pass.
						i--;
					}
				}
				else if (index == 14)
				{
					styles.Insert(14, StyleEntry.Empty);
					index = styles.GetCount();
					entry = styles.Add(style.Name, isCharacterStyle);
					entry.SetStyleId(styleId);
				}
				else
				{
					entry = styles.Add(style.Name, isCharacterStyle);
					entry.SetStyleId(styleId);
				}
			}
			if (paragraphStyle != null)
			{
				ApplyParagraphList(writer, paragraphStyle);
				FormatWriter.Write(entry.GetParagraphProperties(), paragraphStyle.ParagraphFormat, null);
			}
			// When the style's character format has key 68 or a value for sprm 19023, sprm 19023
			// is removed from the entry before the format is written.
			if (style.CharacterFormat.HasKey(68) || (style.CharacterFormat.Sprms != null && style.CharacterFormat.Sprms.GetValue(19023) != null))
			{
				entry.GetCharacterProperties().GetSprms().Remove(19023);
			}
			CharacterFormatWriter.Write(style.CharacterFormat, entry.GetCharacterProperties());
			entry.SetPrimary(style.IsPrimaryStyle);
			entry.SetSemiHidden(style.IsSemiHidden);
			entry.SetUnhideWhenUsed(style.UnhideWhenUsed);
			entry.SetTypeCode(style.TypeCode);
			if (style.TableStyleData != null && style.TypeCode == WordStyleType.TableStyle)
			{
				// The table style bytes are copied into a new array that the entry owns.
				entry.SetTableStyleData(new byte[style.TableStyleData.Length]);
				Buffer.BlockCopy(style.TableStyleData, 0, entry.GetTableStyleData(), 0, style.TableStyleData.Length);
			}
			if (tableStyle != null)
			{
				try
				{
					bookmarkIds.Add(style.Name, index);
				}
				catch
				{
				}
			}
		}
		// The second pass runs after every style has an entry, so base, next and link references
		// resolve even when they point to a style later in the list. Styles with a null or empty
		// name are skipped.
		count = document.Styles.Count;
		for (int j = 0; j < count; j++)
		{
			style = document.Styles[j] as Style;
			if (string.IsNullOrEmpty(style.Name))
			{
				continue;
			}
			bool isCharacter = style.StyleType == StyleType.CharacterStyle;
			int styleIndex = styles.IndexOf(style.Name, isCharacter);
			if (style.BaseStyle != null)
			{
				int baseIndex = styles.IndexOf(style.BaseStyle.Name, isCharacter);
				styles.GetEntry(styleIndex).SetBaseStyleIndex(baseIndex);
			}
			if (style.NextStyle != null)
			{
				int nextIndex = styles.IndexOf(style.NextStyle, isCharacter);
				styles.GetEntry(styleIndex).SetNextStyleIndex(nextIndex);
			}
			if (!string.IsNullOrEmpty(style.LinkStyle))
			{
				int linkIndex = styles.IndexOfName(style.LinkStyle);
				styles.GetEntry(styleIndex).SetLinkStyleIndex(linkIndex);
			}
		}
	}
}

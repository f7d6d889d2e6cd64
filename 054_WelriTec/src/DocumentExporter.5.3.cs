/*
 * Converts document model objects into binary export records: OLE field values, list picture
 * bullets, paragraph and table-row properties, and the style sheet. The paragraph and row writers
 * take a ChunkSink and push sprms into its sprm writer and character property sets.
 * RegisterListPictureBullets appends bullets to the shared picture list and records each one's
 * position on its list level. WriteStyles fills the style sheet in two passes: it first creates or
 * reuses one entry per style, then resolves base, next and link references by index, which needs
 * every entry to exist.
 */
using WelriTec;
using WelriTec.Core.Biff_Records;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;

internal sealed partial class DocumentExporter
{
	/// <summary>
	/// Builds the field value from the object type and, for link fields, appends the link path in
	/// double quotes followed by a space, then exports the field.
	/// </summary>
	private void BuildOleFieldValue(DocOleObject A_0)
	{
		Field obj = A_0.Field;
		// The value is reset first, so calling this again does not add to text left from an
		// earlier call.
		obj.m_fieldValue = string.Empty;
		if (!string.IsNullOrEmpty(A_0.ObjectType))
		{
			obj.m_fieldValue += A_0.ObjectType;
		}
		if (obj.Type == FieldType.FieldLink)
		{
			// Double quotes inside the path become single quotes so the path stays quoted; for
			// example, type X and path a"b give X"a'b" followed by a space.
			obj.m_fieldValue = obj.m_fieldValue + (char)34 + A_0.LinkPath.Replace((char)34, (char)39) + (char)34 + ' ';
		}
		ExportField(obj);
	}

	/// <summary>
	/// Styles without levels are skipped. A bullet object used on several levels is appended once
	/// for each of those levels.
	/// </summary>
	private void RegisterListPictureBullets()
	{
		foreach (ListStyle listStyle in document.ListStyles)
		{
			if (listStyle.Levels == null)
			{
				continue;
			}
			int count = listStyle.Levels.Count;
			for (int i = 0; i < count; i++)
			{
				ListLevel listLevel = listStyle.Levels[i];
				if (listLevel.PicBullet != null)
				{
					GetPictures().Add(listLevel.PicBullet);
					// The count is read right after Add, so the index points at this bullet; the
					// first bullet added to an empty list gets index 0.
					int index = GetPictures().Count - 1;
					listLevel.CharacterFormat.ListPictureIndex = index;
					listLevel.CharacterFormat.ListHasPicture = true;
				}
			}
		}
	}

	private void ResetListFormat(ListFormat A_0)
	{
	}

	/// <summary>
	/// Steps run in this order: list format, paragraph sprms, break character properties, then the
	/// style index.
	/// </summary>
	private void WriteParagraph(IParagraph A_0)
	{
		ChunkSink target = GetActiveTarget();
		WriteListFormat(A_0.ListFormat, target as PictureWriterBase);
		BorderConverter.Write(target.GetSprmWriter(), A_0.Format, A_0 as Paragraph);
		// Character sprms are cleared before the break character format is exported, so properties
		// from the previous paragraph do not carry over.
		target.GetCharacterProperties().GetSprms().Clear();
		WriteFontIndex(A_0.BreakCharacterFormat.CharStyleName, true);
		CharacterSprmHelper.ExportCharacterProperties(A_0.BreakCharacterFormat, target.GetCharacterProperties());
		WriteParagraphStyle(target, A_0);
	}

	private void WriteParagraphStyle(ChunkSink A_0, IParagraph A_1)
	{
		// An empty style name maps to index 0. A name that is not found leaves the sink's style
		// index as it was.
		if (string.IsNullOrEmpty(A_1.StyleName))
		{
			A_0.SetStyleIndex(0);
			return;
		}
		int index = A_0.GetStyleSheet().IndexOfNamedStyle(A_1.StyleName, false);
		if (index > -1)
		{
			A_0.SetStyleIndex(index);
		}
	}

	private void WriteTableRow(ChunkSink A_0, TableRow A_1, ITable A_2, bool A_3)
	{
		Table table = null;
		ListState listState = null;
		RowFormat rowFormat = null;
		FtsWidth ftsWidth = FtsWidth.None;
		TableLayout layout = null;
		// When A_3 is true, the row's existing descriptor is reused. Otherwise the row format is
		// prepared and a new layout is built for the row's cell count.
		if (A_3)
		{
			layout = A_1.RowFormat.RowDescriptor;
		}
		else
		{
			A_1.RowFormat.Prepare();
			layout = (A_0 as PictureWriterBase).CreateTableLayout(A_1.Cells.Count);
			RowFormatWriter.Write(layout, A_1);
			RowFormatWriter.Write(layout, A_1, currentSection);
		}
		if (A_2 is Table)
		{
			table = A_2 as Table;
			layout.SetPreferredWidthUnit(table.PreferredTableWidth.GetWidthType());
			ftsWidth = table.PreferredTableWidth.GetWidthType();
			// Percentage widths are scaled by 50 and truncated to short, so 40 becomes 2000. Point
			// widths are only truncated. None and Auto mark the layout as fixed width with zero
			// padding.
			switch (ftsWidth)
			{
			case FtsWidth.None:
			case FtsWidth.Auto:
				layout.SetFixedWidth(true);
				layout.SetPaddingWidth(0);
				break;
			case FtsWidth.Percentage:
				layout.SetPaddingWidth((short)(table.PreferredTableWidth.GetWidthValue() * 50f));
				break;
			case FtsWidth.Point:
				layout.SetPaddingWidth((short)table.PreferredTableWidth.GetWidthValue());
				break;
			}
		}
		layout.SetStyleIndex((int)A_2.TableFormat.CellSpacing);
		listState = (A_0 as PictureWriterBase).CreateListState();
		WriteRowSprms(A_0.GetSprmWriter(), A_1.RowFormat);
		// The row's own borders are used unless it has none. In that case the table format is
		// used, and if that also has none, a Table's docx format is used when it has one.
		if (A_1.RowFormat.Borders.NoBorder)
		{
			rowFormat = A_2.TableFormat;
		}
		else
		{
			rowFormat = A_1.RowFormat;
		}
		if (A_2 is Table && rowFormat.Borders.NoBorder && (A_2 as Table).DocxTableFormat.HasFormat)
		{
			rowFormat = (A_2 as Table).DocxTableFormat.Format;
		}
		RowFormatWriter.Write(listState, rowFormat);
		// The list state is begun and written before the layout.
		A_0.GetSprmWriter().BeginState(listState);
		A_0.GetSprmWriter().Write(listState);
		A_0.GetSprmWriter().Write(layout);
		// Row revision flags are copied onto the row character format before it is exported. They
		// are only ever set here, never cleared.
		if (A_1.IsDeleteRevision)
		{
			A_1.CharacterFormat.IsDeleteRevision = true;
		}
		if (A_1.IsInsertRevision)
		{
			A_1.CharacterFormat.IsInsertRevision = true;
		}
		BorderConverter.Write(A_0.GetSprmWriter(), A_1);
		CharacterSprmHelper.ExportCharacterProperties(A_1.CharacterFormat, A_0.GetRowCharacterProperties());
	}

	private void WriteRowSprms(BitWriter A_0, RowFormat A_1)
	{
		// Only the sprm stored under this one key is copied. Null sprms or a missing key add
		// nothing.
		if (A_1.Sprms != null)
		{
			if (A_1.Sprms.Contains(29801))
			{
				A_0.GetSprmList().Add(A_1.Sprms[29801]);
			}
		}
	}

	private void WriteStyles(ChunkState A_0)
	{
		StyleSheet2 styleSheet = ((ChunkSink)A_0).GetStyleSheet();
		WriteDefaultStyles();
		List<string> names = new List<string>();
		List<int> docIds = new List<int>();
		Style style = null;
		DocCharacterStyle characterStyle = null;
		ParagraphStyle s = null;
		ListOverrideHandle entry = null;
		bool isCharacterStyle = false;
		int index = 0;
		int count = document.Styles.Count;
		for (int i = 0; i < count; i++)
		{
			style = document.Styles[i] as Style;
			s = style as ParagraphStyle;
			characterStyle = style as DocCharacterStyle;
			isCharacterStyle = style.StyleType == StyleType.CharacterStyle;
			index = 0;
			// Blank or repeated names get index -1, which sends them to the create path unless
			// they are fixed doc-id styles. Names are recorded even when blank.
			if (style.Name.Trim().Length > 0 && !names.Contains(style.Name))
			{
				index = styleSheet.IndexOfStyle(style.Name, isCharacterStyle);
			}
			else
			{
				index = -1;
			}
			names.Add(style.Name);
			// Doc IDs 1 to 9, 105 and 107 fill fixed slots, and only the first style with each ID
			// does so. IDs 1 to 9 use the entry's own index, 105 uses slot 11 and 107 uses slot
			// 12.
			bool isFixedStyle = (style.StyleDocId > 0 && style.StyleDocId < 10) || style.StyleDocId == 105 || style.StyleDocId == 107;
			if (isFixedStyle && !docIds.Contains(style.StyleDocId))
			{
				entry = new ListOverrideHandle(styleSheet, style.Name);
				entry.SetStyleDocId(style.StyleDocId);
				if (style.StyleDocId > 0 && style.StyleDocId < 10)
				{
					styleSheet.RemoveStyle(entry.GetIndex());
					styleSheet.InsertStyleAt(entry.GetIndex(), entry);
				}
				else if (style.StyleDocId == 105)
				{
					styleSheet.RemoveStyle(11);
					styleSheet.InsertStyleAt(11, entry);
				}
				else if (style.StyleDocId == 107)
				{
					styleSheet.RemoveStyle(12);
					styleSheet.InsertStyleAt(12, entry);
				}
				docIds.Add(style.StyleDocId);
			}
			else if (index >= 0)
			{
				entry = styleSheet.GetStyle(index);
			}
			else
			{
				// Sheet counts 13 and 14 get special handling. If the document names a style for
				// that slot, the entry is created under that name. Otherwise a default placeholder
				// fills the slot before the style itself is created.
				index = styleSheet.GetStyleCount();
				if (index == 13)
				{
					if (document.Styles.FixedIndex13HasStyle && document.Styles.FixedIndex13StyleName != null && document.Styles.FixedIndex13StyleName != string.Empty)
					{
						entry = styleSheet.CreateStyle(document.Styles.FixedIndex13StyleName, isCharacterStyle);
						entry.SetStyleDocId(style.StyleDocId);
					}
					else
					{
						entry = ListOverrideHandle.Default;
						styleSheet.InsertStyleAt(13, entry);
						index = styleSheet.GetStyleCount();
						if (document.Styles.FixedIndex14HasStyle && document.Styles.FixedIndex14StyleName != null && document.Styles.FixedIndex14StyleName != string.Empty)
						{
							// When slot 13 got a placeholder and a slot-14 name exists, the loop
							// moves on without creating an entry for this style or exporting its
							// properties.
							continue;
						}
						entry = ListOverrideHandle.Default;
						styleSheet.InsertStyleAt(14, entry);
						index = styleSheet.GetStyleCount();
						entry = styleSheet.CreateStyle(style.Name, isCharacterStyle);
						entry.SetStyleDocId(style.StyleDocId);
						entry.SetStyleId(style.StyleId);
					}
				}
				else if (index == 14)
				{
					if (document.Styles.FixedIndex14HasStyle && document.Styles.FixedIndex14StyleName != null && document.Styles.FixedIndex14StyleName != string.Empty)
					{
						entry = styleSheet.CreateStyle(document.Styles.FixedIndex14StyleName, isCharacterStyle);
						entry.SetStyleDocId(style.StyleDocId);
						if (document.Styles.FixedIndex14StyleName != style.Name)
						{
							// When the slot-14 name differs from this style's name, decrementing i
							// makes the next iteration process the same style again, now at a
							// higher sheet count.
							i--;
						}
					}
					else
					{
						entry = ListOverrideHandle.Default;
						styleSheet.InsertStyleAt(14, entry);
						index = styleSheet.GetStyleCount();
						entry = styleSheet.CreateStyle(style.Name, isCharacterStyle);
						entry.SetStyleDocId(style.StyleDocId);
						entry.SetStyleId(style.StyleId);
					}
				}
				else
				{
					index = styleSheet.GetStyleCount();
					entry = styleSheet.CreateStyle(style.Name, isCharacterStyle);
					entry.SetStyleDocId(style.StyleDocId);
					entry.SetStyleId(style.StyleId);
				}
			}
			if (s != null)
			{
				WriteParagraphStyle((ChunkSink)A_0, s);
				BorderConverter.Write(entry.GetParagraphProperties(), s.ParagraphFormat, (Paragraph)null);
				entry.SetStyleId(s.StyleId);
			}
			// When the style's format has key 68 or holds a sprm under 19023, the sprm under 19023
			// is removed from the entry before export.
			if (style.CharacterFormat.HasKey(68) || (style.CharacterFormat.Sprms != null && style.CharacterFormat.Sprms[19023] != null))
			{
				entry.GetCharacterProperties().GetSprms().Remove(19023);
			}
			CharacterSprmHelper.ExportCharacterProperties(style.CharacterFormat, entry.GetCharacterProperties());
			entry.SetPrimaryStyle(style.IsPrimaryStyle);
			entry.SetSemiHidden(style.IsSemiHidden);
			entry.SetUnhideWhenUsed(style.UnhideWhenUsed);
			entry.SetTypeCode(style.TypeCode);
			if (style.TableStyleData != null && style.TypeCode == WordStyleType.TableStyle)
			{
				// The table style data is copied into a new array of the same length.
				entry.SetTableStyleData(new byte[style.TableStyleData.Length]);
				Buffer.BlockCopy(style.TableStyleData, 0, entry.GetTableStyleData(), 0, style.TableStyleData.Length);
			}
			// Only character styles are recorded in nameIndexes, and the first occurrence of a
			// name wins. The stored value is the index computed in this iteration.
			if (characterStyle != null && !nameIndexes.ContainsKey(style.Name))
			{
				nameIndexes.Add(style.Name, index);
			}
		}
		// The second pass runs only after every entry exists, so references to styles that come
		// later in the list still resolve. Base and next styles are looked up by name using the
		// style's own kind; link styles are looked up by style id.
		count = document.Styles.Count;
		for (int j = 0; j < count; j++)
		{
			style = document.Styles[j] as Style;
			if (string.IsNullOrEmpty(style.Name))
			{
				continue;
			}
			bool isCharacter = style.StyleType == StyleType.CharacterStyle;
			int styleIndex = styleSheet.IndexOfStyle(style.Name, isCharacter);
			if (style.BaseStyle != null)
			{
				int baseIndex = styleSheet.IndexOfStyle(style.BaseStyle.Name, isCharacter);
				styleSheet.GetStyle(styleIndex).SetBaseStyleIndex(baseIndex);
			}
			if (style.NextStyle != null)
			{
				int nextIndex = styleSheet.IndexOfStyle(style.NextStyle, isCharacter);
				styleSheet.GetStyle(styleIndex).SetNextStyleIndex(nextIndex);
			}
			if (!string.IsNullOrEmpty(style.LinkStyle))
			{
				int linkIndex = styleSheet.IndexOfStyleId(style.LinkStyle);
				styleSheet.GetStyle(styleIndex).SetLinkStyleIndex(linkIndex);
			}
		}
	}
}

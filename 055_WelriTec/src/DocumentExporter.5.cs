/*
 * Writes single document items (breaks, symbols, text boxes, field marks, comments, footnotes,
 * watermarks, OLE objects, paragraphs and table rows) into the writer returned by CurrentNode().
 * Many methods first push formatting onto that writer's character or paragraph properties and then
 * append a chunk, so the formatting set beforehand goes with the chunk. Fields are tracked on
 * fieldStack: WriteFieldMark handles separators and end marks, and EndField pops the field it
 * closes. Lists such as Footnotes(), Comments(), OleObjects() and Pictures() collect items during
 * the pass, and WriteListStyles stores positions into Pictures() on list levels.
 */
using System.Collections;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal sealed partial class DocumentExporter
{
	private void WriteBreak(Break breakItem, Paragraph paragraph)
	{
		// Applied before any branch so that every kind of break carries the run's character
		// formatting.
		CharacterFormatter.Apply(breakItem.TextRange.CharacterFormat, CurrentNode().CharacterProperties());
		// Column breaks go straight to chunkWriter rather than to CurrentNode().
		if (breakItem.BreakType == BreakType.ColumnBreak)
		{
			((WordWriterBase)chunkWriter).AppendChunk(WordChunkType.ColumnBreak);
			return;
		}
		if (breakItem.BreakType == BreakType.PageBreak)
		{
			// A page break is only written when the current node is a ChunkWriter. In any other
			// context it is dropped.
			if (CurrentNode() is ChunkWriter)
			{
				ParagraphFormatter.Apply(CurrentNode().ParagraphProperties(), paragraph.Format, paragraph);
				(CurrentNode() as ChunkWriter).BreakPage();
			}
			return;
		}
		if (breakItem.IsCrBreak)
		{
			CurrentNode().AppendChar('\r');
			return;
		}
		// A clear type other than None is stored under sprm 10361. An existing entry is updated in
		// place so the key is never added twice.
		if (breakItem.ClearType != BreakClearType.None)
		{
			SprmEntry entry = CurrentNode().CharacterProperties().GetSprms().Find(10361);
			if (entry == null)
			{
				CurrentNode().CharacterProperties().GetSprms().Add(10361, (byte)breakItem.ClearType);
			}
			else
			{
				entry.SetByteValue((byte)breakItem.ClearType);
			}
		}
		CurrentNode().AppendChunk(WordChunkType.LineBreak);
	}

	private void WriteSymbol(Symbol symbol)
	{
		// The font must be in the writer's font list before FontIndex is asked for its index
		// below.
		if (CurrentNode().CharacterProperties().FontNames().IndexOf(symbol.FontName) == -1)
		{
			CurrentNode().CharacterProperties().FontNames().Add(symbol.FontName);
		}
		WriteBookmark(symbol.CharacterFormat.CharStyleName, false);
		CharacterFormatter.Apply(symbol.CharacterFormat, CurrentNode().CharacterProperties());
		SymbolInfo info = new SymbolInfo();
		info.SetCharacterCode(symbol.CharacterCode);
		info.SetExtendedCode(symbol.CharCodeExt);
		// The font index is narrowed to short for SymbolInfo.
		info.SetFontIndex((short)CurrentNode().Resources().FontIndex(symbol.FontName));
		CurrentNode().CharacterProperties().SetSymbol(info);
		CurrentNode().AppendChunk(WordChunkType.Symbol);
	}

	private void WriteTextBox(TextBox textBox)
	{
		TextBoxFormat format = textBox.Format;
		// Marks the box as a header text box when the current node is a ChunkWriterBase.
		// Registration happens before PrepareForExport, and the shape id is taken from
		// RegisterTextBox afterwards.
		format.IsHeaderTextBox = CurrentNode() is ChunkWriterBase;
		RegisterParagraphBase(textBox);
		textBox.PrepareForExport();
		textBox.Spid = CurrentNode().RegisterTextBox(textBox.Format);
		AddTextBox(textBox);
	}

	private void AddTextBox(TextBox textBox)
	{
		// Chooses the list by currentContext, not by CurrentNode().
		if (currentContext is ChunkWriterBase)
		{
			TextBoxes().Add(textBox);
			return;
		}
		ShapeTextBoxes().Add(textBox);
	}

	private void RegisterParagraphBase(ParagraphBase item)
	{
		if (item.NeedsRegistration)
		{
			document.RegisterParagraphItem(document, item);
		}
	}

	private void WriteFieldMark(FieldMark mark)
	{
		// For an index-entry field, the mark only pops the field. No separator or end chunk is
		// written for it.
		if (PeekField() != null && PeekField().Type == FieldType.FieldIndexEntry)
		{
			fieldStack.Pop();
			return;
		}
		if (mark.Type == FieldMarkType.FieldEnd)
		{
			if (PeekField() is TextFormField)
			{
				// A text form field in a non-RTF document whose range has fewer than 3 items gets
				// its text written before the end mark.
				if (PeekField().Document.DetectedFormatType != FileFormat.Rtf && PeekField().Range.Count < 3)
				{
					WriteFormFieldText();
				}
			}
			else if (PeekField() != null && PeekField().Type == FieldType.FieldDocVariable && mark.PreviousSibling is Field && document.IsUpdateFields)
			{
				// The special flag is turned on only while the separator is written, and then its
				// previous value is restored.
				bool special = CurrentNode().CharacterProperties().IsSpecial();
				CurrentNode().CharacterProperties().SetSpecial(true);
				WriteFieldContent();
				CurrentNode().CharacterProperties().SetSpecial(special);
			}
		}
		// Form fields use the field's own formatting for the mark instead of the mark's
		// formatting.
		CharacterFormat format = (PeekField() is FormField) ? PeekField().CharacterFormat : mark.CharacterFormat;
		CharacterFormatter.Apply(format, CurrentNode().CharacterProperties());
		// A separator writes the field content and keeps the field on the stack. Only an end mark
		// reaches EndField.
		if (mark.Type == FieldMarkType.FieldSeparator)
		{
			WriteFieldContent();
			return;
		}
		EndField();
	}

	private void WriteFieldContent()
	{
		Field field = PeekField();
		if (field != null)
		{
			if (field.Type == FieldType.FieldEmbed || field.Type == FieldType.FieldLink)
			{
				ProcessOleField(field);
			}
			else if (field.Type == FieldType.FieldOCX)
			{
				CurrentNode().CharacterProperties().SetPictureLocation((field as ControlField).StoragePicLocation);
			}
		}
		// The separator is written even when no field is open.
		CurrentNode().WriteFieldSeparator();
	}

	private void EndField()
	{
		// The writer may suppress the end chunk, but the field is still popped.
		if (!CurrentNode().SkipFieldEnd())
		{
			CurrentNode().AppendChunk(WordChunkType.FieldEndMark);
		}
		// The count check means an end mark with no open field pops nothing.
		if (fieldStack.Count > 0)
		{
			fieldStack.Pop();
		}
	}

	private void WriteFormFieldText()
	{
		// Callers reach this only after checking that the top field is a TextFormField.
		TextFormField textFormField = PeekField() as TextFormField;
		CharacterFormatter.Apply(textFormField.TextRange.CharacterFormat, CurrentNode().CharacterProperties());
		WriteText(textFormField.TextRange.Text, textFormField.TextRange.SafeText);
	}

	private void WriteComment(Comment comment)
	{
		// Comments that carry their own items write a body. Others only resolve bookmark offsets.
		// Both kinds are then listed and their format is written.
		if (comment.AppendItems)
		{
			WriteCommentBody(comment);
		}
		else
		{
			SetCommentBookmarkOffsets(comment);
		}
		Comments().Add(comment);
		CommentFormat format = comment.Format;
		(CurrentNode() as ChunkWriter).WriteCommentFormat(format);
	}

	private void WriteFootnote(Footnote footnote)
	{
		footnote.PrepareForExport();
		// The type decides which list the note goes to: footnotes or endnotes.
		if (footnote.FootnoteType == FootnoteType.Footnote)
		{
			Footnotes().Add(footnote);
		}
		else
		{
			Endnotes().Add(footnote);
		}
		WriteBookmark(footnote.MarkerCharacterFormat.CharStyleName, false);
		CharacterFormatter.Apply(footnote.MarkerCharacterFormat, CurrentNode().CharacterProperties());
		(CurrentNode() as ChunkWriter).WriteFootnoteReference(footnote);
	}

	private void WriteWatermark(WatermarkBase watermark)
	{
		System.Drawing.SizeF pageSize = document.LastSection.PageSetup.PageSize;
		MarginsF margins = document.LastSection.PageSetup.Margins;
		// The usable width is the last section's page width minus its left and right margins, for
		// example 612 - 72 - 72 = 468.
		float width = pageSize.Width - margins.Left - margins.Right;
		CurrentNode().WriteWatermark(watermark, DefaultOptions(), width);
	}

	private void WriteTableOfContent(TableOfContent tableOfContent)
	{
		tableOfContent.UpdateTocField();
		ProcessField(tableOfContent.TOCField);
	}

	private void BeginField(string fieldCode)
	{
		CurrentNode().CharacterProperties().SetSpecial(true);
		// Field vanish is set only when sprm 2050 is not already present.
		if (!CurrentNode().CharacterProperties().HasSprm(2050))
		{
			CurrentNode().CharacterProperties().SetFieldVanish(true);
		}
		CurrentNode().AppendChunk(WordChunkType.FieldBeginMark);
		CurrentNode().WriteFieldCode(fieldCode);
		// Special is cleared after the code so that later text is not marked special.
		CurrentNode().CharacterProperties().SetSpecial(false);
	}

	private void RegisterCommentMark(CommentMark commentMark)
	{
		// DictionaryEntry is a struct, so every change below must be stored back into the
		// dictionary.
		DictionaryEntry value = default(DictionaryEntry);
		if (commentMark.Type == CommentMarkType.CommentStart)
		{
			if (CurrentNode() is ChunkWriter)
			{
				// A start mark records (start offset, 0). If the node is neither writer type, the
				// default entry is stored instead.
				value = new DictionaryEntry((CurrentNode() as ChunkWriter).CurrentOffset(), 0);
			}
			else if (CurrentNode() is CommentContext)
			{
				value = new DictionaryEntry((CurrentNode() as CommentContext).CurrentOffset(), 0);
			}
			// For a repeated id, the first start wins.
			if (!EntriesById().ContainsKey(commentMark.CommentId))
			{
				EntriesById().Add(commentMark.CommentId, value);
			}
			return;
		}
		// An end mark replaces Value with the current offset. An end mark with no recorded start
		// is ignored.
		if (EntriesById().ContainsKey(commentMark.CommentId))
		{
			value = EntriesById()[commentMark.CommentId];
			value.Value = (CurrentNode() as ChunkWriter).CurrentOffset();
			EntriesById()[commentMark.CommentId] = value;
		}
	}

	private void WriteOleObject(DocOleObject oleObject)
	{
		int num = 4;
		Field field = oleObject.Field;
		// The field value is rebuilt from the object type each time the object is written.
		field.m_fieldValue = string.Empty;
		if (!string.IsNullOrEmpty(oleObject.ObjectType))
		{
			field.m_fieldValue += oleObject.ObjectType;
		}
		if (field.Type == FieldType.FieldLink)
		{
			field.m_fieldValue = field.m_fieldValue + ColumnCollection.b("", num) + oleObject.LinkPath.Replace(ColumnCollection.b("", num), ColumnCollection.b("", num)) + ColumnCollection.b("", num);
		}
		else
		{
			// Only embedded objects are added to OleObjects(). Linked objects are carried by the
			// field value alone.
			OleObjects().Add(oleObject);
		}
		ProcessField(field);
	}

	private void WriteListStyles()
	{
		IEnumerator enumerator = document.ListStyles.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ListStyle listStyle = (ListStyle)enumerator.Current;
				// A null style or null Levels ends the whole loop, not just this style.
				if (listStyle == null || listStyle.Levels == null)
				{
					return;
				}
				int i = 0;
				for (int count = listStyle.Levels.Count; i < count; i++)
				{
					ListLevel listLevel = listStyle.Levels[i];
					if (listLevel == null || listLevel.PicBullet == null)
					{
						continue;
					}
					Pictures().Add(listLevel.PicBullet);
					// The index is the position just added. With 3 pictures already listed, the
					// bullet gets index 3.
					int index = Pictures().Count - 1;
					listLevel.CharacterFormat.ListPictureIndex = index;
					listLevel.CharacterFormat.ListHasPicture = true;
				}
			}
		}
		finally
		{
			// Disposes the enumerator the way a foreach would.
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	private void WriteListFormat(ListFormat listFormat)
	{
	}

	private void WriteParagraph(IParagraph paragraph)
	{
		// Order matters here: list, paragraph format, then the mark's character format, then
		// style.
		ApplyList(paragraph.ListFormat, CurrentNode() as WordWriterBase);
		ParagraphFormatter.Apply(CurrentNode().ParagraphProperties(), paragraph.Format, paragraph as Paragraph);
		// Clears the paragraph mark properties so the previous paragraph's mark formatting does
		// not carry over.
		CurrentNode().ParagraphMarkProperties().GetSprms().Clear();
		WriteBookmark(paragraph.BreakCharacterFormat.CharStyleName, true);
		CharacterFormatter.Apply(paragraph.BreakCharacterFormat, CurrentNode().ParagraphMarkProperties());
		ApplyParagraphStyle(CurrentNode(), paragraph);
	}

	private void ApplyParagraphStyle(ContentWriter writer, IParagraph paragraph)
	{
		string styleName = paragraph.StyleName;
		if (string.IsNullOrEmpty(styleName))
		{
			// An empty style name resets the index to 0. An unknown name (-1) leaves the current
			// index unchanged.
			writer.SetStyleIndex(0);
			return;
		}
		int styleIndex = writer.Resources().StyleIndex(styleName, false);
		if (styleIndex > -1)
		{
			writer.SetStyleIndex(styleIndex);
		}
	}

	private void WriteTableRow(ContentWriter writer, TableRow row, ITable table, bool useDescriptor)
	{
		CellProperties2 cellProperties = null;
		// With useDescriptor the stored RowDescriptor is reused. Otherwise new cell properties are
		// built from the writer and the row.
		if (useDescriptor)
		{
			cellProperties = row.RowFormat.RowDescriptor;
		}
		else
		{
			row.RowFormat.PrepareDescriptor();
			cellProperties = (writer as WordWriterBase).ChunkPositionAt(row.Cells.Count);
			TableFormatter.Apply(cellProperties, row);
			TableFormatter.Apply(cellProperties, row, currentSection);
		}
		if (table is Table)
		{
			Table ownerTable = table as Table;
			cellProperties.SetWidthType(ownerTable.PreferredTableWidth.WidthType());
			switch (ownerTable.PreferredTableWidth.WidthType())
			{
			case FtsWidth.None:
			case FtsWidth.Auto:
				cellProperties.SetAutoWidth(true);
				cellProperties.SetPreferredWidth((short)0);
				break;
			case FtsWidth.Percentage:
				// Percentages are scaled by 50 and narrowed to short, so 100 becomes 5000.
				cellProperties.SetPreferredWidth((short)(ownerTable.PreferredTableWidth.WidthValue() * 50f));
				break;
			case FtsWidth.Point:
				cellProperties.SetPreferredWidth((short)ownerTable.PreferredTableWidth.WidthValue());
				break;
			}
		}
		RowFormat rowFormat = row.RowFormat.Borders.NoBorder ? table.TableFormat : row.RowFormat;
		// Cell spacing is scaled by 20 and truncated, so 1.5 becomes 30. A row without borders
		// takes its spacing from the table format.
		cellProperties.SetCellSpacing((int)(rowFormat.CellSpacingEx * 20f));
		TableFormatState state = (writer as WordWriterBase).CreateTextChunk();
		WriteRowProperties(writer.ParagraphProperties(), row.RowFormat);
		// The Docx table format replaces the row format only when the row has no borders.
		if (table is Table && rowFormat.Borders.NoBorder && (table as Table).DocxTableFormat.HasFormat)
		{
			rowFormat = (table as Table).DocxTableFormat.Format;
		}
		TableFormatter.Apply(state, rowFormat);
		writer.ParagraphProperties().ApplyTableState(state);
		writer.ParagraphProperties().SetTableState(state);
		writer.ParagraphProperties().SetCellProperties(cellProperties);
		// Revision flags are copied to the row's character format before it is applied below.
		if (row.IsDeleteRevision)
		{
			row.CharacterFormat.IsDeleteRevision = true;
		}
		if (row.IsInsertRevision)
		{
			row.CharacterFormat.IsInsertRevision = true;
		}
		ParagraphFormatter.Apply(writer.ParagraphProperties(), row);
		CharacterFormatter.Apply(row.CharacterFormat, writer.CharacterProperties());
	}

	private void WriteRowProperties(PropertyContainer properties, RowFormat rowFormat)
	{
		// Only the sprm 29801 entry is copied into the row sprms.
		if (rowFormat.Sprms != null && rowFormat.Sprms.Contains(29801))
		{
			properties.RowSprms().AddEntry(rowFormat.Sprms.Find(29801));
		}
	}
}

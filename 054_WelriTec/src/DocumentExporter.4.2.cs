/*
 * Translates document model items (body regions, pictures, shapes, bookmarks, breaks, symbols,
 * text boxes, fields, comments, footnotes, watermarks and tables of contents) into chunks and
 * property records through Context(), writer and chunkTarget. Text boxes go to HeaderTextBoxes()
 * when the target is a ChunkWriterBase and to TextBoxes() otherwise. Fields are tracked on
 * fieldStack: a separator mark calls WriteField, and other marks end in WriteFieldEnd, which pops
 * the stack. Bookmark renaming shares bookmarkCounter between start and end handlers. Comment
 * marks record character offsets in Bookmarks().
 */
using System.Collections;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Core;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal sealed partial class DocExporter
{
	#region Handlers

	/// <summary>
	/// Wraps the body in a new text box and strips bookmark marks lacking the prefix from
	/// paragraphs directly in the body. Nested regions are not visited. It then assigns the shape
	/// and text box ids, routes the box, and stores the text box id in property 267 of the shape
	/// record.
	/// </summary>
	private void WriteBodyItems(Body body, int spid)
	{
		TextBox textBox = new TextBox(document);
		textBox.SetBody(body);
		int i = 0;
		int count = body.Items.Count;
		for (; i < count; i++)
		{
			BodyRegion region = body.Items[i];
			if (region is Paragraph)
			{
				Paragraph paragraph = region as Paragraph;
				int c = 0;
				int s = paragraph.Items.Count;
				for (; c < s; c++)
				{
					ParagraphBase item = paragraph.Items[c];
					// Only bookmarks whose names lack the prefix are removed; prefixed ones stay
					// in the paragraph.
					if ((item is BookmarkStart && !(item as BookmarkStart).Name.StartsWith(ClipboardData.Decode("‾―‮″‘‾⁚‵⁤⁞⁪‣⁤", 3)))
						|| (item is BookmarkEnd && !(item as BookmarkEnd).Name.StartsWith(ClipboardData.Decode("‾―‮″‘‾⁚‵⁤⁞⁪‣⁤", 3))))
					{
						paragraph.Items.Remove(item);
						// Stepping both back keeps the index on the item that slid into the
						// removed slot. For example, removing index 2 of 5 makes the old index 3
						// the new 2 and the count 4.
						c--;
						s--;
					}
				}
			}
		}
		textBox.Format.TextBoxShapeID = spid;
		textBox.Format.TextBoxIdentificator = (Context() as ChunkWriter).NextTextBoxId();
		RouteTextBox(textBox);
		ShapeRecordBuilder shape = Context().Shapes().GetShape(spid) as ShapeRecordBuilder;
		// With no shape record the text box is still routed; only the property link is skipped.
		if (shape == null)
		{
			return;
		}
		// An existing FlaggedRecord under 267 is updated in place; otherwise a new entry is
		// appended.
		if (shape.GetShapeProperties().GetProperties().ContainsKey(267) && shape.GetShapeProperties().GetProperties()[267] is FlaggedRecord)
		{
			(shape.GetShapeProperties().GetProperties()[267] as FlaggedRecord).FlagValue((uint)textBox.Format.TextBoxIdentificator);
			return;
		}
		shape.GetShapeProperties().GetProperties().AddEntry(new FlaggedRecord(267, false, (uint)textBox.Format.TextBoxIdentificator));
	}

	/// <summary>
	/// Falls back to Context().InsertPicture when the container is missing, the blip is linked, a
	/// metafile holds a BlipImageRecord, or the document preserves picture records. Otherwise it
	/// rebuilds the picture options and saves the image through the ChunkWriter.
	/// </summary>
	private void WritePicture(DocPicture picture, int width, int height)
	{
		WriteParagraphBase(picture);
		CharacterSprmHelper.ExportCharacterProperties(picture.CharacterFormat, Context().Target());
		// The short-circuit order lets the GetPicture() checks run only after the container and
		// shape record are known to be non-null.
		if (picture.PictureShape.GetContainer() == null
			|| picture.PictureShape.GetContainer().GetShapeRecord() == null
			|| picture.PictureShape.GetContainer().GetPicture().Blip().IsLinked()
			|| (picture.IsMetaFile && picture.PictureShape.GetContainer().GetPicture().Blip() is BlipImageRecord)
			|| picture.Document.PreservePictureRecords)
		{
			Context().InsertPicture(picture, width, height);
			return;
		}
		picture.PictureShape.GetContainer().EnsurePictureFrame();
		PictureFormat e = new PictureFormat();
		e.SetPictureName(picture.AlternativeText);
		e.SetOutlineColor(picture.Chromakey);
		e.SetCropBottom(picture.CropFromBottom);
		e.SetCropLeft(picture.CropFromLeft);
		e.SetCropTop(picture.CropFromRight);
		e.SetCropRight(picture.CropFromTop);
		e.SetScaleY(picture.WrapDistanceBottom);
		e.SetHorizontalSpacing(picture.WrapDistanceLeft);
		e.SetVerticalSpacing(picture.WrapDistanceRight);
		e.SetScaleX(picture.WrapDistanceTop);
		picture.PictureShape.GetContainer().ApplyPictureOptions(e);
		// Dimensions are set on the descriptor before the image is saved, together with both scale
		// factors.
		picture.PictureShape.GetDescriptor().SetDimensions(width, height, picture.HeightScale, picture.WidthScale);
		(chunkTarget as ChunkWriter).SaveImage(picture.PictureShape);
	}

	/// <summary>
	/// Picture shapes are saved as images; any other shape is saved as a shape and its auto-shape
	/// text boxes are collected.
	/// </summary>
	private void WriteFormattedItem(ShapeObject item)
	{
		WriteParagraphBase(item);
		CharacterSprmHelper.ExportCharacterProperties(item.CharacterFormat, Context().Target());
		if (item is IPictureShape)
		{
			(chunkTarget as ChunkWriter).SaveImage(item as IPictureShape);
		}
		else
		{
			(chunkTarget as ChunkWriter).SaveShape(item);
			CollectTextBoxes(item);
		}
	}

	/// <summary>
	/// Applies the same header/body routing as RouteTextBox to each entry of
	/// AutoShapeTextCollection; entries are cast with as, so a non-TextBox entry is added as null.
	/// </summary>
	private void CollectTextBoxes(ShapeObject item)
	{
		if (chunkTarget is ChunkWriterBase)
		{
			int a = 0;
			int b = item.AutoShapeTextCollection.Count;
			for (; a < b; a++)
			{
				HeaderTextBoxes().Add(item.AutoShapeTextCollection[a] as TextBox);
			}
			return;
		}
		int c = 0;
		int d = item.AutoShapeTextCollection.Count;
		for (; c < d; c++)
		{
			TextBoxes().Add(item.AutoShapeTextCollection[c] as TextBox);
		}
	}

	/// <summary>
	/// Only a WordDocumentWriter context handles sections. The first call just stores the section;
	/// each later call first serializes the new section's layout into CustomProps() and writes a
	/// SectionEnd chunk. Three sections therefore produce two SectionEnd chunks here.
	/// </summary>
	private void WriteSection(ISection newSection)
	{
		if (!(Context() is WordDocumentWriter))
		{
			return;
		}
		if (sectionCount != 0)
		{
			SectionCodec.SerializeSectionLayout(writer.CustomProps(), newSection as Section);
			writer.WriteChunk(WordChunkType.SectionEnd);
		}
		section = newSection;
		sectionCount++;
	}

	/// <summary>
	/// A prefixed name is replaced by prefix plus bookmarkCounter. The counter is advanced only in
	/// WriteBookmarkEnd, so a start renamed here uses the same counter value as the next renamed
	/// end.
	/// </summary>
	private void WriteBookmarkStart(BookmarkStart bookmarkStart)
	{
		if (bookmarkStart.Name.StartsWith(ClipboardData.Decode("", 13)))
		{
			bookmarkStart.SetName(string.Concat(ClipboardData.Decode("", 13), bookmarkCounter));
		}
		writer.SaveBookmarkStart(bookmarkStart.Name, bookmarkStart);
		// Only bookmarks with both column bounds set are remembered, for the cell-group check in
		// WriteBookmarkEnd.
		if (bookmarkStart.ColumnFirst >= 0 && bookmarkStart.ColumnLast >= 0)
		{
			bookmarkNames.Add(bookmarkStart.Name);
		}
	}

	private void WriteBookmarkEnd(BookmarkEnd bookmarkEnd)
	{
		// Incrementing here after renaming gives the next start/end pair a fresh number, e.g.
		// counter 4 becomes 5.
		if (bookmarkEnd.Name.StartsWith(ClipboardData.Decode("", 16)))
		{
			bookmarkEnd.SetName(string.Concat(ClipboardData.Decode("", 16), bookmarkCounter));
			bookmarkCounter++;
		}
		// A cell-group end whose name was recorded at its start is kept in associatedStrings
		// instead of being removed from the writer.
		if (bookmarkEnd.IsCellGroupBkmk && bookmarkNames.Contains(bookmarkEnd.Name))
		{
			associatedStrings.Add(bookmarkEnd.Name);
			return;
		}
		writer.RemoveBookmark(bookmarkEnd.Name);
	}

	/// <summary>
	/// Character properties are exported first for every break type. A column break writes a chunk.
	/// A page break only flushes paragraph properties and closes a WordDocumentWriter, emitting
	/// nothing elsewhere. A CR break inserts a carriage return, and anything else becomes a line
	/// break chunk.
	/// </summary>
	private void WriteBreak(Break breakItem, Paragraph paragraph)
	{
		CharacterSprmHelper.ExportCharacterProperties(breakItem.TextRange.CharacterFormat, Context().Target());
		if (breakItem.BreakType == BreakType.ColumnBreak)
		{
			writer.WriteChunk(WordChunkType.ColumnBreak);
			return;
		}
		if (breakItem.BreakType == BreakType.PageBreak)
		{
			if (Context() is WordDocumentWriter)
			{
				SprmWriter.WriteParagraphProperties(Context().GetFormat(), paragraph.Format, paragraph);
				(Context() as WordDocumentWriter).Close();
			}
			return;
		}
		if (breakItem.IsCrBreak)
		{
			Context().InsertChar('\r');
			return;
		}
		Context().InsertChunk(WordChunkType.LineBreak);
	}

	/// <summary>
	/// The font is registered on the target and its index is looked up in the pieces. The header
	/// then carries the character code, extended code and font index for the Symbol chunk.
	/// </summary>
	private void WriteSymbol(Symbol symbol)
	{
		Context().Target().AddFont(symbol.FontName);
		WriteBookmark(symbol.CharacterFormat.CharStyleName, false);
		CharacterSprmHelper.ExportCharacterProperties(symbol.CharacterFormat, Context().Target());
		FrameHeader header = new FrameHeader();
		header.Flags = symbol.CharacterCode;
		header.Mode = symbol.CharCodeExt;
		header.Identifier = (short)Context().GetPieces().GetNameIndex(symbol.FontName);
		Context().Target().SetSymbol(header);
		Context().InsertChunk(WordChunkType.Symbol);
	}

	/// <summary>
	/// IsHeaderTextBox tests Context(), while RouteTextBox tests chunkTarget. The shape id returned
	/// by InsertTextBox is stored on the format before routing.
	/// </summary>
	private void WriteTextBox(TextBox textBox)
	{
		TextBoxFormat format = textBox.Format;
		format.IsHeaderTextBox = Context() is ChunkWriterBase;
		WriteParagraphBase(textBox);
		new ShapeState();
		textBox.Format.TextBoxShapeID = Context().InsertTextBox(textBox.Format);
		RouteTextBox(textBox);
	}

	private void RouteTextBox(TextBox textBox)
	{
		if (chunkTarget is ChunkWriterBase)
		{
			HeaderTextBoxes().Add(textBox);
			return;
		}
		TextBoxes().Add(textBox);
	}

	private void WriteParagraphBase(ParagraphBase item)
	{
		if (item.IsAddDocCollEle)
		{
			document.AddToCollection(document, (IParagraphBase)item);
		}
	}

	/// <summary>
	/// While the current field is an index entry, every mark just pops the stack and writes
	/// nothing.
	/// </summary>
	private void WriteFieldMark(FieldMark mark)
	{
		if (CurrentField() != null && CurrentField().Type == FieldType.FieldIndexEntry)
		{
			fieldStack.Pop();
			return;
		}
		if (mark.Type == FieldMarkType.FieldEnd)
		{
			if (CurrentField() is TextFormField)
			{
				// Short text form fields from non-RTF documents get their result text written
				// explicitly at the end mark.
				if (CurrentField().Document.DetectedFormatType != FileFormat.Rtf && CurrentField().Range.Count < 3)
				{
					WriteFormField();
				}
			}
			else if (CurrentField() != null && CurrentField().Type == FieldType.FieldDocVariable
				&& mark.PreviousSibling is Field && document.IsUpdateFields)
			{
				// Visible is saved and restored so the forced field output leaves the target state
				// as it was.
				bool isSpecial = Context().Target().Visible;
				Context().Target().Visible = true;
				WriteField();
				Context().Target().Visible = isSpecial;
			}
		}
		CharacterFormat characterFormat;
		if (CurrentField() is FormField)
		{
			characterFormat = CurrentField().CharacterFormat;
		}
		else
		{
			characterFormat = mark.CharacterFormat;
		}
		CharacterSprmHelper.ExportCharacterProperties(characterFormat, Context().Target());
		// Separator marks go to WriteField. Every other mark type, including the DocVariable case
		// above, finishes with WriteFieldEnd.
		if (mark.Type == FieldMarkType.FieldSeparator)
		{
			WriteField();
			return;
		}
		WriteFieldEnd();
	}

	/// <summary>
	/// Embed and link fields get OLE processing, and OCX fields pass their storage location as the
	/// ordinal. The context is cleared in every case, even with no current field.
	/// </summary>
	private void WriteField()
	{
		if (CurrentField() != null)
		{
			if (CurrentField().Type == FieldType.FieldEmbed || CurrentField().Type == FieldType.FieldLink)
			{
				ProcessOleField(CurrentField());
			}
			else if (CurrentField().Type == FieldType.FieldOCX)
			{
				Context().Target().Ordinal = (CurrentField() as ControlField).StoragePicLocation;
			}
		}
		Context().Clear();
	}

	private void WriteFieldEnd()
	{
		if (!Context().IsEmpty())
		{
			Context().InsertChunk(WordChunkType.FieldEndMark);
		}
		// Popping only when the stack is non-empty lets an unmatched end mark pass without error.
		if (fieldStack.Count > 0)
		{
			fieldStack.Pop();
		}
	}

	/// <summary>
	/// Assumes the current field is a TextFormField, as checked by its caller in WriteFieldMark.
	/// </summary>
	private void WriteFormField()
	{
		TextFormField formField = CurrentField() as TextFormField;
		CharacterSprmHelper.ExportCharacterProperties(formField.TextRange.CharacterFormat, Context().Target());
		WriteText(formField.TextRange.Text, formField.TextRange.SafeText);
	}

	private void WriteComment2(Comment comment)
	{
		if (comment.AppendItems)
		{
			WriteComment(comment);
		}
		else
		{
			WriteCommentBookmark(comment);
		}
		Comments().Add(comment);
		CommentFormat format = comment.Format;
		(Context() as WordDocumentWriter).WriteComment(format);
	}

	/// <summary>
	/// Prepare runs before the note is filed under footnotes or endnotes by type and its marker
	/// formatting is written.
	/// </summary>
	private void WriteFootnote(Footnote footnote)
	{
		footnote.Prepare();
		if (footnote.FootnoteType == FootnoteType.Footnote)
		{
			Footnotes().Add(footnote);
		}
		else
		{
			Endnotes().Add(footnote);
		}
		WriteBookmark(footnote.MarkerCharacterFormat.CharStyleName, false);
		CharacterSprmHelper.ExportCharacterProperties(footnote.MarkerCharacterFormat, Context().Target());
		(Context() as WordDocumentWriter).WriteFootnote(footnote);
	}

	private void WriteWatermark(WatermarkBase watermark)
	{
		SizeF pageSize = document.LastSection.PageSetup.PageSize;
		MarginsF margins = document.LastSection.PageSetup.Margins;
		// Usable width is the last section's page width minus both side margins, e.g. 612 - 72 -
		// 72 = 468.
		float width = pageSize.Width - margins.Left - margins.Right;
		Context().InsertWatermark(watermark, DefaultOptions(), width);
	}

	private void WriteTableOfContents(TableOfContent toc)
	{
		toc.Prepare();
		ProcessField(toc.TOCField);
	}
	#endregion

	#region Private methods

	/// <summary>
	/// The code text is inserted with Visible set to true and the flag is cleared afterwards.
	/// Distributed is set only when entry 2050 is absent.
	/// </summary>
	private void WriteFieldBegin(string code)
	{
		Context().Target().Visible = true;
		if (Context().Target().Entries[2050] == null)
		{
			Context().Target().Distributed = true;
		}
		Context().InsertChunk(WordChunkType.FieldBeginMark);
		Context().InsertText(code);
		Context().Target().Visible = false;
	}

	private void WriteCommentMark(CommentMark mark)
	{
		DictionaryEntry value = default(DictionaryEntry);
		if (mark.Type == CommentMarkType.CommentStart)
		{
			// The start offset is the key and 0 the placeholder value. Only the first start seen
			// for a comment id is kept.
			value = new DictionaryEntry((Context() as WordDocumentWriter).CurrentCharOffset(), 0);
			if (!Bookmarks().ContainsKey(mark.CommentId))
			{
				Bookmarks().Add(mark.CommentId, value);
			}
			return;
		}
		if (Bookmarks().ContainsKey(mark.CommentId))
		{
			value = Bookmarks()[mark.CommentId];
			// DictionaryEntry is a struct, so the updated copy must be written back. An end with
			// no recorded start is ignored.
			value.Value = (Context() as WordDocumentWriter).CurrentCharOffset();
			Bookmarks()[mark.CommentId] = value;
		}
	}

	private void WriteOleObject(DocOleObject oleObject)
	{
		Field field = oleObject.Field;
		// The field value is rebuilt from scratch as the object type. For link fields, the link
		// path follows, wrapped in a delimiter, with occurrences of that delimiter inside the path
		// replaced.
		field.m_fieldValue = string.Empty;
		if (!string.IsNullOrEmpty(oleObject.ObjectType))
		{
			field.m_fieldValue += oleObject.ObjectType;
		}
		if (field.Type == FieldType.FieldLink)
		{
			field.m_fieldValue = field.m_fieldValue + ClipboardData.Decode("‾―‮☴ⱘ", 15) + oleObject.LinkPath.Replace(ClipboardData.Decode("‾―‮☴ⱘ", 15), ClipboardData.Decode("‾―‮⁚ⱘ", 15)) + ClipboardData.Decode("‾―‮☴ⱘ", 15);
		}
		ProcessField(field);
	}

	#endregion
}

/*
 * Converts document model elements (text boxes, pictures, shapes, sections, bookmarks, breaks,
 * symbols, fields, comments and footnotes) into chunks and property records on whichever writer
 * GetActiveTarget returns. Each method first exports the element's character properties to that
 * target and then writes a chunk or hands the element to the target. Text boxes, footnotes,
 * endnotes and comments are only gathered here into lists, and text boxes go to a separate list
 * when the target is a HeaderPart. Fields are tracked on fieldStack: separator and end marks act
 * on the field at its top, and the end mark pops it. Bookmark names and comment positions are
 * collected in shared maps and counters for later steps.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Core;
using WelriTec.Formatting;
using WelriTec.Interface;

internal sealed partial class DocumentExporter
{
    #region private methods

    /// <summary>
    /// Cleans the body's paragraphs, registers the text box under the given shape id, then stores
    /// its new text box id in that shape's options record.
    /// </summary>
    void WriteBodyTextBoxes(
        WelriTec.Body textBoxs,
         int spid)
    {
        TextBox textBox = new TextBox(this.document);
        textBox.SetBody(textBoxs);
        foreach (var paragraph in textBoxs.Items)
        {
            if (paragraph is Paragraph)
            {
                var p = paragraph as Paragraph;
                for (int i = 0; i < p.Items.Count; i++)
                {
                    var pItem = p.Items[i];
                    // Bookmarks whose names lack the prefix from ConvertToStr are dropped;
                    // decrementing i after Remove keeps the next item, which moved into slot i,
                    // from being skipped.
                    if (pItem is BookmarkStart &&
                        !(pItem as BookmarkStart).Name.StartsWith(
                        Spire.CompoundFile.Doc.ClipboardData.ConvertToStr("", 1)))
                    {
                        p.Items.Remove(pItem);
                        i--;
                        continue;
                    }
                    // No continue is needed here because this is the last check in the loop body.
                    if (pItem is BookmarkEnd &&
                        !(pItem as BookmarkEnd).Name.StartsWith(
                        Spire.CompoundFile.Doc.ClipboardData.ConvertToStr("", 1)))
                    {
                        p.Items.Remove(pItem);
                        i--;
                    }
                }
            }
        }

        textBox.Spid = spid;
        // The identificator comes from the active target's shape id sequence, so it must be taken
        // before the text box is added and written into property 267.
        textBox.Format.TextBoxIdentificator =
            (GetActiveTarget() as PictureWriterBase).NextShapeId();
        AddTextBox(textBox);

        ShapeContainer escherRecord =
            GetActiveTarget().GetDrawings().FindContainer(spid) as ShapeContainer;
        // Without a drawing container for spid there is no options record to update; the text box
        // stays registered.
        if (escherRecord == null)
        {
            return;
        }
        // An existing flag item 267 is overwritten in place; otherwise a new one is appended, so
        // the record never holds two entries for 267.
        if (escherRecord.GetOptionsRecord().GetProperties().ContainsKey(267)
            && escherRecord.GetOptionsRecord().GetProperties()[267] is ItemFlags)
        {
            (escherRecord.GetOptionsRecord().GetProperties()[267] as ItemFlags)
                .SetValue((uint)textBox.Format.TextBoxIdentificator);
            return;
        }
        escherRecord.GetOptionsRecord().GetProperties().Add(
            new ItemFlags(267, false, (uint)textBox.Format.TextBoxIdentificator));
    }

    /// <summary>
    /// Either lets the target write the picture itself or prepares the picture's own shape
    /// container and adds it as a shape.
    /// </summary>
    void WritePicture(WelriTec.Fields.DocPicture pict, int spid, int drawAimType)
    {
        WriteParagraph((ParagraphBase)pict);
        CharacterSprmHelper.ExportCharacterProperties(pict.PictureCharacterFormat,
            GetActiveTarget().GetCharacterProperties());

        // With no container, no shape record or an empty image there is nothing to build a shape
        // from, so the target's own picture writer handles it.
        if (pict.PictureShape.GetShapeContainer() == null
            || pict.PictureShape.GetShapeContainer().GetShapeRecord() == null
            || pict.PictureShape.GetShapeContainer().GetImageBlip().GetImage().IsEmpty())
        {
            GetActiveTarget().WritePicture(pict, spid, drawAimType);
            return;
        }
        // Metafile pictures whose image is ImageData, and every picture while the document is
        // extracting, also take the target's own path.
        if ((pict.IsMetaFile &&
            pict.PictureShape.GetShapeContainer().GetImageBlip().GetImage() is ImageData)
            || pict.Document.IsExtract)
        {
            GetActiveTarget().WritePicture(pict, spid, drawAimType);
            return;
        }

        // Default shape properties are added before the picture-specific settings below are
        // written over them.
        pict.PictureShape.GetShapeContainer().AddDefaultShapeProperties();
        WatermarkSettings picFormat = new WatermarkSettings();
        picFormat.SourcePath(pict.AlternativeText);
        picFormat.Tint(pict.Chromakey);
        picFormat.Opacity(pict.CropFromBottom);
        picFormat.OffsetX(pict.CropFromLeft);
        picFormat.OffsetY(pict.CropFromRight);
        picFormat.Rotation(pict.CropFromTop);

        picFormat.MarginBottom(pict.WrapDistanceBottom);
        picFormat.MarginLeft(pict.WrapDistanceLeft);
        picFormat.MarginTop(pict.WrapDistanceRight);
        picFormat.MarginRight(pict.WrapDistanceTop);
        pict.PictureShape.GetShapeContainer().WritePictureProperties(picFormat);
        // Position uses the same spid and drawAimType the fallback path would receive, plus the
        // picture's height and width scale.
        pict.PictureShape.GetShapeLayout().SetPosition(spid, drawAimType, pict.HeightScale, pict.WidthScale);

        (this.activeTarget as PictureWriterBase).AddShape(pict.PictureShape);
    }

    void WriteShape(ShapeItem shape)
    {
        // Writes any pending paragraph content and character properties before the shape itself is
        // queued.
        WriteParagraph((ParagraphBase)shape);
        CharacterSprmHelper.ExportCharacterProperties(shape.GetCharFormat(),
            GetActiveTarget().GetCharacterProperties());
        // Field separator nodes are added through their own overload and contribute no text boxes.
        if (shape is FieldSeparatorNode)
        {
            (this.activeTarget as PictureWriterBase).AddShape(shape as FieldSeparatorNode);
            return;
        }
        (this.activeTarget as PictureWriterBase).AddShape(shape);
        CollectTextBoxes(shape);
    }

    /// <summary>
    /// Text boxes of shapes in a header part go to the header list; all others go to the main list,
    /// matching AddTextBox.
    /// </summary>
    void CollectTextBoxes(ShapeItem shape)
    {
        if (this.activeTarget is HeaderPart)
        {
            for (int i = 0; i < shape.GetTextBoxes().Count; i++)
            {
                GetTextBocydaRel().Add(shape.GetTextBoxes()[i] as TextBox);
            }
            return;
        }
        for (int i = 0; i < shape.GetTextBoxes().Count; i++)
        {
            GetTextBoxes().Add(shape.GetTextBoxes()[i] as TextBox);
        }
    }

    /// <summary>
    /// Only the main DocumentWriter emits section ends; for other targets the call does nothing and
    /// progress is not advanced.
    /// </summary>
    private void WriteSection(WelriTec.Interface.ISection section)
    {
        if (!(GetActiveTarget() is DocumentWriter))
        {
            return;
        }
        // progress counts sections seen, so the first section writes no end mark; each later one
        // applies its format and closes the previous section. Example: three sections produce two
        // SectionEnd chunks, the third being closed elsewhere.
        if (this.progress != 0)
        {
            //Copy section format to new section
            HeaderFooterPropagator.ApplySectionFormat(ChunkWriter.State(), section as WelriTec.Section);
            ChunkWriter.WriteChunk(WordChunkType.SectionEnd);
        }
        this.currentSection = section;
        ++progress;
    }

    private void WriteBookmarkStart(WelriTec.BookmarkStart ps)
    {
        int clipboardConstChar = 12;
        // Names with this prefix are rewritten as prefix plus bookmarkCounter, giving each
        // prefixed bookmark a distinct name.
        if (ps.Name.StartsWith(
             Spire.CompoundFile.Doc.ClipboardData.ConvertToStr("", clipboardConstChar)))
        {
            ps.SetName(Spire.CompoundFile.Doc.ClipboardData.ConvertToStr(
                "", clipboardConstChar) + bookmarkCounter);
        }

        // The start is written even when its columns are negative; such bookmarks are just not
        // recorded in bookmarkNames.
        ChunkWriter.WriteBookmarkStart(ps.Name, ps);
        if (ps.ColumnFirst < 0 || ps.ColumnLast < 0)
        {
            return;
        }
        this.bookmarkNames.Add(ps.Name);
    }

    private void WriteBookmarkEnd(WelriTec.BookmarkEnd ps)
    {
        // bookmarkCounter rises only here, so a start and its following end share a number.
        // Example: with the counter at 4, the start becomes its prefix plus "4", the end its
        // prefix plus "4", and the counter becomes 5.
        int clipboardConstChar = 15;
        if (ps.Name.StartsWith(
            Spire.CompoundFile.Doc.ClipboardData.ConvertToStr("",
            clipboardConstChar)))
        {
            ps.SetName(Spire.CompoundFile.Doc.ClipboardData.ConvertToStr("",
                clipboardConstChar)
                + bookmarkCounter);
            bookmarkCounter++;
        }
        // A cell-group end whose start was recorded with valid columns is deferred into
        // bookmarkNames2 instead of being written now.
        if (ps.IsCellGroupBkmk && this.bookmarkNames.Contains(ps.Name))
        {
            this.bookmarkNames2.Add(ps.Name);
            return;
        }
        ChunkWriter.WriteBookmarkEnd(ps.Name);
    }

    private void WriteBreak(WelriTec.Break br, Paragraph p)
    {
        CharacterSprmHelper.ExportCharacterProperties(br.TextRange.CharacterFormat,
            GetActiveTarget().GetCharacterProperties());

        // Column breaks are written on any target, while page breaks below are written only on the
        // main DocumentWriter.
        if (br.BreakType == BreakType.ColumnBreak)
        {
            ChunkWriter.WriteChunk(WordChunkType.ColumnBreak);
            return;
        }

        if (br.BreakType == BreakType.PageBreak)
        {
            // The paragraph format is applied before the signature so the break carries that
            // paragraph's properties; other targets drop page breaks.
            if (GetActiveTarget() is DocumentWriter)
            {
                BorderConverter.ApplyParagraphFormat(GetActiveTarget().GetParagraphState(), p.Format, p);
                (GetActiveTarget() as DocumentWriter).WriteSignature();
            }
            return;
        }
        // A carriage-return break writes the raw '\r' character rather than a line-break chunk.
        if (br.IsCrBreak)
        {
            GetActiveTarget().WriteChunk('\r');
            return;
        }
        GetActiveTarget().WriteChunk(WordChunkType.LineBreak);
    }

    private void WriteSymbol(WelriTec.Fields.Symbol symbol)
    {
        string symbolFont = symbol.FontName;
        // The font is registered first so that the IndexOf lookup further down finds it.
        if (GetActiveTarget().GetCharacterProperties().GetFonts().IndexOf(symbolFont) == -1)
        {
            GetActiveTarget().GetCharacterProperties().GetFonts().Add(symbolFont);
        }

        WriteFontIndex(symbol.CharacterFormat.CharStyleName, false);
        CharacterSprmHelper.ExportCharacterProperties(symbol.CharacterFormat,
            GetActiveTarget().GetCharacterProperties());
        // The symbol record holds the character code and font code and is appended to the
        // character properties before the Symbol chunk, so the chunk carries it.
        ByteBlob chp7sym = new ByteBlob();
        chp7sym.SetCharacterCode(symbol.CharacterCode);
        chp7sym.SetFontCode(symbol.CharCodeExt);
        chp7sym.SetFontCode((short)GetActiveTarget().GetFonts().IndexOf(symbol.FontName));
        GetActiveTarget().GetCharacterProperties().Append(chp7sym);
        GetActiveTarget().WriteChunk(WordChunkType.Symbol);
    }

    private void WriteTextBox(WelriTec.Fields.TextBox textBox)
    {
        TextBoxFormat format = textBox.Format;
        // Marked before WriteTextBoxFormat runs, so the format is written already knowing whether
        // it belongs to a header.
        format.IsHeaderTextBox = GetActiveTarget() is HeaderPart;
        WriteParagraph((ParagraphBase)textBox);
        ShapeState sdMainTB = new ShapeState();
        // The shape id returned by the target becomes the text box's Spid.
        textBox.Spid =
            GetActiveTarget().WriteTextBoxFormat(textBox.Format);
        AddTextBox(textBox);
    }

    /// <summary>
    /// Keeps header text boxes apart from body text boxes; CollectTextBoxes routes by the same
    /// HeaderPart test.
    /// </summary>
    private void AddTextBox(TextBox shape)
    {
        if (this.activeTarget is HeaderPart)
        {
            GetTextBocydaRel().Add(shape);
            return;
        }
        GetTextBoxes().Add(shape);
    }

    private void WriteParagraph(WelriTec.Fields.ParagraphBase paragraph)
    {
        // Only paragraphs flagged with more content are appended; otherwise nothing happens.
        if (paragraph.HasMoreParaContent)
        {
            this.document.AppendParagraph(this.document, paragraph as IParagraphBase);
        }
    }

    private void WriteFieldMark(WelriTec.Fields.FieldMark mark)
    {
        // An index-entry field is popped at its first mark and nothing is written, so its later
        // marks meet the field below it on the stack.
        if (PeekCurrentField() != null &&
            PeekCurrentField().Type == FieldType.FieldIndexEntry)
        {
            fieldStack.Pop();
            return;
        }
        if (mark.Type == WelriTec.Documents.FieldMarkType.FieldEnd)
        {
            if (PeekCurrentField() is WelriTec.Fields.TextFormField)
            {
                // A text form field from a non-RTF source with fewer than three range items gets
                // its result text written here, before the end mark.
                if (PeekCurrentField().Document.DetectedFormatType != FileFormat.Rtf &&
                    PeekCurrentField().Range.Count < 3)
                {
                    this.WriteTextFormField();
                }
            }
            else if (PeekCurrentField() != null &&
                PeekCurrentField().Type == FieldType.FieldDocVariable &&
                mark.PreviousSibling is WelriTec.Fields.Field &&
                this.document.IsUpdateFields)
            {
                // The field-code flag is saved, forced on while the separator is written, then
                // restored, so the surrounding state is unchanged.
                bool field = GetActiveTarget().GetCharacterProperties().GetFieldCodeFlag();
                GetActiveTarget().GetCharacterProperties().SetFieldCodeFlag(true);
                WriteFieldContent();
                GetActiveTarget().GetCharacterProperties().SetFieldCodeFlag(field);
            }
        }

        CharacterFormat fmtSource;
        // Form fields use the field's own character format for their marks; all other fields use
        // the mark's format.
        if (PeekCurrentField() is WelriTec.Fields.FormField)
        {
            fmtSource = PeekCurrentField().CharacterFormat;
        }
        else
        {
            fmtSource = mark.CharacterFormat;
        }
        CharacterSprmHelper.ExportCharacterProperties(fmtSource,
            GetActiveTarget().GetCharacterProperties());
        // A separator writes field content and leaves the field on the stack; any other mark ends
        // the field and pops it.
        if (mark.Type == WelriTec.Documents.FieldMarkType.FieldSeparator)
        {
            this.WriteFieldContent();
            return;
        }
        this.WriteFieldEnd();
    }

    private void WriteFieldContent()
    {
        if (PeekCurrentField() != null)
        {
            // Embedded and linked objects are exported before the separator; OCX controls only set
            // the object location.
            if (PeekCurrentField().Type == FieldType.FieldEmbed
                || PeekCurrentField().Type == FieldType.FieldLink)
            {
                ExportOleObject(PeekCurrentField());
            }
            else if (PeekCurrentField().Type == FieldType.FieldOCX)
            {
                GetActiveTarget().GetCharacterProperties().SetObjectLocation(
                    (PeekCurrentField() as WelriTec.Fields.ControlField).StoragePicLocation);
            }
        }
        GetActiveTarget().WriteFieldSeparator();
    }

    private void WriteFieldEnd()
    {
        // The end mark chunk may be suppressed by the target, but the field is still popped, so
        // the stack stays in step with the marks.
        if (!GetActiveTarget().SkipFieldEnd())
        {
            GetActiveTarget().WriteChunk(
                WordChunkType.FieldEndMark);
        }
        if (fieldStack.Count > 0)
        {
            fieldStack.Pop();
        }
    }

    /// <summary>
    /// Writes the text form field.
    /// </summary>
    private void WriteTextFormField()
    {
        // Called only after PeekCurrentField has been checked to be a TextFormField.
        WelriTec.Fields.TextFormField currField =
            PeekCurrentField() as WelriTec.Fields.TextFormField;
        CharacterSprmHelper.ExportCharacterProperties(
            currField.TextRange.CharacterFormat,
            GetActiveTarget().GetCharacterProperties());
        this.WriteText(currField.TextRange.Text, currField.TextRange.SafeText);
    }

    private void WriteComment2(WelriTec.Fields.Comment comment)
    {
        WelriTec.Formatting.CommentFormat format;
        // Comments with AppendItems are written in full; the others only have their bookmark
        // resolved.
        if (comment.AppendItems)
        {
            this.WriteComment(comment);
        }
        else
        {
            this.ResolveCommentBookmark(comment);
        }

        this.GetComments().Add(comment);
        format = comment.Format;
        (GetActiveTarget() as DocumentWriter).WriteComment(format);
    }

    void WriteFootnote(WelriTec.Fields.Footnote footnote)
    {
        footnote.ApplyDefaultFormat();
        // Footnotes and endnotes are kept in separate lists; the marker is then written through
        // the main DocumentWriter.
        if (footnote.FootnoteType == WelriTec.Documents.FootnoteType.Footnote)
        {
            GetFootnotes().Add(footnote);
        }
        else
        {
            GetEndnotes().Add(footnote);
        }
        WriteFontIndex(footnote.MarkerCharacterFormat.CharStyleName, false);
        CharacterSprmHelper.ExportCharacterProperties(footnote.MarkerCharacterFormat,
            GetActiveTarget().GetCharacterProperties());
        (GetActiveTarget() as DocumentWriter).WriteFootnote(footnote);
    }

    private void WriteTableOfContents(WelriTec.Fields.TableOfContent toc)
    {
        // The table of contents is refreshed before its field is exported as an ordinary field.
        toc.UpdateConvertTOCToWord();
        ExportField(toc.TOCField);
    }

    /// <summary>
    /// Writes the begin mark of a field.
    /// </summary>
    /// <param name="text">The field code.</param>
    private void WriteFieldBegin(string text)
    {
        // The field-code flag is on only while the begin mark and code are written, and is set to
        // false afterwards whatever it was before.
        GetActiveTarget().GetCharacterProperties().SetFieldCodeFlag(true);
        // The special-character flag is set only when property 2050 is not already present.
        if (!GetActiveTarget().GetCharacterProperties().HasProperty(2050))
        {
            GetActiveTarget().GetCharacterProperties().SetSpecialChar(true);
        }
        GetActiveTarget().WriteChunk(WordChunkType.FieldBeginMark);
        GetActiveTarget().WriteFieldCode(text);
        GetActiveTarget().GetCharacterProperties().SetFieldCodeFlag(false);
    }

    private void WriteCommentMark(WelriTec.Documents.CommentMark commentMark)
    {
        System.Collections.DictionaryEntry start;
        // A start stores the current position as the entry's key with 0 as a placeholder value; a
        // repeated start for the same id is ignored.
        if (commentMark.Type == WelriTec.Documents.CommentMarkType.CommentStart)
        {
            start = new System.Collections.DictionaryEntry(
                (GetActiveTarget() as DocumentWriter).GetCurrentPosition(),
                0);
            if (!GetEntryMap().ContainsKey(commentMark.CommentId))
            {
                GetEntryMap().Add(commentMark.CommentId, start);
            }
            return;
        }
        // An end without a recorded start is ignored; otherwise its position fills the entry's
        // value.
        if (GetEntryMap().ContainsKey(commentMark.CommentId))
        {
            start = GetEntryMap()[commentMark.CommentId];
            start.Value = (GetActiveTarget() as DocumentWriter).GetCurrentPosition();
            // DictionaryEntry is a struct, so the changed copy must be stored back or the end
            // position would be lost.
            GetEntryMap()[commentMark.CommentId] = start;
        }
    }
    #endregion
}

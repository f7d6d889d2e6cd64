#if WPF
#else
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
#endif


using WelriTec.Documents;
using spInter = WelriTec.Interface;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Formatting;
using WelriTec.Interface;




internal sealed partial class DocExporter
{
    /// <summary>
    /// Writes all endnotes into the endnote subdocument.
    /// </summary>
    void WriteFootnotesAndEndnotes()
    {
        if (endnotes != null && endnotes.Count > 0)
        {
            int iCharacterIndex;
            int iCount;
            ISubdocumentEditor portion;
            Footnote Endnote;

            iCount = endnotes.Count;
            portion = writer.GetSubdocument(WordSubdocument.Endnote);
            ((IDocumentEditor)portion).Target().ego(false);
            ((IDocumentEditor)portion).GetFormat().IsEnabled = false;

            this.SetContext((IDocumentEditor)portion);

            iCharacterIndex = 0;
            while (iCharacterIndex < iCount)
            {
                Endnote = endnotes[iCharacterIndex];
                WriteBody(portion, Endnote.TextBody);
                iCharacterIndex++;
            }
            portion.Flush();
        }
    }

    /// <summary>
    /// Writes the body text boxes and the header text boxes into their subdocuments.
    /// </summary>
    void WriteTextBoxes()
    {
        WriteTextBoxes(textBoxes, WordSubdocument.TextBox);
        WriteTextBoxes(headerTextBoxes, WordSubdocument.HeaderTextBox);

    }

    /// <summary>
    /// Writes the items of a header or footer region.
    /// </summary>
    void WriteHeaderRegion(ChunkWriterBase headerDocument, BodyRegionCollection items, HeaderType headerType)
    {
        headerDocument.HeaderKind = headerType;
        WriteRegionItems(items, false);
        if (items.Count >= 1 && !(items[items.Count - 1] is Table))
        {
            ((ChunkWriter)headerDocument).WriteChunk(WordChunkType.ParagraphEnd);
        }
    }

    /// <summary>
    /// Writes the items of a body while the subdocument is detached.
    /// </summary>
    void WriteBody(ISubdocumentEditor editor, Body body)
    {
        editor.Detach();
        WriteRegionItems((BodyRegionCollection)body.ChildObjects, false);
        editor.Reattach();
    }

    /// <summary>
    /// Writes paragraphs, tables and structure tags of a region.
    /// </summary>
    void WriteRegionItems(BodyRegionCollection items, bool inTable)
    {
        IDocumentObject item = null;
        IDocumentEditor context = Context();
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            if (i != 0)
            {
                if (inTable)
                {
                    Context().GetFormat().TabCount = bookmarkId;
                }
                if (item is IParagraph)
                {
                    Paragraph previous = item as Paragraph;
                    if (!previous.RemoveEmpty || previous.Text != string.Empty)
                    {
                        context.InsertChunk(WordChunkType.ParagraphEnd);
                    }
                }
                if (context is IDocumentEditorHost && item is IParagraph)
                {
                    if ((item as Paragraph).Format.PageBreakAfter)
                    {
                        WriteBreakAfter(item as Paragraph, BreakType.PageBreak);
                    }
                    if ((item as IParagraph).Format.IsColumnBreakAfter)
                    {
                        WriteBreakAfter(item as Paragraph, BreakType.ColumnBreak);
                    }
                }
            }
            if (inTable)
            {
                context.GetFormat().Bold = true;
                Context().GetFormat().TabCount = bookmarkId;
            }
            item = items[i];
            if (item is IParagraph)
            {
                Paragraph paragraph = item as Paragraph;
                if (paragraph.RemoveEmpty && paragraph.Text == string.Empty)
                {
                    continue;
                }
                WriteParagraph(item as IParagraph);
                if (paragraph.Format.PageBreakAfter && items.Count == i + 1)
                {
                    context.InsertChunk(WordChunkType.ParagraphEnd);
                    writer.WriteChunk(WordChunkType.PageBreak);
                }
            }
            else if (item is ITable)
            {
                ProcessTable(item as ITable);
            }
            else if (item is StructureDocumentTag)
            {
                bool endsWithParagraph = WriteStructureTag(item as StructureDocumentTag, inTable);
                if (item.NextSibling != null && endsWithParagraph)
                {
                    context.InsertChunk(WordChunkType.ParagraphEnd);
                }
            }
        }
    }

    /// <summary>
    /// Writes the items of a structure tag as WriteRegionItems writes a region's; true when the last item is a paragraph
    /// (DocumentExporter.2.3 WriteStructureTag).
    /// </summary>
    bool WriteStructureTag(StructureDocumentTag tag, bool inTable)
    {
        BodyRegionCollection items = tag.SDTContent.Items;
        bool endsWithParagraph = items.LastItem is Paragraph;
        IDocumentObject item = null;
        IDocumentEditor context = Context();
        for (int i = 0; i < items.Count; i++)
        {
            if (i != 0)
            {
                if (inTable)
                {
                    Context().GetFormat().TabCount = bookmarkId;
                }
                if (item is IParagraph)
                {
                    Paragraph previous = item as Paragraph;
                    if (!previous.RemoveEmpty || previous.Text != string.Empty)
                    {
                        context.InsertChunk(WordChunkType.ParagraphEnd);
                    }
                }
                if (context is IDocumentEditorHost && item is IParagraph)
                {
                    if ((item as Paragraph).Format.PageBreakAfter)
                    {
                        WriteBreakAfter(item as Paragraph, BreakType.PageBreak);
                    }
                    if ((item as IParagraph).Format.IsColumnBreakAfter)
                    {
                        WriteBreakAfter(item as Paragraph, BreakType.ColumnBreak);
                    }
                }
            }
            if (inTable)
            {
                context.GetFormat().Bold = true;
                Context().GetFormat().TabCount = bookmarkId;
            }
            item = items[i];
            if (item is IParagraph)
            {
                Paragraph paragraph = item as Paragraph;
                if (!paragraph.RemoveEmpty || paragraph.Text != string.Empty)
                {
                    WriteParagraph(item as IParagraph);
                    if (paragraph.Format.PageBreakAfter && items.Count == i + 1)
                    {
                        context.InsertChunk(WordChunkType.ParagraphEnd);
                        writer.WriteChunk(WordChunkType.PageBreak);
                    }
                }
            }
            else if (item is ITable)
            {
                ProcessTable(item as ITable);
            }
            else if (item is StructureDocumentTag)
            {
                endsWithParagraph = WriteStructureTag(item as StructureDocumentTag, inTable);
                if (item.NextSibling != null && endsWithParagraph)
                {
                    context.InsertChunk(WordChunkType.ParagraphEnd);
                    endsWithParagraph = false;
                }
            }
        }
        return endsWithParagraph;
    }

    /// <summary>
    /// Writes a page or column break after a paragraph, with the next paragraph's format (DocumentExporter.7.2 WriteParagraphBreak).
    /// </summary>
    void WriteBreakAfter(Paragraph paragraph, BreakType breakType)
    {
        Paragraph next = paragraph.NextSibling as Paragraph;
        if (next != null)
        {
            SprmWriter.WriteParagraphProperties(Context().GetFormat(), next.Format, paragraph);
        }
        if (breakType == BreakType.PageBreak)
        {
            writer.WriteChunk(WordChunkType.PageBreak);
        }
        else if (breakType == BreakType.ColumnBreak)
        {
            writer.WriteChunk(WordChunkType.ColumnBreak);
        }
    }

    /// <summary>
    /// Remembers the name of a cell group bookmark end that is the only item of the paragraph.
    /// </summary>
    bool TryCollectBookmark(bool enabled, ParagraphCollection paragraphs, int index)
    {
        bool collected = false;
        if (enabled)
        {
            IDocumentObject item = paragraphs[index];
            if (item is Paragraph && (item as Paragraph).Items.Count == 1)
            {
                Paragraph paragraph = item as Paragraph;
                if (paragraph.Items[0] is BookmarkEnd && (paragraph.Items[0] as BookmarkEnd).IsCellGroupBkmk)
                {
                    associatedStrings.Add((paragraph.Items[0] as BookmarkEnd).Name);
                    collected = true;
                }
            }
        }
        return collected;
    }

    /// <summary>
    /// Writes a paragraph with its items. The last paragraph also carries the hidden inline pictures.
    /// </summary>
    void WriteParagraph(IParagraph paragraph)
    {
        bool isLast = (object)paragraph == (object)LastParagraph();
        WriteParagraphFormat(paragraph);
        int count = paragraph.Items.Count;
        for (int i = 0; i < count; i++)
        {
            ParagraphBase item = paragraph.Items[i];
            WriteRun(item, paragraph);
        }
        if (isLast && Pictures().Count > 0)
        {
            WriteBookmarkStart(new BookmarkStart(document, Spire.CompoundFile.Doc.ClipboardData.b("", 18)));
            WriteInlinePictures();
            WriteBookmarkEnd(new BookmarkEnd(document, Spire.CompoundFile.Doc.ClipboardData.b("", 18)));
        }
        Context().Target().Entries.ClearEntries();
    }

    /// <summary>
    /// Writes the collected pictures as hidden pictures.
    /// </summary>
    void WriteInlinePictures()
    {
        int count = Pictures().Count;
        for (int i = 0; i < count; i++)
        {
            DocPicture picture = Pictures()[i];
            picture.CharacterFormat.Hidden = true;
            ProcessPicture((IPicture)picture);
        }
    }

    /// <summary>
    /// Writes a single paragraph item according to its kind.
    /// </summary>
    void WriteRun(ParagraphBase run, IParagraph paragraph)
    {
        TextRange textRange = run as TextRange;
        if (run is FormField)
        {
            ProcessFormField(run as FormField);
        }
        else if (run is IField && !(run as Field).ConvertedToText)
        {
            ProcessField(run as Field);
        }
        else if (textRange != null)
        {
            ProcessTextRange(textRange);
        }
        else if (run is DocPicture && (run as DocPicture).ImageBytes != null)
        {
            ProcessPicture((IPicture)(run as DocPicture));
        }
        else if (run is BookmarkStart)
        {
            WriteBookmarkStart(run as BookmarkStart);
        }
        else if (run is BookmarkEnd)
        {
            WriteBookmarkEnd(run as BookmarkEnd);
        }
        else if (run is Symbol)
        {
            WriteSymbol(run as Symbol);
        }
        else if (run is ITextBox)
        {
            WriteTextBox(run as TextBox);
        }
        else if (run is ShapeObject)
        {
            WriteFormattedItem(run as ShapeObject);
        }
        else if (run is FieldMark)
        {
            WriteFieldMark(run as FieldMark);
        }
        else if (run is Comment)
        {
            WriteComment2(run as Comment);
        }
        else if (run is Footnote)
        {
            WriteFootnote(run as Footnote);
        }
        else if (run is Break)
        {
            WriteBreak(run as Break, (Paragraph)paragraph);
        }
        else if (run is WatermarkBase)
        {
            WriteWatermark(run as WatermarkBase);
        }
        else if (run is TableOfContent)
        {
            WriteTableOfContents(run as TableOfContent);
        }
        else if (run is CommentMark)
        {
            WriteCommentMark(run as CommentMark);
        }
        else if (run is DocOleObject)
        {
            WriteOleObject(run as DocOleObject);
        }
        else if (run is StructureDocumentTagInline)
        {
            ParagraphItemCollection items = (run as StructureDocumentTagInline).SDTContent.Items;
            for (int i = 0; i < items.Count; i++)
            {
                WriteRun(items[i], paragraph);
            }
        }
    }

    /// <summary>
    /// Writes the document's drawing layer, if there is one.
    /// </summary>
    void WriteEscherRecord()
    {
        DocumentDrawing drawing = document.Escher;
        if (drawing != null)
        {
            (chunkTarget as ChunkWriter).SetDrawing(drawing);
        }
    }
}

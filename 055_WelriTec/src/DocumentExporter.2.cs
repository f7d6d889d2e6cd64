/*
 * Converts document content into the chunk stream of a Word binary writer: table cells, text
 * boxes, footnotes, endnotes, comments, headers, bodies and structure document tags. Each
 * subdocument pool gets its own writer from chunkWriter, has its special-character and
 * table-row-end flags cleared, and is made the current node before any content is written. Writing
 * then descends through WriteBody, WriteBodyRegions and WriteStructureDocumentTag, which read that
 * node back through CurrentNode(). A paragraph end is emitted only when the next sibling arrives,
 * so the last paragraph of a body is closed by the caller.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal sealed partial class DocumentExporter
{
    /// <summary>
    /// Finds the first paragraph in the cells of a table, or adds one to the first cell
    /// </summary>
    /// <param name="table">Table, that recived from document</param>
    /// <returns></returns>
    private Paragraph FindFirstCellParagraph(Table table)
    {
        // Scans cells in row-major order and returns the first region that is a paragraph, even if
        // an earlier cell held only tables.
        foreach (TableRow row in table.Rows)
            foreach (TableCell cell in row.Cells)
                foreach (BodyRegion body in cell.Items)
                {
                    if (body is Paragraph)
                        return body as Paragraph;
                }
        // A table with no rows yields null rather than a new paragraph.
        if(0 == table.Rows.Count)
        { return null; }
        // Only reached when no cell holds a paragraph; the new paragraph goes into the first cell
        // of the first row.
        return table.Rows[0].Cells[0].AddParagraph();
    }


    /// <summary>
    /// Writes the text boxes of a collection into the given subdocument
    /// </summary>
    /// <param name="textBoxes">Textbox collection</param>
    /// <param name="subdocument">Document type</param>
    private void WriteTextBoxes(TextBoxItemCollection textBoxes, WordSubdocument subdocument)
    {
        IChunkSink sink;
        int e, j;

        // A null or empty collection creates no subdocument writer and writes no separator.
        if (textBoxes != null && textBoxes.Count > 0)
        {
            sink = chunkWriter.CreateSubdocumentWriter(subdocument);
            ((ContentWriter)sink).CharacterFormat().SetSpecial(false);
            ((ContentWriter)sink).ParagraphFormat().SetTableRowEnd(false);
            // Must precede WriteTextBox, because WriteBodyRegions writes into whatever
            // CurrentNode() returns.
            SetCurrentNode((ContentWriter)sink);
            e = textBoxes.Count;
            for (j = 0; j < e; j++)
            {
                WriteTextBox(sink, textBoxes[j] as TextBox);
            }
            // One separator closes the whole subdocument after all boxes, not one per box.
            sink.AppendSeparator();
        }
    }

    /// <summary>
    /// Writes the content of a text box and closes it with its shape id
    /// </summary>
    /// <param name="sink">Chunk sink</param>
    /// <param name="textBox">TextBox</param>
    private void WriteTextBox(IChunkSink sink, TextBox textBox)
    {
        // A body with no child objects gets a paragraph holding a newline, so the box still
        // produces text before its closing mark.
        if (textBox.Body.ChildObjects.Count == 0)
        {
            textBox.Body.AddParagraph().AppendText(StringSupport.NewLine);
        }

        // Likewise a lone paragraph with no items gets a newline, so every box ends up with at
        // least one character of content.
        if (textBox.Body.ChildObjects.Count == 1 &&
            textBox.Body.Paragraphs.Count == 1 &&
            textBox.Body.Paragraphs[0].ChildObjects.Count == 0)
        {
            textBox.Body.Paragraphs[0].AppendText(StringSupport.NewLine);
        }

        WriteBodyRegions((BodyRegionCollection)textBox.Body.ChildObjects, false);

        // A PictureAwareWriter closes the box with its header-style paragraph end; any other sink
        // is cast to ShapeWriter, and both carry the shape id.
        if (sink is PictureAwareWriter)
        {
            ((PictureAwareWriter)sink).WriteHeaderParagraphEnd(textBox.Spid);
            return;
        }
        ((ShapeWriter)sink).WriteParagraphEnd(textBox.Spid);
    }

    /// <summary>
    /// Writes the objects contained in the footnote pool
    /// </summary>
    private void WriteFootnotes()
    {
        int e, j;
        IChunkSink sink;
        Footnote f;

        // Every footnote shares one Footnote subdocument writer, each body framed by WriteBody,
        // with a single separator after the last.
        if (footnotes != null && footnotes.Count > 0)
        {
            e = footnotes.Count;
            sink = chunkWriter.CreateSubdocumentWriter(WordSubdocument.Footnote);
            ((ContentWriter)sink).CharacterFormat().SetSpecial(false);
            ((ContentWriter)sink).ParagraphFormat().SetTableRowEnd(false);
            SetCurrentNode((ContentWriter)sink);
            for (j = 0; j < e; j++)
            {
                f = footnotes[j];
                WriteBody(sink, f.TextBody);

            }
            sink.AppendSeparator();
        }
    }

    /// <summary>
    /// Writes the objects contained in the comment pool
    /// </summary>
    private void WriteComments()
    {
        int e, j;
        IChunkSink sink;
        Comment c;

        // Same pattern as footnotes, but comment bodies go to the Annotation subdocument.
        if (comments != null && comments.Count > 0)
        {
            e = comments.Count;
            sink = chunkWriter.CreateSubdocumentWriter(WordSubdocument.Annotation);
            ((ContentWriter)sink).CharacterFormat().SetSpecial(false);
            ((ContentWriter)sink).ParagraphFormat().SetTableRowEnd(false);
            SetCurrentNode((ContentWriter)sink);
            for (j = 0; j < e; j++)
            {
                c = comments[j];
                WriteBody(sink, c.Body);

            }
            sink.AppendSeparator();
        }
    }

    /// <summary>
    /// Writes the objects contained in the endnote pool
    /// </summary>
    private void WriteEndnotes()
    {
        int e, j;
        IChunkSink sink;
        Footnote f;

        // Endnotes use the Footnote type for each entry but are written to the separate Endnote
        // subdocument.
        if (endnotes != null && endnotes.Count > 0)
        {
            e = endnotes.Count;
            sink = chunkWriter.CreateSubdocumentWriter(WordSubdocument.Endnote);
            ((ContentWriter)sink).CharacterFormat().SetSpecial(false);
            ((ContentWriter)sink).ParagraphFormat().SetTableRowEnd(false);
            SetCurrentNode((ContentWriter)sink);
            for (j = 0; j < e; j++)
            {
                f = endnotes[j];
                WriteBody(sink, f.TextBody);

            }
            sink.AppendSeparator();
        }
    }

    /// <summary>
    /// Writes the text boxes of the main document and of the headers and footers
    /// </summary>
    private void WriteAllTextBoxes()
    {
        // Main-document boxes are written before the group text boxes, and each call does nothing
        // when its pool is empty.
        this.WriteTextBoxes(textBoxes, WordSubdocument.TextBox);
        this.WriteTextBoxes(groupTextBoxes, WordSubdocument.HeaderTextBox);
    }

    /// <summary>
    /// Writes a header or footer.
    /// </summary>
    /// <param name="pc">Header writer.</param>
    /// <param name="bodies">Bodies.</param>
    /// <param name="headerType">Header type.</param>
    private void WriteHeader(ChunkWriterBase pc, BodyRegionCollection bodies, HeaderType headerType)
    {
        pc.HeaderKind(headerType);
        WriteBodyRegions(bodies, false);
        // WriteBodyRegions leaves the final paragraph open, so it is closed here; an empty
        // collection or a trailing table gets no end character.
        if (bodies.Count >= 1 && !(bodies[bodies.Count - 1] is Table))
        {
            ((WordWriterBase)pc).AppendChar(WordChunkType.ParagraphEnd);
        }
    }

    private void WriteBody(IChunkSink bd, Body body)
    {
        // Finish runs before the body's regions are written, and the paragraph end after them
        // closes the last paragraph that WriteBodyRegions leaves open.
        bd.Finish();
        WriteBodyRegions((BodyRegionCollection)body.ChildObjects, false);
        bd.AppendParagraphEnd();
    }

    /// <summary>
    /// Writes each region in order and closes the previous paragraph when the next region starts.
    /// For [P1, P2, Table], index 0 writes P1; index 1 ends P1 and writes P2; index 2 ends P2 and
    /// writes the table. When isRowCell is true, every item is marked in-table with the depth taken
    /// from outputFlags.
    /// </summary>
    private void WriteBodyRegions(BodyRegionCollection bodies, bool isRowCell)
    {
        Paragraph paragraph, previousParagraph;
        IDocumentObject dos = null;
        // The writer is captured once, so paragraph ends and the final page break's paragraph end
        // go to this node.
        ContentWriter mChunk = CurrentNode();
        bool isOddCountTag = false;
        for (int index = 0, count = bodies.Count; index < count; index++)
        {
            if (index != 0)
            {
                if (isRowCell)
                    CurrentNode().ParagraphFormat().SetTableDepth(outputFlags);

                if (dos is IParagraph)
                {
                    previousParagraph = dos as Paragraph;
                    // A paragraph skipped below because RemoveEmpty is set and its text is empty
                    // gets no end character, so it leaves no trace in the output.
                    if (!previousParagraph.RemoveEmpty || previousParagraph.Text != string.Empty)
                    {
                        mChunk.AppendChar(WordChunkType.ParagraphEnd);
                    }
                }

                // Break-after flags are turned into inserted breaks only when the writer is a
                // NestedWriterElement.
                if (mChunk is NestedWriterElement && dos is IParagraph)
                {
                    if ((dos as Paragraph).Format.PageBreakAfter)
                        InsertBreak(dos as Paragraph, BreakType.PageBreak);
                    if ((dos as IParagraph).Format.IsColumnBreakAfter)
                        InsertBreak(dos as Paragraph, BreakType.ColumnBreak);
                }
            }

            if (isRowCell)
            {
                mChunk.ParagraphFormat().SetInTable(true);
                CurrentNode().ParagraphFormat().SetTableDepth(outputFlags);
            }

            // dos is updated before the skip test, so a skipped paragraph is still the previous
            // item on the next pass.
            dos = bodies[index];

            if (dos is IParagraph)
            {
                paragraph = dos as Paragraph;

                if (paragraph.RemoveEmpty && paragraph.Text == string.Empty)
                {
                    continue;
                }
                ProcessParagraph(dos as IParagraph);
                // Only the last region handles a page break directly: its paragraph end goes to
                // the captured node, and the break itself goes to the main chunkWriter.
                if (paragraph.Format.PageBreakAfter && bodies.Count == index + 1)
                {
                    mChunk.AppendChar(WordChunkType.ParagraphEnd);
                    ((WordWriterBase)chunkWriter).AppendChar(WordChunkType.PageBreak);
                }
            }
            else if (dos is ITable)
            {
                WriteTable(dos as ITable);
            }
            else if (dos is StructureDocumentTag)
            {
                (dos as StructureDocumentTag).UpdateDataBinding();
                // The tag's data binding is refreshed first; a true result means its content ended
                // in an open paragraph, which is closed only if another sibling follows.
                isOddCountTag = WriteStructureDocumentTag(dos as StructureDocumentTag, isRowCell);
                if (dos.NextSibling != null && isOddCountTag)
                {
                    mChunk.AppendChar(WordChunkType.ParagraphEnd);
                }
            }
        }
    }

    /// <summary>
    /// Writes the content of a structure document tag.
    /// </summary>
    /// <returns><c>true</c>, if the content still needs a closing paragraph end, <c>false</c> otherwise.</returns>
    /// <param name="sdt">Sdt.</param>
    /// <param name="isRowCell">If set to <c>true</c> is row cell.</param>
    private bool WriteStructureDocumentTag(StructureDocumentTag sdt, bool isRowCell)
    {
        // Mirrors WriteBodyRegions over the tag's content items and returns whether a paragraph
        // end is still owed.
        Paragraph paragraph, previousParagraph;
        bool isdtLastParagraph;
        IDocumentObject dos = null;
        BodyRegionCollection sdtContents = sdt.SDTContent.Items;
        // Starts as true when the last content item is a paragraph, for example true for [P] and
        // false for [Table].
        isdtLastParagraph = sdtContents.LastItem is Paragraph ? true : false;
        ContentWriter mChunk = CurrentNode();
        for (int index = 0; index < sdtContents.Count; index++)
        {
            if (index != 0)
            {
                if (isRowCell)
                    CurrentNode().ParagraphFormat().SetTableDepth(outputFlags);

                if (dos is IParagraph)
                {
                    previousParagraph = dos as Paragraph;
                    if (!previousParagraph.RemoveEmpty || previousParagraph.Text != string.Empty)
                    {
                        mChunk.AppendChar(WordChunkType.ParagraphEnd);
                    }
                }

                if (mChunk is NestedWriterElement && dos is IParagraph)
                {
                    if ((dos as Paragraph).Format.PageBreakAfter)
                        InsertBreak(dos as Paragraph, BreakType.PageBreak);
                    if ((dos as IParagraph).Format.IsColumnBreakAfter)
                        InsertBreak(dos as Paragraph, BreakType.ColumnBreak);
                }
            }

            if (isRowCell)
            {
                mChunk.ParagraphFormat().SetInTable(true);
                CurrentNode().ParagraphFormat().SetTableDepth(outputFlags);
            }

            dos = sdtContents[index];

            if (dos is IParagraph)
            {
                paragraph = dos as Paragraph;

                if (paragraph.RemoveEmpty && paragraph.Text == string.Empty)
                {
                    continue;
                }
                ProcessParagraph(dos as IParagraph);
                if (paragraph.Format.PageBreakAfter && sdtContents.Count == index + 1)
                {
                    mChunk.AppendChar(WordChunkType.ParagraphEnd);
                    ((WordWriterBase)chunkWriter).AppendChar(WordChunkType.PageBreak);
                }
            }
            else if (dos is ITable)
            {
                WriteTable(dos as ITable);
            }
            else if (dos is StructureDocumentTag)
            {
                (dos as StructureDocumentTag).UpdateDataBinding();
                // A nested tag overrides the flag with its own result, so for [SDT([P]), P] the
                // nested call returns true.
                isdtLastParagraph = WriteStructureDocumentTag(dos as StructureDocumentTag, isRowCell);
                // When more siblings follow, the owed end is written now and the flag is cleared.
                // In the [SDT([P]), P] case the method therefore returns false even though a
                // paragraph comes last.
                if (dos.NextSibling != null && isdtLastParagraph)
                {
                    mChunk.AppendChar(WordChunkType.ParagraphEnd);
                    isdtLastParagraph = false;
                }
            }
        }
        return isdtLastParagraph;
    }

    /// <summary>
    /// Collects the name of a cell group bookmark end that stands alone in a paragraph.
    /// </summary>
    /// <returns><c>true</c>, if a bookmark name was collected, <c>false</c> otherwise.</returns>
    /// <param name="isSDT">If set to <c>true</c> is SDT.</param>
    /// <param name="paragraph">Paragraph.</param>
    /// <param name="tableIndx">Table indx.</param>
    private bool TryCollectBookmarkName(bool isSDT, ParagraphCollection paragraph, int tableIndx)
    {
        bool isBookmarkInsideTableRow = false;
        Paragraph para;
        IDocumentObject dos = null;
        // When isSDT is false, dos stays null and the method returns false without touching
        // bookmarkNames.
        if (isSDT)
        {
            dos = paragraph[tableIndx];
        }
        if (dos is Paragraph)
        {
            para = dos as Paragraph;
        }
        else
        {
            return false;
        }

        // A name is collected only when the paragraph holds exactly one item and that item is a
        // cell-group BookmarkEnd.
        if (para.Items.Count == 1)
        {
            if (para.Items[0] is BookmarkEnd && (para.Items[0] as BookmarkEnd).IsCellGroupBkmk)
            {
                bookmarkNames.Add((para.Items[0] as BookmarkEnd).Name);

                isBookmarkInsideTableRow = true;
            }
        }

        return isBookmarkInsideTableRow;
    }
}

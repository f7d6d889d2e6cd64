/*
 * Writes a document's body, header and footer regions and structured-tag content by sending each
 * block (paragraph, table, structure tag) and each paragraph item to its own write method.
 * WriteRegion and WriteStructureTag run the same loop: the end marker for a paragraph is written
 * at the start of the next iteration, so the last paragraph of a region stays open for the caller
 * to close. Paragraphs flagged RemoveEmpty whose text is empty are skipped, and so is their end
 * marker. On the document's last paragraph, WriteParagraph2 also writes the collected pictures as
 * hidden pictures inside a generated bookmark. AddHeaderFooterParagraphs gives each of the six
 * header/footer slots of every section at least one paragraph.
 */
using System.Windows;

internal sealed partial class DocumentConverter
{
    /// <summary>
    /// Sets the header type on the writer before any content is written; the region is written
    /// without layout calls because false is passed.
    /// </summary>
    private void WriteHeaderRegion(HeaderFooterWriter A_0, WelriTec.Collections.BodyRegionCollection A_1, WelriTec.Core.HeaderType A_2)
    {
        A_0.HeaderType = A_2;
        this.WriteRegion(A_1, false);
        // WriteRegion leaves the last paragraph open, so it is closed here with ParagraphEnd; a
        // region that ends in a table gets no extra marker, and an empty region gets nothing.
        if (A_1.Count >= 1 && !(A_1[(A_1.Count - 1)] is WelriTec.Table))
            ((sprᰴ)A_0).ᜀ(WelriTec.Core.WordChunkType.ParagraphEnd);
    }
    private void WriteBody(BodyWriter A_0, WelriTec.Body A_1)
    {
        // The body's children are written between the writer's ᜂ and ᜃ calls, and that order is
        // kept.
        A_0.ᜂ();
        this.WriteRegion((WelriTec.Collections.BodyRegionCollection)(object)A_1.ChildObjects, false);
        A_0.ᜃ();
    }
    /// <summary>
    /// When A_1 is true, every item also gets the writer's layout calls with layoutIndex before it
    /// is written.
    /// </summary>
    private void WriteRegion(WelriTec.Collections.BodyRegionCollection A_0, bool A_1)
    {
        // Holds the previously visited item across iterations, so that item's end marker and
        // breaks are written when the next item begins.
        WelriTec.Interface.IDocumentObject donor = null;
        sprḀ hyperText = this.GetActiveWriter();
        int count = A_0.Count;
        for (int i = 0; i < count; i++)
        {
            // Nothing is closed before the first item; each later iteration first closes the item
            // before it.
            if (i != 0)
            {
                if (A_1)
                    this.GetActiveWriter().ᜇ().ᜃ(this.layoutIndex);
                if (donor is WelriTec.Interface.IParagraph)
                {
                    WelriTec.Documents.Paragraph previous = donor as WelriTec.Documents.Paragraph;
                    // A previous paragraph with RemoveEmpty set and Text "" was skipped when it
                    // was visited, so it gets no end marker either.
                    if (!previous.RemoveEmpty || previous.Text != string.Empty)
                        hyperText.ᜀ(WelriTec.Core.WordChunkType.ParagraphEnd);
                }
                // Page and column breaks after a paragraph are only written when the active writer
                // is sprὴ, and always after that paragraph's end marker.
                if ((object)hyperText is sprὴ && donor is WelriTec.Interface.IParagraph)
                {
                    if ((donor as WelriTec.Documents.Paragraph).Format.PageBreakAfter)
                        this.WriteBreak((donor as WelriTec.Documents.Paragraph), WelriTec.Documents.BreakType.PageBreak);
                    if ((donor as WelriTec.Interface.IParagraph).Format.IsColumnBreakAfter)
                        this.WriteBreak((donor as WelriTec.Documents.Paragraph), WelriTec.Documents.BreakType.ColumnBreak);
                }
            }
            if (A_1)
            {
                hyperText.ᜇ().ᜏ(true);
                this.GetActiveWriter().ᜇ().ᜃ(this.layoutIndex);
            }
            donor = A_0[i];
            if (donor is WelriTec.Interface.IParagraph)
            {
                WelriTec.Documents.Paragraph p = donor as WelriTec.Documents.Paragraph;
                if (p.RemoveEmpty)
                {
                    // donor is already set to the skipped paragraph, so the next iteration sees an
                    // empty RemoveEmpty paragraph and writes no end marker for it.
                    if (p.Text == string.Empty)
                        continue;
                }
                this.WriteParagraph2(donor as WelriTec.Interface.IParagraph);
                // No later iteration will close the last item, so a last paragraph with
                // PageBreakAfter gets its end marker and a PageBreak chunk right here.
                if (p.Format.PageBreakAfter && i == A_0.Count - 1)
                {
                    hyperText.ᜀ(WelriTec.Core.WordChunkType.ParagraphEnd);
                    ((sprᰴ)binaryWriter).ᜀ(WelriTec.Core.WordChunkType.PageBreak);
                }
            }
            else if (donor is WelriTec.Interface.ITable)
            {
                this.WriteTable(donor as WelriTec.Interface.ITable);
                continue;
            }
            else if (donor is WelriTec.Documents.StructureDocumentTag)
            {
                // WriteStructureTag returns true when its content ends in an unclosed paragraph;
                // that paragraph is closed here only if a sibling follows, otherwise closing it is
                // left to the caller.
                bool flag = this.WriteStructureTag((donor as WelriTec.Documents.StructureDocumentTag), A_1);
                if (donor.NextSibling != null && flag)
                    hyperText.ᜀ(WelriTec.Core.WordChunkType.ParagraphEnd);
                continue;
            }
        }
    }
    /// <summary>
    /// Same loop as WriteRegion, run over the tag's content; the result says whether the content
    /// ends in a paragraph that still needs an end marker.
    /// </summary>
    private bool WriteStructureTag(WelriTec.Documents.StructureDocumentTag A_0, bool A_1)
    {
        WelriTec.Collections.BodyRegionCollection items = A_0.SDTContent.TextBody.Items;
        // Starts true only when the last content item is a paragraph; a last item that is a table
        // leaves it false.
        bool flag = items.LastItem is WelriTec.Documents.Paragraph;
        WelriTec.Interface.IDocumentObject donor = null;
        sprḀ hyperText = this.GetActiveWriter();
        for (int i = 0; i < items.Count; i++)
        {
            if (i != 0)
            {
                if (A_1)
                    this.GetActiveWriter().ᜇ().ᜃ(this.layoutIndex);
                if (donor is WelriTec.Interface.IParagraph)
                {
                    WelriTec.Documents.Paragraph previous = donor as WelriTec.Documents.Paragraph;
                    if (!previous.RemoveEmpty || previous.Text != string.Empty)
                        hyperText.ᜀ(WelriTec.Core.WordChunkType.ParagraphEnd);
                }
                if ((object)hyperText is sprὴ && donor is WelriTec.Interface.IParagraph)
                {
                    if ((donor as WelriTec.Documents.Paragraph).Format.PageBreakAfter)
                        this.WriteBreak((donor as WelriTec.Documents.Paragraph), WelriTec.Documents.BreakType.PageBreak);
                    if ((donor as WelriTec.Interface.IParagraph).Format.IsColumnBreakAfter)
                        this.WriteBreak((donor as WelriTec.Documents.Paragraph), WelriTec.Documents.BreakType.ColumnBreak);
                }
            }
            if (A_1)
            {
                hyperText.ᜇ().ᜏ(true);
                this.GetActiveWriter().ᜇ().ᜃ(this.layoutIndex);
            }
            donor = items[i];
            if (donor is WelriTec.Interface.IParagraph)
            {
                WelriTec.Documents.Paragraph p = donor as WelriTec.Documents.Paragraph;
                if (p.RemoveEmpty)
                {
                    if (p.Text == string.Empty)
                        continue;
                }
                this.WriteParagraph2(donor as WelriTec.Interface.IParagraph);
                if (p.Format.PageBreakAfter && i == items.Count - 1)
                {
                    hyperText.ᜀ(WelriTec.Core.WordChunkType.ParagraphEnd);
                    ((sprᰴ)binaryWriter).ᜀ(WelriTec.Core.WordChunkType.PageBreak);
                }
            }
            else if (donor is WelriTec.Interface.ITable)
            {
                this.WriteTable(donor as WelriTec.Interface.ITable);
                continue;
            }
            else if (donor is WelriTec.Documents.StructureDocumentTag)
            {
                // A nested tag's result replaces flag. For example, content of [Paragraph, nested
                // tag ending in a paragraph] starts with flag false, and the nested call can set
                // it to true.
                flag = this.WriteStructureTag((donor as WelriTec.Documents.StructureDocumentTag), A_1);
                if (donor.NextSibling != null && flag)
                {
                    hyperText.ᜀ(WelriTec.Core.WordChunkType.ParagraphEnd);
                    // The nested paragraph was just closed here, so the caller must not close it
                    // again.
                    flag = false;
                }
                continue;
            }
        }
        return flag;
    }
    /// <summary>
    /// Returns true only when A_0 is true and item A_2 is a Paragraph whose single item is a
    /// BookmarkEnd with IsCellGroupBkmk set; in that case the bookmark name is added to
    /// bookmarkNames2, and in every other case nothing is recorded.
    /// </summary>
    private bool TryCollectBookmark(bool A_0, WelriTec.Collections.ParagraphCollection A_1, int A_2)
    {
        bool result = false;
        WelriTec.Interface.IDocumentObject obj = null;
        WelriTec.Documents.Paragraph p = null;
        if (!A_0)
            return result;
        obj = A_1[A_2];
        if (!(obj is WelriTec.Documents.Paragraph))
            return result;
        if ((obj as WelriTec.Documents.Paragraph).Items.Count != 1)
            return result;
        p = (obj as WelriTec.Documents.Paragraph);
        if (!(p.Items[0] is WelriTec.BookmarkEnd))
            return result;
        if ((p.Items[0] as WelriTec.BookmarkEnd).IsCellGroupBkmk == true)
        {
            bookmarkNames2.Add((p.Items[0] as WelriTec.BookmarkEnd).Name);
            result = true;
        }
        return result;
    }
    private void WriteParagraph2(WelriTec.Interface.IParagraph A_0)
    {
        // Checked before writing, by reference against GetLastParagraph.
        bool isLast = A_0 == this.GetLastParagraph();
        // The paragraph properties are written first, then its items in collection order.
        this.WriteParagraph(A_0);
        int i;
        for (i = 0; i < A_0.Items.Count; i++)
        {
            WelriTec.Fields.ParagraphBase paraBase = A_0[i];
            this.WriteParagraphItem(paraBase, A_0);
        }
        if (isLast)
        {
            // After the last paragraph, any collected pictures are written between a new bookmark
            // start and end that share one generated name.
            if (this.GetPictures().Count > 0)
            {
                string name = WelriTec.BookmarkStart.b("", 10);
                this.WriteBookmarkStart(new WelriTec.BookmarkStart(this.document, name));
                this.HidePictures();
                this.WriteBookmarkEnd(new WelriTec.BookmarkEnd(this.document, name));
            }
        }
        // These two calls run after every paragraph, the last one included.
        this.GetActiveWriter().ᜆ().ᜢ().ᜄ();
        this.GetActiveWriter().ᜈ().ᜢ().ᜄ();
    }
    private void HidePictures()
    {
        // Each picture's own character format is changed to Hidden before it is written, so the
        // change stays on the document's picture objects.
        for (int i = 0; i < GetPictures().Count; i++)
        {
            WelriTec.Fields.DocPicture docPicture = GetPictures()[i];
            docPicture.PictureCharacterFormat.Hidden = true;
            this.WritePicture((WelriTec.Interface.IPicture)docPicture);
        }
    }
    private void WriteParagraphItem(WelriTec.Fields.ParagraphBase A_0, WelriTec.Interface.IParagraph A_1)
    {
        WelriTec.Fields.TextRange text = A_0 as WelriTec.Fields.TextRange;
        // FormField is tested before IField, so a form field always goes to WriteFormField, even
        // if it also implements IField.
        if (A_0 is WelriTec.Fields.FormField)
        {
            this.WriteFormField(A_0 as WelriTec.Fields.FormField);
            return;
        }
        if (A_0 is WelriTec.Interface.IField)
        {
            WelriTec.Fields.Field field = A_0 as WelriTec.Fields.Field;
            // A field already converted to text is not written as a field; it falls through to the
            // tests below, for example as a TextRange.
            if (!field.ConvertedToText)
            {
                this.WriteField((A_0 as WelriTec.Fields.Field));
                return;
            }
        }
        if (null != text)
        {
            this.WriteTextRange(text);
        }
        else if (A_0 is WelriTec.Fields.DocPicture && (A_0 as WelriTec.Fields.DocPicture).ImageBytes != null)
        {
            this.WritePicture((WelriTec.Interface.IPicture)(A_0 as WelriTec.Fields.DocPicture));
        }
        else if (A_0 is WelriTec.BookmarkStart)
        {
            this.WriteBookmarkStart(A_0 as WelriTec.BookmarkStart);
        }
        else if (A_0 is WelriTec.BookmarkEnd)
        {
            this.WriteBookmarkEnd(A_0 as WelriTec.BookmarkEnd);
        }
        else if (A_0 is WelriTec.Fields.Symbol)
        {
            this.WriteSymbol(A_0 as WelriTec.Fields.Symbol);
        }
        else if (A_0 is WelriTec.Interface.ITextBox)
        {
            this.WriteTextBoxShape(A_0 as WelriTec.Fields.TextBox);
        }
        else if (A_0 is ShapeItem)
        {
            this.WriteShapeBase((A_0 as ShapeItem));
        }
        else if (A_0 is WelriTec.Fields.FieldMark)
        {
            this.WriteFieldMark(A_0 as WelriTec.Fields.FieldMark);
        }
        else if (A_0 is WelriTec.Fields.Comment)
        {
            this.WriteComment(A_0 as WelriTec.Fields.Comment);
        }
        else if (A_0 is WelriTec.Fields.Footnote)
        {
            this.WriteFootnote(A_0 as WelriTec.Fields.Footnote);
        }
        else if (A_0 is WelriTec.Break)
        {
            this.WriteBreak((WelriTec.Break)A_0, (WelriTec.Documents.Paragraph)A_1);
        }
        else if (A_0 is WelriTec.WatermarkBase)
        {
            this.WriteWatermark(A_0 as WelriTec.WatermarkBase);
        }
        else if (A_0 is WelriTec.Fields.TableOfContent)
        {
            this.WriteTableOfContent(A_0 as WelriTec.Fields.TableOfContent);
        }
        else if (A_0 is WelriTec.Documents.CommentMark)
        {
            this.WriteComment(A_0 as WelriTec.Documents.CommentMark);
        }
        else if (A_0 is WelriTec.Fields.DocOleObject)
        {
            this.WriteOleObject(A_0 as WelriTec.Fields.DocOleObject);
        }
        else if (A_0 is WelriTec.Documents.StructureDocumentTagInline)
        {
            // Inline tag content is flattened: each inner item is written recursively against the
            // same enclosing paragraph. An item that matches no branch writes nothing.
            WelriTec.Collections.ParagraphItemCollection items = (A_0 as WelriTec.Documents.StructureDocumentTagInline).SDTContent.Items;
            for (int i = 0; i < items.Count; i++)
                this.WriteParagraphItem(items[i], A_1);
        }
    }
    private void WriteEscher()
    {
        // Written only when the document has Escher data; otherwise the writer receives nothing.
        DocumentContext escher = document.Escher;
        if (escher != null)
            ((sprᰴ)activeWriter).ᜀ(escher);
    }
    private void AddHeaderFooterParagraphs()
    {
        // A document with no sections gets one added first, so the header/footer filling below
        // always has a section to work on.
        if (document.Sections.Count == 0)
            document.AddSection();
        foreach (WelriTec.Section section in document.Sections)
        {
            // Slots 0 to 5 of each section are checked, and any slot with no child objects gets
            // one new empty paragraph.
            for (int i = 0; i < 6; i++)
            {
                if (section.HeadersFooters[i].ChildObjects.Count == 0)
                {
                    WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(document);
                    section.HeadersFooters[i].ChildObjects.Add(paragraph);
                }
            }
        }
    }
}

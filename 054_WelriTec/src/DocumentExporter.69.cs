internal sealed partial class DocumentExporter
{
    private int formatSignature = 1720085641;
    private int bookmarkCounter = 1;
    private int progress;
    private int StyleId;
    private string lastStyleName = string.Empty;
    private const string OleLinkMarker = "OLE_LINK";
    private WelriTec.Documents.Paragraph lastParagraph;
    /// <summary>
    /// The sink that output currently goes to; PrepareExport points it at the main writer, and each
    /// subdocument step switches it to its own writer without switching it back.
    /// </summary>
    private ChunkSink activeTarget;
    private WelriTec.Document document;
    private WelriTec.Interface.ISection currentSection;
    /// <summary>
    /// Each collection from here to pictures starts null and is created only by its Get accessor
    /// below, so the export steps treat null the same as empty and skip their subdocument.
    /// </summary>
    private WelriTec.Collections.TextBoxItemCollection textBoxes;
    private WelriTec.Collections.TextBoxItemCollection headerTextBoxes;
    private System.Collections.Generic.List<WelriTec.Fields.Comment> comments;
    private System.Collections.Generic.List<WelriTec.Fields.Footnote> footnotes;
    private System.Collections.Generic.List<WelriTec.Fields.Footnote> endnotes;
    private System.Collections.Generic.Dictionary<int, System.Collections.DictionaryEntry> bookmarkTable;
    private System.Collections.Generic.List<WelriTec.Fields.DocPicture> pictures;
    private System.Collections.Generic.Dictionary<string, int> nameIndexes = new System.Collections.Generic.Dictionary<string, int>();
    private System.Collections.Generic.Dictionary<string, LzwCompressor> styleEntries = new System.Collections.Generic.Dictionary<string, LzwCompressor>();
    private System.Collections.Generic.List<string> bookmarkNames = new System.Collections.Generic.List<string>();
    private System.Collections.Generic.List<string> bookmarkNames2 = new System.Collections.Generic.List<string>();
    /// <summary>
    /// Fields nest, so the innermost open field is on top; PeekCurrentField reads it without
    /// removing it.
    /// </summary>
    private System.Collections.Generic.Stack<WelriTec.Fields.Field> fieldStack = new System.Collections.Generic.Stack<WelriTec.Fields.Field>();

    /// <summary>
    /// Every new exporter clears the collection returned by ListNameRegistry.mze().mzf(), so that
    /// collection is empty when the exporter is created.
    /// </summary>
    internal DocumentExporter()
    {
        ListNameRegistry.mze().mzf().Clear();
    }

    internal static UnitConverter3 DefaultOptions()
    {
        return UnitConverter3.iqx();
    }

    private ChunkSink GetActiveTarget()
    {
        return this.activeTarget;
    }

    private void SetActiveTarget(ChunkSink target)
    {
        this.activeTarget = target;
    }

    /// <summary>
    /// Returns null when no field is open rather than letting Stack.Peek throw on an empty stack.
    /// </summary>
    private WelriTec.Fields.Field PeekCurrentField()
    {
        if (this.fieldStack.Count <= 0)
        {
            return null;
        }
        return this.fieldStack.Peek();
    }

    private System.Collections.Generic.List<WelriTec.Fields.DocPicture> GetPictures()
    {
        if (this.pictures == null)
        {
            this.pictures = new System.Collections.Generic.List<WelriTec.Fields.DocPicture>();
        }
        return this.pictures;
    }

    private WelriTec.Documents.Paragraph GetLastParagraph()
    {
        return this.lastParagraph;
    }

    private System.Collections.Generic.List<WelriTec.Fields.Comment> GetComments()
    {
        if (this.comments == null)
        {
            this.comments = new System.Collections.Generic.List<WelriTec.Fields.Comment>();
        }
        return this.comments;
    }

    private System.Collections.Generic.List<WelriTec.Fields.Footnote> GetFootnotes()
    {
        if (this.footnotes == null)
        {
            this.footnotes = new System.Collections.Generic.List<WelriTec.Fields.Footnote>();
        }
        return this.footnotes;
    }

    private System.Collections.Generic.List<WelriTec.Fields.Footnote> GetEndnotes()
    {
        if (this.endnotes == null)
        {
            this.endnotes = new System.Collections.Generic.List<WelriTec.Fields.Footnote>();
        }
        return this.endnotes;
    }

    /// <summary>
    /// Builds the header text box collection on first use, bound to this.document, so it must first
    /// be called after Export has set the document; before that it would be bound to null.
    /// </summary>
    private WelriTec.Collections.TextBoxItemCollection GetTextBocydaRel()
    {
        if (this.headerTextBoxes == null)
        {
            this.headerTextBoxes = new WelriTec.Collections.TextBoxItemCollection(this.document);
        }
        return this.headerTextBoxes;
    }

    /// <summary>
    /// Same lazy creation as the header collection, and it has the same need for this.document to
    /// be set first.
    /// </summary>
    private WelriTec.Collections.TextBoxItemCollection GetTextBoxes()
    {
        if (this.textBoxes == null)
        {
            this.textBoxes = new WelriTec.Collections.TextBoxItemCollection(this.document);
        }
        return this.textBoxes;
    }

    private System.Collections.Generic.Dictionary<int, System.Collections.DictionaryEntry> GetEntryMap()
    {
        if (this.bookmarkTable == null)
        {
            this.bookmarkTable = new System.Collections.Generic.Dictionary<int, System.Collections.DictionaryEntry>();
        }
        return this.bookmarkTable;
    }

    /// <summary>
    /// The order matters: the document must be stored before PrepareExport reads it, the writer is
    /// begun only after styles and list bullets are prepared, and SaveDocument runs last with the
    /// document's asm value and its encryption flag.
    /// </summary>
    public void Export(DocumentWriter writer, WelriTec.Document document)
    {
        this.document = document;
        this.PrepareExport(writer);
        this.ChunkWriter.Begin();
        this.ExportDocumentParts();
        this.ChunkWriter.SaveDocument(this.document.asm, document.IsEncrypted);
    }

    /// <summary>
    /// Resets exporter state and makes the main writer both the active target and ChunkWriter
    /// before anything is written, so every later step writes through it by default.
    /// </summary>
    private void PrepareExport(DocumentWriter writer)
    {
        this.ResetState();
        this.progress = 0;
        this.SetActiveTarget((ChunkSink)writer);
        this.ChunkWriter = writer;
        // The font substitution table is handed to the writer before styles are written.
        writer.__n44cb730c420480a0477b505a().nhq(this.document.FontSubstitutionTable);
        this.lastParagraph = this.document.LastParagraph;
        this.ChunkWriter.__nd4735e3a265e16eee03f5971().ehc(false);
        this.ChunkWriter.__n86e50149658661312a9e0b35().mhm(false);
        this.ChunkWriter.State().fjd(false);
        // Styles are written before list picture bullets are registered, and both happen before
        // Begin is called in Export.
        this.WriteStyles((ChunkState)writer);
        this.RegisterListPictureBullets();
        // Reads Sections[0], so the document needs at least one section at this point.
        HeaderFooterPropagator.unz(writer.State(), this.document.Sections[0]);
    }

    /// <summary>
    /// The main text is written before the footnote, comment and endnote steps, which skip when
    /// their lists are still null or empty; each of those steps and ApplyWatermark request their
    /// own subdocument writer.
    /// </summary>
    private void ExportDocumentParts()
    {
        this.progress = 0;
        this.WriteBackground();
        this.WriteEscher();
        this.ExportSections();
        this.ExportFootnotes();
        this.ApplyWatermark();
        this.ExportComments();
        this.ExportEndnotes();
        this.WriteTextBoxes();
        this.WriteDocumentSettings();
    }

    /// <summary>
    /// Each section's properties are written through WriteSection before its body content.
    /// </summary>
    private void ExportSections()
    {
        WelriTec.Section section;
        int count = this.document.Sections.Count;
        for (int index = 0; index < count; index++)
        {
            section = this.document.Sections[index];
            this.WriteSection((WelriTec.Interface.ISection)section);
            // A section whose body has no items does not go through WriteRegion; the writer gets
            // two direct calls instead, the second with 0.
            if (section.Body.Items.Count <= 0)
            {
                this.ChunkWriter.__n86e50149658661312a9e0b35().mgj().vhh();
                this.ChunkWriter.__ne7f6c011776e8db7cd330b54(0);
            }
            else
            {
                this.WriteRegion(section.Body.Items, false);
            }
        }
    }

    /// <summary>
    /// Besides placing the watermark, this step writes every section's headers and footers into the
    /// header/footer subdocument.
    /// </summary>
    private void ApplyWatermark()
    {
        bool headerStarted = false;
        bool noHeaders = true;
        if (this.document.Watermark.Type != WelriTec.Documents.WatermarkType.NoWatermark)
        {
            // Only an auto-scaled picture watermark is resized. Its scale is the last section's
            // client width divided by the picture width, as a percentage: a 450-wide client area
            // and a 300-wide picture give 150.
            if (this.document.Watermark.Type == WelriTec.Documents.WatermarkType.PictureWatermark
                && this.document.Watermark is WelriTec.PictureWatermark
                && ((WelriTec.PictureWatermark)this.document.Watermark).ScalingAuto)
            {
                WelriTec.PictureWatermark watermark = (WelriTec.PictureWatermark)this.document.Watermark;
                float clientWidth = this.document.LastSection.PageSetup.ClientWidth;
                float scale = clientWidth / watermark.WordPicture.Width * 100f;
                // A picture taller than it is wide is fitted to the client height instead: a
                // 650-high client area and a 500-high picture give 130.
                if (watermark.WordPicture.Width < watermark.WordPicture.Height)
                {
                    float clientHeight = this.document.LastSection.PageSetup.ClientHeight;
                    scale = clientHeight / watermark.WordPicture.Height * 100f;
                }
                watermark.WordPicture.WidthScale = scale;
                watermark.WordPicture.HeightScale = scale;
                // Clearing ScalingAuto keeps the computed scale from being worked out again on a
                // later export.
                watermark.ScalingAuto = false;
            }
            this.AddEmptyHeaderParagraphs();
        }

        WelriTec.Section section;
        int sectionCount = this.document.Sections.Count;
        // Stops at the first section with any header or footer content; if no section has any, no
        // header writer is requested and nothing below runs.
        for (int index = 0; index < sectionCount; index++)
        {
            section = this.document.Sections[index];
            if (!section.HeadersFooters.IsEmpty)
            {
                noHeaders = false;
                break;
            }
        }
        if (noHeaders)
        {
            return;
        }

        HeaderPart headerWriter = this.ChunkWriter.GetSubdocumentWriter(WelriTec.Core.WordSubdocument.HeaderFooter) as HeaderPart;
        headerWriter.__nd4735e3a265e16eee03f5971().ehc(false);
        this.SetActiveTarget((ChunkSink)headerWriter);
        headerWriter.__n86e50149658661312a9e0b35().mhm(false);
        sectionCount = this.document.Sections.Count;
        for (int index = 0; index < sectionCount; index++)
        {
            section = this.document.Sections[index];
            // The header writer's jrn is called between sections, never before the first one.
            if (headerStarted)
            {
                headerWriter.jrn();
            }
            // Each section has six header/footer slots, and the loop index is cast directly to
            // HeaderType for each one.
            for (int headerIndex = 0; headerIndex < 6; headerIndex++)
            {
                WelriTec.Collections.BodyRegionCollection region = (WelriTec.Collections.BodyRegionCollection)section.HeadersFooters[headerIndex].ChildObjects;
                // The watermark is inserted only when the document has one and the slot's
                // WriteWatermark is set; WriteHeaderFooter then ignores footer slots. The
                // insertion runs before the slot is written, so the watermark is part of its
                // output.
                if (this.document.Watermark.Type != WelriTec.Documents.WatermarkType.NoWatermark
                    && section.HeadersFooters[headerIndex].WriteWatermark)
                {
                    this.WriteHeaderFooter(region, (WelriTec.Core.HeaderType)headerIndex);
                }
                this.WriteHeaderRegion(headerWriter, region, (WelriTec.Core.HeaderType)headerIndex);
            }
            headerStarted = true;
        }
        if (headerWriter != null)
        {
            headerWriter.__n0b918943df0962bc7a1824c0();
        }
    }

    /// <summary>
    /// Inserts the document's watermark object at the start of the first paragraph of a header
    /// region. A region that begins with a table uses the first paragraph found in that table. If
    /// the table has no rows, a new paragraph is put at index 0 of the section's matching header.
    /// </summary>
    private void WriteHeaderFooter(WelriTec.Collections.BodyRegionCollection region, WelriTec.Core.HeaderType headerType)
    {
        if (headerType != WelriTec.Core.HeaderType.EvenHeader
            && headerType != WelriTec.Core.HeaderType.OddHeader
            && headerType != WelriTec.Core.HeaderType.FirstPageHeader)
        {
            return;
        }
        WelriTec.Documents.Paragraph paragraph;
        if (region[0] is WelriTec.Documents.Paragraph)
        {
            paragraph = region[0] as WelriTec.Documents.Paragraph;
        }
        else
        {
            WelriTec.Table table = region[0] as WelriTec.Table;
            paragraph = this.FindTableParagraph(table);
            if (paragraph == null)
            {
                WelriTec.Section section = region.Owner.OwnerBase as WelriTec.Section;
                paragraph = new WelriTec.Documents.Paragraph(section.Document);
                section.HeadersFooters[(int)headerType].Items.Insert(0, paragraph);
            }
        }
        paragraph.Items.Insert(0, this.document.Watermark);
    }

    /// <summary>
    /// Searches row by row and cell by cell, looking only at each cell's direct items, so
    /// paragraphs inside nested tables are not found.
    /// </summary>
    private WelriTec.Documents.Paragraph FindTableParagraph(WelriTec.Table table)
    {
        foreach (WelriTec.TableRow row in table.Rows)
        {
            foreach (WelriTec.TableCell cell in row.Cells)
            {
                foreach (WelriTec.BodyRegion region in cell.Items)
                {
                    if (region is WelriTec.Documents.Paragraph)
                    {
                        return region as WelriTec.Documents.Paragraph;
                    }
                }
            }
        }
        // If the table has rows but no direct paragraphs, a paragraph is appended to the first
        // cell of the first row. The method returns null only when the table has no rows.
        if (table.Rows.Count > 0)
        {
            return table.Rows[0].Cells[0].AddParagraph();
        }
        return null;
    }

    /// <summary>
    /// A null or empty collection returns before a subdocument writer is requested, so nothing is
    /// written for that subdocument.
    /// </summary>
    private void ExportTextBoxes(WelriTec.Collections.TextBoxItemCollection items, WelriTec.Core.WordSubdocument subdocument)
    {
        if (items == null)
        {
            return;
        }
        if (items.Count <= 0)
        {
            return;
        }
        BodyWriter writer = this.ChunkWriter.GetSubdocumentWriter(subdocument);
        ((ChunkSink)writer).__nd4735e3a265e16eee03f5971().ehc(false);
        ((ChunkSink)writer).__n4e07408562bedb8b60ce05c1().mhm(false);
        this.SetActiveTarget((ChunkSink)writer);
        int count = items.Count;
        for (int index = 0; index < count; index++)
        {
            // Each item is cast with as, so any item that is not a TextBox reaches ExportTextBox
            // as null.
            this.ExportTextBox(writer, items[index] as WelriTec.Fields.TextBox);
        }
        writer.__n0b918943df0962bc7a1824c0();
    }

    private void ExportTextBox(BodyWriter writer, WelriTec.Fields.TextBox textBox)
    {
        // A text box with an empty body gets a paragraph of text first, so WriteRegion always has
        // at least one item to write.
        if (textBox.Body.ChildObjects.Count == 0)
        {
            textBox.Body.AddParagraph().AppendText(Spire.CompoundFile.Doc.ClipboardData.b("", 1));
        }
        this.WriteRegion((WelriTec.Collections.BodyRegionCollection)textBox.Body.ChildObjects, false);
        // After the body, the text box's Spid is passed to a call that depends on the writer type:
        // WriteParagraphBreak for a HeaderTextBoxWriter, jrt for any other writer, which is cast
        // to ChunkWriter2.
        if (writer is HeaderTextBoxWriter)
        {
            ((HeaderTextBoxWriter)writer).WriteParagraphBreak(textBox.Spid);
            return;
        }
        ((ChunkWriter2)writer).jrt(textBox.Spid);
    }

    /// <summary>
    /// Writes each collected footnote's TextBody in list order through the footnote subdocument
    /// writer. __n0b918943df0962bc7a1824c0 is called once after the last footnote, and the active
    /// target stays on this writer afterwards.
    /// </summary>
    private void ExportFootnotes()
    {
        if (this.footnotes == null)
        {
            return;
        }
        if (this.footnotes.Count <= 0)
        {
            return;
        }
        int count = this.footnotes.Count;
        BodyWriter writer = this.ChunkWriter.GetSubdocumentWriter(WelriTec.Core.WordSubdocument.Footnote);
        ((ChunkSink)writer).__nd4735e3a265e16eee03f5971().ehc(false);
        ((ChunkSink)writer).__n4e07408562bedb8b60ce05c1().mhm(false);
        this.SetActiveTarget((ChunkSink)writer);
        for (int index = 0; index < count; index++)
        {
            WelriTec.Fields.Footnote footnote = this.footnotes[index];
            this.WriteBody(writer, footnote.TextBody);
        }
        writer.__n0b918943df0962bc7a1824c0();
    }

    /// <summary>
    /// Follows the same steps as ExportFootnotes, but writes each comment's Body into the
    /// annotation subdocument.
    /// </summary>
    private void ExportComments()
    {
        if (this.comments == null)
        {
            return;
        }
        if (this.comments.Count <= 0)
        {
            return;
        }
        int count = this.comments.Count;
        BodyWriter writer = this.ChunkWriter.GetSubdocumentWriter(WelriTec.Core.WordSubdocument.Annotation);
        ((ChunkSink)writer).__nd4735e3a265e16eee03f5971().ehc(false);
        ((ChunkSink)writer).__n4e07408562bedb8b60ce05c1().mhm(false);
        this.SetActiveTarget((ChunkSink)writer);
        for (int index = 0; index < count; index++)
        {
            WelriTec.Fields.Comment comment = this.comments[index];
            this.WriteBody(writer, comment.Body);
        }
        writer.__n0b918943df0962bc7a1824c0();
    }

    /// <summary>
    /// Endnotes use the Footnote type but have their own list, written into the endnote subdocument
    /// after the comments.
    /// </summary>
    private void ExportEndnotes()
    {
        if (this.endnotes == null)
        {
            return;
        }
        if (this.endnotes.Count <= 0)
        {
            return;
        }
        int count = this.endnotes.Count;
        BodyWriter writer = this.ChunkWriter.GetSubdocumentWriter(WelriTec.Core.WordSubdocument.Endnote);
        ((ChunkSink)writer).__nd4735e3a265e16eee03f5971().ehc(false);
        ((ChunkSink)writer).__n4e07408562bedb8b60ce05c1().mhm(false);
        this.SetActiveTarget((ChunkSink)writer);
        for (int index = 0; index < count; index++)
        {
            WelriTec.Fields.Footnote endnote = this.endnotes[index];
            this.WriteBody(writer, endnote.TextBody);
        }
        writer.__n0b918943df0962bc7a1824c0();
    }
}

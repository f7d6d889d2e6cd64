/*
 * Exports a Document through a WordDocumentWriter. Write runs WriteBody to set up the writer,
 * styles, list picture bullets and the first section's layout, then saves the writer, then runs
 * WriteAll to emit the background, sections, notes, headers and footers, comments, text boxes and
 * properties. Each subdocument pass first switches the shared chunkTarget to that subdocument's
 * editor, so content written afterwards goes to it. Comment, footnote, endnote, text box, bookmark
 * and picture collections are created only when first requested, and the writing passes skip a
 * collection that was never created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal sealed partial class DocExporter
{
    private const string OleLinkName = "OLE_LINK";
    private int formatSeed = 1720085641;
    private int bookmarkCounter = 1;

    private int sectionCount;
    private int bookmarkId;
    private string currentText = string.Empty;
    private Paragraph currentParagraph;
    /// <summary>
    /// The editor that currently receives content, read through Context and changed through
    /// SetContext whenever a pass moves to another subdocument.
    /// </summary>
    private IDocumentEditor chunkTarget;
    private WordDocumentWriter writer;
    private Document document;
    private ISection section;
    private TextBoxItemCollection textBoxes;
    private TextBoxItemCollection headerTextBoxes;
    private List<Comment> comments;
    private List<Footnote> footnotes;
    private List<Footnote> endnotes;
    private Dictionary<string, int> bookmarkIds = new Dictionary<string, int>();
    private Dictionary<string, ListContext> namedCache = new Dictionary<string, ListContext>();
    private List<string> bookmarkNames = new List<string>();
    private List<string> associatedStrings = new List<string>();
    /// <summary>
    /// Fields that are open while writing, innermost on top.
    /// </summary>
    private Stack<Field> fieldStack = new Stack<Field>();
    private Dictionary<int, DictionaryEntry> bookmarks;
    private List<DocPicture> pictures;

    /// <summary>
    /// Returns the shared UnitConverter instance from GetInstance.
    /// </summary>
    internal static UnitConverter DefaultOptions()
    {
        return UnitConverter.GetInstance();
    }

    private IDocumentEditor Context()
    {
        return this.chunkTarget;
    }

    private void SetContext(IDocumentEditor value)
    {
        this.chunkTarget = value;
    }

    private Field CurrentField()
    {
        // Returns null when no field is open, so callers need no separate Count check.
        if (this.fieldStack.Count > 0)
            return this.fieldStack.Peek();

        return null;
    }

    /// <summary>
    /// Creates the list on first use, so callers never get null. WriteComments and WriteFootnotes
    /// instead read the backing fields, which stay null, and so are skipped, until one of these
    /// accessors has run.
    /// </summary>
    private List<DocPicture> Pictures()
    {
        if (this.pictures == null)
            this.pictures = new List<DocPicture>();

        return this.pictures;
    }

    private Paragraph LastParagraph()
    {
        return this.currentParagraph;
    }

    private List<Comment> Comments()
    {
        if (this.comments == null)
            this.comments = new List<Comment>();

        return this.comments;
    }

    private List<Footnote> Footnotes()
    {
        if (this.footnotes == null)
            this.footnotes = new List<Footnote>();

        return this.footnotes;
    }

    private List<Footnote> Endnotes()
    {
        if (this.endnotes == null)
            this.endnotes = new List<Footnote>();

        return this.endnotes;
    }

    /// <summary>
    /// Both text box collections are built with this.document, so they must first be requested
    /// after Write has assigned the document.
    /// </summary>
    private TextBoxItemCollection HeaderTextBoxes()
    {
        if (this.headerTextBoxes == null)
            this.headerTextBoxes = new TextBoxItemCollection(this.document);

        return this.headerTextBoxes;
    }

    private TextBoxItemCollection TextBoxes()
    {
        if (this.textBoxes == null)
            this.textBoxes = new TextBoxItemCollection(this.document);

        return this.textBoxes;
    }

    private Dictionary<int, DictionaryEntry> Bookmarks()
    {
        if (this.bookmarks == null)
            this.bookmarks = new Dictionary<int, DictionaryEntry>();

        return this.bookmarks;
    }

    internal DocExporter()
    {
        // StringTable.Instance is a shared singleton, so constructing an exporter clears the
        // primary strings for every user of that table.
        StringTable.Instance.PrimaryStrings.Clear();
    }

    // The list state of a previous save (DocumentExporter.7.2 ResetState; 055 DocumentExporter.7 ResetListState).
    private void Initialize()
    {
        // Resets to null, not to the empty string the field starts with.
        this.currentText = null;
        // Cleared again here so that a second save with the same exporter starts from an empty
        // table.
        StringTable.Instance.PrimaryStrings.Clear();
        if (this.namedCache != null && this.namedCache.Count > 0)
        {
            this.namedCache.Clear();
        }
    }

    public void Write(WordDocumentWriter documentWriter, Document sourceDocument)
    {
        // The document must be set first, because every step below reads this.document.
        this.document = sourceDocument;

        this.WriteBody(documentWriter);
        // The writer is saved after the body setup and before WriteAll, which writes sections and
        // subdocuments.
        this.writer.Save();
        this.WriteAll();
        // Runs last and passes the source document's IsEncrypted value to the writer.
        this.writer.SetFlag(this.document.ara, sourceDocument.IsEncrypted);
    }

    private void WriteBody(WordDocumentWriter documentWriter)
    {
        this.Initialize();
        this.sectionCount = 0;
        this.SetContext(documentWriter);

        // Stored before any step below, since they reach the writer through this.writer.
        this.writer = documentWriter;

        documentWriter.GetPieces().SetProperties(this.document.FontSubstitutionTable);
        // Kept for LastParagraph.
        this.currentParagraph = this.document.LastParagraph;
        this.writer.Target().ego(false);
        this.writer.GetFormat().IsEnabled = false;
        this.writer.CustomProps().fip(false);

        this.WriteStyles(documentWriter);

        this.AssignListPictureBullets();

        // Serializes the layout of the first section only, so the document needs at least one
        // section.
        SectionCodec.SerializeSectionLayout(documentWriter.CustomProps(), this.document.Sections[0]);
    }

    private void WriteAll()
    {
        // Reset again so the section passes in WriteAll count from zero.
        this.sectionCount = 0;

        this.WriteBackground();

        this.WriteEscherRecord();

        this.WriteSections();
        this.WriteFootnotes();
        this.WriteWatermarks();
        this.WriteComments();
        this.WriteFootnotesAndEndnotes();
        this.WriteTextBoxes();

        this.WriteDocumentProperties();
    }

    /// <summary>
    /// Writes sections in order. A section whose body has no items gets no region write: its
    /// pending sprms are cleared and the write position goes back to 0. For example, with three
    /// sections where the second is empty, sections one and three write their items and section two
    /// only resets.
    /// </summary>
    private void WriteSections()
    {
        Section current = null;

        int index = 0;

        int count = this.document.Sections.Count;

        while (true)
        {
            if (index < count)
            {
                current = this.document.Sections[index];

                this.WriteSection(current);

                if (current.Body.Items.Count <= 0)
                {
                    this.writer.GetFormat().Sprms.ClearEntries();

                    this.writer.SetWritePosition(0);
                }
                else
                {
                    this.WriteRegionItems(current.Body.Items, false);
                }
            }
            else
                break;

            index++;
        }
    }

    /// <summary>
    /// Writes the header and footer subdocument and, where a watermark is set, inserts it into
    /// headers first. It returns without touching that subdocument when every section's headers and
    /// footers are empty.
    /// </summary>
    private void WriteWatermarks()
    {
        bool sectionWritten = false;
        bool allEmpty = true;

        if (this.document.Watermark.Type != WelriTec.Documents.WatermarkType.NoWatermark)
        {
            if (this.document.Watermark.Type == WelriTec.Documents.WatermarkType.PictureWatermark
                && this.document.Watermark is WelriTec.PictureWatermark
                && (this.document.Watermark as WelriTec.PictureWatermark).ScalingAuto)
            {
                // Auto-scaling uses the same percentage for both axes. Width 300 in a client width
                // of 450 gives 150. If the picture is taller than wide, height decides instead:
                // height 500 in a client height of 650 gives 130.
                float clientWidth = this.document.LastSection.PageSetup.ClientWidth;
                float scale = clientWidth / (this.document.Watermark as WelriTec.PictureWatermark).WordPicture.Width * 100;

                if ((this.document.Watermark as WelriTec.PictureWatermark).WordPicture.Width < (this.document.Watermark as WelriTec.PictureWatermark).WordPicture.Height)
                {
                    float clientHeight = this.document.LastSection.PageSetup.ClientHeight;
                    scale = clientHeight / (this.document.Watermark as WelriTec.PictureWatermark).WordPicture.Height * 100;
                }

                (this.document.Watermark as WelriTec.PictureWatermark).WordPicture.WidthScale = scale;
                (this.document.Watermark as WelriTec.PictureWatermark).WordPicture.HeightScale = scale;
                (this.document.Watermark as WelriTec.PictureWatermark).ScalingAuto = false;
            }

            this.FillHeadersFooters();
        }

        // Stops at the first section with any header or footer content.
        for (int i = 0; i < this.document.Sections.Count; i++)
        {
            Section candidate = this.document.Sections[i];
            if (candidate.HeadersFooters.IsEmpty)
                continue;

            allEmpty = false;
            break;
        }

        if (allEmpty)
            return;

        ChunkWriterBase headerFooter = (this.writer.GetSubdocument(WelriTec.Core.WordSubdocument.HeaderFooter)) as ChunkWriterBase;
        headerFooter.Target().ego(false);
        this.SetContext(headerFooter);
        headerFooter.GetFormat().IsEnabled = false;
        for (int sectionIndex = 0; sectionIndex < this.document.Sections.Count; sectionIndex++)
        {
            Section current = this.document.Sections[sectionIndex];
            // Sections after the first are preceded by AdvanceSection, so sections stay separated
            // inside the subdocument.
            if (sectionWritten)
                headerFooter.AdvanceSection();

            // Visits the six HeaderFooterType values 0 to 5, casting each index to both
            // HeaderFooterType and HeaderType.
            for (int headerIndex = 0; headerIndex < 6; ++headerIndex)
            {
                BodyRegionCollection items = (BodyRegionCollection)(current.HeadersFooters[(HeaderFooterType)headerIndex].ChildObjects);
                // Only headers flagged with WriteWatermark get the watermark. WriteHeaderFooter
                // then narrows this further to the three header kinds.
                if (this.document.Watermark.Type != WelriTec.Documents.WatermarkType.NoWatermark
                    && current.HeadersFooters[(HeaderFooterType)headerIndex].WriteWatermark)
                {
                    this.WriteHeaderFooter(items, (WelriTec.Core.HeaderType)(headerIndex));
                }
                // Written for every type, whether or not a watermark was inserted.
                this.WriteHeaderRegion(headerFooter, items, (WelriTec.Core.HeaderType)(headerIndex));
            }

            sectionWritten = true;
        }

        if (headerFooter != null)
            headerFooter.Flush();
    }

    /// <summary>
    /// Puts the watermark at position 0 of a header's first paragraph, so items must not be empty.
    /// When the first item is a table, it uses the first paragraph in that table. If none exists,
    /// it uses a new paragraph inserted at the start of the header.
    /// </summary>
    private void WriteHeaderFooter(BodyRegionCollection items, WelriTec.Core.HeaderType headerType)
    {
        if (headerType != WelriTec.Core.HeaderType.EvenHeader
            && headerType != WelriTec.Core.HeaderType.OddHeader
            && headerType != WelriTec.Core.HeaderType.FirstPageHeader)
        {
            return;
        }

        Paragraph paragraph = null;
        if (items[0] is Paragraph)
        {
            paragraph = (items[0] as Paragraph);
        }
        else
        {
            Table table = (items[0] as Table);

            paragraph = this.GetTableParagraph(table);
            if (paragraph == null)
            {
                Section ownerSection = items.Owner.OwnerBase as Section;
                paragraph = new Paragraph(ownerSection.Document);
                ownerSection.HeadersFooters[(HeaderFooterType)headerType].Items.Insert(0, paragraph);
            }
        }

        paragraph.Items.Insert(0, this.document.Watermark);
    }

    /// <summary>
    /// Searches rows in order and cells left to right, returning the first paragraph. Without one,
    /// it adds a paragraph to the first cell of the first row. It returns null only when the table
    /// has no rows.
    /// </summary>
    private Paragraph GetTableParagraph(Table table)
    {
        foreach (TableRow row in table.Rows)
        {
            foreach (TableCell cell in row.Cells)
            {
                foreach (BodyRegion item in cell.Items)
                {
                    if (item is Paragraph)
                    {
                        return (item as Paragraph);
                    }
                }
            }
        }

        if (table.Rows.Count > 0)
        {
            return table.Rows[0].Cells[0].AddParagraph();
        }
        return null;
    }

    private void WriteTextBoxes(TextBoxItemCollection items, WelriTec.Core.WordSubdocument subdocumentType)
    {
        // A null or empty collection requests no subdocument at all.
        if (items != null && items.Count > 0)
        {
            ISubdocumentEditor editor = this.writer.GetSubdocument(subdocumentType);

            ((IDocumentEditor)editor).Target().ego(false);
            ((IDocumentEditor)editor).GetFormat().IsEnabled = false;

            this.SetContext((IDocumentEditor)editor);

            int count = items.Count;

            for (int i = 0; i < count; i++)
            {
                this.WriteTextBox(editor, items[i] as TextBox);
            }

            editor.Flush();
        }
    }

    private void WriteTextBox(ISubdocumentEditor editor, TextBox textBox)
    {
        // A text box with no content first gets a paragraph with text appended, so the region
        // write below always has something to emit.
        if (textBox.Body.ChildObjects.Count == 0)
        {
            textBox.Body.AddParagraph().AppendText(ClipboardData.b("", 2));
        }

        this.WriteRegionItems((BodyRegionCollection)textBox.Body.ChildObjects, false);

        // The end of the text box is written by whichever writer type the editor is, tagged with
        // the box's TextBoxShapeID. PictureAwareWriter is checked first.
        if (editor is PictureAwareWriter)
        {
            (editor as PictureAwareWriter).WriteHeaderParagraphEnd(textBox.Format.TextBoxShapeID);
            return;
        }

        (editor as TextBoxWriter).WriteParagraphEnd(textBox.Format.TextBoxShapeID);
    }

    /// <summary>
    /// Writes each footnote body in list order into the Footnote subdocument, then flushes it.
    /// </summary>
    private void WriteFootnotes()
    {
        if (this.footnotes != null && this.footnotes.Count > 0)
        {
            Footnote footnote = null;
            int count = this.footnotes.Count;

            ISubdocumentEditor editor = this.writer.GetSubdocument(WelriTec.Core.WordSubdocument.Footnote);

            ((IDocumentEditor)editor).Target().ego(false);
            ((IDocumentEditor)editor).GetFormat().IsEnabled = false;

            this.SetContext((IDocumentEditor)editor);

            for (int i = 0; i < count; i++)
            {
                footnote = this.footnotes[i];
                this.WriteBody(editor, footnote.TextBody);
            }

            editor.Flush();
        }
    }

    /// <summary>
    /// Writes each comment body in list order into the Annotation subdocument, then flushes it.
    /// Nothing is requested when no comments were collected.
    /// </summary>
    private void WriteComments()
    {
        if (this.comments != null && this.comments.Count > 0)
        {
            Comment comment = null;
            int count = this.comments.Count;

            ISubdocumentEditor editor = this.writer.GetSubdocument(WelriTec.Core.WordSubdocument.Annotation);

            ((IDocumentEditor)editor).Target().ego(false);
            ((IDocumentEditor)editor).GetFormat().IsEnabled = false;

            this.SetContext((IDocumentEditor)editor);

            for (int i = 0; i < count; i++)
            {
                comment = this.comments[i];
                this.WriteBody(editor, comment.Body);
            }

            editor.Flush();
        }
    }
}

/*
 * Builds RTF text for the document's default formats, page background, sections, headers and
 * footers, and paragraphs, writing into several buffers owned by the exporter. WriteSections2
 * writes the background once, then for each section resets two flags, writes that section's parts,
 * and appends the section buffer and then the page buffer to the paragraph buffer. The notesBuffer
 * and bodyBuffer fields are set to null after each append. Body items are dispatched by type:
 * paragraphs are written directly, structure document tags are walked recursively, and everything
 * else goes to WriteTableStyles.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
/// Writes rtf so that it can be output to a file.
/// </summary>
internal partial class RtfExporter : LayoutConstants, IDisposable
{
    /// <summary>
    /// Produces two groups, each of three strings from BookmarkStart.b with key 19 joined by the
    /// control prefix. The first wraps the document's default character format and the second its
    /// default paragraph format, each followed by a newline.
    /// </summary>
    private void WriteDefaultFormats()
    {
        int key = 19;
        RtfBuffer buffer = new RtfBuffer();

        buffer.AppendText(string.Concat(new string[]
        {
            WelriTec.BookmarkStart.b("", key),
            this.controlPrefix,
            WelriTec.BookmarkStart.b("", key),
            this.controlPrefix,
            WelriTec.BookmarkStart.b("", key)
        }));
        buffer.AppendText(this.CharacterFormatToRtf(this.document.DefCharFormat));
        buffer.AppendText(WelriTec.BookmarkStart.b("", key));
        buffer.AppendText(Environment.NewLine);

        buffer.AppendText(string.Concat(new string[]
        {
            WelriTec.BookmarkStart.b("", key),
            this.controlPrefix,
            WelriTec.BookmarkStart.b("", key),
            this.controlPrefix,
            WelriTec.BookmarkStart.b("", key)
        }));
        buffer.AppendText(this.BuildParagraphCss(this.document.DefParaFormat, null));
        buffer.AppendText(WelriTec.BookmarkStart.b("", key));
        buffer.AppendText(Environment.NewLine);

        // The finished text is added to the font buffer, not the page buffer.
        this.GetFontBuffer().AppendAll(buffer);
    }

    /// <summary>
    /// The paragraph buffer receives each section's output in document order, so sections must be
    /// written in this loop's order.
    /// </summary>
    private void WriteSections2()
    {
        this.WriteBackground();

        int count = this.document.Sections.Count;

        for (int i = 0; i < count; i++)
        {
            // These flags are reset for each section so that state from one section does not carry
            // into the next.
            this.aerg = false;
            this.footnotesStarted = false;
            Section section = this.document.Sections[i];

            this.WriteSection2(section);
            this.WriteSection(section);
            this.WriteHeaderLine();

            // The section buffer is appended before the page buffer, so section-level output comes
            // before that section's headers, footers and body.
            this.GetParagraphBuffer().AppendAll(this.GetSectionBuffer());
            this.notesBuffer = null;
            this.GetParagraphBuffer().AppendAll(this.GetPageBuffer());
            this.bodyBuffer = null;
        }
    }

    /// <summary>
    /// Writes nothing when the background type is NoBackground. Otherwise it brackets the
    /// background text from the overload with BookmarkStart.b strings (key 12) and the control
    /// prefix, and appends it to the paragraph buffer.
    /// </summary>
    private void WriteBackground()
    {
        if (this.document.Background.Type == BackgroundType.NoBackground)
        {
            return;
        }

        int key = 12;
        BufferedTextWriter writer = new BufferedTextWriter();

        writer.Append(this.controlPrefix + WelriTec.BookmarkStart.b("", key));
        writer.Append(WelriTec.BookmarkStart.b("", key) + this.controlPrefix + WelriTec.BookmarkStart.b("", key));
        writer.Append(WelriTec.BookmarkStart.b("", key) + this.controlPrefix + WelriTec.BookmarkStart.b("", key));
        writer.Append(string.Concat(new string[]
        {
            WelriTec.BookmarkStart.b("", key),
            this.controlPrefix,
            WelriTec.BookmarkStart.b("", key),
            this.controlPrefix,
            WelriTec.BookmarkStart.b("", key)
        }));
        writer.Append(this.WriteBackground(this.document.Background));
        writer.Append(WelriTec.BookmarkStart.b("", key));
        writer.Append(Environment.NewLine);

        this.GetParagraphBuffer().Append(writer);
    }

    private void WriteSection(Section section)
    {
        // A section with no next sibling is the last one. Only sections before it get the extra
        // control sequence (key 4) after their content.
        bool isSectionsLast = (null == section.NextSibling);

        this.WriteHeadersFooters(section.HeadersFooters);
        this.WriteBodyItems(section.Body.Items);

        if (!isSectionsLast)
        {
            this.GetPageBuffer().AppendText(this.controlPrefix + WelriTec.BookmarkStart.b("", 4));
        }

        this.GetPageBuffer().AppendText(Environment.NewLine);
    }

    /// <summary>
    /// Recurses into a structure document tag only when both its content and the content's items
    /// are non-null. A tag that fails either check falls through to WriteTableStyles, which
    /// receives null for any object that is not a Table.
    /// </summary>
    private void WriteBodyItems(BodyRegionCollection items)
    {
        foreach (DocumentObject o in items)
        {
            if ((o as Paragraph) != null)
            {
                this.WriteParagraph(o as Paragraph);
                continue;
            }

            if ((null != o as StructureDocumentTag) && (null != ((StructureDocumentTag)o).SDTContent))
            {
                if (null != ((StructureDocumentTag)o).SDTContent.Items)
                {
                    this.WriteBodyItems(((StructureDocumentTag)o).SDTContent.Items);
                    continue;
                }
            }

            this.WriteTableStyles(o as Table);
        }

        // An empty, non-null collection still writes a control sequence (key 1) to the page
        // buffer, so a header, footer or body with no items leaves a marker.
        if (items != null && items.Count <= 0)
        {
            this.GetPageBuffer().AppendText(string.Concat(this.controlPrefix, WelriTec.BookmarkStart.b("", 1)));
        }
    }

    /// <summary>
    /// Writes the six header and footer slots in a fixed order: even header, odd header, even
    /// footer, odd footer, first-page header, first-page footer. Each slot gets the same tag string
    /// built from key 6.
    /// </summary>
    private void WriteHeadersFooters(HeadersFooters headerFooter)
    {
        if (headerFooter == null && this.document.Watermark == null)
        {
            return;
        }

        int key = 6;
        this.WriteHeaderFooter(WelriTec.BookmarkStart.b("", key) + this.controlPrefix + WelriTec.BookmarkStart.b("", key), headerFooter.EvenHeader);
        this.WriteHeaderFooter(WelriTec.BookmarkStart.b("", key) + this.controlPrefix + WelriTec.BookmarkStart.b("", key), headerFooter.OddHeader);
        this.WriteHeaderFooter(WelriTec.BookmarkStart.b("", key) + this.controlPrefix + WelriTec.BookmarkStart.b("", key), headerFooter.EvenFooter);
        this.WriteHeaderFooter(WelriTec.BookmarkStart.b("", key) + this.controlPrefix + WelriTec.BookmarkStart.b("", key), headerFooter.OddFooter);
        this.WriteHeaderFooter(WelriTec.BookmarkStart.b("", key) + this.controlPrefix + WelriTec.BookmarkStart.b("", key), headerFooter.FirstPageHeader);
        this.WriteHeaderFooter(WelriTec.BookmarkStart.b("", key) + this.controlPrefix + WelriTec.BookmarkStart.b("", key), headerFooter.FirstPageFooter);
    }

    /// <summary>
    /// Returns an empty string when there is no watermark or its type is NoWatermark. Any type
    /// other than TextWatermark is treated as a picture watermark.
    /// </summary>
    private string GetWatermarkText(HeaderFooter hf)
    {
        string str = string.Empty;
        WatermarkBase watermark = hf.Watermark;

        if (watermark != null && watermark.Type != WatermarkType.NoWatermark)
        {
            if (watermark.Type == WatermarkType.TextWatermark)
            {
                str = this.BuildTextWatermark(watermark as TextWatermark);
            }
            else
            {
                str = this.BuildPictureWatermark(watermark as PictureWatermark);
            }
        }

        return str;
    }

    private void WriteHeaderFooter(string tag, HeaderFooter headerFooter)
    {
        // A slot is skipped only when it has no items and also no watermark that is actually set.
        // A slot with just a watermark is still written, and its body produces the
        // empty-collection marker.
        if (headerFooter.Items.Count <= 0
            && (headerFooter.Watermark == null || headerFooter.Watermark.Type == WatermarkType.NoWatermark))
        {
            return;
        }

        // Output order is: opening tag, watermark text, body items, then the closing string with
        // key 16.
        this.GetPageBuffer().AppendText(tag);
        this.GetPageBuffer().AppendText(this.GetWatermarkText(headerFooter));
        this.WriteBodyItems(headerFooter.Items);
        this.GetPageBuffer().AppendText(WelriTec.BookmarkStart.b("", 16));
    }

    private void WriteParagraph(Paragraph paragraph)
    {
        // The list prefix is written before the paragraph format so that it opens the paragraph's
        // output.
        this.GetPageBuffer().AppendText(this.BuildListPrefix(paragraph.GetListFormatForApplyStyle(), paragraph.ListText));
        this.GetPageBuffer().AppendText(this.BuildParagraphCss(paragraph.Format, paragraph));

        int count = paragraph.Items.Count;

        for (int i = 0; i < count; i++)
        {
            ParagraphBase item = paragraph.Items[i];
            this.ExportParagraph(item);
        }

        // The break, with its own character format, is written only when IsLastInBody returns true
        // for this paragraph.
        if (this.IsLastInBody(paragraph))
        {
            this.WriteParagraphBreak(paragraph);
        }
    }

    private void WriteParagraphBreak(Paragraph paragraph)
    {
        int key = 11;
        BufferedTextWriter writer = new BufferedTextWriter();

        writer.Append(WelriTec.BookmarkStart.b("", key));
        writer.Append(this.CharacterFormatToRtf(paragraph.BreakCharacterFormat));
        writer.Append(this.controlPrefix + WelriTec.BookmarkStart.b("", key));
        writer.Append(WelriTec.BookmarkStart.b("", key));

        this.GetPageBuffer().Append(writer);
        this.GetPageBuffer().AppendText(Environment.NewLine);
    }
}

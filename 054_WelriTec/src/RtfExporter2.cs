/*
 * Assembles RTF output by writing document defaults, an optional background and every section into
 * a set of content buffers, then copying those buffers to the writer in a fixed order.
 * WriteSections drives the body: for each section it writes headers, footers and body items into
 * ColorBuffer and then moves ListBuffer and ColorBuffer content into PictureBuffer. Paragraphs,
 * structured document tags and tables are reached by recursion from WriteBodyItems. WriteMetadata
 * has to run after this content is built, because it only copies what the buffers hold at that
 * moment.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfExporter2 : RtfWriterBase, System.IDisposable
{
    /// <summary>
    /// Copies the nine buffers to writer in this exact order, so their sequence in the output is
    /// fixed here and not by the order in which they were filled.
    /// </summary>
    private void WriteMetadata()
    {
        BodyBuffer().WriteTo(writer);
        StyleBuffer().WriteTo(writer);
        FontBuffer().WriteTo(writer);
        HeaderBuffer().WriteTo(writer);
        FooterBuffer().WriteTo(writer);
        SectionBuffer().WriteTo(writer);
        TableBuffer().WriteTo(writer);
        ShapeBuffer().WriteTo(writer);
        PictureBuffer().WriteTo(writer);
    }

    /// <summary>
    /// Builds the default character run properties and then the default paragraph properties, each
    /// wrapped in the same BookmarkStart.b tokens and ending in a newline, and appends both to
    /// FontBuffer.
    /// </summary>
    private void WriteDefaults()
    {
        int t = 19;
        ContentBuffer buffer = new ContentBuffer();
        buffer.AddText(BookmarkStart.b("", t) + separator + BookmarkStart.b("", t) + separator + BookmarkStart.b("", t));
        buffer.AddText(BuildRunProperties(this.document.DefCharFormat));
        buffer.AddText(BookmarkStart.b("", t));
        buffer.AddText(Environment.NewLine);

        buffer.AddText(BookmarkStart.b("", t) + separator + BookmarkStart.b("", t) + separator + BookmarkStart.b("", t));
        buffer.AddText(BuildParagraphCss(this.document.DefParaFormat, null));
        buffer.AddText(BookmarkStart.b("", t));
        buffer.AddText(Environment.NewLine);
        FontBuffer().AddRange(buffer);
    }

    /// <summary>
    /// Runs WriteBackground once before the loop, so any background reaches PictureBuffer ahead of
    /// the first section.
    /// </summary>
    private void WriteSections()
    {
        this.WriteBackground();
        int count = this.document.Sections.Count;
        for (int i = 0; i < count; i++)
        {
            // Resets the per-section flags so that state from one section does not carry into the
            // next.
            this.embedImages = false;
            this.hasContent = false;
            Section section = this.document.Sections[i];
            this.WriteSectionProperties(section);
            this.WriteSection(section);
            this.WriteFieldEnd();
            // List output is moved before the section's own ColorBuffer output, so in
            // PictureBuffer each section's list content comes first; both fields are then cleared.
            this.PictureBuffer().AddRange(this.ListBuffer());
            this.listBuffer = null;
            this.PictureBuffer().AddRange(this.ColorBuffer());
            this.colorBuffer = null;
        }
    }

    private void WriteBackground()
    {
        int t = 6;
        // A NoBackground document adds nothing to any buffer.
        if (this.document.Background.Type == BackgroundType.NoBackground)
        {
            return;
        }

        RtfBuilder builder = new RtfBuilder();
        builder.AppendText(this.separator + BookmarkStart.b("", t));
        builder.AppendText(BookmarkStart.b("", t) + this.separator + BookmarkStart.b("", t));
        builder.AppendText(BookmarkStart.b("", t) + this.separator + BookmarkStart.b("", t));
        builder.AppendText(BookmarkStart.b("", t) + this.separator + BookmarkStart.b("", t) + this.separator + BookmarkStart.b("", t));
        builder.AppendText(this.FormatBackground(this.document.Background));
        builder.AppendText(BookmarkStart.b("", t));
        builder.AppendText(Environment.NewLine);
        this.PictureBuffer().Add2(builder);
    }

    private void WriteSection(Section section)
    {
        int t = 6;
        // Only a section without a next sibling skips the extra separator token, so the token
        // appears between sections but not after the last one.
        bool isLast = section.NextSibling == null;
        WriteHeadersFooters(section.HeadersFooters);
        WriteBodyItems(section.Body.Items);
        if (!isLast)
        {
            this.ColorBuffer().AddText(this.separator + BookmarkStart.b("", t));
        }
        this.ColorBuffer().AddText(Environment.NewLine);
    }

    private void WriteBodyItems(BodyRegionCollection items)
    {
        int t = 12;
        foreach (DocumentObject item in items)
        {
            // Paragraphs are written directly, and a structured document tag with content is
            // flattened by recursing into its items; every other item goes to WriteTable.
            if (item is Paragraph)
            {
                this.WriteParagraph(item as Paragraph);
            }
            else
            {
                StructureDocumentTag structureDocumentTag = item as StructureDocumentTag;
                if (structureDocumentTag != null && structureDocumentTag.SDTContent != null && structureDocumentTag.SDTContent.Items != null)
                {
                    this.WriteBodyItems(structureDocumentTag.SDTContent.Items);
                }
                else
                {
                    this.WriteTable(item as Table);
                }
            }
        }

        // An empty collection still emits one token, so an empty body or header region is not left
        // blank.
        if (items != null && items.Count <= 0)
        {
            this.ColorBuffer().AddText(this.separator + BookmarkStart.b("", t));
        }
    }

    private void WriteHeadersFooters(HeadersFooters headersFooters)
    {
        int t = 6;
        // Returns only when there are no headers or footers and no document watermark.
        if (headersFooters == null && this.document.Watermark == null)
        {
            return;
        }

        // The six slots are always written in this order: even header, odd header, even footer,
        // odd footer, first-page header, first-page footer, and each one gets its own prefix.
        this.WriteHeaderFooter(BookmarkStart.b("", t) + this.separator + BookmarkStart.b("", t), headersFooters.EvenHeader);
        this.WriteHeaderFooter(BookmarkStart.b("", t) + this.separator + BookmarkStart.b("", t), headersFooters.OddHeader);
        this.WriteHeaderFooter(BookmarkStart.b("", t) + this.separator + BookmarkStart.b("", t), headersFooters.EvenFooter);
        this.WriteHeaderFooter(BookmarkStart.b("", t) + this.separator + BookmarkStart.b("", t), headersFooters.OddFooter);
        this.WriteHeaderFooter(BookmarkStart.b("", t) + this.separator + BookmarkStart.b("", t), headersFooters.FirstPageHeader);
        this.WriteHeaderFooter(BookmarkStart.b("", t) + this.separator + BookmarkStart.b("", t), headersFooters.FirstPageFooter);
    }

    private string GetWatermarkText(HeaderFooter headerFooter)
    {
        string text = string.Empty;
        WatermarkBase watermark = headerFooter.Watermark;
        // Returns an empty string for a missing or NoWatermark watermark, and any type other than
        // TextWatermark is formatted as a picture watermark.
        if (watermark != null && watermark.Type != WatermarkType.NoWatermark)
        {
            if (watermark.Type == WatermarkType.TextWatermark)
            {
                text = this.FormatTextWatermark(watermark as TextWatermark);
            }
            else
            {
                text = this.FormatPictureWatermark(watermark as PictureWatermark);
            }
        }
        return text;
    }

    private void WriteHeaderFooter(string prefix, HeaderFooter headerFooter)
    {
        int t = 9;
        // A header or footer is skipped only when it has no items and no active watermark, so a
        // watermark alone is enough to write it.
        if (headerFooter.Items.Count <= 0
            && (headerFooter.Watermark == null || headerFooter.Watermark.Type == WatermarkType.NoWatermark))
        {
            return;
        }

        // The watermark text comes after the prefix and before the body items, and the closing
        // token is written last.
        this.ColorBuffer().AddText(prefix);
        this.ColorBuffer().AddText(this.GetWatermarkText(headerFooter));
        this.WriteBodyItems(headerFooter.Items);
        this.ColorBuffer().AddText(BookmarkStart.b("", t));
    }

    private void WriteParagraph(Paragraph paragraph)
    {
        // List formatting comes first, then paragraph properties, then each child item through the
        // ParagraphBase overload.
        this.ColorBuffer().AddText(this.BuildListFormat(paragraph.GetListFormatForApplyStyle(), paragraph.ListText));
        this.ColorBuffer().AddText(this.BuildParagraphCss(paragraph.Format, paragraph));
        ParagraphBase item = null;
        int count = paragraph.Items.Count;
        for (int i = 0; i < count; i++)
        {
            item = paragraph.Items[i];
            this.WriteParagraph(item);
        }

        // The paragraph mark is written only when ShouldSkipParagraph returns true.
        if (this.ShouldSkipParagraph(paragraph))
        {
            this.WriteParagraphMark(paragraph);
        }
    }

    /// <summary>
    /// Wraps the break character's run properties in BookmarkStart.b tokens and appends them to
    /// ColorBuffer, followed by a newline.
    /// </summary>
    private void WriteParagraphMark(Paragraph paragraph)
    {
        int t = 3;
        RtfBuilder builder = new RtfBuilder();
        builder.AppendText(BookmarkStart.b("", t));
        builder.AppendText(this.BuildRunProperties(paragraph.BreakCharacterFormat));
        builder.AppendText(this.separator + BookmarkStart.b("", t));
        builder.AppendText(BookmarkStart.b("", t));
        this.ColorBuffer().Add2(builder);
        this.ColorBuffer().AddText(Environment.NewLine);
    }
}
